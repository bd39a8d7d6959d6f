using System.Collections;
using System.Collections.Generic;

namespace JalvaTia
{
    public delegate void OnNotificationDelegate(Notification notification);

    /// <summary>
    /// What a listener receives: the data passed to dispatchEvent, or null.
    /// </summary>
    public class Notification
    {
        public Hashtable data;
        public Notification(Hashtable data)
        {
            this.data = data;
        }
    }

    /// <summary>
    /// Message bus shared by the whole game. Listeners run in the order they were added; a
    /// listener added or removed during a dispatch takes effect from the next dispatch.
    /// </summary>
    public class NotificationDelegateCenter
    {
        private static NotificationDelegateCenter instance = new NotificationDelegateCenter();
        public static NotificationDelegateCenter DefaultCenter
        {
            get { return instance; }
        }

        private List<NotificationData> ListListener = new List<NotificationData>();

        public void addEventListener(string msgName, OnNotificationDelegate listener)
        {
            ListListener.Add(new NotificationData(msgName, listener));
        }

        /// <summary>
        /// Removes every registration of this listener under this name.
        /// </summary>
        public void removeEventListener(string msgName, OnNotificationDelegate listener)
        {
            ListListener.RemoveAll(nd => nd.MsgName == msgName && nd.Listener == listener);
        }

        public void dispatchEvent(string msgName, Hashtable data = null)
        {
            Notification notification = new Notification(data);
            List<NotificationData> listeners = ListListener.FindAll(nd => nd.MsgName == msgName);
            for (int i = 0; i < listeners.Count; i++)
            {
                listeners[i].Listener(notification);
            }
        }
    }
}
