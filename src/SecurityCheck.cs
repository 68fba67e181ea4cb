/*
 * Holds the process-wide purchase flag. At start, when the network is reachable, SecurityCheck
 * keeps its object across scene loads, asks the activation endpoint for this device's status, and
 * fetches the price order into PayInfo.Info. Status 0 with a validation hash that checks against
 * the device UUID plus the random code sets the flag. Status 10002 clears a flag that was already
 * set and warns the user.
 */
using UnityEngine;
using UniRx;
using LitJson;
using CryptSharp;
using Belvator.AndroidBridge;

public class UnitySecurity
{
	/// <summary>
	/// Starts false each launch and is also set by PurchaseMessageManage after a verified
	/// activation.
	/// </summary>
	public static bool isPurchased = false;
}

public class SecurityCheck : MonoBehaviour
{
    void Start()
    {
        // Without a network connection neither request is made, and isPurchased keeps its current
        // value.
        if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Debug.Log("xxxx");
			DontDestroyOnLoad(gameObject);
			
			// 获取支付宝支付激活状态
			ObservableWWW.Get(UrlManager.CHINESE_ALIPAY_GET_ACTIVATION)
				.Subscribe( data => 
			          	 {
							LitJson.JsonData json = JsonMapper.ToObject(data);
							int statusCode = (int)json["status_code"];
							if(statusCode == 0)
							{
								string validation = json["result"]["validation"].ToString();
								string random = json["result"]["random_code"].ToString();
							
								bool result = Crypter.CheckPassword(AndroidInterfaceBridge.DeviceUUID + random, validation);
								if(result)
								{
									UnitySecurity.isPurchased = true;
								}
							}
							else if(statusCode == 10002 && UnitySecurity.isPurchased)
							{
								UnitySecurity.isPurchased = false;
								AndroidToastUtil.Instance.MakeToast("您可能是盗版软件的受害者，请关注（趣学小屋），联系客服", AndroidToastUtil.Duration.LENGTH_SHORT);
							}
							return;
			          	 });
			
			GetPriceOrder();   
		}
    }

	void GetPriceOrder()
	{
		string url = "http://api.shop.example/v1/alipay/order?bundle=com.belvator.letters";
		ObservableWWW.Get(url)
			.Subscribe( data => 
			           {
						LitJson.JsonData json = JsonMapper.ToObject(data);
						int statusCode = (int)json["status_code"];
						if(statusCode == 0)
						{
							string payInfo = json["result"]["pay_info"].ToString();
							string name = json["result"]["name"].ToString();
							string price = json["result"]["price"].ToString();
							// The shared PayInfo is replaced only on status 0; otherwise the
							// previous value, null at first, remains.
							PayInfo.Info = new PayInfo(price, name, payInfo);
							Debug.Log(price);
						}
						return;
			           });		
	}
}
