/// <summary>
/// UITelegram
/// UIMessageDispatcher投递给UIEntity的消息
/// </summary>

namespace Belvator.Message
{
    public class UITelegram
    {
        public int _msgId;
        public object _extraInfo;

        public UITelegram(int msgId, object sender, int receiver, object extraInfo, object extraInfo2)
        {
            _msgId = msgId;
            _extraInfo = extraInfo;
        }
    }
}
