namespace Loader
{
    /// <summary>
    /// The model viewer's loader: one model at a time, which a pinch scales.
    /// </summary>
    public class DownloadModel : DownloadBase
    {
        protected override UICoreEventTag LoadedEvent
        {
            get { return EventTag.Model_Loaded; }
        }

        protected override bool PinchScales
        {
            get { return true; }
        }
    }
}
