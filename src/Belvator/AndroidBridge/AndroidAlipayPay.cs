/*
 * Wraps a native Alipay payment object as one shared instance. pay forwards the order string to
 * native code, and the native side reports back through Bridge. Bridge maps PAY_SUCCESS,
 * PAY_VERIFY and PAY_FAIL to the matching UI messages and passes on the raw arguments.
 */
using System;

using UnityEngine;

namespace Belvator.AndroidBridge
{
	public class AndroidAlipayPay : AndroidInterfaceBridge
	{
		#region class member functions
		private AndroidAlipayPay()
		{
			// A failed native construction is only shown as a debug toast; bridgeObj then stays
			// null and pay silently does nothing.
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.PAY_ALIPAY + ".AndroidAlipayPay");
				Init();
			}
			catch (Exception e)
			{
				AndroidToastUtil.Instance.MakeToastDebug("Exception: " + e.ToString(), AndroidToastUtil.Duration.LENGTH_LONG);
			}
		}
		#endregion

		public static AndroidAlipayPay Instance
		{
			get
			{
				return Nest.Instance;
			}
		}


		public void pay(string payInfo)
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("pay", payInfo);
		}


		#region Callback API (Message)

		public class State
		{
			public const string PAY_SUCCESS = "PAY_SUCCESS";
			public const string PAY_VERIFY = "PAY_VERIFY";
			public const string PAY_FAIL = "PAY_FAIL";
		}

		public static void Bridge(string state, string args)
		{
			// Reached from AndroidBridgeObject by reflection; states not listed here are dropped
			// without sending any message.
			switch (state)
			{
				case "PAY_SUCCESS":
					Message.UIMessageDispatcher.Instance.SendMessage(Belvator.Message.UIMessageID.AndroidAlipayPay_SUCCESS, null, args);
					break;
				case "PAY_VERIFY":
					Message.UIMessageDispatcher.Instance.SendMessage(Belvator.Message.UIMessageID.AndroidAlipayPay_VERIFY, null, args);
					break;
				case "PAY_FAIL":
					Message.UIMessageDispatcher.Instance.SendMessage(Belvator.Message.UIMessageID.AndroidAlipayPay_FAIL, null, args);
					break;
				default:
					break;
			}
		}

		#endregion


		private class Nest
		{
			public static readonly AndroidAlipayPay Instance = new AndroidAlipayPay();
		}

			

	}
}
