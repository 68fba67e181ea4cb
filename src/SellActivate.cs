/*
 * Gates the app behind an activation step. Check sends users who have not purchased to an
 * activation scene and remembers which scene to return to. The two coroutines post either account
 * credentials or an install code, together with the bundle ID and UDID, to a server. They mark the
 * app as purchased only if the returned VCode matches a locally computed hash. On success the
 * alert calls StartUpApp by name on this GameObject to reload the saved scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using SellCheckJson;

public class SellActivate : MonoBehaviour {
	/// <summary>
	/// Static, so the scene name survives the load of SellActivateScene and StartUpApp can read it
	/// afterwards.
	/// </summary>
	public static string backScene = string.Empty;

    /// <summary>
    /// check if purchased
    /// </summary>
    public static bool Check(){
		// Returns true only when it switched scenes, which tells callers to stop their own
		// startup.
		if(UnitySecurity.isPurchased)
        {
            return false;
        }else{
			backScene = UnityEngine.Application.loadedLevelName;

			UnityEngine.Application.LoadLevel("SellActivateScene");

			return true;
		}
    }

    /// <summary>
    /// App activate, password
    /// </summary>
    public IEnumerator Activate(){
        // Must run through StartCoroutine. It reads SellTextField objects named "user" and
        // "password", so those GameObjects must exist in the loaded scene, or Find returns null.
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("Action","Activate");
        wwwForm.AddField("User",SellTextField.Find("user").text);
        wwwForm.AddField("Password",SellTextField.Find("password").text);
        wwwForm.AddField("BundleId",AppInfo.GetBundleIdentifier());
        wwwForm.AddField("UDID",UDID.GetUDID());
		Debug.Log(1);
        WWW www = new WWW("https://install.example/action.php",wwwForm);
		yield return www;
		Debug.Log(2);
		// On a network error it shows an alert and ends without parsing the response.
		if (www.error != null) {
			UnityAlert.ShowAlert(string.Empty,"激活失败，请检查是否连接到网络","OK",string.Empty,string.Empty);
			yield break;
		}

		Debug.Log(www.text);
        JsonData jd = JsonData.CreateFromString(www.text);
        // ErrorCode 0 is success only if VCode also equals the lowercase MD5 of bundle ID + UDID +
        // a fixed suffix. A response for another device or app fails this check.
        if(jd["ErrorCode"].ToInt() == 0)
        {
            if(jd["Result"]["VCode"].ToString() == MD5Encryption(AppInfo.GetBundleIdentifier() + UDID.GetUDID() + "YOUR_VCODE_SALT")){
                UnitySecurity.isPurchased = true;
                UnityAlert.ShowAlert("激活成功","在该设备可以无限次安装升级该产品\n感谢您的支持","我明白了",base.gameObject.name,"StartUpApp");
            }else{
                UnityAlert.ShowAlert(string.Empty,"激活失败(验证码错误)","OK",string.Empty,string.Empty);
            }
        }else if(jd["ErrorCode"].ToInt() == 111){
            // Code 111 offers a purchase: the confirm dialog's second button calls Pay by name on
            // this object.
            UnityAlert.ShowConfirm(string.Empty,jd["ErrorMessage"].ToString(),"取消","购买",base.gameObject.name,"Pay");
        }else{
            // Any other code shows the server's ErrorMessage.
            UnityAlert.ShowAlert(string.Empty,jd["ErrorMessage"].ToString(),"OK",string.Empty,string.Empty);
        }
		Debug.Log(3);
    }

    /// <summary>
    /// App Install(InstallCode)
    /// </summary>
    public IEnumerator CodeActivate(){
        // Same flow as Activate, using the "installcode" field, but with no branch that offers a
        // purchase.
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("Action","CodeActivate");
        wwwForm.AddField("InstallCode",SellTextField.Find("installcode").text);
        wwwForm.AddField("BundleId",AppInfo.GetBundleIdentifier());
        wwwForm.AddField("UDID",UDID.GetUDID());
        WWW www = new WWW("https://install.example/action.php",wwwForm);
		yield return www;
		if (www.error != null) {
			UnityAlert.ShowAlert(string.Empty,"激活失败，请检查是否连接到网络","OK",string.Empty,string.Empty);
			yield break;
		}

        JsonData jd = JsonData.CreateFromString(www.text);
        if(jd["ErrorCode"].ToInt() == 0)
        {
            if(jd["Result"]["VCode"].ToString() == MD5Encryption(AppInfo.GetBundleIdentifier() + UDID.GetUDID() + "YOUR_VCODE_SALT")){
                UnitySecurity.isPurchased = true;
				UnityAlert.ShowAlert("激活成功","在该设备可以无限次安装升级该产品\n感谢您的支持","我明白了",base.gameObject.name,"StartUpApp");
            }else{
                UnityAlert.ShowAlert(string.Empty,"激活失败(验证码错误)","OK",string.Empty,string.Empty);
            }
        }else{
            UnityAlert.ShowAlert(string.Empty,jd["ErrorMessage"].ToString(),"OK",string.Empty,string.Empty);
        }
    }

    private void StartUpApp(){
        UnityEngine.Application.LoadLevel(backScene);
    }

    /// <summary>
    /// BitConverter produces dash-separated hex pairs. Removing the dashes and lowercasing gives 32
    /// lowercase hex characters to compare with the server's VCode.
    /// </summary>
    private string MD5Encryption(string encryptString){
        byte[] bytesToHash = System.Text.Encoding.Default.GetBytes(encryptString);
        System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] resultBytes = md5.ComputeHash(bytesToHash);
        string md5String = BitConverter.ToString(resultBytes).Replace("-","");
        return md5String.ToLower();
    }

    public void Pay(){
        // Opens the purchase page in the external browser.
        Application.OpenURL("https://install.example/");
    }


}
