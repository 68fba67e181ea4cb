/*
 * Holds extension helpers for transforms, strings and arrays: clearing children, finding a
 * component by a dotted child path, hashing and parsing strings, comparing and shuffling arrays,
 * and setting single position components. The GameObject and MonoBehaviour overloads forward to
 * the Transform versions.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using UnityEngine;

public static class ClassExtend {
	public static void DestoryAllChildren(this Transform transform){
		// DestroyImmediate removes the child at once, so childCount drops on each pass and index 0
		// is always the next remaining child; a deferred Destroy would keep the count unchanged
		// and the loop would not end.
		while (true) {
			if (transform.childCount>0) {
				GameObject.DestroyImmediate (transform.GetChild (0).gameObject);
			} else {
				break;
			}
		}
	}
	public static T Find<T> (this Transform transform, string path) {
		// Each dot-separated segment descends one level, so "Panel.Button" finds child Panel and
		// then its child Button; any missing step returns default(T).
		string[] names = path.Split (new[]{ '.' });
		for (int i = 0; i < names.Length; i++) {
			transform = transform.FindChild (names [i]);
			if (transform == null)
				return default(T);
		}
		return transform.GetComponent<T> ();
	}
	public static T Find<T> (this GameObject gameObject, string path) {
		
		return Find<T>(gameObject.transform,path);
	}
	public static void DestoryAllChildren(this GameObject gameObject){
		if(gameObject == null)return;
		DestoryAllChildren (gameObject.transform);
	}
	public static T Find<T> (this MonoBehaviour mono, string path) {
		return Find<T>(mono.transform,path);
	}
	public static string MD5 (this string encryptString) {

			byte[] buffer = System.Text.Encoding.Default.GetBytes(encryptString);

			var md5Obj = new MD5CryptoServiceProvider();

			byte[] md5Result = md5Obj.ComputeHash(buffer);

			// The 16-byte hash becomes 32 hex characters once BitConverter's dashes are removed,
			// and is then lowercased.
			var hex = BitConverter.ToString(md5Result).Replace("-", String.Empty);

			return hex.ToLower();
	}
	public static T ToEnum<T>(this string str){
		return (T)Enum.Parse (typeof(T),str);
	}
	public static int ToInt(this string str){
		int result;
		// TryParse leaves result at 0 on failure, so unparseable input yields 0 instead of
		// throwing.
		int.TryParse (str, out result);
		return result;
	}
	public static float ToFloat(this string str){
		float result;
		float.TryParse (str, out result);
		return result;
	}
	public static JsonData ToJsonData(this string str){
		return JsonData.CreateFromString (str);
	}
	public static string[] ToStringArray<T>(this T[] array){
		string[] strs = new string[array.Length];
		for(int i=0;i<strs.Length;i++){
			strs[i] = array[i].ToString();
		}
		return strs;
	}
	public static string[] ToObjectStringArray<T>(this T[] array) where T:UnityEngine.Object{
		string[] strs = new string[array.Length];
		for(int i=0;i<strs.Length;i++){
			strs[i] = array[i].name;
		}
		return strs;
	}
	public static bool Contain<T>(this T[] array,T value){
		foreach (var item in array) {
			if (item.Equals (value))
				return true;
		}
		return false;
	}
	public static bool EqualToArray<T>(this T[] array,T[] toArray){
		if (array.Length != toArray.Length) {
			return false;
		}
		foreach (var item in array) {
			// Each element's count must match in both arrays, so order doesn't matter but repeats
			// do: {1,1,2} and {1,2,2} fail on 1 (2 against 1).
			if(array.Count(x => x.Equals(item)) != toArray.Count(x => x.Equals(item)))return false;
		}
		return true;
	}
	public static void SetX(this Transform t,float x){
		// Vector3 is a struct, so the position is read, rebuilt and assigned back as a whole.
		Vector3 v = t.position;
		t.position = new Vector3 (x,v.y,v.z);
	}
	public static void SetY(this Transform t,float y){
		Vector3 v = t.position;
		t.position = new Vector3 (v.x,y,v.z);
	}
	public static void SetZ(this Transform t,float z){
		Vector3 v = t.position;
		t.position = new Vector3 (v.x,v.y,z);
	}
	public static void SetXY(this Transform t,float x,float y){
		Vector3 v = t.position;
		t.position = new Vector3 (x,y,v.z);
	}

	public static void SetLocationX(this Transform t,float x){
		Vector3 v = t.localPosition;
		t.localPosition = new Vector3 (x,v.y,v.z);
	}
	public static void SetLocationY(this Transform t,float y){
		Vector3 v = t.localPosition;
		t.localPosition = new Vector3 (v.x,y,v.z);
	}
	public static void SetLocationZ(this Transform t,float z){
		Vector3 v = t.localPosition;
		t.localPosition = new Vector3 (v.x,v.y,z);
	}
	public static void SetLocationXY(this Transform t,float x,float y){
		Vector3 v = t.localPosition;
		t.localPosition = new Vector3 (x,y,v.z);
	}
	public static float GetWidth(this Transform transform){
		// This is the world-space bounds width of the Renderer, or 0 when the object has none.
		return transform.GetComponent<Renderer> () == null ? 0 : transform.GetComponent<Renderer> ().bounds.size.x;
	}
	public static float GetHeight(this Transform transform){
		return transform.GetComponent<Renderer> () == null ? 0 : transform.GetComponent<Renderer> ().bounds.size.y;
	}
	public static T[] GetShuffleArray<T>(this T[] array){
		return GetShuffleList<T> (new List<T> (array)).ToArray ();
	}
	public static List<T> GetShuffleList<T>(this List<T> list){
		List<T> shuffleList = new List<T> (list);
		int count = shuffleList.Count;
		// Fisher–Yates shuffle: slot i swaps with a random index in [i, count), because the int
		// Range excludes its maximum. Working on a copy leaves the input list untouched.
		for (int i = 0; i < count; i++) {
			int rnd = UnityEngine.Random.Range(i,count);
			T temp = shuffleList[i];
			shuffleList[i] = shuffleList[rnd];
			shuffleList[rnd] = temp;
		}
		return shuffleList;
	}
	public static float GetDeviceScreenWidth(this Camera mainCamera){
		// Reads Camera.main and ignores the receiver; the negated, doubled world x of the screen's
		// bottom-left corner equals the visible width when the camera is centred at x = 0.
		return Camera.main.ScreenToWorldPoint (Vector3.zero).x * -2;
	}
}
