// Purchase through Alipay and the bridge, restore purchase, the start-up licence check
// and price. The activation service refuses every time; nothing here answers paid.
using UnityEngine;
using Xunit;

public class PurchaseTests {
	const string Toast = "AndroidToastUtil.showToast(\"";
	const string NoNetwork = "您好像没有开启网络功能，请打开WIFI或3G/4G";

	[Fact]
	public void PurchasePaysThroughAlipayAndItsFailureToasts() {
		Support.Load("FlipGameScene");
		Support.Do("send FlipGame OnButtonClick purchase");
		// The pay call must carry exactly the order string that PayInfo holds after the scene has
		// loaded.
		Assert.True(Support.Printed("AndroidAlipayPay.pay(\"" + PayInfo.Info.payInfo + "\")"));
		Assert.Contains("out_trade_no", PayInfo.Info.payInfo);
		Assert.True(Support.Printed(Toast + "购买失败，错误码为：4000\""));
		Assert.False(UnitySecurity.isPurchased);
	}

	[Fact]
	public void PurchaseWithoutPriceOrNetworkAndTheBridgeAnswers() {
		Support.Load("FlipGameScene");
		PayInfo price = PayInfo.Info;
		// With no price, the first purchase press also gives the no-network toast, which is why
		// the count below is 2. The price is put back before the offline press so that press tests
		// the network check alone.
		PayInfo.Info = null;
		Support.Do("send FlipGame OnButtonClick purchase");
		PayInfo.Info = price;
		Support.Do("offline", "send FlipGame OnButtonClick purchase", "online");
		Assert.Equal(2, Support.Count(Toast + NoNetwork));
		Assert.False(Support.Printed(".pay("));

		// Bridge messages are one string split on "-##-": sender, event, then arguments. In the
		// PAY_FAIL message below, everything after the event, "6001-##-cancelled", is shown back
		// unchanged in the toast.
		Support.Do("send AndroidBridgeObject Bridge AndroidAlipayPay-##-PAY_VERIFY-##-");
		Assert.True(Support.Printed(Toast + "处理中...\""));
		Support.Do("send AndroidBridgeObject Bridge AndroidAlipayPay-##-PAY_FAIL-##-6001-##-cancelled");
		Assert.True(Support.Printed(Toast + "购买失败，错误码为：6001-##-cancelled\""));
		// A success answer starts activation against the service, which refuses with 40004. The
		// wait lets that request finish, and cover 7 stays locked afterwards.
		Support.Do("send AndroidBridgeObject Bridge AndroidAlipayPay-##-PAY_SUCCESS-##-20260101000000001", "wait 0.5");
		Assert.True(Support.Printed(Toast + "请求服务器激活错误，请联系客服。错误码为：40004\""));
		Assert.False(UnitySecurity.isPurchased);
		Assert.True(Host.FindAny("Grid/cover7/lock").activeSelf);
	}

	[Fact]
	public void RestoreLogsInAndItsAnswersToast() {
		Support.Load("FlipGameScene");
		Support.Do("send FlipGame OnButtonClick restorepurchase", "wait 0.5");
		Assert.StartsWith("apiname=com.alipay.account.auth", AuthInfo.Info.authInfo);
		Assert.True(Support.Printed("AndroidAlipayAuth.login(\"" + AuthInfo.Info.authInfo + "\")"));
		Assert.True(Support.Printed(Toast + "登陆失败，请检查是否安装了支付宝客户端\""));

		Support.Do("send AndroidBridgeObject Bridge AndroidAlipayAuth-##-LOGIN_FAIL-##-6001");
		// LOGIN_FAIL adds no toast: the count stays at the one toast from the login attempt.
		Assert.Equal(1, Support.Count("showToast"));
		Support.Do("send AndroidBridgeObject Bridge AndroidAlipayAuth-##-LOGIN_SUCCESS-##-2088000000000001", "wait 0.5");
		Assert.True(Support.Printed(Toast + "没有找到您的订单信息, 请检查该支付宝账号是否已经购买翻翻翻ABC的产品\""));
		Assert.False(UnitySecurity.isPurchased);

		Support.Do("offline", "send FlipGame OnButtonClick restorepurchase", "online");
		Assert.True(Support.Printed(Toast + NoNetwork));
		// Restoring while offline makes no second login call.
		Assert.Equal(1, Support.Count(".login("));
	}

	[Fact]
	public void StartUpCheckStaysUnpaidAndFetchesThePrice() {
		Support.Load("FlipGameScene");
		Assert.False(UnitySecurity.isPurchased);
		Assert.Equal("12.00", PayInfo.Info.price);
		Assert.Equal("翻翻翻ABC", PayInfo.Info.name);
		Assert.True(Support.Printed("[log] 12.00"));

		// A refused licence takes back a paid flag the app held, with its warning.
		UnitySecurity.isPurchased = true;
		// A paid flag set before the reload is withdrawn by the start-up check, which also shows
		// its warning. The finally clears the flag so a failed assert leaves no paid state behind.
		try {
			Host.LoadScene("FlipGameScene");
			Host.Run(1);
			Assert.False(UnitySecurity.isPurchased);
			Assert.True(Support.Printed(Toast + "您可能是盗版软件的受害者，请关注（趣学小屋），联系客服\""));
		} finally {
			UnitySecurity.isPurchased = false;
		}

		// With no price and no network, the start-up fetch leaves PayInfo.Info null.
		PayInfo.Info = null;
		Support.Do("offline");
		Host.LoadScene("FlipGameScene");
		Host.Run(1);
		Support.Do("online");
		Assert.Null(PayInfo.Info);
	}
}
