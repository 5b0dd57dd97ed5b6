using System;
using UnityEngine;

/// <summary>
/// A screen capture component: startCapture takes a shot and hands its file path and texture on.
/// </summary>
public class CaptureImage : MonoBehaviour
{
    public virtual void Start() { }

    public virtual void Update() { }

    public virtual void startCapture(Action<string, Texture2D> onCaptureDone) { }

    public virtual void stopCapture() { }
}
