/*
 * Gives shared access to a native audio player: it can check a file, play, pause or stop it, and
 * ask for a file's length, with each call going to the native object. Completion comes back as
 * PLAY_COMPLETED through Bridge and is forwarded as a UI message.
 */
using System;
using UnityEngine;

namespace Belvator.AndroidBridge
{
	public class AndroidAudioUtil : AndroidInterfaceBridge
	{
		#region class member functions

		private AndroidAudioUtil()
		{
			// If creation throws, only a debug toast with the message appears, and every method
			// then falls back to false, 0 or a no-op.
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.UTIL + ".AndroidAudioUtil");
				Init();
			}
			catch (Exception e)
			{
				AndroidToastUtil.Instance.MakeToastDebug("Exception" + e.Message, AndroidToastUtil.Duration.LENGTH_LONG);
			}

		}
		#endregion

		public static AndroidAudioUtil Instance
		{
			get
			{
				return Nest.Instance;
			}
		}

		public bool AudioExistsAtPath(string filePath)
		{
			if (bridgeObj == null)
				return false;
			return bridgeObj.Call<bool>("audioExistsAtPath", filePath);
		}

		/// <summary>
		/// Returns whatever float the native playAudio reports, or 0 when there is no native
		/// object.
		/// </summary>
		public float PlayAudio(string filePath)
		{
			if (bridgeObj == null)
				return 0;

			return bridgeObj.Call<float>("playAudio",filePath);
			
		}

        public void StopAudio()
        {
            if (bridgeObj == null)
                return;
            bridgeObj.Call("stopAudio");
        }

        public void PauseAudio()
        {
            if (bridgeObj == null)
                return;
            bridgeObj.Call("pauseAudio");
        }

        
        public float GetAudioLength(string filePath)
		{
			// Calls a static native method, yet still only when the native instance exists;
			// otherwise the result is 0.
			if (bridgeObj != null)
				return bridgeObj.CallStatic<float>("getAudioLength", filePath);
			return 0;
		}
			
		#region Callback API (Message)

		public class State
		{
			public const string PLAY_COMPLETED = "PLAY_COMPLETED";
		}


		public static void Bridge(string state, string args)
		{
			switch (state)
			{
				case "PLAY_COMPLETED":
					Message.UIMessageDispatcher.Instance.SendMessage(Belvator.Message.UIMessageID.AndroidAudioUtil_PLAY_COMPLETED, null, args);
					break;
				default:
					break;
			}
		}

		#endregion


		private class Nest
		{
			public static readonly AndroidAudioUtil Instance = new AndroidAudioUtil();
		}
	}
}
