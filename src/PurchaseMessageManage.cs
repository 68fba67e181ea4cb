/*
 * Handles payment and authorization messages from the Android bridge. Handlers are registered on
 * Load and removed on UnLoad. Failures and pending payments show toasts. A successful payment or
 * authorization posts the device UUID, the bundle, and either the trade number or the buyer id to
 * an activation endpoint. The response is accepted only if its validation hash checks against the
 * device UUID joined with the returned random code; then UnitySecurity.isPurchased is set and the
 * lock icons in the menu grid are hidden. The AppPrefs flag IsGetFree decides which grid child
 * unlocking starts from and whether the free entry is removed.
 */
using UnityEngine;
using UniRx;
using Belvator.AndroidBridge;
using Belvator.Message;
using LitJson;
using CryptSharp;
using System;

public class PurchaseMessageManage : UIEntity
{
	public PurchaseMessageManage()
	{

	}

	protected override void Load()
	{		
		// Each registration has a matching UnRegisterMessage in UnLoad, so a new message needs
		// both calls.
		RegisterMessage(UIMessageID.AndroidAlipayPay_SUCCESS, this, PaySuccess);
		RegisterMessage(UIMessageID.AndroidAlipayPay_VERIFY, this, PayVerify);
		RegisterMessage(UIMessageID.AndroidAlipayPay_FAIL, this, PayFail);
		
		RegisterMessage(UIMessageID.AndroidAlipayAuth_SUCCESS, this, AuthSuccess);
		RegisterMessage(UIMessageID.AndroidAlipayAuth_FAIL, this, AuthFail);
	}

	protected override void UnLoad()
	{
		UnRegisterMessage(UIMessageID.AndroidAlipayPay_SUCCESS, this);
		UnRegisterMessage(UIMessageID.AndroidAlipayPay_VERIFY, this);
		UnRegisterMessage(UIMessageID.AndroidAlipayPay_FAIL, this);
		
		UnRegisterMessage(UIMessageID.AndroidAlipayAuth_SUCCESS, this);
		UnRegisterMessage(UIMessageID.AndroidAlipayAuth_FAIL, this);
	}

