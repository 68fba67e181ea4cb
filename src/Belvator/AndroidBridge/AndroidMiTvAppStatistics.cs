/*
 * Forwards statistics calls to a Java object. These cover setup with a channel, or with an app id,
 * key and channel, page start and end, and count and calculate events with optional string
 * attributes. They also cover string or numeric property events. The single instance is built by
 * the nested Nest holder. Its constructor creates the Java object without calling Init, and a
 * creation exception is caught, so every method skips its call when bridgeObj is null. Overloads
 * share one Java method name, and the Java side tells them apart by their argument lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
    /// <summary>
    /// 通过AndroidJavaObject调用小米统计SDK
    /// </summary>
    public class AndroidMiTvAppStatistics : AndroidInterfaceBridge
    {
        private AndroidMiTvAppStatistics()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.XIAO_MI + ".AndroidMiTvAppStatistics");
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug("Exception"+e.Message,AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidMiTvAppStatistics Instance{
            get
            {
                return Nest.Instance;
            }
        }

        public void InitializeMiStat(string channel)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("initializeMiStat", channel);
            }
        }

        public void InitializeMiStat(string appId, string appKey, string channel)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("initializeMiStat", appId, appKey, channel);
            }
        }

        // 用于记录页面调用路径，使用统计SDK自动记录和统计页面信息
        public void RecordPageStart(string pageName)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("recordPageStart", pageName);
            }
        }

        //结束记录
        public void RecordPageEnd()
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("recordPageEnd");
            }
        }

        //仅有事件名称：记录计数事件 
        public void RecordCountEvent(string category, string key)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("recordCountEvent", category, key);
            }
        }

        //有事件名称且有类型：记录计数事件
        public void RecordCountEvent(string category, string key, Dictionary<string, string> args)
        {
            if (this.bridgeObj != null) {
                // Copies args into a new java.util.HashMap one pair at a time. put is called with
                // an object return type because it returns the previous value. args must not be
                // null, since the foreach would throw; an empty dictionary sends an empty map.
                AndroidJavaObject map = new AndroidJavaObject ("java.util.HashMap");
                foreach (KeyValuePair<string, string> pair in args)
                    map.Call<AndroidJavaObject> ("put", pair.Key, pair.Value);
                this.bridgeObj.Call ("recordCountEvent", category, key, map);
            }
        }

        //记录计算事件     
        public void RecordCalculateEvent(string category, string key, long value)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("recordCalculateEvent", category, key, value);
            }
        }

        //记录计算事件     
        public void RecordCalculateEvent(string category, string key, long value, Dictionary<string, string> args)
        {
            if (this.bridgeObj != null) {
                // Builds the map the same way as the counting overload, then sends it as the
                // fourth argument after value.
                AndroidJavaObject map = new AndroidJavaObject ("java.util.HashMap");
                foreach (KeyValuePair<string, string> pair in args)
                    map.Call<AndroidJavaObject> ("put", pair.Key, pair.Value);
                this.bridgeObj.Call ("recordCalculateEvent", category, key, value, map);
            }
        }

        //事件与字符串属性绑定
        public void RecordStringPropertyEvent(string category, string property, string value)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("recordStringPropertyEvent", category, property, value);
            }
        }

        //事件与数字属性绑定
        public void RecordNumericPropertyEvent(string category, string property, string value)
        {
            // The numeric value travels as a string; no parsing or checking happens on this side.
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("recordNumericPropertyEvent", category, property, value);
            }
        }

		/// <summary>
		/// Accepts any state and does nothing with it.
		/// </summary>
		public static void Bridge(string state,string args){
				
        }


        private class Nest{
            public static readonly AndroidMiTvAppStatistics Instance = new AndroidMiTvAppStatistics();
        }
    }
}
