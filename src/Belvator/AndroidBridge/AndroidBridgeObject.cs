/*
 * Receives every native callback as one string on a persistent GameObject and routes it by
 * reflection to the static Bridge method of the named bridge class.
 */
using UnityEngine;
using System;


namespace Belvator.AndroidBridge
{
	public class AndroidBridgeObject : MonoBehaviour
	{
		public static AndroidBridgeObject Instance;

		#region Mono Behaviour Functions

		void Awake()
		{
			// Keeps one instance across scenes; any later copy destroys its own GameObject so only
			// one object carries the callback name.
			if (Instance != null)
			{
				DestroyImmediate(this.gameObject);
				return;
			}

			Instance = this;
			this.gameObject.name = AndroidInterfaceBridge.androidBridgeObjectName;
			DontDestroyOnLoad(this);
		}

		#endregion



		#region API

		public void Bridge(string msg)
		{
			// Expects class, state, then optional arguments, all joined by the separator.
			// S3Object-##-DOWNLOAD_PROGRESS-##-5-##-10 calls S3Object.Bridge with state
			// DOWNLOAD_PROGRESS and args 5-##-10. Empty pieces are dropped.
			string[] words = msg.Split(new string[] { AndroidInterfaceBridge.ArgumentSeparator },
									   StringSplitOptions.RemoveEmptyEntries);

			string typeName = "Belvator.AndroidBridge." + words[0];
			System.Type androidInterfaceType = System.Type.GetType(typeName);
			if (androidInterfaceType.GetMember("Bridge", System.Reflection.BindingFlags.Static) == null)
				return;
			string state = words[1];
			string args = string.Empty;

			if (words.Length >= 3)
			{
				string[] argWords = new string[words.Length - 2];
				Array.Copy(words, 2, argWords, 0, words.Length - 2);
				args = string.Join(AndroidInterfaceBridge.ArgumentSeparator, argWords);
			}

			androidInterfaceType.InvokeMember("Bridge", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, null, new object[] { state, args });
		}

		#endregion
	}
}
