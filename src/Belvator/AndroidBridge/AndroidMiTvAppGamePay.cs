/*
 * Sends a purchase request for an order id and product code to a Java payment object, and turns
 * the result states it receives into UI messages. One instance is built once through the nested
 * Nest holder. Its constructor creates the Java object and calls the inherited Init. Any exception
 * there is caught and passed to MakeToastDebug, so requests depend on the bridgeObj null check and
 * become no-ops when it fails. Bridge is static and needs no instance: it maps a state string to
 * the matching UIMessageID and sends it with args.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
	public class AndroidMiTvAppGamePay : AndroidInterfaceBridge
	{
        /// <summary>
        /// Bridge compares these values against the state string with an exact, case-sensitive
        /// match.
        /// </summary>
        public class State{
            public const string SUCCESS="SUCCESS";
            public const string CANCEL="CANCEL";
            public const string FAILURE="FAILURE";
            public const string REPEAT="REPEAT";
            public const string EXECUTED="EXECUTED";
        }

        private AndroidMiTvAppGamePay()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.XIAO_MI + ".AndroidMiTvAppGamePay");
                this.Init ();
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug("Exception"+e.Message,AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidMiTvAppGamePay Instance{
            get
            {
                return Nest.Instance;
            }
        }

        // 提交订单支付
        public void RequestUnRepeatPayMiBuy(string orderId, string productCode)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("requestUnRepeatPayMiBuy", orderId, productCode);
            }
        }


        public static void Bridge(string state,string args){
            // A state not among the five constants, including null, matches no case and sends
            // nothing; args is passed on unchanged.
            switch(state){
                case State.SUCCESS:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppGamePay_SUCCESS,null,args);
                break;
                case State.CANCEL:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppGamePay_CANCEL,null,args);
                break;
                case State.EXECUTED:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppGamePay_EXECUTED,null,args);
                break;
                case State.REPEAT:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppGamePay_REPEAT,null,args);
                break;
                case State.FAILURE:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppGamePay_FAILURE,null,args);
                break;
            }
        }
        private class Nest{
            public static readonly AndroidMiTvAppGamePay Instance = new AndroidMiTvAppGamePay();
        }
	}
}
