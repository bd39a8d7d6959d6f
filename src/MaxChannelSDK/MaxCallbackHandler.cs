/*
 * Event argument types for the channel client's login, payment and charge-request events. Each
 * carries a Result flag and the Message string passed through from the native side. The five
 * classes share one shape but are separate types, so a handler is tied to one event.
 * ChannelClientAndroid fills Result itself: true for the two success events and false for the
 * failure and charge-request events.
 */
using UnityEngine;
using System;

namespace MaxChannelSDK
{
    public class MaxLoginSuccessEventArgs : EventArgs
    {
        public bool Result
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }

    public class MaxLoginFailedEventArgs : EventArgs
    {
        public bool Result
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }

    public class MaxPaySuccessEventArgs : EventArgs
    {
        public bool Result
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }

    public class MaxChargeRequestEventArgs : EventArgs
    {
        public bool Result
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }

    public class MaxPayFailedEventArgs : EventArgs
    {
        public bool Result
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }

}
