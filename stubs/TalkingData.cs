// Stand-in for the TalkingData game analytics SDK (TalkingGASDK): records each call to Debug.Log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Calls only write a Debug.Log line, while the real SDK sends them to TalkingData's analytics
/// service.
/// </summary>
public class TalkingGASDK
{
    public static TalkingGASDK Instance { get; } = new TalkingGASDK();

    public void OnEvent(string eventId, Dictionary<string, object> eventData) =>
        Debug.Log("TalkingData OnEvent " + eventId + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");

    public void OnPurchase(string item, int number, double price) =>
        Debug.Log("TalkingData OnPurchase " + item + " x" + number + " price " + price);

    public void OnUse(string item, int number) =>
        Debug.Log("TalkingData OnUse " + item + " x" + number);

    public void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) =>
        Debug.Log("TalkingData OnChargeRequest " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + virtualCurrencyAmount + " " + paymentType);

    public void OnChargeSuccess(string orderId) =>
        Debug.Log("TalkingData OnChargeSuccess " + orderId);
}
