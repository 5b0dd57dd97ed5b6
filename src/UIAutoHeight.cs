using UnityEngine;

/// <summary>
/// Sizes its object's height to the screen height divided by divideBy.
/// </summary>
public class UIAutoHeight : MonoBehaviour
{
    public float divideBy = 1f;

    public virtual void OnEnable()
    {
        RectTransform rect = transform as RectTransform;
        if (rect != null && divideBy > 0)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height / divideBy);
        }
    }
}
