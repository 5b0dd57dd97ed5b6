// Stand-in for the Vuforia plug-in's sample scripts used here: CameraSettings (camera focus).
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
    public int AutofocusRequests { get; private set; }
    public void TriggerAutofocusEvent() { AutofocusRequests++; }
}
