/*
 * Forwards audio-recording calls to a Java helper: a permission request, setup with a file path,
 * start and stop, and reads of the recording flag, volume and elapsed time. The single instance is
 * made once by the nested Nest holder, and a construction exception is only written to the Unity
 * log. Every method checks bridgeObj first and, when it is null, returns false or 0 without
 * calling Java.
 */
using UnityEngine;
using System;
using Belvator.Message;

namespace Belvator.AndroidBridge
{
    public class AndroidRecordUtil : AndroidInterfaceBridge
    {
        private AndroidRecordUtil()
        {
            try
            {
                this.bridgeObj = new AndroidJavaObject(AndroidPackageManager.UTIL+".AndroidRecordUtil");
                this.Init ();
            }
            catch(System.Exception e){
                Debug.Log(e.ToString());
            }
        }

        public static AndroidRecordUtil Instance{
            get
            {
                return Nest.Instance;
            }
        }

        public bool RequestRecordPermission()
        {
            if (this.bridgeObj != null) {
                // Calls a static Java method through the object's class and returns its bool
                // result as is.
                return this.bridgeObj.CallStatic<bool> ("requestRecordPermission");
            }
            return false;
        }

        public bool InitRecord(string recordPath){
            if (this.bridgeObj != null) {
                return this.bridgeObj.Call<bool> ("initRecord", recordPath);
            }
            return false;
        }

        public void StartRecord(){
            if (this.bridgeObj != null) {
                this.bridgeObj.Call ("startRecord");
            }
        }

        public bool GetIsRecording(){
            if (this.bridgeObj != null) {
                return this.bridgeObj.Call<bool> ("getIsRecording");
            }
            return false;
        }

        public float GetRecordVolume(){
            if (this.bridgeObj != null) {
                return this.bridgeObj.Call<float> ("getRecordVolume");
            }
            // Without a bridge this returns 0, the same value a zero reading from Java would give.
            return 0;
        }

        public float GetRecordTime()
        {
            if (this.bridgeObj != null)
            {
                return this.bridgeObj.Call<float>("getRecordTime");
            }
            return 0;
        }

        public void StopRecord()
        {
            if (this.bridgeObj != null)
            {
                this.bridgeObj.Call("stopRecord");
            }
        }


        private class Nest{
            public static readonly AndroidRecordUtil Instance = new AndroidRecordUtil();
        }
    }
}
