/*
 * Returns Unity's SystemInfo.deviceUniqueIdentifier as the device id.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class UDID : MonoBehaviour {
	
	[DllImport ("__Internal")]
	private static extern string _getOpenUDID();
	
	public static string GetUDID() {
		return SystemInfo.deviceUniqueIdentifier;
	}
}
