/*
 * Wraps a native Alipay login object as one shared instance. login forwards the auth string to
 * native code, and results come back through the static Bridge. Bridge turns LOGIN_SUCCESS or
 * LOGIN_FAIL into UI messages that carry the native arguments.
 */
using System;

using UnityEngine;

namespace Belvator.AndroidBridge
{
	public class AndroidAlipayAuth : AndroidInterfaceBridge
	{
		#region class member functions
		private AndroidAlipayAuth()
		{
			// If the native object cannot be created, the exception only shows a debug toast and
			// bridgeObj stays null, so login becomes a no-op.
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.PAY_ALIPAY + ".AndroidAlipayAuth");
				Init();
			}
			catch (Exception e)
			{
				AndroidToastUtil.Instance.MakeToastDebug("Exception: " + e.ToString(), AndroidToastUtil.Duration.LENGTH_LONG);
			}
		}
		#endregion

		public static AndroidAlipayAuth Instance
		{
			get
			{
				// The instance lives in the nested holder's static field, so the private
				// constructor runs at most once.
				return Nest.Instance;
			}
		}


		public void login(string authInfo)
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("login", authInfo);
		}


		#region Callback API (Message)

		public class State
		{
			public const string LOGIN_SUCCESS = "LOGIN_SUCCESS";
			public const string LOGIN_FAIL = "LOGIN_FAIL";
		}

		public static void Bridge(string state, string args)
		{
			switch (state)
			{
				case "LOGIN_SUCCESS":
					Message.UIMessageDispatcher.Instance.SendMessage(Belvator.Message.UIMessageID.AndroidAlipayAuth_SUCCESS, null, args);
					break;
				case "LOGIN_FAIL":
					Message.UIMessageDispatcher.Instance.SendMessage(Belvator.Message.UIMessageID.AndroidAlipayAuth_FAIL, null, args);
					break;
				default:
					break;
			}
		}

		#endregion


		private class Nest
		{
			public static readonly AndroidAlipayAuth Instance = new AndroidAlipayAuth();
		}
    }
}
