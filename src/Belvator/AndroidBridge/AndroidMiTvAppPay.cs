/*
 * Forwards order creation with payment, and a user preview flag, to a Java payment object, and
 * turns the states it reports into UI messages. The instance is created once by the nested Nest
 * holder, whose constructor builds the Java object, calls Init and catches any exception. Each
 * method skips its Java call when bridgeObj is null. Bridge is static and maps SUCCESS, ERROR and
 * NOT_SUPPORT to their UIMessageID values, passing args along.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
	public class AndroidMiTvAppPay : AndroidInterfaceBridge
	{
        public class State{
            public const string SUCCESS="SUCCESS";
            public const string ERROR="ERROR";
            public const string NOT_SUPPORT="NOT_SUPPORT";
        }

		/**
		 * 调用创单支付方法参数分隔符
		 */
		public static string argumentSeparator = "-##-"; 

        private AndroidMiTvAppPay()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.XIAO_MI + ".AndroidMiTvAppPay");
                this.Init ();
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug("Exception"+e.Message,AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidMiTvAppPay Instance{
            get
            {
                return Nest.Instance;
            }
        }

        //创单并且支付
        public void CreateOrderAndPay(long appId, string custOrderId, string productName, long price, string orderDesc, string extra)
        {
            if (this.bridgeObj != null) {
                // appId and price are passed as C# long values, so the Java method must take long
                // parameters for the call to resolve.
                this.bridgeObj.Call ("createOrderAndPay", appId, custOrderId, productName, price, orderDesc, extra);
            }
        }

        public void SetUserPreview(bool preview)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("setUserPreview", preview);
            }
        }

        public static void Bridge(string state,string args){
            // States other than SUCCESS, ERROR and NOT_SUPPORT, including null, are ignored.
            switch(state){
                case State.SUCCESS:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppPay_SUCCESS,null,args);
                break;
                case State.ERROR:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppPay_ERROR,null,args);
                break;
                case State.NOT_SUPPORT:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppPay_NOT_SUPPORT,null,args);
                break;
            }
        }

        private class Nest{
            public static readonly AndroidMiTvAppPay Instance = new AndroidMiTvAppPay();
        }
	}
}
