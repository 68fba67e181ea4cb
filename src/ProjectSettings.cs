/*
 * Holds static settings read elsewhere, such as the distribution type.
 */
using UnityEngine;

public class ProjectSettings : MonoBehaviour {
	public static string sceneFolder = "Scenes_English";

	public static DistributionType distributionType;

	public static bool AppPrefDebug;


}
