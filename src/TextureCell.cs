using System;
using UnityEngine;

/// <summary>
/// A material (or scene) thumbnail of a part; a click raises OnCellClick.
/// </summary>
public class TextureCell : MonoBehaviour
{
    public static Action<TextureCell> OnCellClick;
    public int type;
    public string partname = "";
    public string matname = "";

    public void OnClick()
    {
        if (OnCellClick != null)
        {
            OnCellClick(this);
        }
    }
}
