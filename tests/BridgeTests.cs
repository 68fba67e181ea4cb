// Native bridge messages – AndroidBridgeObject.Bridge hands "Class-##-STATE-##-args" to the
// class's static Bridge, which sends through UIMessageDispatcher to the UIEntity handlers by priority
// and block type.
using System.Collections.Generic;
using System.Linq;
using Belvator.AndroidBridge;
using Belvator.Message;
using UnityEngine;
using Xunit;

public class BridgeTests {
	// A UIEntity of the tests: it records what it hears and answers whether it handled it.
	public class Ear : UIEntity {
		/// <summary>
		/// Shared by every Ear across tests, so each test clears it before sending.
		/// </summary>
		public static readonly List<string> Heard = new List<string>();
		UIMessageID id;

		public static Ear Make(string name, UIMessageID id, int priority, UIBlockType block = UIBlockType.None, bool handles = true) {
			Ear ear = new GameObject(name).AddComponent<Ear>();
			ear.id = id;
			ear.Priority = priority;
			ear.BlockType = block;
			// The handler's result tells the dispatcher whether the message was handled; the
			// asserts below show that a BlockAll ear returning false does not block lower ones.
			ear.RegisterMessage(id, ear, msg => {
				Heard.Add(name + ":" + msg._extraInfo);
				return handles;
			});
			return ear;
		}

		/// <summary>
		/// Removes the handler Make registered, so the ear stops hearing once it is unloaded.
		/// </summary>
		protected override void UnLoad() {
			UnRegisterMessage(id, this);
		}
	}

	const UIMessageID Id = UIMessageID.S3Object_DOWNLOAD_PROGRESS;

	[Fact]
	public void NativeCallbacksReachThePurchaseHandlers() {
		Support.Load("FlipGameScene");
		// Four bridge strings in one go; the last has a state that yields no toast.
		Support.Do("send AndroidBridgeObject Bridge AndroidAlipayPay-##-PAY_VERIFY",
			"send AndroidBridgeObject Bridge AndroidAlipayPay-##-PAY_FAIL-##-6001-##-more-##-x",
			"send AndroidBridgeObject Bridge AndroidAlipayAuth-##-LOGIN_FAIL-##-4000",
			"send AndroidBridgeObject Bridge AndroidAlipayPay-##-UNKNOWN-##-1");
		Assert.True(Support.Printed("showToast(\"处理中...\""));
		// Everything after the state and code separator stays in the toast text, separators
		// included.
		Assert.True(Support.Printed("showToast(\"购买失败，错误码为：6001-##-more-##-x\""));
		Assert.True(Support.Printed("showToast(\"登陆失败，请检查是否安装了支付宝客户端\""));
		// Only three toasts: the UNKNOWN state produces none.
		Assert.Equal(3, Support.Count("showToast("));
		Support.Load("Empty");
		Support.Do("send AndroidBridgeObject Bridge AndroidAlipayPay-##-PAY_VERIFY");
		// In the Empty scene nothing handles the message, so no toast appears.
		Assert.False(Support.Printed("showToast("));
	}