	public bool PaySuccess(UITelegram msg)
	{
		// _extraInfo carries the trade number; a value that is not a string becomes null through
		// the as cast.
		string outTradeNo = msg._extraInfo as string;
		
		string url = "http://api.shop.example/v1/alipay/activation";
		WWWForm form = new WWWForm();
		form.AddField("device_uuid", AndroidInterfaceBridge.DeviceUUID);
		form.AddField("bundle", "com.belvator.letters");
		form.AddField("out_trade_no", outTradeNo);
		
		// The post is asynchronous. The handler returns true at once, and the lambda runs later
		// when the response arrives.
		ObservableWWW.Post(url, form)
			.Subscribe(data =>
		           {
					LitJson.JsonData json = JsonMapper.ToObject(data);
					int statusCode = (int)json["status_code"];
					if(statusCode == 0)
					{
						string validation = json["result"]["validation"].ToString();
						string random = json["result"]["random_code"].ToString();
					
						// CheckPassword verifies the server's validation hash against the device
						// UUID concatenated with the random code, so the result is tied to this
						// device's UUID.
						bool result = Crypter.CheckPassword(AndroidInterfaceBridge.DeviceUUID + random, validation);
						if(result)
						{
							UnitySecurity.isPurchased = true;
							AndroidMiTvAppStatistics.Instance.RecordCountEvent("购买", "购买成功");
							AndroidToastUtil.Instance.MakeToast("购买成功", AndroidToastUtil.Duration.LENGTH_SHORT);
							
							Transform content = this.transform.FindChild("menu/ScrollRect/Grid");
							// With IsGetFree false, unlocking starts at child 7, and the free
							// entry is destroyed and the grid shortened by 261; otherwise
							// unlocking starts at child 6. The childCount-1 bound skips the last
							// child, so with 20 children the first branch unlocks children 7 to
							// 18.
							if (!AppPrefs.GetBool("IsGetFree",false)){
								for (int i=7; i < content.childCount-1; i++) {
									content.GetChild(i).FindChild("lock").gameObject.SetActive(false);
								}
								// DestroyImmediate removes the entry within this call, before the
								// grid height is reduced.
								DestroyImmediate(content.transform.FindChild("free").gameObject);
								Vector2 size = content.GetComponent<RectTransform>().sizeDelta;
								content.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,size.y-261f);
							}else{
								for (int i=6; i < content.childCount-1; i++) {
									content.GetChild(i).FindChild("lock").gameObject.SetActive(false);
								}
							}
							
							if(this.transform.FindChild("PurchaseTip").gameObject.activeSelf)
							{
								this.transform.FindChild("PurchaseTip").gameObject.SetActive(false);
								if(FlipGameScene.menuState == MenuState.normal){
									SWMain.locked = false;
								}
							}
							// After this, a later activation takes the start-at-6 branch and does
							// not look for the free entry again.
							AppPrefs.SetBool("IsGetFree",true);
						}
						else
						{
							AndroidToastUtil.Instance.MakeToast("您的产品信息可能被篡改，请关闭应用后重新/恢复购买", AndroidToastUtil.Duration.LENGTH_SHORT);
						}
					}
					else if(statusCode == 10002)
					{
						// Status 10002 re-sends the same success message with the same trade
						// number, which runs this handler again and repeats the post.
						UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidAlipayPay_SUCCESS, null ,outTradeNo);
					}
					else
					{
						AndroidToastUtil.Instance.MakeToast(string.Format("请求服务器激活错误，请联系客服。错误码为：{0}", statusCode), AndroidToastUtil.Duration.LENGTH_SHORT);
					}
					return;
		           });		
		
		return true;
	}

	public bool PayFail(UITelegram msg)
	{
		string info = msg._extraInfo as string;
		
		// The failure detail passed in _extraInfo is shown in the toast as given.
		AndroidToastUtil.Instance.MakeToast(string.Format("购买失败，错误码为：{0}", info), AndroidToastUtil.Duration.LENGTH_SHORT);
		
		return true;
	}

	public bool PayVerify(UITelegram msg)
	{
		AndroidToastUtil.Instance.MakeToast("处理中...", AndroidToastUtil.Duration.LENGTH_SHORT);
		return true;
	}

	public bool AuthSuccess(UITelegram msg)
	{
		// Same request as PaySuccess, except buyer_id replaces out_trade_no.
		string buyerId = msg._extraInfo as string;

		string url = "http://api.shop.example/v1/alipay/activation";
		WWWForm form = new WWWForm();
		form.AddField("device_uuid", AndroidInterfaceBridge.DeviceUUID);  
		form.AddField("bundle",  "com.belvator.letters");
		form.AddField("buyer_id", buyerId);
		
		ObservableWWW.Post(url, form)
			.Subscribe(data =>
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
							// Unlike PaySuccess, a restore does not record a statistics event,
							// close the purchase tip or set IsGetFree.
							UnitySecurity.isPurchased = true;
							AndroidToastUtil.Instance.MakeToast("恢复购买成功", AndroidToastUtil.Duration.LENGTH_SHORT);

							Transform content = this.transform.FindChild("menu/ScrollRect/Grid");
							if (!AppPrefs.GetBool("IsGetFree",false)){
								for (int i=7; i < content.childCount-1; i++) {
									content.GetChild(i).FindChild("lock").gameObject.SetActive(false);
								}
								DestroyImmediate(content.transform.FindChild("free").gameObject);
								Vector2 size = content.GetComponent<RectTransform>().sizeDelta;
								content.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,size.y-261f);
							}else{
								for (int i=6; i < content.childCount-1; i++) {
									content.GetChild(i).FindChild("lock").gameObject.SetActive(false);
								}
							}
						}
						else
						{
							AndroidToastUtil.Instance.MakeToast("您的产品信息可能被篡改，请关闭应用后重新/恢复购买", AndroidToastUtil.Duration.LENGTH_SHORT);
						}
					}
					else if(statusCode == 10002)
					{
						// Status codes other than 0, 10002, 50005 and 60006 show nothing.
						AndroidToastUtil.Instance.MakeToast(string.Format("没有找到您的订单信息, 请检查该支付宝账号是否已经购买{0}的产品", "翻翻翻ABC"), AndroidToastUtil.Duration.LENGTH_SHORT);		
					}
					else if(statusCode == 50005)
					{
						AndroidToastUtil.Instance.MakeToast("该订单号激活次数超过限制", AndroidToastUtil.Duration.LENGTH_SHORT);
					}
					else if(statusCode == 60006)
					{
						AndroidToastUtil.Instance.MakeToast("该设备已经激活，不需要重新激活", AndroidToastUtil.Duration.LENGTH_SHORT);
					}
					return;
		           });	
		return true;
	}

	public bool AuthFail(UITelegram msg)
	{
		string resultCode = msg._extraInfo as string;

		// Only result code 4000 shows a toast; other authorization failures are ignored.
		if(resultCode == "4000")
		{
			AndroidToastUtil.Instance.MakeToast("登陆失败，请检查是否安装了支付宝客户端", AndroidToastUtil.Duration.LENGTH_SHORT);
		}
		return true;
	}
}
