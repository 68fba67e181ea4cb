/*
 * Makes the Android back key quit only on a second press, and reports page start and end to an
 * Android statistics bridge when the app pauses, resumes or quits.
 */
using UnityEngine;
using Belvator.AndroidBridge;

public class ExitCheck : MonoBehaviour
{
	private bool isExit = false;

	void Start()
	{

	}

	void Update()
	{
		CheckExit();
	}

	void ResetReadyToExit()
	{
		isExit = false;
	}

	public void CheckExit()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			if (isExit)
			{
				Application.Quit();
			}
			else
			{
				AndroidToastUtil.Instance.MakeToast("双击返回按钮退出", AndroidToastUtil.Duration.LENGTH_SHORT);
				isExit = true;
				// The flag clears after two seconds, so only a second press inside that window
				// quits; a later press shows the toast again.
				Invoke("ResetReadyToExit", 2f);
			}
		}
	}

	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			AndroidMiTvAppStatistics.Instance.RecordPageEnd();
		}
		else
		{
			AndroidMiTvAppStatistics.Instance.RecordPageStart("MainActivity");
		}
	}

	void OnApplicationQuit()
	{
		AndroidMiTvAppStatistics.Instance.RecordPageEnd();
	}

}
