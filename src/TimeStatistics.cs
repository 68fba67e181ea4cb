/*
 * Accumulates play time across launches in the PlayerPrefs key "RunningTime". Start and resume set
 * the usedTime mark, and pausing or any Get call adds the time since that mark to the stored total
 * and resets the mark to now.
 */
using UnityEngine;

public class TimeStatistics : MonoBehaviour {

	public static float usedTime = 0f;
	public static float runningTime = 0f;
	public static TimeStatistics timeStatistics;

	void Awake(){
				if (timeStatistics != null) {
						Destroy (gameObject);
						return;
				}
				timeStatistics = this;
				DontDestroyOnLoad (gameObject);
		}

	void Start () { 
		usedTime = Time.realtimeSinceStartup;
	}

	void OnApplicationPause(bool pauseStatus){
		if (pauseStatus) {
			GetSeconds();
		} else {
			usedTime = Time.realtimeSinceStartup;
		}
	}

	public static int GetSeconds(){
		usedTime = Time.realtimeSinceStartup - usedTime;
		runningTime = PlayerPrefs.GetFloat("RunningTime", 0f) + usedTime;
		PlayerPrefs.SetFloat ("RunningTime", runningTime);
		usedTime = Time.realtimeSinceStartup;
		return (int)runningTime;
	}
	
	public static int GetMinutes(){
		// Gives minutes past the hour: 3725 seconds gives 3725/60 = 62, and 62 % 60 = 2; each call
		// also saves elapsed time.
		return GetSeconds()/60%60;
	}
	
	public static int GetHours(){
		return GetSeconds()/60/60;
	}
}
