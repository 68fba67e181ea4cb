/*
 * Resolves UI text and font sizes for the player's language from the languagetext JSON resource.
 * Everything is static and loaded lazily: the first read of currentLanguage or languageIndex, or
 * the first lookup, runs Init once, which parses the resource and picks the language saved in
 * PlayerPrefs, falling back to the device language. After changing currentLanguage, call
 * UpdateLocalization so components already in the scene refresh.
 */
using System;
using UnityEngine;

public class Language {
	static bool isInited;
	static string _currentLanguage;
	/// <summary>
	/// A new array is built on every access; languageIndex is a position in it.
	/// </summary>
	public static string[] supportedLanguageArray {
		get{ return new string[] {"en", "cn", "de", "fr", "jp"}; }
	}

	// current		 	
	public static string currentLanguage {
		get {
			Init ();
			return _currentLanguage;
		}	
		set {
			// Saves the choice under the same key Init reads, so it survives restarts; it does not
			// refresh the scene by itself.
			_currentLanguage = value;
			PlayerPrefs.SetString ("language", value);
		}		
	}
	
	private static void Init() {
		if (isInited) {
			return;
		}
		isInited = true;
		langJsonData = JSON.JsonDecodeFromResource("languagetext");
		_currentLanguage = PlayerPrefs.GetString("language", string.Empty);
		// if not finded save language get local system language 
		if (_currentLanguage == string.Empty) {
			SystemLanguage systemLanguage = Application.systemLanguage;
			if (systemLanguage == SystemLanguage.English) {
				_currentLanguage = "en";
			} else if (systemLanguage == SystemLanguage.French) {
				_currentLanguage = "fr";
			} else if (systemLanguage == SystemLanguage.Chinese) {
				_currentLanguage = "cn";
			} else if (systemLanguage == SystemLanguage.German) {
				_currentLanguage = "de";
			} else if (systemLanguage == SystemLanguage.Japanese) {
				_currentLanguage = "jp";
			} else {
				_currentLanguage = "en";
			}
		}
	}
	
	static JsonData langJsonData;
	
	public static string GetLocalizedText(string key) {
		Init ();
		if (langJsonData == null) {
			Debug.LogError("No languagetext.json in Resources folder!");
			return string.Empty;
		}
		else {
			JsonData result = langJsonData;
			// Keys are dotted paths: menu.start reads root[menu][start][en] when the language is
			// en.
			string[] arr = key.Split('.');
			for (int i = 0; i < arr.Length; i ++) {
				result = result[arr[i]];
			}
			return result[currentLanguage].ToString();
		}
	}
	
	public static float GetLocalizedSize(string key) {
		Init ();
		if (langJsonData == null) {
			Debug.LogError("No languagetext.json in Resources folder!");
			return 0;
		}
		else  {
			JsonData result = langJsonData;
			string[] arr = key.Split('.');
			for (int i = 0; i < arr.Length; i ++) {
				result = result[arr[i]];
			}
			// Sizes sit beside the text under <lang>_size, such as en_size. -1 means this key has
			// no size, while 0 above means the resource is missing.
			if (result[currentLanguage + "_size"] == null) {
				return -1;
			} else {
				return result[currentLanguage + "_size"].ToFloat();
			}
		}
	}
	
	// current Index		 	
	public static int languageIndex {
		get {
			Init ();
			for (int i = 0; i < supportedLanguageArray.Length; i ++) {
				if (supportedLanguageArray[i] == _currentLanguage)
					return i;
			}
			return 0;
		}		
	}
	
	public static void UpdateLocalization() {
		// FindObjectsOfType finds only active objects.
		Label[] labels = GameObject.FindObjectsOfType<Label>();
		foreach (Label l in labels) {
			l.UpdateLocalization();
		}
		
		ImageView[] imgs = GameObject.FindObjectsOfType<ImageView>();
		foreach (ImageView l in imgs) {
			l.UpdateLocalization();
		}
		
		Button[] btns = GameObject.FindObjectsOfType<Button>();
		foreach (Button l in btns) {
			l.UpdateLocalization();
		}
	}
}
