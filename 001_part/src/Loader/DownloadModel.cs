namespace Loader
{
    public class DownloadModel : DownloadBase
    {
    }
}
