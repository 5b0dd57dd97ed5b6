namespace Loader
{
    /// <summary>
    /// The scan page's loader: targets found by the camera.
    /// </summary>
    public class DownloadDevice : DownloadBase
    {
        public bool isLost()
        {
            return true;
        }

    }
}
