/*
 * Exposes Unity's read-only folder of files bundled with the build as a static path.
 */
using UnityEngine;

public class StreamingAssetsPath{
	public static string path{
		get{
			return Application.streamingAssetsPath;
		}
	}
}
