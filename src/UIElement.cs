using UnityEngine;

/// <summary>
/// A layout value set on a prefab (a cell's height).
/// </summary>
public class UIElement : MonoBehaviour
{
    public float value;

    public float getValue()
    {
        return value;
    }
}
