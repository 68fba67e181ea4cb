// The Controls scene's own script, on its camera: it sets the toolkit's views going and shows the
// events they send.
using System.Collections;
using UnityEngine;

public class ControlsDemo : MonoBehaviour {
	IEnumerator rhythm;

	void Start() {
		GameObject.Find("table").GetComponent<TableView>().ReloadData();
		ProgressView.Find("progress").SetProgressAnimated(0.75f, 1f);
		CircleProgressView.Find("circle").progress = 0.25f;
		ImageView.Find("photo").LoadTextureAsyn("flipgame/abc/card_1_a.jpg", 1);
		Button.Find("modelbutton").modelGameObject = (GameObject)Resources.Load("controls/robot");
	}

	void OnButtonPress(Button button) {
		Debug.Log("pressed " + button.name);
	}

	void OnButtonRelease(Button button) {
		Debug.Log("released " + button.name);
	}

	void OnDragEnd(Button button) {
		Debug.Log("dragged " + button.name + " to " + button.transform.position);
	}

	void OnPageChange(ScrollView scrollView) {
		Debug.Log("page " + scrollView.currentPage + " of " + scrollView.totalPageCount);
	}

	void OnSetupRow(TableViewCell cell) {
		Debug.Log("row " + cell.row + " set up");
	}

	void OnRowTap(TableViewCell cell) {
		Debug.Log("row " + cell.row + " tapped");
		cell.tableView.SetRowHeight(cell.row, 80, true);
		cell.tableView.MoveAndShowCellVisible(cell.row);
	}

	void OnModelNode(Button button) {
		Debug.Log("model node " + button.name + " tapped");
	}

	void OnLanguage(Button button) {
		Language.currentLanguage = Language.currentLanguage == "cn" ? "en" : "cn";
		Language.UpdateLocalization();
		Debug.Log("language " + Language.currentLanguage + ": " + Label.Find("title").text);
	}

	void OnRhythm(Button button) {
		rhythm = Rhythm.StartRhythm(gameObject, "OnBeat", new[] { new float[] { 1, 2, 3, 4 } }, 120, 4);
		StartCoroutine(rhythm);
	}

	void OnBeat(int note) {
		Debug.Log("beat " + note + " at " + Time.time.ToString("0.00"));
		if (note == 3) StopCoroutine(rhythm);
	}
}
