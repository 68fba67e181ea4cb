/*
 * Reads the app's package name and version name by calling static methods on a Java helper class,
 * using a fresh AndroidJavaClass that is disposed after each call.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class AppInfo : MonoBehaviour {
	
	[DllImport ("__Internal")]
	private static extern string _getBundleIdentifier ();
	
	[DllImport ("__Internal")]
	private static extern string _getVersion ();
	
	public static string GetBundleIdentifier() {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.dorrano.androidplugins.AppUtils"))
			{
				return jc.CallStatic<string>("_getPackageName");
			}
	}
	
	public static string GetVersion() {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.dorrano.androidplugins.AppUtils"))
			{	
				return jc.CallStatic<string>("_getVersionName");
			}
	}
}
