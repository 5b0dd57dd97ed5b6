/// <summary>
/// The status HttpProxy hands its callbacks: the reply's own status, or ERR_CONNECT when no reply
/// could be read.
/// </summary>
public class ResultCode
{
    public const int SUCCESS = 0;
    public const int ERR_CONNECT = -1;
}
