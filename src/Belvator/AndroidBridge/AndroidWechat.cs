/*
 * Wraps a Java sharing helper that can check whether the client app is installed, set an app code,
 * and share a link, music or an image. Each share passes "moments" as its last argument when
 * isMoments is true. The single instance comes from the nested Nest holder, and construction
 * errors are caught and passed to MakeToastDebug. Each method starts from a false result and keeps
 * it when bridgeObj is null, so false covers both a false answer from Java and a missing bridge.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{

    public class AndroidWechat : AndroidInterfaceBridge
    {
        private AndroidWechat()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.WECHAT + ".AndroidWechat");
                this.Init ();
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug ("Exception: " + e.ToString (), AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidWechat Instance{
            get
            {
                return Nest.Instance;
            }
        }
        //是否已安装微信客户端
        public bool IsWXAppInstalled()
        {
            
            bool isInstalled = false;
            if (this.bridgeObj != null) {
                isInstalled = this.bridgeObj.Call<bool> ("isWXAppInstalled");
            }
            return isInstalled;
        }
        //设置AppCode
        public void SetAppCode(string appCode)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("setAppCode", appCode);
            }
        }
        //分享链接
        public bool ShareLink(string title, string pageUrl, string thumbPath, bool isMoments)
        {
            bool shared = false;
            try
            {
                if (this.bridgeObj != null)
                {
                    // isMoments picks the last argument: "moments" when true, otherwise an empty
                    // string.
                    string circle = isMoments?"moments":string.Empty;
                    shared = this.bridgeObj.Call<bool>("shareLink", title, pageUrl, thumbPath, circle);
                }
            }
            catch (Exception ex)
            {
                // Only ShareLink catches exceptions: they appear as a short toast with the message
                // and full exception text, and the method returns false. ShareMusic and ShareImage
                // let exceptions reach the caller.
                AndroidToastUtil.Instance.MakeToast("Message: " + ex.Message + " \nDescription: " + ex.ToString(), AndroidToastUtil.Duration.LENGTH_SHORT);
            }
            return shared;
        }
        //分享音乐
        public bool ShareMusic(string title, string musicUrl, string musicDataUrl, string descriptionContent, string thumbPath, bool isMoments)
        {
            bool shared = false;
            if (this.bridgeObj != null)
            {
                string circle = isMoments ? "moments" : string.Empty;
                shared = this.bridgeObj.Call<bool>("shareMusic", title, musicUrl, musicDataUrl, descriptionContent, thumbPath, circle);
            }
            return shared;
        }
        //分享图片
        public bool ShareImage(string title, string description, string image, bool isMoments)
        {
            bool shared = false;
            if (this.bridgeObj != null)
            {
                string circle = isMoments ? "moments" : string.Empty;
                shared = this.bridgeObj.Call<bool>("shareImage", title, description, image, circle);
            }
            return shared;
        }

        public static void Bridge(string state, string args)
        {
        }

        private class Nest{
            public static readonly AndroidWechat Instance = new AndroidWechat();
        }
    }
}
