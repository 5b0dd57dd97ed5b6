namespace Loader
{
    public class DownloadGlobal : DownloadBase
    {
    }
}
