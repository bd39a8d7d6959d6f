/*
 * IChannelClient that does nothing except log the name of each method called. It never raises any
 * of its events, so code waiting for a login or pay callback keeps waiting. IsLogin always reports
 * false. ChannelClientFactory never returns this class.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace MaxChannelSDK
{
    public class MaxDummyClient : IChannelClient
    {
        public MaxDummyClient()
        {
            // GetCurrentMethod names the constructor ".ctor", so this logs "MaxDummyClient .ctor".
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// These events exist only to satisfy the interface; nothing in this class invokes them.
        /// </summary>
        public event EventHandler<MaxChargeRequestEventArgs> OnChargeRequest;
        public event EventHandler<MaxPaySuccessEventArgs> OnPaySuccess;
        public event EventHandler<MaxPayFailedEventArgs> OnPayFailed;
        public event EventHandler<MaxLoginSuccessEventArgs> OnLoginSuccess;
        public event EventHandler<MaxLoginFailedEventArgs> OnLoginFailed;

        public void SetDebugLevel(DebugLevel level)
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        public void InitChannel(string json)
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        public bool IsLogin()
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
            return false;
        }

        public void Login()
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        public void Logout()
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        public void Pay(string product)
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        public void OnPause()
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        public void OnResume()
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }

        public void OnDestory()
        {
            Debug.Log("MaxDummyClient " + MethodInfo.GetCurrentMethod().Name);
        }
    }
}
