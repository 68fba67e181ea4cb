/*
 * Static shortcut that sets the payment bridge's game object name to androidBridgeObjectName on
 * every call, then creates and pays an order under MI_APP_ID. Any exception is caught and passed
 * to MakeToastDebug.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
	public class AndroidMiTvPayKaraoke
	{
		public static int KARAOKE_PURCHASE_ID = 2;

		public static long MI_APP_ID = 0L;

        public static void CreateOrderAndPay(string custOrderId, string productName, long price, string orderDesc, string extra)
        {
            try
            {
                AndroidMiTvAppPay.Instance.SetGameObjectName (AndroidInterfaceBridge.androidBridgeObjectName);
                AndroidMiTvAppPay.Instance.CreateOrderAndPay (MI_APP_ID, custOrderId, productName, price, orderDesc, extra);
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug ("Exception: " + e.ToString (), AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }
	}
}
