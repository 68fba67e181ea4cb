/*
 * Shows Android toasts through a Java helper held as one instance in the nested Nest class.
 * MakeToastDebug has an empty body, so the debug toasts sent by the other bridges produce nothing.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
    public class AndroidToastUtil : AndroidInterfaceBridge
	{
        public enum Duration
        {
            /// <summary>
            /// MakeToast sends these as ints 0 and 1, matching Android's Toast LENGTH_SHORT and
            /// LENGTH_LONG.
            /// </summary>
            LENGTH_SHORT,
            LENGTH_LONG
        }

        private AndroidToastUtil()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.UTIL+".AndroidToastUtil");
                this.Init ();
            }
            catch(System.Exception e){
                // Logs instead of toasting, because reading AndroidToastUtil.Instance here, during
                // its own type initialization, would give null.
                Debug.Log(e.ToString());
            }
        }

        public static AndroidToastUtil Instance{
            get
            {
                return Nest.Instance;
            }
        }

        public void MakeToast(string msg, Duration duration = Duration.LENGTH_SHORT)
        {
            if (this.bridgeObj != null) {
                this.bridgeObj.CallStatic("showToast", msg, (int)duration);
            }
        }

        public void MakeToastDebug(string msg, Duration duration = Duration.LENGTH_LONG)
        {
        }

		public static void Bridge(string state,string args){
        }

        private class Nest{
            public static readonly AndroidToastUtil Instance = new AndroidToastUtil();
        }
    }
}
