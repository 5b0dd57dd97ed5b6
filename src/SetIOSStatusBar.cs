/*
 * The static _Show method has an empty body, so calling it does nothing.
 */
using UnityEngine;

public class SetIOSStatusBar
{
    public static void _Show()
    {
    }
}
