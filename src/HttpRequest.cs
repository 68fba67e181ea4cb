/*
 * Sends GET or POST requests as coroutines on a shared behaviour and fills a caller-owned
 * ResponseData as the request runs and ends. One static cookie goes out with every request and is
 * replaced whenever a response sets one. Replies are parsed as JSON with Result, ErrorCode and
 * ErrorMessage fields; transport errors and parse failures both report error code 1000.
 */
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The caller keeps this object and polls it: progress updates while the request is sending, and
/// the other fields are set once it ends.
/// </summary>
public class ResponseData{
	public string text = string.Empty;
	public JsonData result;
	public string errorMessage;
	public int errorCode;
	public float progress;
}

public class HttpRequest{
	public static string cookie = string.Empty;


	public static Coroutine Get(string url,Dictionary<string,string> getData,ResponseData result){
		return SWMain.sharedSWMain.StartCoroutine (_Send (url, HttpSendType.Get, getData,new Dictionary<string,string>(), result));
	}
	public static Coroutine Post(string url, Dictionary<string,string> postData, ResponseData result){
		return SWMain.sharedSWMain.StartCoroutine (_Send (url, HttpSendType.Post, postData,new Dictionary<string,string>(), result));
	}
	public static Coroutine Post(string url, Dictionary<string,string> postData, Dictionary<string,string> files, ResponseData result){
		return SWMain.sharedSWMain.StartCoroutine (_Send (url, HttpSendType.Post, postData, files, result));
	}
	static IEnumerator _Send(string url,HttpSendType sendType,Dictionary<string,string> formData, Dictionary<string,string> fileData, ResponseData requestResult)
	{
		WWW w = null;
		if (sendType == HttpSendType.Post) {
			WWWForm form = new WWWForm ();
			foreach (string k in formData.Keys) {
				form.AddField (k, formData [k]);
			}
			foreach (string k in fileData.Keys){
				string path = fileData[k];
				// File entries with an empty or nonexistent path are skipped without any error.
				if(string.IsNullOrEmpty(path))continue;
				if(System.IO.File.Exists(path)){
					form.AddBinaryData(k, System.IO.File.ReadAllBytes(path));
				}
			}
			
			Dictionary<string, string> wwwHeader = form.headers;
			wwwHeader.Add("COOKIE", cookie);
			w = new WWW (url, form.data, wwwHeader);
			// Progress is sampled about every 33 ms, roughly thirty times a second.
			while (!w.isDone) {
				requestResult.progress = w.uploadProgress;
				yield return new WaitForSeconds (0.033f);
			}
		} else if (sendType == HttpSendType.Get) {
			// Each pair is appended as "k=v&" after a leading "&", so {a:"1"} requests url +
			// "&a=1&".
			string uri = "&";
			foreach (string k in formData.Keys) {
				string v = formData [k];
				uri += k + "=" + URLEncode.Encode(v) + "&";

			}
			var hs = new Dictionary<string, string> ();
			hs.Add ("Cookie", cookie);
			w = new WWW (url + uri,null,hs);
			while (!w.isDone) {
				requestResult.progress = w.progress;
				yield return new WaitForSeconds (0.033f);
			}
		}
		if (!string.IsNullOrEmpty (w.error)) {
			requestResult.errorCode = 1000;
			requestResult.errorMessage = w.error;
			w.Dispose();
			yield break;

		} else {
			requestResult.text = w.text;
			if (w.responseHeaders.ContainsKey ("SET-COOKIE")) {
				// Later requests send this value back as their cookie.
				cookie = w.responseHeaders["SET-COOKIE"];
			}
			try{
				JsonData jd = JsonData.CreateFromString(w.text);
				requestResult.result = jd["Result"];
				// A reply without ErrorCode, or one that isn't valid JSON, throws here and ends in
				// the catch with code 1000.
				requestResult.errorCode = jd["ErrorCode"].ToInt();
				if(jd["ErrorMessage"]!=null){
					requestResult.errorMessage = jd["ErrorMessage"].ToString();
				}
			}catch(Exception e){
				requestResult.result = null;
				requestResult.errorCode = 1000;
				requestResult.errorMessage = e.ToString();
			}
			w.Dispose();


		}
	}
}
