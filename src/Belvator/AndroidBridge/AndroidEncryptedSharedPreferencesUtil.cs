/*
 * Shares one native key-value store, created with the dash-free device id, and exposes string and
 * boolean reads and writes on it. Reads return the caller's default and writes are dropped
 * whenever the native object could not be built.
 */
using System;

using UnityEngine;

namespace Belvator.AndroidBridge
{
    public class AndroidEncryptedSharedPreferencesUtil : AndroidInterfaceBridge
    {

        #region class member functions
        private AndroidEncryptedSharedPreferencesUtil()
        {
            try
            {
                // The native constructor receives DeviceUUID as its only argument.
                bridgeObj = new AndroidJavaObject(AndroidPackageManager.UTIL + ".AndroidEncryptedSharedPreferencesUtil", DeviceUUID);
                Init();
            }
            catch (Exception e)
            {
                // On failure bridgeObj stays null, which switches every accessor below to its
                // fallback.
                AndroidToastUtil.Instance.MakeToastDebug("Exception: " + e.ToString(), AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }
        #endregion
        public static AndroidEncryptedSharedPreferencesUtil Instance
        {
            get
            {
                return Nest.Instance;
            }
        }

        public void PutString(string key, string value)
        {
            if (bridgeObj == null)
                return;
            bridgeObj.Call("putString", key, value);
        }

        /// <summary>
        /// The default goes to the native getString along with the key; without a native object the
        /// default itself is returned.
        /// </summary>
        public string GetString(string key, string defValue = "")
        {
			if (bridgeObj != null)
				return bridgeObj.Call<string>("getString", key, defValue);
			return defValue;
		}

        public void PutBoolean(string key, bool value)
        {
			if (bridgeObj != null)
				bridgeObj.Call("putBoolean", key, value);
        }

        public bool GetBoolean(string key, bool defValue = false)
        {
			if (bridgeObj != null)
				return bridgeObj.Call<bool>("getBoolean", key, defValue);
			return defValue;
        }

        #region Callback API (Message)


        /// <summary>
        /// Empty, but present so the reflective dispatch in AndroidBridgeObject finds a Bridge
        /// method; callbacks for this class are ignored.
        /// </summary>
        public static void Bridge(string state, string args)
        {
        }

        #endregion 

        private class Nest
        {
			public static readonly AndroidEncryptedSharedPreferencesUtil Instance = new AndroidEncryptedSharedPreferencesUtil();
        }
    }
}
