/*
 * Wraps an AsyncOperation as an IEnumerator that a coroutine can yield. Unity calls MoveNext each
 * frame and resumes the coroutine once the operation is done or the timeout has passed. IsTimeout
 * then tells which of the two ended the wait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
public class TimeoutAsyncOperation : IEnumerator
{
     float _BeginTime;
     int _TimeoutMS;
    public AsyncOperation AsyncOperation;
    public TimeoutAsyncOperation(AsyncOperation asyncOpr, int timeoutMS)
    {
        AsyncOperation = asyncOpr;
        _TimeoutMS = timeoutMS;
        // Uses real time since startup, so the timeout is not affected by Time.timeScale.
        _BeginTime = Time.realtimeSinceStartup;
    }
    public bool IsTimeout { get; private set; }
    public object Current { get { return null; } }
    public bool MoveNext()
    {
        return !IsDone();
    }
    public void Reset()
    {
    }
    public bool IsDone()
    {
        if (AsyncOperation.isDone)
        {
            IsTimeout = false;
            return true;
        }
        else
        {
            float curTime = Time.realtimeSinceStartup;
            // Example: with timeoutMS 10000, a pending operation ends the wait after 10 s and
            // IsTimeout becomes true.
            if ((curTime - _BeginTime) * 1000f >= _TimeoutMS)
            {
                IsTimeout = true;
                return true;
            }
        }

        return false;
    }
}
