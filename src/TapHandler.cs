using UnityEngine;

/// <summary>
/// Counts mouse-button releases. A second release within DOUBLE_TAP_MAX_DELAY seconds makes a
/// double tap, otherwise a single tap.
/// </summary>
public class TapHandler : MonoBehaviour
{
    public delegate void TapEvent();

    private const float DOUBLE_TAP_MAX_DELAY = 0.5f;

    private int mTapCount;
    private float mTimeSinceLastTap;
    private MenuAnimator mMenuAnim;

    public TapEvent OnDoubleClick;
    public TapEvent OnSingleClick;


    private void Start()
    {
        mTapCount = 0;
        mTimeSinceLastTap = 0f;
        mMenuAnim = FindObjectOfType<MenuAnimator>();
    }


    private void Update()
    {
        // While the menu is visible, tap state is discarded, so touches on the menu never count as
        // taps.
        if (mMenuAnim && mMenuAnim.IsVisible())
        {
            // menu is active, reset the tap state
            mTapCount = 0;
            mTimeSinceLastTap = 0f;
        }
        else
        {
            // handle tap
            HandleTap();
        }
    }

    private void HandleTap()
    {
        // The count is checked before this frame's release is added, so a tap is reported one
        // frame later at the earliest.
        if (mTapCount == 1)
        {
            mTimeSinceLastTap += Time.deltaTime;

            // A single tap is confirmed only after the full 0.5 s has passed without a second
            // release.
            if (mTimeSinceLastTap > DOUBLE_TAP_MAX_DELAY)
            {
                // max allowed interval between 2 consecutive taps
                // has passed so this can only be a single tap
                OnSingleTapConfirmed();
                
                // reset the tap count
                mTapCount = 0;
                mTimeSinceLastTap = 0f;
            }
        }
        else if (mTapCount == 2)
        {
            OnDoubleTap();
            mTimeSinceLastTap = 0f;
            // reset the tap count
            mTapCount = 0;
        }

        if (Input.GetMouseButtonUp(0))
        {
            mTapCount++;
        }
    }

    /// <summary>
    /// Called when a single tap gesture is detected
    /// </summary>
    protected virtual void OnSingleTapConfirmed()
    {
        CameraSettings camSettings = GetComponentInChildren<CameraSettings>();
        if (camSettings)
            camSettings.TriggerAutofocusEvent();
        if (OnSingleClick != null)
            OnSingleClick();
    }
    /// <summary>
    /// Called when a double tap gesture is detected
    /// </summary>
    protected virtual void OnDoubleTap()
    {
        if (OnDoubleClick != null)
            OnDoubleClick();
    }
    
}
