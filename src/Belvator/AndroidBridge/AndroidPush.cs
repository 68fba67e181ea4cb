/*
 * Holds one native push object. register forwards to the native register call, and the native side
 * later reports a TOKEN state through Bridge, which is forwarded as a UI message with its
 * arguments.
 */
using System;

using UnityEngine;
namespace Belvator.AndroidBridge
{
	public class AndroidPush : AndroidInterfaceBridge
	{
		#region class member functions
		private AndroidPush()
		{
			// A construction failure leaves bridgeObj null, so register becomes a no-op.
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.TENCENT + ".AndroidPush");
				Init();
			}
			catch (Exception e)
			{
				AndroidToastUtil.Instance.MakeToastDebug("Exception: " + e.ToString(), AndroidToastUtil.Duration.LENGTH_LONG);
			}
		}
		#endregion

		public static AndroidPush Instance
		{
			get
			{
				return Nest.Instance;
			}
		}


		public void register()
		{
			if (bridgeObj == null)
				return;
            UnityEngine.Debug.Log("register");
			bridgeObj.Call("register");
		}


		#region Callback API (Message)

		public class State
		{
			public const string TOKEN = "TOKEN";
		}

		/// <summary>
		/// Only TOKEN is handled; the args string is passed on unparsed and other states are
		/// ignored.
		/// </summary>
		public static void Bridge(string state, string args)
		{
			switch (state)
			{
				case "TOKEN":
					Message.UIMessageDispatcher.Instance.SendMessage(Belvator.Message.UIMessageID.AndroidPush_TOKEN, null, args);
					break;
				default:
					break;
			}
		}

		#endregion


		private class Nest
		{
			public static readonly AndroidPush Instance = new AndroidPush();
		}
	}
}
