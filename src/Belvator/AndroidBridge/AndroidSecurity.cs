/*
 * Exposes one native crypto object, created with the device id, whose purchased flag is read and
 * written through IsPurcased.
 */
using System;

using UnityEngine;

namespace Belvator.AndroidBridge
{
	/// <summary>
	/// 加密和解密操作
	/// </summary>
	public class AndroidSecurity : AndroidInterfaceBridge
    {

		#region class member functions
		private AndroidSecurity()
		{
			try
			{
				bridgeObj = new AndroidJavaObject (AndroidPackageManager.CRYPTO + ".AndroidSecurity", DeviceUUID);
				Init();
			}
			catch (Exception e)
			{
				AndroidToastUtil.Instance.MakeToastDebug("Exception: " + e.ToString(), AndroidToastUtil.Duration.LENGTH_LONG);
			}
		}

		#endregion

		public static AndroidSecurity Instance
		{
			get
			{
				return Nest.Instance;
			}
		}

		public bool IsPurcased {
			get {
				// Reads as false when the native object is missing, and setting is then ignored,
				// so nothing is remembered.
				bool purchasedFlag = false;
				if (bridgeObj != null)
				{
					purchasedFlag = bridgeObj.Call<bool>("getPurchased");
				}
				return purchasedFlag;
			}
			set
			{
				if (bridgeObj != null)
				{
					bridgeObj.Call("setPurchased", value);
				}
			}
		}
			
		#region Callback API (Message)

		/// <summary>
		/// Empty so the reflective dispatch finds a Bridge method.
		/// </summary>
		public static void Bridge(string state, string args)
		{
		}

		#endregion 

		private class Nest
		{
			public static readonly AndroidSecurity Instance = new AndroidSecurity();
		}
	}
}
