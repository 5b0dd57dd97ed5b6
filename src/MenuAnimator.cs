using UnityEngine;

/// <summary>
/// A menu that slides in and out; visible while its object is active.
/// </summary>
public class MenuAnimator : MonoBehaviour
{
    public bool IsVisible()
    {
        return gameObject.activeInHierarchy;
    }
}
