/*
 * Holds a message name together with the delegate registered for it, both stored as public mutable
 * fields.
 */
namespace JalvaTia
{
    public class NotificationData
    {
        public string MsgName;
        public OnNotificationDelegate Listener;
        public NotificationData(string Msg, OnNotificationDelegate listener)
        {
            MsgName = Msg;
            Listener = listener;
        }
    }
  
}
