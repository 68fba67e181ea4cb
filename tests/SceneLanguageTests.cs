// Scene changes through SceneMgr, and localization through Language.
using System.Reflection;
using UnityEngine;
using Xunit;

public class SceneLanguageTests {
	[Fact]
	public void SceneButtonFadesToBlackLoadsTheSceneAndFadesBack() {
		Support.Load("Controls");
		Finger.Tap(Finger.On("scenebutton"));
		// The lock holds from the tap until the fade back ends, at about 0.95 s.
		Assert.True(SWMain.locked);
		View mask = GameObject.Find("CameraMask").GetComponent<View>();
		// A second request while a change is running is dropped; the last assert confirms Basics
		// never loads.
		SceneMgr.LoadScene("Basics"); // ignored while a change runs
		Host.Run(0.25f);
		// At 0.25 s the mask is nearly opaque black (alpha at least 0.9) and the new scene has not
		// loaded yet. It appears by 0.45 s.
		Assert.InRange(mask.backgroundColor.a, 0.9f, 1f);
		Assert.Equal(Color.black.r, mask.backgroundColor.r);
		Assert.False(Support.Printed("[scene] Sequences"));
		Host.Run(0.2f);
		Assert.True(Support.Printed("[scene] Sequences"));
		Assert.NotNull(GameObject.Find("cube"));
		Assert.True(SWMain.locked);
		Host.Run(0.5f);
		Assert.False(SWMain.locked);
		Assert.Null(GameObject.Find("CameraMask"));
		Assert.False(Support.Printed("[scene] Basics"));
	}

	[Fact]
	public void EachTransitionEndsWithTheCameraHomeAndTheSceneUnlocked() {
		// Pushes start the new camera a screen aside: 1024 x 768 pixels show 1067 x 800 units.
		(SceneChageEffect effect, float x, float y)[] starts = {
			(SceneChageEffect.PushInFromRight, -1067, 0), (SceneChageEffect.PushInFromLeft, 1067, 0),
			(SceneChageEffect.PushInFromTop, 0, -800), (SceneChageEffect.PushInFromBottom, 0, 800), (SceneChageEffect.Still, 0, 0),
		};
		// Each effect gets a 0.3 s transition. Two steps are enough for the new scene's camera to
		// take its start position.
		foreach (var start in starts) {
			Support.Load("Controls");
			SceneMgr.LoadScene("Basics", start.effect, 0.3f);
			Host.Step();
			Host.Step();
			// 1067 comes from 1024 * 800 / 768 ≈ 1066.7: the view is 800 units high, so its width
			// in units follows the screen's aspect ratio.
			Assert.Equal(new Vector3(start.x, start.y, -7000), Camera.main.transform.position);
			Assert.NotNull(GameObject.Find("cubeA"));
			Host.Run(0.5f);
			Assert.Equal(new Vector3(0, 0, -7000), Camera.main.transform.position);
			Assert.False(SWMain.locked);
		}
		Support.Load("Controls");
		SceneMgr.LoadScene("Basics", SceneChageEffect.TurnWhite, 0.3f);
		Host.Run(0.25f);
		// TurnWhite's mask has a blue channel of 1 partway through, where the plain fade is black.
		Assert.Equal(1f, GameObject.Find("CameraMask").GetComponent<View>().backgroundColor.b);
		Host.Run(1);
		Assert.False(SWMain.locked);
	}

	// Puts back the language in use and the choice saved before the test.
	static void Restore(string language, string saved) {
		Language.currentLanguage = language;
		// This also writes back an empty string, which is what GetString returned if the key was
		// never set.
		PlayerPrefs.SetString("language", saved);
	}

	[Fact]
	public void LanguageButtonSwitchesTheLabelAndSavesTheChoice() {
		Support.Load("Controls");
		string before = Language.currentLanguage, saved = PlayerPrefs.GetString("language");
		try {
			// Starting from "cn", one tap switches to English and saves "en". A second tap returns
			// to Chinese. Character size is 12 for English and 14 for Chinese.
			Language.currentLanguage = "cn";
			Support.Do("tap languagebutton");
			Label title = Label.Find("title");
			Assert.Equal("Controls", title.text);
			Assert.Equal(12, title.characterSize);
			Assert.Equal("en", PlayerPrefs.GetString("language"));
			Support.Do("tap languagebutton");
			Assert.Equal("控件", title.text);
			Assert.Equal(14, title.characterSize);
		} finally {
			Restore(before, saved);
		}
	}

	[Fact]
	public void LocalizedTexturesFollowTheLanguageAndSizelessKeysSayMinusOne() {
		Support.Load("Controls");
		string before = Language.currentLanguage, saved = PlayerPrefs.GetString("language");
		Texture2D[] textures = new Texture2D[5];
		// Each texture is named after one of the first five supported languages, so the name of
		// the texture shown reveals which index was picked; "fr" is index 3.
		for (int i = 0; i < 5; i++) textures[i] = new Texture2D(2, 2) { name = Language.supportedLanguageArray[i] };
		ImageView photo = ImageView.Find("photo");
		Button button = Button.Find("button");
		photo.isLocalizeTexture = button.isLocalizeTexture = true;
		photo.localizeTextures = button.localizeTextures = textures;
		// The title has no French text: an active localized label would stop the update with an error.
		GameObject.Find("title").SetActive(false);
		try {
			Language.currentLanguage = "fr";
			Language.UpdateLocalization();
			Assert.Equal("fr", photo.texture.name);
			Assert.Equal("fr", button.texture.name);
			// -1 marks a key that has no size for the current language.
			Assert.Equal(-1, Language.GetLocalizedSize("controls.title"));
			// An unsupported code falls back to the English texture.
			Language.currentLanguage = "xx";
			Language.UpdateLocalization();
			Assert.Equal("en", photo.texture.name);
		} finally {
			Restore(before, saved);
		}
	}

	[Fact]
	public void SavedLanguageWinsOverTheDeviceLanguageAtStart() {
		Support.Load("Controls");
		string before = Language.currentLanguage, saved = PlayerPrefs.GetString("language");
		// isInited is private and static. Setting it to false by reflection makes the next access
		// to Language read the saved choice and the device language again.
		FieldInfo inited = typeof(Language).GetField("isInited", BindingFlags.Static | BindingFlags.NonPublic);
		try {
			Host.SystemLanguage = SystemLanguage.French;
			PlayerPrefs.SetString("language", "en");
			inited.SetValue(null, false);
			// A saved "en" wins over a French device.
			Assert.Equal("en", Language.currentLanguage);
			PlayerPrefs.SetString("language", string.Empty);
			inited.SetValue(null, false);
			// An empty saved string counts as no choice, so the device language decides: French
			// gives index 3, German index 2.
			Assert.Equal("fr", Language.currentLanguage);
			Assert.Equal(3, Language.languageIndex);
			Host.SystemLanguage = SystemLanguage.German;
			inited.SetValue(null, false);
			Assert.Equal(2, Language.languageIndex);
			Host.SystemLanguage = SystemLanguage.Korean;
			inited.SetValue(null, false);
			// Korean is not supported, so text comes in English.
			Assert.Equal("Controls", Language.GetLocalizedText("controls.title"));
		} finally {
			// Restores the device language that the other tests expect.
			Host.SystemLanguage = SystemLanguage.Chinese;
			Restore(before, saved);
		}
	}
}
