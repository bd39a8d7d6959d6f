/*
 * Runs in-app purchases through the channel SDK, records each paid order locally until a
 * validation server confirms it, then grants the purchased goods. A payment success from the SDK
 * is saved to an encrypted PlayerPrefs list and sent for server validation. The server reply comes
 * back through ServerCallback to PaySuccess, which checks the returned sign against CurIAPData and
 * grants gold, a promotion or a beginner package. Pending orders are reloaded in Awake and
 * revalidated from OnEnable, so a payment interrupted before validation is retried on a later run.
 */
using System;
using System.Collections.Generic;
using MaxChannelSDK;
using JalvaTia;
using UnityEngine;
using Common.Cryptography;
using System.Text.RegularExpressions;

public class IAPManager : MonoBehaviour {
	public static IAPManager DefaultCenter{
		get{ return instance;}
	}
	private static IAPManager instance = null;
	//预留加密
	public string DataEncryptionKey = "YOUR_DATA_ENCRYPTION_KEY";

	/// <summary>
	/// The single order awaiting a server reply; each new payment success or restore overwrites it,
	/// so PaySuccess always acts on the most recently sent order.
	/// </summary>
	ChannelPaySuccessData CurIAPData;
	public List<ChannelPaySuccessData> ListIAPData = new List<ChannelPaySuccessData>();
	/// <summary>
	/// Written after every encrypted order on save; on load each of its characters is used as a
	/// separator on its own.
	/// </summary>
	public string PaySeparate = "||;||";


	public List<IAPPurchaser> ListIAPPurchaser = new List<IAPPurchaser>();

	/// <summary>
	/// Limits restoring to once per enable; OnDisable clears it so re-enabling validates pending
	/// orders again.
	/// </summary>
	bool IsRestore;
	void Awake(){
		instance = this;
		DataEncryption.Init(DataEncryptionKey);
		IAPServerValidate.Instance.SetServerCallback(ServerCallback);
		LoadHistoryOrder ();
	}
	
	void Start () {
		// These handlers are registered in Start, after Awake has loaded history, so a success
		// that arrives is merged into the already loaded list.
		ChannelSDKPlugin.Instance.SetPaySuccessCallback(ChannelPaySuccess, true);
		ChannelSDKPlugin.Instance.SetChargeRequestCallback (ChargeRequest, true);
		ChannelSDKPlugin.Instance.SetPayFailedCallback (ChannelPayFailed, true);

	}
	
	void OnEnable () {
		if (!IsRestore) {
			RestoreIAP();
			IsRestore = true;
		}
	}
	
	void OnDisable () {
		IsRestore = false;
	}

	CallBackFunction _SuccessCallBack;
	CallBackContextFunction _FailedCallBack;
	/// <summary>
	/// The callbacks are stored before the lookup, so an unknown productID returns silently yet
	/// still replaces any earlier callbacks.
	/// </summary>
	public void BuyProductID (string productID, CallBackFunction successCallBack, CallBackContextFunction failedCallBack) {
		_SuccessCallBack = successCallBack;
		_FailedCallBack = failedCallBack;

		IAPPurchaser purchase = ListIAPPurchaser.Find(data => data.productId == productID);
		if (purchase == null) {
			return;
		}
		string googleproductID = purchase.GooglePlayIdentifier;


		ChannelSDKPlugin.Instance.Pay (googleproductID);

	}

	/// <summary>
	/// Set while a promotion purchase is in flight; PaySuccess uses it to choose what to grant when
	/// the paid product matches no IAPPurchaser.
	/// </summary>
	private PromotionData CurPromotionData;
	public void BuyPromotionProduct(PromotionData data){
		if (data == null) {
			return;		
		}

		CurPromotionData = data;
		ChannelSDKPlugin.Instance.Pay(data.productid,data.productname,
		                              data.nowprice.ToString(),
		                              data.virtualcurrencyamount.ToString());
	}

	public BeginnerPackage BeginnerPackageData;
	public void BuyBeginnerGift(BeginnerPackage beginnerPackages){
		if (beginnerPackages == null) {
			return;		
		}
		BeginnerPackageData = beginnerPackages;
		// Sends the package money as the price and a fixed virtual amount of 1.
		ChannelSDKPlugin.Instance.Pay(beginnerPackages.ProductId,beginnerPackages.ProductName,
		                              beginnerPackages.Money.ToString(),1.ToString());
	}

	void ChargeRequest(object sender,MaxChargeRequestEventArgs args){
		ChargeRequestData data = UnityEngine.JsonUtility.FromJson<ChargeRequestData> (args.Message);
		// Double.Parse throws on a non-numeric amount string, so both amounts must arrive as plain
		// numbers.
		TalkingGASDK.Instance.OnChargeRequest (data.OrderId, data.ProductId, Double.Parse (data.CurrencyAmount), data.CurrencyType, Double.Parse (data.VirtualCurrencyAmount), data.PaymentType);
	}

