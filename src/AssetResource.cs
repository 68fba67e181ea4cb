/*
 * Loads an asset bundle from the streaming assets folder in a coroutine run on the given
 * behaviour, then passes the bundle to the named method on that behaviour through SendMessage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetResource {
	public static void LoadAssetBundle(string path,MonoBehaviour target,string method){
		target.StartCoroutine(_LoadAssetBundleSync(path,target,method));
	}
	public static IEnumerator _LoadAssetBundleSync(string path,MonoBehaviour target,string method){

		// Wait for the download to complete.
		WWW bundle = new WWW("file://" + Application.streamingAssetsPath+"/"+path);
		yield return bundle; 

		if(bundle.assetBundle == null) {
			Debug.Log("Load Bundle Fail");
		}else{
			target.SendMessage(method,bundle.assetBundle,SendMessageOptions.DontRequireReceiver);
		}
	}
}
