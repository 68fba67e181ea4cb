/*
 * Stores preferences as a JSON tree in a file under the persistent data path, addressed by
 * dot-separated keys such as "a.b.c". The tree is loaded on first access and kept in a static
 * field. Every setter walks or builds the parent objects, writes the leaf and then rewrites the
 * whole file. Getters walk the same path without creating anything and return the caller's default
 * when any step is missing.
 */
using UnityEngine;
using System;

public class AppPrefs : MonoBehaviour {
	private static string filePath = Application.persistentDataPath + "/AppPrefs.json"; //檔案路徑
	//a.b.c.d
	private static JsonData _jd = null;
	private static JsonData jd{
		get{
			if(_jd==null){
				string path = filePath;
				// A missing file is created holding an empty object, so later reads find a valid
				// file.
				if(System.IO.File.Exists(path)){
					_jd = JSON.JsonDecode(System.IO.File.ReadAllText(path));
				}else{
					System.IO.File.WriteAllText(path,"{}");
					_jd = new JsonData(JsonType.OBJECT);
				}
			}
			return _jd;
		}
	}
	private static void SaveData(){
		System.IO.File.WriteAllText(filePath,jd.JsonEncode());
	}
	public static bool HasKey(string key){
		JsonData result = GetInnerData(key);
		if(result==null)return false;
		// GetInnerData returns the parent of the last segment, and the leaf is looked up here by
		// its final name; for "a.b.c" the parent is the object at "a.b" and the leaf name is "c".
		if(result[GetLastKey(key)]!=null){
			return true;
		}else{
			return false;
		}
	}
	public static void SetInt(string key, int value){
		JsonData result = SetInnerData(key);
		result[GetLastKey(key)] = new JsonData(value);
		SaveData();
	}
	public static int GetInt(string key,int defaultValue = 0){
		JsonData result = GetInnerData(key);
		if(result==null)return defaultValue;
		if(result[GetLastKey(key)]!=null){
			return result[GetLastKey(key)].ToInt();
		}else{
			return defaultValue;
		}
	}
	public static void SetBool(string key, bool value){
		JsonData result = SetInnerData(key);
		result[GetLastKey(key)] = new JsonData(value);
		SaveData();
	}
	public static bool GetBool(string key,bool defaultValue = false){
		JsonData result = GetInnerData(key);
		if(result==null)return defaultValue;
		if(result[GetLastKey(key)]!=null){
			return result[GetLastKey(key)].ToBool();
		}else{
			return defaultValue;
		}
	}
	public static void SetString(string key, string value){
		JsonData result = SetInnerData(key);
		result[GetLastKey(key)] = new JsonData(value);
		SaveData();
	}
	public static string GetString(string key,string defaultValue = null){
		JsonData result = GetInnerData(key);
		if(result==null)return defaultValue;
		if(result[GetLastKey(key)]!=null){
			return result[GetLastKey(key)].ToString();
		}else{
			return defaultValue;
		}
	}
	public static void SetFloat(string key, float value){
		JsonData result = SetInnerData(key);
		result[GetLastKey(key)] = new JsonData(value);
		SaveData();
	}
	public static float GetFloat(string key,float defaultValue = 0f){
		JsonData result = GetInnerData(key);
		if(result==null)return defaultValue;
		if(result[GetLastKey(key)]!=null){
			return result[GetLastKey(key)].ToFloat();
		}else{
			return defaultValue;
		}
	}
	public static int GetKeyCount(string keyGroup){
		JsonData result = GetInnerData(keyGroup);
		if(result==null)return 0;
		JsonData key = result [GetLastKey (keyGroup)];
		if (key != null) {
			if(key.type == JsonType.OBJECT){
				// An object counts its child keys, any other value at that path counts as one, and
				// a missing value counts as zero.
				return key.keys.Count;
			}else{
				return 1;
			}
		} else {
			return 0;
		}
	}
	private static string GetLastKey(string key){
		string[] keys = key.Split('.');
		return keys [keys.Length - 1];
	}
	private static JsonData SetInnerData(string key){
		JsonData result = jd;
		string[] keys = key.Split('.');
		for (int i = 0; i < keys.Length - 1; i++) {
			JsonData temp = result;
			result = result [keys [i]];
			// A missing step, or one holding a non-object value, is replaced with a new empty
			// object and any value stored there is lost; SetInt("a.b", 1) when "a" holds 5 leaves
			// "a" as {"b":1}.
			if (result == null || result.type != JsonType.OBJECT){
				result = temp;
				result[keys[i]] = new JsonData(JsonType.OBJECT);
				result = result [keys [i]];
			}
			
		}
		return result;
	}
	private static JsonData GetInnerData(string key){
		// Unlike SetInnerData, this never creates nodes, so reads leave the tree and file
		// unchanged.
		JsonData result = jd;
		string[] keys = key.Split('.');
		for (int i = 0; i < keys.Length - 1; i++) {
			result = result[keys[i]];
			if(result==null)return null;
		}
		return result;
	}
	public static void DeleteAll(){
		_jd = new JsonData (JsonType.OBJECT);
		SaveData ();
	}
	public static string ExportData(){
		return jd.JsonEncode ();
	}
	public static void LoadData(string jsonString){
		// If decoding throws, the cached tree and the file keep their previous contents.
		try{
			_jd = JSON.JsonDecode(jsonString);
		}catch{
			return;
		}
		SaveData ();
	}
}
