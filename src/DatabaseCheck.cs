/*
 * Shows or hides an error overlay. It takes the first Canvas among the children, inactive ones
 * included, and either enables it and moves its parent to the origin, or disables it and moves the
 * parent away.
 */
using UnityEngine;

public class DatabaseCheck : MonoBehaviour
{
    #region MONOBEHAVIOUR_METHODS

    void Start()
    {
    }

    public void CloseErrorDialog()
    {
        Canvas canvasTest = GetComponentsInChildren<Canvas>(true)[0];
        if (canvasTest)
        {
            canvasTest.enabled = false;
            canvasTest.gameObject.SetActive(false);
            // Shifts the parent two screen widths along x, out of view.
            canvasTest.transform.parent.transform.position = 2 * Vector3.right * Screen.width;
        }
    }

    void FindDatasets()
    {
    }

    void ShowError()
    {
        Canvas canvasTest = GetComponentsInChildren<Canvas>(true)[0];
        if (canvasTest)
        {
            canvasTest.enabled = true;
            canvasTest.gameObject.SetActive(true);
            canvasTest.transform.parent.transform.position = Vector3.zero;
        }
    }

    #endregion // MONOBEHAVIOUR_METHODS
}
