using UnityEngine;

/// <summary>
/// The loading indicator that pages show while a request runs.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
}
