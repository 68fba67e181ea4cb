/*
 * Controls a native video view through a Java helper. It is set up with a file path and a screen
 * rectangle, then played, paused, stopped and removed. It can also be handed a Unity object name
 * with completion and prepared method names. The static Bridge turns PLAY_PREPARED and
 * PLAY_COMPLETED states into UI messages. One instance lives in the nested Nest holder, and each
 * control method skips its Java call when bridgeObj is null.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
    public class AndroidVideoUtil : AndroidInterfaceBridge
    {
        public class State{
            public const string PLAY_PREPARED ="PLAY_PREPARED";
            public const string PLAY_COMPLETED ="PLAY_COMPLETED";
        }

        private AndroidVideoUtil()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.UTIL + ".AndroidVideoUtil");
                this.Init ();
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug("Exception"+e.Message,AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidVideoUtil Instance{
            get
            {
                return Nest.Instance;
            }
        }

        // 初始化VideoUtil
        public void InitVideo(string path, float posX, float posY, float width,float height)
        {
            if (this.bridgeObj != null)
            {
                // The float rectangle is cast to int, which truncates toward zero: 120.9 becomes
                // 120 and -0.5 becomes 0.
                this.bridgeObj.Call("_initVideo", path, (int)posX, (int)posY, (int)width, (int)height);
            }
        }

        // 视频播放控制
        public void Play()
        {
            if (this.bridgeObj != null)
            {
                this.bridgeObj.Call("_play");
            }
        }

        // 视频播放控制
        public void Pause()
        {
            if (this.bridgeObj != null)
            {
                this.bridgeObj.Call("_pause");
            }
        }

        // 视频播放控制
        public void Stop()
        {
            if (this.bridgeObj != null)
            {
                this.bridgeObj.Call("_stop");
            }
        }

        // 移除视频
        public void RemoveVideo()
        {
            if (this.bridgeObj != null)
            {
                this.bridgeObj.Call("_removeVideo");
            }
        }

        /* 设置视频播放完成/准备完成的回调
         * completedMethod:播放完毕回调函数名
         * preparedMethod:播放准备回调函数名
         */
        public void SetCallbackGameObject(string gameObject, string completedMethod,string preparedMethod)
        {
            if (this.bridgeObj != null)
            {
                this.bridgeObj.Call("_setCallbackGameObject", gameObject, completedMethod,preparedMethod);
            }
        }

		public static void Bridge(string state,string args){
			// Other states, including null, send nothing; args goes into the message unchanged.
			switch(state){
				case State.PLAY_PREPARED:
					UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidVideoUtil_PLAY_PREPARED,null,args);
				break;
				case State.PLAY_COMPLETED:
					UIMessageDispatcher.Instance.SendMessage(UIMessageID.AndroidVideoUtil_PLAY_COMPLETED,null,args);
				break;
			}	
		}

        private class Nest{
            public static readonly AndroidVideoUtil Instance = new AndroidVideoUtil();
        }
    }
}
