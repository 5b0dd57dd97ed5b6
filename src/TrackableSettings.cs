/*
 * Stores an extended tracking flag that only subclasses can set. Switching tracking and activating
 * a dataset do nothing here, and the dataset name is always empty.
 */
using UnityEngine;

public class TrackableSettings: MonoBehaviour
{
    protected bool mExtTrackingEnabled = false;

    public bool IsExtendedTrackingEnabled()
    {
        return mExtTrackingEnabled;
    }

    public virtual void SwitchExtendedTracking(bool extTrackingEnabled)
    {

    }

    public string GetActiveDatasetName()
    {
        return string.Empty;
    }

    public void ActivateDataSet(string datasetName)
    {

    }
}
