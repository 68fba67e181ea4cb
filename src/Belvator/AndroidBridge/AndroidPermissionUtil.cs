/*
 * Wraps a Java permission helper reached through the single instance held by Nest; construction
 * errors are caught and passed to MakeToastDebug.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
	public class AndroidPermissionUtil : AndroidInterfaceBridge
	{
        private AndroidPermissionUtil()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.UTIL + ".AndroidPermissionUtil");
                this.Init ();
            }
            catch(System.Exception e){
                AndroidToastUtil.Instance.MakeToastDebug("Exception: " + e.ToString(), AndroidToastUtil.Duration.LENGTH_LONG);
            }
        }

        public static AndroidPermissionUtil Instance{
            get
            {
                return Nest.Instance;
            }
        }

        public bool RecordAudio(){
            if (this.bridgeObj != null) {
                // Invoked as a static Java method through the object's class. False comes back
                // both when Java answers false and when no bridge object exists, so callers cannot
                // tell the two apart.
                return this.bridgeObj.CallStatic<bool> ("recordAudio");
            }
            return false;
        }

		public static void Bridge(string state,string args){

        }

        private class Nest{
            public static readonly AndroidPermissionUtil Instance = new AndroidPermissionUtil();
        }

	}
}
