/*
 * Declares what a channel client offers the game: a debug level, channel setup from a JSON string,
 * login and logout, paying for a product, and pause, resume and destroy hooks, with charge,
 * payment and login outcomes reported through its events rather than as return values.
 */
using System;

namespace MaxChannelSDK
{
    /// <summary>
    /// Passed to the channel SDK as an int.
    /// </summary>
    public enum DebugLevel
    {
        /// <summary>
        /// The members count up from 0, so None is 0 and Debug is 4.
        /// </summary>
        None,
        Error,
        Warning,
        Info,
        Debug,
    }

    public interface IChannelClient
    {
        event EventHandler<MaxChargeRequestEventArgs> OnChargeRequest;
        event EventHandler<MaxPaySuccessEventArgs> OnPaySuccess;
        event EventHandler<MaxPayFailedEventArgs> OnPayFailed;
        event EventHandler<MaxLoginSuccessEventArgs> OnLoginSuccess;
        event EventHandler<MaxLoginFailedEventArgs> OnLoginFailed;

        void SetDebugLevel(DebugLevel level);
        void InitChannel(string json);
        bool IsLogin();
        void Login();
        void Logout();
        void Pay(string product);
        void OnPause();
        void OnResume();
        void OnDestory();
    }
}