	void ChannelPaySuccess (object sender, MaxPaySuccessEventArgs args) {
		MaxChannelSDK.ChannelPaySuccessData data = UnityEngine.JsonUtility.FromJson<MaxChannelSDK.ChannelPaySuccessData> (args.Message);
		// The order is persisted before validation starts, so it survives a crash or a lost server
		// reply and is retried by RestoreIAP.
		SaveOrderId (data, true);
		CurIAPData = data;
		string sign = IAPMD5.GetMD5Hash (data.OrderId + "YOUR_IAP_SIGN_KEY");

		IAPServerValidate.Instance.StartServerValidate (data.OrderId, sign);
	}

	void ChannelPayFailed(object sender, MaxPayFailedEventArgs args) {
		CurPromotionData = null;
		if (_FailedCallBack != null) {
			_FailedCallBack (args.Message);
		}
	}

	void ServerCallback(bool error, string msg){		
		if (!error) {
			// Strips line breaks and tabs from the reply before it is parsed as JSON.
			string json = Regex.Replace(msg, @"[\r\n\t]", string.Empty);
			Debug.Log (json);

			ServerData serverData =	UnityEngine.JsonUtility.FromJson<ServerData>(json);
			PaySuccess(serverData);
		} else {
			
		}
	}

	void PaySuccess(ServerData data){		
		if (CurIAPData == null) {
			return;
		}

		//验证购买凭据					
		string sign = IAPMD5.GetMD5Hash ("YOUR_IAP_SIGN_KEY" + CurIAPData.OrderId);
		bool psuccess = false;
		if(data.sign == sign){
			psuccess = true;
		}

		IAPPurchaser pitem = null;
		// A paid product is matched by its Google Play identifier; a match means a regular gold
		// purchase.
		pitem = ListIAPPurchaser.Find(sdata => sdata.GooglePlayIdentifier == CurIAPData.ProductId);
		if (pitem != null) {			
			if(psuccess){
				GlobalManager.DefaultCenter.BuySuccess(pitem.GoldCount);	
				RemoveOrderId(CurIAPData);
				TalkingGASDK.Instance.OnChargeSuccess(CurIAPData.OrderId);		
			}
			// Validates the last order still stored; after a successful removal this moves on to
			// the next pending one, and an empty list does nothing.
			RestoreIAP();
		} else {
			// Promotion data is checked before beginner package data, and each is cleared after
			// granting so it is not granted twice.
			if(CurPromotionData != null){
				PayPromotionSuccess(CurPromotionData);
				TalkingGASDK.Instance.OnChargeSuccess(CurIAPData.OrderId);
				CurPromotionData = null;
			}else if(BeginnerPackageData != null){
				PayBeginnerPackageSuccess();
				TalkingGASDK.Instance.OnChargeSuccess(CurIAPData.OrderId);
				BeginnerPackageData = null;
			}
		}
	}

	public void PayPromotionSuccess(PromotionData promotionData){
		int count = promotionData.package.Count;
		List<PromotionPackage> tempList = promotionData.package;
		for (int i = 0; i < count;i++) {
			PromotionPackage promotionPackage =  tempList[i];
			PromotionType promotionType = GetPromotionType(promotionPackage.name);
			int count2 = promotionPackage.count;
			// Negative counts are skipped, while zero is still passed on.
			if (count2 < 0 ) {
				continue;
			}
			switch (promotionType) {
			case PromotionType.Coin:
				GlobalManager.DefaultCenter.ChangeMoney (count2);
				break;
			case PromotionType.Attack:
				GlobalManager.DefaultCenter.ChangeAttack (count2);
				break;
			case PromotionType.Defense:
				GlobalManager.DefaultCenter.ChangeDefense (count2);
				break;
			case PromotionType.YellowKey:
				GlobalManager.DefaultCenter.GetKey (OpenDoor.KeyYellow, count2);
				break;
			case PromotionType.BlueKey:
				GlobalManager.DefaultCenter.GetKey (OpenDoor.KeyBlue, count2);
				break;
			case PromotionType.RedKey:
				GlobalManager.DefaultCenter.GetKey (OpenDoor.KeyRed, count2);
				break;
			}			
		}
		// Sends the event once after all items are granted.
		NotificationDelegateCenter.DefaultCenter.dispatchEvent(PromotionManager.PromotionBuy);	
	}


