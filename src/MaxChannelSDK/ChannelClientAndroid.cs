/*
 * Connects the IChannelClient interface to a Java plugin object on Android. Requests go out
 * through Client.Call, by Java method name. Results come back when the Java side invokes the
 * lower-case onX methods on this proxy, and those raise the matching C# events. The constructor
 * must run first, because it builds Client from the current Unity activity with this proxy as its
 * listener. Callbacks do nothing when no handler is subscribed, so subscribe before calling Login
 * or Pay.
 */
using UnityEngine;
using System;

namespace MaxChannelSDK
{
    /// <summary>
    /// Extends AndroidJavaProxy so that Java can call its public methods as implementations of the
    /// listener interface named in ChannelUtils.
    /// </summary>
    public class ChannelClientAndroid : AndroidJavaProxy, IChannelClient
    {
        public event EventHandler<MaxLoginSuccessEventArgs> OnLoginSuccess;

        public event EventHandler<MaxLoginFailedEventArgs> OnLoginFailed;

        public event EventHandler<MaxChargeRequestEventArgs> OnChargeRequest;

        public event EventHandler<MaxPaySuccessEventArgs> OnPaySuccess;

        public event EventHandler<MaxPayFailedEventArgs> OnPayFailed;

        /// <summary>
        /// Java-side manager object. It is set only in the constructor, and every request method
        /// uses it.
        /// </summary>
        private AndroidJavaObject Client;

        /// <summary>
        /// Passes the listener interface name to AndroidJavaProxy. That name has to match the Java
        /// interface the plugin calls back through, or no callback reaches this object.
        /// </summary>
        public ChannelClientAndroid() : base(ChannelUtils.ChannelListenerClassName)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass(ChannelUtils.UnityActivityClassName);
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            Client = new AndroidJavaObject(ChannelUtils.ChannelManagerClassName, currentActivity, this);
        }

        public void SetDebugLevel(DebugLevel level)
        {
            // The enum is sent as its int value, so the Java side must use the same numbering.
            Client.Call("SetDebugLevel", (int)level);
        }

        public void InitChannel(string json)
        {
            Debug.Log("ChannelClientAndroid InitChannel:");
            Client.Call("InitChannel", json);
        }

        public bool IsLogin()
        {
            return Client.Call<bool>("IsLogin");
        }

        public void Login()
        {
            Client.Call("Login");
        }

        public void Logout()
        {
            Client.Call("Logout");
        }

        public void Pay(string product)
        {
            Client.Call("Pay", product);
        }

        public void OnPause()
        {
            Client.Call("OnPause");
        }

        public void OnResume()
        {
            Client.Call("OnResume");
        }

        public void OnDestory()
        {
            Client.Call("OnDestory");
        }

        /// <summary>
        /// Java calls these methods by their exact lower-case names, so renaming them breaks the
        /// callback path. Result is set to true here and to false in onPayFailed; Java does not
        /// supply it.
        /// </summary>
        public void onPaySuccess(string msg)
        {
            if (OnPaySuccess != null)
            {
                MaxPaySuccessEventArgs args = new MaxPaySuccessEventArgs
                {
                    Result = true,
                    Message = msg
                };
                OnPaySuccess(this, args);
            }
        }

        public void onPayFailed(string msg)
        {
            if (OnPayFailed != null)
            {
                MaxPayFailedEventArgs args = new MaxPayFailedEventArgs
                {
                    Result = false,
                    Message = msg
                };
                OnPayFailed(this, args);
            }
        }

        public void onLoginSuccess(string msg)
        {
            if (OnLoginSuccess != null)
            {
                MaxLoginSuccessEventArgs args = new MaxLoginSuccessEventArgs
                {
                    Result = true,
                    Message = msg
                };
                OnLoginSuccess(this, args);
            }
        }

        public void onLoginFailed(string msg)
        {
            if (OnLoginFailed != null)
            {
                MaxLoginFailedEventArgs args = new MaxLoginFailedEventArgs
                {
                    Result = false,
                    Message = msg
                };
                OnLoginFailed(this, args);
            }
        }

        /// <summary>
        /// Result is always false for a charge request; only the message comes from Java.
        /// </summary>
        public void onChargeRequest(string msg)
        {
            if (OnChargeRequest != null)
            {
                MaxChargeRequestEventArgs args = new MaxChargeRequestEventArgs
                {
                    Result = false,
                    Message = msg
                };
                OnChargeRequest(this, args);
            }
        }
    }
}
