using UnityEngine;

public class SellCheckScene : MonoBehaviour {
	public static bool isPortrait = false;

	public GameObject label;
	public GameObject bCompleted;
}
