/*
 * Base for the native bridge wrappers. Subclasses create bridgeObj and then call Init, which gives
 * the native object the GameObject name and callback method to report to. Every helper skips its
 * call when bridgeObj is null.
 */
using System;
using UnityEngine;


namespace Belvator.AndroidBridge
{
	public class AndroidInterfaceBridge
	{
		/// <summary>
		/// Null whenever a subclass failed to build its native object; each member here checks it
		/// before calling.
		/// </summary>
		protected AndroidJavaObject bridgeObj;


		#region class member functions

		/// <summary>
		/// 去掉"-"的设备唯一标号
		/// </summary>
		public static string DeviceUUID = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);

		public static string androidBridgeObjectName = "AndroidBridgeObject";
		public static string androidBridgeCallbackName = "Bridge";


		/// <summary>
		/// 这个分割符会被LogCatUtil过滤掉
		/// 若有变更，则需要同步更新LogCatUtil的正则表达式
		/// </summary>
		private static string argumentSeparator = "-##-";

		public void Init()
		{
			if (bridgeObj == null)
				return;

			// These names match the name AndroidBridgeObject gives its GameObject in Awake and its
			// Bridge method, where the callbacks arrive.
			SetGameObjectName(AndroidInterfaceBridge.androidBridgeObjectName);
			SetCallbackMethodName(AndroidInterfaceBridge.androidBridgeCallbackName);

		}


		public string GetGameObjectName()
		{
			if (bridgeObj == null)
				return string.Empty;
			return bridgeObj.Call<string>("getGameObjectName");
		}

		public void SetGameObjectName(string gameObjectName)
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("setGameObjectName", gameObjectName);
		}

		public string GetCallbackMethodName()
		{
			if (bridgeObj == null)
				return string.Empty;
			return bridgeObj.Call<string>("getCallbackMethodName");
		}

		public void SetCallbackMethodName(string callbackMethodName)
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("setCallbackMethodName", callbackMethodName);
		}

		public static string ArgumentSeparator
		{
			get
			{
				return argumentSeparator;
			}
		}


		public void SetDebugMode(bool mode)
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("setDebugMode", mode);
		}

		#endregion
	
		
	}
}
