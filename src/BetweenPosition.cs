/*
 * Tweens an object's position from From to To once PlayForward is called, writing
 * anchoredPosition3D on UI objects and localPosition on others.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves its object's anchored position from From to To over duration seconds, then raises OnFinish.
/// </summary>
public class BetweenPosition : MonoBehaviour
{
    public Vector3 From;
    public Vector3 To;
    public float duration = 0.3f;
    public UnityEvent OnFinish = new UnityEvent();
    /// <summary>
    /// Negative means idle; Update does nothing until PlayForward sets it to zero.
    /// </summary>
    protected float mTime = -1f;

    public void PlayForward()
    {
        mTime = 0f;
        setPosition(From);
    }

    public virtual void Update()
    {
        if (mTime < 0f)
        {
            return;
        }
        mTime += Time.deltaTime;
        // With duration 0.3, after 0.15 s t is 0.5, halfway; a zero or negative duration jumps to
        // To in the first frame.
        float t = duration > 0 ? Mathf.Clamp01(mTime / duration) : 1f;
        setPosition(Vector3.Lerp(From, To, t));
        if (t >= 1f)
        {
            // Reset before OnFinish, so a handler can call PlayForward to start again.
            mTime = -1f;
            OnFinish.Invoke();
        }
    }

    protected void setPosition(Vector3 pos)
    {
        RectTransform rect = transform as RectTransform;
        if (rect != null)
        {
            rect.anchoredPosition3D = pos;
        }
        else
        {
            transform.localPosition = pos;
        }
    }
}