	public void PayBeginnerPackageSuccess(){
		List<BeginnerGiftContent> beginnerGifts = BeginnerPackageData.ListBeginnerGifts;
		Debug.Log ("PayBeginnerPackageSuccess");
		// Walks the gifts from last to first; for example, with three gifts the indices visited
		// are 2, 1, 0.
		for (int i = beginnerGifts.Count - 1; i >= 0;i--) {
			BeginnerGiftContent beginnerGift = beginnerGifts[i];
			PromotionType promotionType = beginnerGift.Type;
			int count = beginnerGift.Count;
			if (count < 0) {
				continue;
			}
			Debug.Log ("PayBeginnerPackageSuccess i :" + i + " type:" + promotionType );
			switch (promotionType) {
			case PromotionType.Money:
				// Money grants go through the same path as a regular gold purchase, while Coin
				// changes money directly.
				GlobalManager.DefaultCenter.BuySuccess (count);
				break;
			case PromotionType.Coin :
				GlobalManager.DefaultCenter.ChangeMoney(count);
				break;
			case PromotionType.Attack:
				GlobalManager.DefaultCenter.ChangeAttack (count);
				break;
			case PromotionType.Defense:
				GlobalManager.DefaultCenter.ChangeDefense (count);
				break;
			case PromotionType.YellowKey:
				GlobalManager.DefaultCenter.GetKey (OpenDoor.KeyYellow, count);
				break;
			case PromotionType.BlueKey:
				GlobalManager.DefaultCenter.GetKey (OpenDoor.KeyBlue, count);
				break;
			case PromotionType.RedKey:
				GlobalManager.DefaultCenter.GetKey (OpenDoor.KeyRed, count);
				break;
			}

		}
		NotificationDelegateCenter.DefaultCenter.dispatchEvent(UIBeginnerGift.PurchaseBeginnerGift);	
	}

	PromotionType GetPromotionType(string name){
		PromotionType specificType = PromotionType.Coin;
		// Returns the first type from Coin to RedKey whose enum name contains the given name; if
		// none matches, Coin is returned.
		for (PromotionType promotion = PromotionType.Coin; promotion <= PromotionType.RedKey; promotion ++) {
			string tempName = promotion.ToString ();
			if(tempName.Contains(name)){
				specificType = promotion; 
				break;
			}
		}
		return specificType;
	}

	void RestoreIAP(){

		if (ListIAPData.Count > 0) {
			// Picks the newest stored order and signs it the same way as a fresh payment.
			CurIAPData = ListIAPData[ListIAPData.Count - 1];	
			string sign = IAPMD5.GetMD5Hash (CurIAPData.OrderId + "YOUR_IAP_SIGN_KEY");
			IAPServerValidate.Instance.StartServerValidate(CurIAPData.OrderId,sign);			
		}
	}

	void LoadHistoryOrder ()
	{
		string orderKey = "IAPOrder";
		string ordersStr = PlayerPrefs.GetString (orderKey, string.Empty);
		// String.Split always returns at least one element; an empty stored string gives a single
		// empty entry, and separator runs give several, which the loop skips.
		string[] orderStrs = ordersStr.Split(PaySeparate.ToCharArray());
		if (orderStrs.Length == 0) {
			return;
		}
		foreach (var o in orderStrs) {
			if(o == string.Empty){
				continue;
			}
			Debug.Log("LoadHistoryOrder :" + o);

			string dorderStr = Common.Cryptography.AES.Decrypt (o,DataEncryptionKey, null, null);
			MaxChannelSDK.ChannelPaySuccessData orderData = UnityEngine.JsonUtility.FromJson<MaxChannelSDK.ChannelPaySuccessData>(dorderStr);				
			// Uses the default of not writing storage, so loading does not rewrite what it is
			// reading, and orders equal to one already held are ignored.
			SaveOrderId(orderData);
		}
	}

	//删除订单
	public void RemoveOrderId(ChannelPaySuccessData data, bool isSaveStorage = true){
		ChannelPaySuccessData tempOrder = ListIAPData.Find (sdata => sdata.IsEqual (data));
		if (tempOrder != null) {
			ListIAPData.Remove (tempOrder);
			if(isSaveStorage){
				SaveToStorage ();
			}
		}
	}

	//添加订单
	public void SaveOrderId(ChannelPaySuccessData data, bool isSaveStorage = false){
		// Orders are deduplicated by IsEqual, so a payment reported twice is stored once.
		ChannelPaySuccessData tempData = ListIAPData.Find (sdata => sdata.IsEqual (data));

		if (tempData == null) {
			ListIAPData.Add (data);
			if (isSaveStorage) {
				SaveToStorage (); 
			}
		} else {

		}

	}

	public void SaveToStorage(){
		string ordersStr = string.Empty;
		for (int i = 0; i < ListIAPData.Count; i++) {
			ChannelPaySuccessData data = ListIAPData [i];
			string orderStr = UnityEngine.JsonUtility.ToJson (data);
			// Each order is serialised to JSON and AES-encrypted on its own, then followed by the
			// separator, so the stored string ends with a separator.
			ordersStr = ordersStr + Common.Cryptography.AES.Encrypt (orderStr, DataEncryptionKey, null, null) + PaySeparate;
		}					

		string orderKey = "IAPOrder";
		string storeKey = orderKey;
		// Replaces the whole stored list each time; an empty list writes an empty string.
		PlayerPrefs.SetString(storeKey,ordersStr);
		PlayerPrefs.Save();
	}

	public void TestSaveOrder(){
	}

	public void TestLoadOrder(){
		LoadHistoryOrder ();

	}
}
