/*
 * MaxChannelPlugin wraps the channel client returned by ChannelClientFactory, forwarding every
 * call to it unchanged and re-raising each of its events with the plugin as sender. Event
 * forwarding is wired in the constructor, so the plugin's subscribers receive client events from
 * the moment it exists. ChannelPaySuccessData holds the identifiers of a completed payment and
 * compares them field by field.
 */
using System;
using UnityEngine;

namespace MaxChannelSDK
{
    [Serializable]
    public class ChannelPaySuccessData
    {
        [SerializeField]
        public string OrderId;
        [SerializeField]
        public string UserId;
        [SerializeField]
        public string ProductId;

        public ChannelPaySuccessData()
        {

        }

        /// <summary>
        /// Two records are equal only when the order, user and product ids all match exactly, case
        /// included.
        /// </summary>
        public bool IsEqual(ChannelPaySuccessData data)
        {
            if (OrderId != data.OrderId || UserId != data.UserId || ProductId != data.ProductId)
            {
                return false;
            }

            return true;
        }
    }

    public class MaxChannelPlugin : IChannelClient
    {
        /// <summary>
        /// Assigned once in the constructor; every method forwards to it.
        /// </summary>
        private IChannelClient client;

        public MaxChannelPlugin()
        {
            Debug.Log("MaxChannelPlugin.cs");
            client = ChannelClientFactory.BuildChannelClient();

            // Runs once here; a second call would add each forwarding handler again and raise
            // every event twice.
            ConfigureEvents();
        }
        /// <summary>
        /// Subscribers receive this plugin, not the inner client, as the sender.
        /// </summary>
        public event EventHandler<MaxPaySuccessEventArgs> OnPaySuccess;
        public event EventHandler<MaxPayFailedEventArgs> OnPayFailed;
        public event EventHandler<MaxLoginSuccessEventArgs> OnLoginSuccess;
        public event EventHandler<MaxLoginFailedEventArgs> OnLoginFailed;
        public event EventHandler<MaxChargeRequestEventArgs> OnChargeRequest;
        public void SetDebugLevel(DebugLevel level)
        {
            client.SetDebugLevel(level);
        }

        public void InitChannel(string json)
        {
            Debug.Log("client InitChannel:");
            client.InitChannel(json);
        }

        public bool IsLogin()
        {
            return client.IsLogin();
        }

        public void Login()
        {
            client.Login();
        }

        public void Logout()
        {
            client.Logout();
        }

        public void Pay(string product)
        {
            client.Pay(product);
        }

        public void OnPause()
        {
            client.OnPause();
        }

        public void OnResume()
        {
            client.OnResume();
        }

        public void OnDestory()
        {
            client.OnDestory();
        }

        private void ConfigureEvents()
        {
            client.OnChargeRequest += (sender, args) =>
            {
                // Client events that have no subscriber on the plugin are dropped.
                if (this.OnChargeRequest != null)
                {
                    OnChargeRequest(this, args);
                }
            };

            client.OnPaySuccess += (sender, args) =>
            {
                if (this.OnPaySuccess != null)
                {
                    OnPaySuccess(this, args);
                }
            };

            client.OnPayFailed += (sender, args) =>
            {
                if (this.OnPayFailed != null)
                {
                    OnPayFailed(this, args);
                }
            };

            client.OnLoginSuccess += (sender, args) =>
            {
                if (this.OnLoginSuccess != null)
                {
                    OnLoginSuccess(this, args);
                }
            };

            client.OnLoginFailed += (sender, args) =>
            {
                if (this.OnLoginFailed != null)
                {
                    OnLoginFailed(this, args);
                }
            };
        }
    }


} // namespace: MaxChannelSDK
