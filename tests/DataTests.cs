// Local data – AppPrefs keeps dotted keys in AppPrefs.json in the persistent folder, and
// TimeStatistics adds up the running time in PlayerPrefs.
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DataTests {
	// What a new start of the app does: AppPrefs reads its file again.
	static void Restart() {
		// Clears the private static field `_jd` by reflection, so the next AppPrefs call starts
		// with no cached data. If that field is ever renamed, GetField returns null and SetValue
		// throws NullReferenceException.
		typeof(AppPrefs).GetField("_jd", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	static JsonData File() {
		// Reads the raw file without going through AppPrefs, so an assertion can check what
		// reached disk rather than the in-memory copy.
		return JSON.JsonDecodeFromFile(Path.Combine(Application.persistentDataPath, "AppPrefs.json"));
	}

	[Fact]
	public void DottedKeysSurviveAReloadFromTheFile() {
		Support.Load("Empty");
		AppPrefs.SetInt("user.stats.score", 7);
		AppPrefs.SetBool("user.stats.done", true);
		AppPrefs.SetString("user.name", "Ann \"A\"\nB");
		AppPrefs.SetFloat("volume", 0.25f);
		// "level" holds a value and then becomes the parent of "level.best"; after the reload only
		// the child is checked, and it must still read 3.
		AppPrefs.SetInt("level", 1);
		AppPrefs.SetInt("level.best", 3);
		// Checked before Restart: each dot becomes one level of nested objects in the file, here
		// user → stats → score.
		Assert.Equal(7, File()["user"]["stats"]["score"].ToInt());
		Restart();
		Assert.Equal(7, AppPrefs.GetInt("user.stats.score"));
		Assert.True(AppPrefs.GetBool("user.stats.done"));
		Assert.Equal("Ann \"A\"\nB", AppPrefs.GetString("user.name"));
		Assert.Equal(0.25f, AppPrefs.GetFloat("volume"));
		Assert.Equal(3, AppPrefs.GetInt("level.best"));
		// GetKeyCount counts children: "user.stats" has score and done, so 2. A leaf such as
		// "user.name" counts as 1, and a missing key counts as 0.
		Assert.Equal(2, AppPrefs.GetKeyCount("user.stats"));
		Assert.Equal(1, AppPrefs.GetKeyCount("user.name"));
		Assert.Equal(0, AppPrefs.GetKeyCount("user.none"));
		Assert.True(AppPrefs.HasKey("user.stats.score"));
		Assert.False(AppPrefs.HasKey("user.stats.none"));
		Assert.False(AppPrefs.HasKey("none.at.all"));
		Assert.Equal(5, AppPrefs.GetInt("none.at.all", 5));
		Assert.Equal("d", AppPrefs.GetString("user.none", "d"));
		// ExportData returns the whole store as text. DeleteAll followed by Restart shows the data
		// is gone from the file too, and LoadData must write it back, because another Restart
		// follows before the read.
		string saved = AppPrefs.ExportData();
		AppPrefs.DeleteAll();
		Restart();
		Assert.False(AppPrefs.HasKey("user.stats.score"));
		AppPrefs.LoadData(saved);
		Restart();
		Assert.Equal(7, AppPrefs.GetInt("user.stats.score"));
	}

	[Fact]
	public void RunningTimeAddsUpWhileTheAppRuns() {
		Support.Load("FlipGameScene");
		Support.Do("resume");
		float before = PlayerPrefs.GetFloat("RunningTime", 0);
		Support.Do("wait 2", "pause");
		// The 2 s between resume and pause are counted, allowing 0.04 s for frame timing.
		Assert.InRange(PlayerPrefs.GetFloat("RunningTime", 0) - before, 2f, 2.04f);
		// The 5 s spent paused must not count. Only the 3 s after resume are added, so the
		// expected total is 2 + 3 = 5 s since `before`.
		Support.Do("wait 5", "resume", "wait 3");
		int seconds = TimeStatistics.GetSeconds();
		Assert.InRange(PlayerPrefs.GetFloat("RunningTime", 0) - before, 5f, 5.07f);
		// GetSeconds truncates the stored float: a RunningTime of 5.03 gives 5.
		Assert.Equal((int)PlayerPrefs.GetFloat("RunningTime", 0), seconds);
	}
}