	[Fact]
	public void SendGoesByPriorityAndStopsWhereBlocked() {
		Support.Load("Empty");
		Ear.Heard.Clear();
		Ear.Make("low", Id, 1);
		Ear.Make("lower", Id, 5, UIEntity.UIBlockType.BlockLower);
		Ear.Make("same", Id, 5);
		Ear.Make("refuses", Id, 9, UIEntity.UIBlockType.BlockAll, false);
		UIMessageDispatcher.Instance.SendMessage(Id, null, "a");
		// Highest priority hears first: refuses (9) returns false, so its BlockAll does not apply;
		// lower (5) blocks lower priorities, yet same, also 5, still hears; low (1) is cut off.
		Assert.Equal(new[] { "refuses:a", "lower:a", "same:a" }, Ear.Heard);
		Ear.Heard.Clear();
		Ear.Make("all", Id, 7, UIEntity.UIBlockType.BlockAll);
		Ear.Make("first", UIMessageID.AndroidPush_TOKEN, 2);
		Ear second = Ear.Make("second", UIMessageID.AndroidPush_TOKEN, 2);
		UIMessageDispatcher.Instance.SendMessage(Id, null, "b");
		UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidPush_TOKEN, null, "c");
		UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidPush_TOKEN, second, "d");
		// all (7) handles b and blocks everything below it; c reaches both TOKEN ears at priority
		// 2, and d, aimed at second, reaches only it.
		Assert.Equal(new[] { "refuses:b", "all:b", "first:c", "second:c", "second:d" }, Ear.Heard);
		Ear.Heard.Clear();
		Ear.Make("leader", UIMessageID.AndroidAudioUtil_PLAY_COMPLETED, 4, UIEntity.UIBlockType.BlockLower);
		Ear.Make("peer", UIMessageID.AndroidAudioUtil_PLAY_COMPLETED, 4);
		UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidAudioUtil_PLAY_COMPLETED, null, "e");
		UIMessageDispatcher.Instance.PostMessage(UIMessageID.AndroidAudioUtil_PLAY_COMPLETED, null, "f");
		Host.Step();
		// BlockLower does not stop an equal priority, for sent and posted messages alike; the
		// posted f arrives during the step.
		Assert.Equal(new[] { "leader:e", "peer:e", "leader:f", "peer:f" }, Ear.Heard);
	}

	// The device answers through the object and method the bridge gave it.
	[Fact]
	public void MiTvLoginAndPayResultsReachTheGame() {
		Support.Load("FlipGameScene");
		Ear.Heard.Clear();
		Ear.Make("login", UIMessageID.AndroidMiTvAppLogin_SUCCESS, 1);
		Ear.Make("pay", UIMessageID.AndroidMiTvAppPay_SUCCESS, 1);
		AndroidMiTvAppLogin login = AndroidMiTvAppLogin.Instance;
		login.RequestMiLogin();
		AndroidMiTvPayKaraoke.CreateOrderAndPay("o1", "song", 600, "desc", "x");
		AndroidMiTvAppPay pay = AndroidMiTvAppPay.Instance;
		// Native messages are queued by object name and delivered in a later World.Step through
		// Find and SendMessage, hence the Run below.
		Host.SendNativeMessage(login.GetGameObjectName(), login.GetCallbackMethodName(), "AndroidMiTvAppLogin-##-SUCCESS-##-u1");
		Host.SendNativeMessage(pay.GetGameObjectName(), pay.GetCallbackMethodName(), "AndroidMiTvAppPay-##-SUCCESS-##-o1");
		Host.Run(0.1f);
		Assert.Equal(new[] { "login:u1", "pay:o1" }, Ear.Heard);
	}

	[Fact]
	public void PostWaitsForTheEntitysUpdate() {
		Support.Load("Empty");
		Ear.Heard.Clear();
		Ear.Make("low", Id, 1);
		Ear high = Ear.Make("high", Id, 3);
		UIMessageDispatcher.Instance.PostMessage(Id, null, "a");
		UIMessageDispatcher.Instance.PostMessage(Id, high, "b");
		Assert.Empty(Ear.Heard);
		Host.Step();
		// Posted messages wait for each entity's own Update, so the order across entities is not
		// fixed and the list is sorted; high hears both the untargeted a and the targeted b.
		Assert.Equal(new[] { "high:a", "high:b", "low:a" }, Ear.Heard.OrderBy(h => h));
		Ear.Heard.Clear();
		Ear.Make("all", Id, 5, UIEntity.UIBlockType.BlockAll);
		UIMessageDispatcher.Instance.PostMessage(Id, null, "c");
		Host.Run(0.1f);
		// A posted message is blocked the same way: all (5, BlockAll) keeps c from high and low.
		Assert.Equal(new[] { "all:c" }, Ear.Heard);
	}
}
