using UnityEngine;
using System.Runtime.InteropServices;

/*
	Helper class for launching native alerts.
	Once the user selects a button, the native code calls back to SendMessage function.
*/

public class UnityAlert : MonoBehaviour 
{
	[DllImport ("__Internal")]
	static extern void _showAlert( string title, string msg, string okButtonText, string gameObject, string methodName);
	[DllImport ("__Internal")]
	static extern void _showConfirm( string title, string msg, string cancelButtonText, string okButtonText, string gameObject, string methodName);
	
	/*
		Show an alert with a single button.
		title: Title of alert
		msg: Message body
		okButtonText: Custom text for first button
		gameObject: Name of game object to message as a string
		methodName: Name of method on game object to message as a string
	*/
	public static void ShowAlert(string title, string msg, string okButtonText = "OK", string gameObject = "", string methodName = "")
	{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.dorrano.androidplugins.AlertUtils"))
			{
				jc.CallStatic("_showAlert",title,msg,okButtonText,gameObject,methodName);
			}
	}
	
	/*
		Show an alert with two buttons.
		title: Title of alert
		msg: Message body
		cancelButtonText: Custom text for first button
		okbuttonText: Custom text for second button
		gameObject: Name of game object to message as a string
		methodName: Name of method on game object to message as a string
	*/
	public static void ShowConfirm(string title, string msg, string cancelButtonText = "", string okButtonText = "", string gameObject = "", string methodName = "")
	{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.dorrano.androidplugins.AlertUtils"))
			{
				jc.CallStatic("_showConfirm",title,msg,cancelButtonText,okButtonText,gameObject,methodName);
			}
	}
	
}
