// Rhythm's beat callbacks; AutoLayout, MotionEffect with gyro tilt, and the static
// helpers (ClassExtend, R, MethodUtil, TextureSizeUtil, AssetResource).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests {
	// Records the beats and asset bundles it is sent.
	public class Catcher : MonoBehaviour {
		/// <summary>
		/// Each entry holds the note index and Time.time at the moment it arrived.
		/// </summary>
		public readonly List<(int note, float time)> Beats = new List<(int, float)>();
		public AssetBundle Bundle;

		/// <summary>
		/// Private, but reachable because Rhythm is handed the method by its name, "OnBeat".
		/// </summary>
		void OnBeat(int note) {
			Beats.Add((note, Time.time));
		}

		void OnBundle(AssetBundle bundle) {
			Bundle = bundle;
		}
	}

	static void Near(Vector3 expected, Vector3 actual) {
		// Allows 0.05 world units of difference per comparison.
		Assert.True(Vector3.Distance(expected, actual) < 0.05f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void RhythmButtonBeatsEveryHalfSecondUntilStopped() {
		Support.Load("Controls");
		Support.Do("tap rhythmbutton", "wait 3");
		// Parses log lines of the form "[log] beat N at T". InvariantCulture keeps the decimal
		// point a dot whatever the machine's culture.
		float[] times = Support.Output.Where(l => l.StartsWith("[log] beat ")).Select(l => float.Parse(l.Substring(l.IndexOf(" at ") + 4), CultureInfo.InvariantCulture)).ToArray();
		// Four beats numbered from 0, so "beat 3" is the last one, each 0.48–0.52 s after the one
		// before.
		Assert.Equal(4, times.Length);
		for (int i = 1; i < 4; i++) Assert.InRange(times[i] - times[i - 1], 0.48f, 0.52f);
		Assert.True(Support.Printed("[log] beat 3 at"));
	}

	[Fact]
	public void RhythmPlacesNotesByMeasureAndLoops() {
		Support.Load("Empty");
		Catcher catcher = new GameObject("beats").AddComponent<Catcher>();
		// At 60 bpm a beat lasts 1 s, and 4 beats make a 4 s measure. With note value 1 on a
		// measure's first beat, the notes fall at 0, 2 and 4 + 1 = 5 s. The 8 s pattern then
		// repeats at 8 and 10 s, which is why 5 beats fit into the 10.5 s run. Note indices run
		// across the whole pattern (0, 1, 2) and restart on each loop.
		catcher.StartCoroutine(Rhythm.StartRhythm(catcher.gameObject, "OnBeat", new[] { new float[] { 1, 3 }, new float[] { 2 } }, 60, 4));
		Host.Run(10.5f);
		Assert.Equal(new[] { 0, 1, 2, 0, 1 }, catcher.Beats.Select(b => b.note));
		float[] expected = { 0, 2, 5, 8, 10 };
		// The window allows the first beat to be up to 0.006 s late relative to a later one, and a
		// later one to be up to 0.02 s late.
		for (int i = 0; i < 5; i++) Assert.InRange(catcher.Beats[i].time - catcher.Beats[0].time - expected[i], -0.006f, 0.02f);
	}

	[Fact]
	public void LayoutKeepsCornersAndTiltMovesTheLayers() {
		Support.Load("Controls");
		// Pixels per world unit: the screen height over the orthographic view height. With 1080 px
		// and a size of 5, that gives 108.
		float unit = Screen.height / (2 * Camera.main.orthographicSize);
		float halfWidth = Screen.width / 2f / unit, halfHeight = Screen.height / 2f / unit;
		Near(new Vector3(halfWidth - 40, halfHeight - 40, 0), GameObject.Find("corner").transform.position);
		AutoLayout bottomLeft = new GameObject("bottomleft").AddComponent<AutoLayout>();
		// Quadrant3 is the bottom-left corner: the margin is counted from the left edge in x and
		// from the bottom edge in y.
		bottomLeft.quadrant = QuadrantLayout.Quadrant3;
		bottomLeft.margin = new Vector2(10, 20);
		// One frame lets the new AutoLayout place its object before the position is read.
		Host.Step();
		Near(new Vector3(-halfWidth + 10, -halfHeight + 20, 0), bottomLeft.transform.position);

		Support.Do("tilt 10 -4");
		Near(new Vector3(98, -155, 0), GameObject.Find("photo").transform.localPosition);
		// The background keeps its z of 100 while tilt shifts its x and y.
		Near(new Vector3(4, 10, 100), GameObject.Find("background").transform.localPosition);
		Support.Do("tilt 100 0");
		Near(new Vector3(98, -160, 0), GameObject.Find("photo").transform.localPosition);
	}

	[Fact]
	public void ClassExtendFindsConvertsAndCompares() {
		Support.Load("Controls");
		Transform scroll = GameObject.Find("scroll").transform;
		// The path is split on dots and followed down through the children; a missing step gives
		// null.
		Assert.Equal("page1", scroll.Find<ImageView>("ScrollAbleObject.page1").name);
		Assert.Null(scroll.Find<ImageView>("ScrollAbleObject.page9"));
		Assert.Equal(380, scroll.Find<Transform>("ScrollAbleObject.page0").GetWidth(), 2);
		Assert.Equal(180, scroll.Find<Transform>("ScrollAbleObject.page0").GetHeight(), 2);
		// "scroll" itself measures 0 wide, unlike its page children.
		Assert.Equal(0, scroll.GetWidth());
		// The device width in world units is the orthographic view height times the screen aspect.
		Assert.Equal(2 * Camera.main.orthographicSize * Screen.width / Screen.height, Camera.main.GetDeviceScreenWidth(), 2);
		scroll.Find<Transform>("ScrollAbleObject").DestoryAllChildren();
		Assert.Equal(0, scroll.Find<Transform>("ScrollAbleObject").childCount);

		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".MD5());
		// Text that is not a whole number gives 0 instead of throwing.
		Assert.Equal(0, "12x".ToInt());
		Assert.Equal(2.5f, "2.5".ToFloat());
		Assert.Equal(ButtonAnimationType.Bigger, "Bigger".ToEnum<ButtonAnimationType>());
		Assert.Equal(1, "{\"a\":1}".ToJsonData()["a"].ToInt());
		// The order of elements is ignored; a different length or a different element gives false.
		Assert.True(new[] { 1, 2, 3 }.EqualToArray(new[] { 3, 1, 2 }));
		Assert.False(new[] { 1, 2, 3 }.EqualToArray(new[] { 1, 2 }));
		Assert.False(new[] { 1, 2, 3 }.EqualToArray(new[] { 1, 2, 4 }));
		int[] many = Enumerable.Range(0, 50).ToArray();
		// The shuffle is a permutation: sorting it back yields 0 to 49 again.
		Assert.Equal(many, many.GetShuffleArray().OrderBy(i => i));
		Assert.Equal(new[] { "1", "2" }, new[] { 1, 2 }.ToStringArray());
	}

	[Fact]
	public void SmallHelpersAnswerFromTheGameAndItsFiles() {
		Support.Load("Empty");
		HashSet<int> drawn = new HashSet<int>();
		// 200 draws of Rand(3) produce 0, 1 and 2 and nothing else.
		for (int i = 0; i < 200; i++) drawn.Add(R.Rand(3));
		Assert.Equal(new[] { 0, 1, 2 }, drawn.OrderBy(i => i));
		// Lists the instance methods a class declares itself: JsonEncode is included, but the
		// static ReadFromFile and the inherited GetHashCode are not.
		string[] methods = MethodUtil.GetObjectMethods("JsonData").Select(m => m.Name).ToArray();
		Assert.Contains("JsonEncode", methods);
		Assert.DoesNotContain("ReadFromFile", methods);
		Assert.DoesNotContain("GetHashCode", methods);
		// An unknown class name gives null and logs a warning; a null name gives null without one.
		Assert.Null(MethodUtil.GetObjectMethods("NoSuchClass"));
		Assert.True(Support.Printed("[warning] No class named(NoSuchClass) !"));
		Assert.Null(MethodUtil.GetObjectMethods(null));
		Assert.Equal(new Vector2(7, 9), TextureSizeUtil.GetOriginalTextureSize(new Texture2D(7, 9)));

		Catcher catcher = new GameObject("bundles").AddComponent<Catcher>();
		// Results are delivered by calling "OnBundle" on catcher. The missing path is expected to
		// log one failure and leave Bundle untouched.
		AssetResource.LoadAssetBundle("flipgame/abc/info.json", catcher, "OnBundle");
		AssetResource.LoadAssetBundle("flipgame/abc/missing.bundle", catcher, "OnBundle");
		Host.Run(0.1f);
		Assert.NotNull(catcher.Bundle);
		Assert.Equal(1, Support.Count("[log] Load Bundle Fail"));
	}
}
