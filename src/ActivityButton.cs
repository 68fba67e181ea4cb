/*
 * Drives a gift button that stays hidden until an activity lookup succeeds. Start hides it and, if
 * the device reports any network, runs RequestActivity, which posts a GetActivityInfo form and, on
 * error code 0, keeps the activity link, loads the icon and shows the button. Update pulses the
 * animator every three seconds, the numbered-case methods scale the activity animation, and
 * ButtonPress bounces the button before opening the kept link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ActivityButton : MonoBehaviour {
	public Vector3 bigger;
	Animator anim;
	float timer;
	public static string activityActionUrl = "http://api2.belvator.example/softwareservice/action.php";
	public static string s3RootUrl = "https://s3.cn-north-1.amazonaws.com.cn/dorranos3/";
	string activityUrl = string.Empty;
	Button giftButton;
	void Start () {
		giftButton = GetComponent<Button>();
		giftButton.hidden = true;
		if (CheckNetWorkReachable())
			StartCoroutine("RequestActivity");
		anim = GetComponent<Animator>();
		
	}

	IEnumerator RequestActivity()
	{
		ResponseData responseData = new ResponseData();
		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("Action", "GetActivityInfo");
		// The bundle id sent depends on ProjectSettings.distributionType; SELLCHECK picks the
		// second id, and every other value picks the first.
		if (ProjectSettings.distributionType == DistributionType.SELLCOPY)
			formData.Add("BundleId", "com.belvator.english");
		else if (ProjectSettings.distributionType == DistributionType.SELLCHECK)
			formData.Add("BundleId", "com.dorrano.english");
		else
		{
			formData.Add("BundleId", "com.belvator.english");
		}
		yield return HttpRequest.Post(activityActionUrl, formData, responseData);
		// Any non-zero error code leaves the button hidden and activityUrl empty.
		if (responseData.errorCode == 0)
		{
			activityUrl = responseData.result["ActivityUrl"].ToString();
			// The icon field is appended to s3RootUrl to form the full address.
			var iconUrl = s3RootUrl + responseData.result["ActivityIcon"].ToString();
			giftButton.LoadTextureAsyn(iconUrl ,0f, true);
		    giftButton.hidden = false;
		}
	}

	void Update () {
		timer += Time.deltaTime;
		// Resetting to 0 instead of subtracting 3 drops the overshoot, so each period is at least
		// three seconds.
		if (timer >= 3)
		{
			anim.SetTrigger("start");
			timer = 0;
		} 
	}

	public void Math(int i)
	{
		// Case 1 grows the activity animation to full scale and case 2 shrinks it to zero over 0.3
		// seconds; other values do nothing.
		switch (i)
		{
			case 1:
				SWAnimator.ScaleTo("activity", new Vector3(1f,1f,1f), 0.3f, AnimatorEaseType.AnimationCurve);
				break;
			case 2:
				SWAnimator.ScaleTo("activity", Vector3.zero, 0.3f, AnimatorEaseType.AnimationCurve);
				break;
		}
	}

	public void PinYin(int i)
	{
		switch (i)
		{
			case 1:
				transform.localScale = Vector3.zero;
				break;
			case 2:
				transform.localPosition = new Vector3(622.1793f, 323, -2501.495f);
				break;
			case 3:
				SWAnimator.ScaleTo("activity", new Vector3(0.7f,0.7f,1f), 0.3f, AnimatorEaseType.AnimationCurve);
				break;
			case 4:
				SWAnimator.ScaleTo("activity", Vector3.zero, 0.3f, AnimatorEaseType.AnimationCurve);
				break;
		}
	}
	public void English(int i)
	{
		switch (i)
		{
			case 1:
				SWAnimator.ScaleTo("activity", new Vector3(0.2f,0.2f,1f), 0.3f, AnimatorEaseType.AnimationCurve);
				break;
			case 2:
				SWAnimator.ScaleTo("activity", Vector3.zero, 0.3f, AnimatorEaseType.AnimationCurve);
				break;
		}
	}
	public void Number(int i)
	{
		switch (i)
		{
			case 1:
				SWAnimator.ScaleTo("activity", new Vector3(1f,1f,1f), 0.3f, AnimatorEaseType.AnimationCurve);
				break;
			case 2:
				SWAnimator.ScaleTo("activity", Vector3.zero, 0.3f, AnimatorEaseType.AnimationCurve);
				break;
		}
	}
	/// <summary>
	/// 检查是否有网络
	/// </summary>
	/// <returns></returns>
	bool CheckNetWorkReachable()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("NotReachable");
			return false;
		}
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Debug.Log("Reachable");
			return true;
		}
		return false;

	}

	public void ButtonPress (Button sender)
	{
		// Two yoyo loops of 0.1 seconds add bigger to the scale and take it back, and only then is
		// activityUrl opened.
		HOTween.To(transform, 0.1f,new TweenParms().Prop("localScale", transform.localScale+bigger)
		   .Loops(2, LoopType.Yoyo).OnComplete(delegate ()
		   {
			   Application.OpenURL(activityUrl);
		   })
		);
	}
}
