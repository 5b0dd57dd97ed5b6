/// <summary>
/// A message one page sends to another through BasePage.SendMsg.
/// </summary>
public class UICoreMsg
{
    public enum MsgType
    {
        MSG_CLOSE,
        MSG_SET_FRONT,
    }

    public int mPeriod;
    public UICoreEventParam mMessage;
    public BasePage mFromPage;
    public string mMsgData;
}
