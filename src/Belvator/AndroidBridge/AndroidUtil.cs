/*
 * Reads the package name and version name by calling static methods of a Java helper through the
 * single instance held in Nest. When the Java object could not be created, both getters return
 * string.Empty without calling Java. Bridge ignores every state.
 */
using UnityEngine;
using System;
using Belvator.Message;


namespace Belvator.AndroidBridge
{
	public class AndroidUtil : AndroidInterfaceBridge
	{

        private AndroidUtil()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.UTIL+".AndroidUtil");
                this.Init ();
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug("Exception"+e.Message,AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidUtil Instance{
            get
            {
                return Nest.Instance;
            }
        }

        public string GetPackageName()
        {
            if (this.bridgeObj != null) {
                // Any null returned by Java passes through unchanged, so callers should handle
                // both null and empty.
                return this.bridgeObj.CallStatic<string> ("getPackageName");
            }
            return string.Empty;
        }

        public string GetVersionName(){
            if (this.bridgeObj != null) {
                return this.bridgeObj.CallStatic<string>("getVersionName");
            }
            return string.Empty;
        }

        public static void Bridge(string state, string args)
        {
        }

        private class Nest{
            public static readonly AndroidUtil Instance = new AndroidUtil();
        }
    }
}
