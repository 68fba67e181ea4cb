/*
 * Coroutine that calls a method through SendMessage on each note of a looping rhythm. rhythm
 * holds, for each measure, the 1-based beat positions of its notes, and speed is beats per minute.
 * All note times are computed once, then polled every 0.01 s against real time, with each note's
 * index passed to the callback. It never ends on its own, so the caller must stop it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 节奏类
/// 
/// //改节奏数组格式为下：
///			rhythm[0][0] = 1;
///			rhythm[0][1] = 5/3;
///			rhythm[0][2] = 7/3;
///			rhythm[1][0] = 1;
///			rhythm[1][1] = 5/3;
///			rhythm[1][2] = 7/3;
/// </summary>
/// 
public class Rhythm : MonoBehaviour {

	public static IEnumerator StartRhythm(GameObject target, string callbackMethod, float[][] rhythm, float speed, int measureBeatCount) {
		
		ArrayList timeArray = new ArrayList();	// 各时间

		float beatTime = 60 / speed;	// 一拍时间
		for (int i = 0; i < rhythm.Length; i ++) {
			for (int j = 0; j < rhythm[i].Length; j ++) {
				float t = rhythm[i][j] - 1;
				// At speed 120 a beat lasts 0.5 s; with 4 beats per measure, position 2 in measure
				// 1 falls at (2-1)*0.5 + 0.5*4*1 = 2.5 s.
				float time = t * beatTime + beatTime * measureBeatCount * i;
				timeArray.Add(time);
			}
		}

		
		int playCounter = 0;
		int measurePass = 0;
		float measureTime = measureBeatCount * beatTime * rhythm.Length;
		float startTime = Time.realtimeSinceStartup;
		
		while (true) {
			// Fires up to 5 ms early and at most one note per poll. After the last note the index
			// wraps to 0, and every time shifts by one full cycle, measureTime.
			if (Time.realtimeSinceStartup - startTime - measurePass * measureTime - (float)timeArray[playCounter] >= -0.005f) {
				target.SendMessage(callbackMethod, playCounter, SendMessageOptions.DontRequireReceiver);
				playCounter ++;
				if (playCounter >= timeArray.Count) {
					playCounter = 0;
					measurePass ++;
				}
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
}
