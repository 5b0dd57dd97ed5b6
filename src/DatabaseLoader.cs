/*
 * Holds a static database path shared through the class; Update does nothing.
 */
using UnityEngine;

public class DatabaseLoader : MonoBehaviour
{
    #region MONOBEHAVIOUR_METHODS

    public static string DataBasePath;
    private bool mLoaded = false;
    void Update()
    {
    }


    #endregion // MONOBEHAVIOUR_METHODS
}
