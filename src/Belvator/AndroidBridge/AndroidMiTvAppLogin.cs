/*
 * Asks a Java login object to start a login and relays the states it reports to the UI message
 * dispatcher. The shared instance comes from the nested Nest holder, whose constructor builds the
 * Java object and calls Init inside a try, so a failure only disables the guarded calls.
 * RequestMiLogin returns nothing; its outcome is read through the static Bridge, which turns
 * SUCCESS, EXECUTED and FAIL into UI messages.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
    public class AndroidMiTvAppLogin : AndroidInterfaceBridge
    {
        public class State{
            public const string SUCCESS="SUCCESS";
            public const string EXECUTED="EXECUTED";
            public const string FAIL="FAIL";
        }

        private AndroidMiTvAppLogin()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.XIAO_MI + ".AndroidMiTvAppLogin");
                this.Init ();
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug("Exception"+e.Message,AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidMiTvAppLogin Instance{
            get
            {
                return Nest.Instance;
            }
        }
        
        //请求登录
        public void RequestMiLogin()
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("requestMiLogin");
            }
        }

        public static void Bridge(string state,string args){
            // Unknown or null states fall through without sending a message; args is forwarded
            // untouched.
            switch(state){
                case State.SUCCESS:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppLogin_SUCCESS,null,args);
                break;
                case State.EXECUTED:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppLogin_EXECUTED,null,args);
                break;
                case State.FAIL:
                    UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidMiTvAppLogin_FAIL,null,args);
                break;
            }
        }

        private class Nest{
            public static readonly AndroidMiTvAppLogin Instance = new AndroidMiTvAppLogin();
        }
    }
}
