/*
 * Holds one JSON value as a tree node whose type field decides which backing member is live:
 * arrayData for ARRAY, objectData for OBJECT, or one of the scalar fields. Constructors build
 * nodes from .NET values, arrays, lists, dictionaries and Unity types, storing colors, vectors and
 * textures as strings. The To* methods convert back and throw when the type does not match. Text
 * comes in through the JSON parser and goes out through _JsonEncode, which walks the tree
 * recursively. A parsed JSON null is kept as a C# null child rather than a node of type NULL, and
 * the encoder writes such a child back as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public class JsonData : IEnumerable {
	/// <summary>
	/// Only the constructors allocate arrayData or objectData, so assigning a container type here
	/// after construction leaves that container null.
	/// </summary>
	public JsonType type;
	List<JsonData> arrayData;
	Dictionary<string, JsonData> objectData;
	bool boolValue;
	double doubleValue;
	string stringValue;

	// create from a object
	public JsonData(object obj) {
		// Copies public instance fields, then properties, of type string, int or float; every
		// other member type is skipped. int and float values bind to the double constructor, so
		// they become NUMBER nodes.
		type = JsonType.OBJECT;
		objectData = new Dictionary<string, JsonData>();

		// fileds
		FieldInfo[] fileds = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach (FieldInfo field in fileds) {
			string key = field.Name;
			if (field.FieldType == typeof(string)) {
				string value = (string)field.GetValue(obj);
				this[key] = new JsonData(value);
			} else if (field.FieldType == typeof(int)) {
				int value = (int)field.GetValue(obj);
				this[key] = new JsonData(value);
			} else if (field.FieldType == typeof(float)) {
				float value = (float)field.GetValue(obj);
				this[key] = new JsonData(value);
			}
		}

		// properties
		PropertyInfo[] properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
		// Properties are read after fields, and the indexer setter overwrites, so a property with
		// the same name as a field replaces its entry instead of throwing.
		foreach (PropertyInfo property in properties) {
			string key = property.Name;
			if (property.PropertyType == typeof(string)) {
				string value = (string)property.GetValue(obj, null);
				this[key] = new JsonData(value);
			} else if (property.PropertyType == typeof(int)) {
				int value = (int)property.GetValue(obj, null);
				this[key] = new JsonData(value);
			} else if (property.PropertyType == typeof(float)) {
				float value = (float)property.GetValue(obj, null);
				this[key] = new JsonData(value);
			}
		}
	}

	/// <summary>
	/// Stores the enum member's name, which ToEnum&lt;T&gt; parses back.
	/// </summary>
	public JsonData(Enum enumValue) {
		type = JsonType.STRING;
		SetString(enumValue.ToString ());
	} 
	/// <summary>
	/// Creates an empty container for ARRAY or OBJECT; scalar types keep default values (false, 0,
	/// null string) until a Set method is called.
	/// </summary>
	public JsonData(JsonType jsonType) {
		type = jsonType;
		
		switch (type) {
		case JsonType.ARRAY:
			arrayData = new List<JsonData>();
			break;
		case JsonType.OBJECT:
			objectData = new Dictionary<string, JsonData>();
			break;
		case JsonType.STRING:
			break;
		case JsonType.NUMBER:
			break;
		case JsonType.BOOL:
			break;
		case JsonType.NULL:
			break;
		default:
			break;
		}
	}
	
	// array
	public JsonData(string[] list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (string s in list) {
			AddToArray(new JsonData(s));
		}
	}
	public JsonData(float[] list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (float f in list) {
			AddToArray(new JsonData(f));
		}
	}
	public JsonData(int[] list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (int i in list) {
			AddToArray(new JsonData(i));
		}
	}
	public JsonData(bool[] list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (bool b in list) {
			AddToArray(new JsonData(b));
		}
	}
	
	// arrayList
	public JsonData(List<string> list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (string s in list) {
			AddToArray(new JsonData(s));
		}
	}
	public JsonData(List<float> list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (float f in list) {
			AddToArray(new JsonData(f));
		}
	}
	public JsonData(List<int> list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (int i in list) {
			AddToArray(new JsonData(i));
		}
	}
	public JsonData(List<bool> list) {
		type = JsonType.ARRAY;
		arrayData = new List<JsonData>();
		foreach (bool b in list) {
			AddToArray(new JsonData(b));
		}
	}
	
	// dict
	public JsonData(Dictionary<string, string> dict) {
		type = JsonType.OBJECT;
		objectData = new Dictionary<string, JsonData>();
		foreach (string key in dict.Keys) {
			this[key] = new JsonData(dict[key]);
		}
	}
	/// <summary>
	/// Values are widened to double so they reach the NUMBER constructor.
	/// </summary>
	public JsonData(Dictionary<string, float> dict) {
		type = JsonType.OBJECT;
		objectData = new Dictionary<string, JsonData>();
		foreach (string key in dict.Keys) {
			this[key] = new JsonData((double)dict[key]);
		}
	}
	
	public JsonData(string str) {
		type = JsonType.STRING;
		SetString (str);
	} 
	/// <summary>
	/// The texture is kept as a Base64 string of its PNG bytes; ToTexture2D decodes it.
	/// </summary>
	public JsonData(Texture2D texture2D) {
		type = JsonType.STRING;
		SetString(ByteToString(texture2D.EncodeToPNG ()));
	} 
	public JsonData(double number) {
		type = JsonType.NUMBER;
		SetNumber(number);
	}
	public JsonData(bool b) {
		type = JsonType.BOOL;
		SetBool(b);
	}
	
	/// <summary>
	/// Uses Unity's Color.ToString text, RGBA(r, g, b, a), which ToColor parses back.
	/// </summary>
	public JsonData(Color c) {
		type = JsonType.STRING;
		SetString(c.ToString ());
	}
	/// <summary>
	/// Stored in the Vector3.ToString form with every digit kept, such as (1.234, 2, 3), which
	/// ToVector3 parses back.
	/// </summary>
	public JsonData(Vector3 vec3) {
		type = JsonType.STRING;
		SetString(string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R})", vec3.x, vec3.y, vec3.z));
	}

	/// <summary>
	/// Non-generic interface member; the public GetEnumerator below is what foreach binds to, which
	/// gives a typed JsonData Current.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
	
	// public funtions //
	public string JsonEncode() {
		return _JsonEncode(this);
	}
	
	public static JsonData ReadFromResource(string resourcePath) {
		return JSON.JsonDecode((Resources.Load(resourcePath) as TextAsset).text);
	}
	
	/// <summary>
	/// Any failure, whether reading the file or an exception thrown while parsing, yields null.
	/// </summary>
	public static JsonData ReadFromFile(string path) {
		try {
			return JSON.JsonDecode(File.ReadAllText(path));
		} catch {
			return null;
		}
	}
	public static JsonData CreateFromString(string jsonDataString) {
		return JSON.JsonDecode(jsonDataString);
	}
	
	public void WriteToFile(string path) {
		File.WriteAllText(path, JsonEncode());
	}

	// core
	string _JsonEncode(JsonData jd) {
		// Builds the text by recursive string concatenation, one element or member per line; a C#
		// null child or a node of type NULL is written as null.
		string output = string.Empty;
		
		if (jd == null || jd.type == JsonType.NULL) {
			output += "null";
		} else if (jd.type == JsonType.ARRAY) {
			output += "[\n";
			for (int i = 0; i < jd.Count; ++i) {
				output += _JsonEncode(jd[i]);
				// A comma follows every element except the last.
				if (i != jd.Count - 1) {
					output += ",\n";
				} else {
					output += "\n";
				}
			}
			output += "]\n";
		} else if (jd.type == JsonType.OBJECT) {
			output += "{\n";
			foreach (string key in jd.objectData.Keys) {
				output += "\"" + key.Replace ("\\", "\\\\").Replace ("\n", "\\n").Replace ("\"", "\\\"") + "\":" + _JsonEncode(jd[key]);
				// A comma follows every member; the final one is cut off below.
				output += ",\n";
			}
			if (jd.objectData.Keys.Count > 0) {
				// Drops the trailing comma and newline: for one key a with value 1 the text goes
				// from {\n"a":1,\n to {\n"a":1\n before the closing brace is added.
				output = output.Substring(0, output.Length - 2) + "\n";
			}
			output += "}\n";
		} else if (jd.type == JsonType.STRING) {
			// A null string is written as an empty string, and the node itself is updated to hold
			// it.
			if (jd.stringValue == null)
				jd.stringValue = string.Empty;
			// Backslashes are escaped first; newlines become \n escapes because the parser throws on
			// a raw newline inside a string; quotes are escaped so the string does not end early.
			output = output + "\"" + jd.stringValue.Replace ("\\", "\\\\").Replace ("\n", "\\n").Replace ("\"", "\\\"") + "\"";
		} else if (jd.type == JsonType.NUMBER) {
			output += jd.doubleValue.ToString(CultureInfo.InvariantCulture);
		} else if (jd.type == JsonType.BOOL) {
			if (jd.boolValue)
				output += "true";
			else
				output += "false";
		}
		return output;
	}

	public int Count {
		get {
			// Only containers have a count; scalar nodes throw.
			if (type == JsonType.OBJECT) {
				return objectData.Count;
			} else if (type == JsonType.ARRAY) {
				return arrayData.Count;
			}
			throw new Exception("Value is not an object or array");
		}
		
	}
	byte[] StringToByte(string str) {
		return Convert.FromBase64String(str);
	}
	string ByteToString(byte[] bytes) {
		return Convert.ToBase64String(bytes);
	}

	public void AddToArray(JsonData jsonData) {
		arrayData.Add(jsonData);
	}
	public void RemoveObjectAtIndex(int inx) {
		arrayData.RemoveAt(inx);
	}
	public void InsertToArray(int index, JsonData jsonData) {
		arrayData.Insert(index, jsonData);
	}
	public void MoveObject(int fromInx, int toInx) {
		if (type == JsonType.ARRAY) {
			// Remove then insert, so toInx is a position in the shortened list: moving 0 to 2 in
			// [a,b,c] gives [b,c,a].
			JsonData jd = arrayData[fromInx];
			arrayData.RemoveAt(fromInx);
			arrayData.Insert(toInx, jd);
		} else {
			throw new Exception("Value is not an array");
		}
	}
	public void RemoveKey(string key) {
		objectData.Remove(key);
	}
	public void RemoveAllKeys() {
		// Keys are copied first because removing from a Dictionary while enumerating its Keys
		// throws.
		foreach (string key in new List<string>(objectData.Keys)) {
			objectData.Remove(key);
		}
	}
	
	public void RemoveLastObject() {
		if (Count > 0) {
			arrayData.RemoveAt(Count - 1);
		}
	}
	
	public void AddToDictionary(string key, JsonData jsonData) {
		// Dictionary.Add throws on a duplicate key, unlike the string indexer's setter, which
		// replaces. The parser adds members through here, so a repeated key in input text raises
		// an exception.
		objectData.Add(key, jsonData);
	}
	
	/// <summary>
	/// The Set methods only store the value and do not change type, so a value is read back only
	/// when type already matches.
	/// </summary>
	public void SetNumber(double f) {
		doubleValue = f;
	}
	public void SetString(string s) {
		stringValue = s;
	}
	public void SetBool(bool b) {
		boolValue = b;
	}

	public bool ContainsKey(string key) {
		if (type == JsonType.OBJECT)
			return objectData.ContainsKey(key);
		throw new Exception("Value is not an object");
	}

	public Texture2D ToTexture2D() {
		if (type == JsonType.STRING) {
			// LoadImage resizes the 1x1 placeholder to the decoded PNG's size.
			Texture2D texture2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			texture2D.LoadImage(StringToByte(stringValue));
			return texture2D;
		} else {
			Debug.Log (type);
			throw new Exception("Value can't convert to Texture2D");
		}
	}
	public int ToInt() {
		if (type == JsonType.NUMBER) {
			// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2. A STRING must hold an
			// integer literal for int.Parse.
			return (int)doubleValue;
		} else if (type == JsonType.STRING) {
			return int.Parse(stringValue);
		}
		throw new Exception("Value is not a number");
	}
	
	public T ToObject<T>() {
		// T needs a public parameterless constructor. Members are matched by exact key name; keys
		// with no public field or property of that name, null values, and members of other types,
		// are skipped.
		T result = (T)Activator.CreateInstance(typeof(T));
		
		// fields
		foreach (string key in keys) {
			FieldInfo field = result.GetType().GetField(key);
			if (field == null || this[key] == null) {
				continue;
			} else if (field.FieldType == typeof(string)) {
				field.SetValue(result, this[key].ToString());
			} else if (field.FieldType == typeof(int)) {
				field.SetValue(result, this[key].ToInt ());
			} else if (field.FieldType == typeof(float)) {
				field.SetValue(result, this[key].ToFloat());
			}
		}
		
		// properties
		foreach (string key in keys) {
			PropertyInfo property = result.GetType().GetProperty(key);
			if (property == null || this[key] == null) {
				continue;
			} else if (property.PropertyType == typeof(string)) {
				property.SetValue(result, this[key].ToString(), null);
			} else if (property.PropertyType == typeof(int)) {
				property.SetValue(result, this[key].ToInt (), null);
			} else if (property.PropertyType == typeof(float)) {
				property.SetValue(result, this[key].ToFloat(), null);
			}
		}
		
		return result;
	}

	public T ToEnum<T>() {
		if (type == JsonType.STRING) {
			// The true argument makes matching case-insensitive, so "easy" and "EASY" both parse
			// to a member named Easy.
			return (T)Enum.Parse(typeof(T), stringValue, true);
		}
		throw new Exception("Value is not correct");
	}

	public ArrayList keys {
		get {
			// Returns a fresh copy of the key list, so callers may add or remove keys on this node
			// while looping over it; non-objects give null.
			if (type == JsonType.OBJECT) {
				ArrayList keys = new ArrayList();
				foreach (string oldKey in objectData.Keys) {
					keys.Add(oldKey);
				}
				return keys;
			}
			return null;
		}
	}

	public override string ToString() {
		if (type == JsonType.STRING) {
			return stringValue;
		} else if (type == JsonType.NUMBER) {
			// Whole numbers print without a decimal part: 3.0 gives "3" and 2.5 gives "2.5".
			if ((int)doubleValue == doubleValue) {
				return (int)doubleValue + string.Empty;
			}
			return doubleValue + string.Empty;
		} else if (type == JsonType.ARRAY) {
			return "JsonData(Array)[" + Count + "]";
		} else if (type == JsonType.OBJECT) {
			return "JsonData(Object)[" + Count + "]";
		}
		// BOOL and NULL nodes fall through to the default object text, the type name.
		return base.ToString();
	}

	public string[] ToStringArray() {
		if (type == JsonType.ARRAY) {
			string[] strArr = new string[arrayData.Count];
			for (int i = 0; i < arrayData.Count; i ++) {
				strArr[i] = arrayData[i].ToString();
			}
			return strArr;
		}
		throw new Exception("Value is not a Array");
	}

	public Color ToColor() {
		if (type == JsonType.STRING) {
			// The stored string itself is rewritten with the RGBA( prefix, parentheses and spaces
			// removed, leaving r,g,b,a for splitting; ToVector3 does the same with its
			// parentheses.
			stringValue = stringValue.Replace("RGBA(", string.Empty);
			stringValue = stringValue.Replace(")", string.Empty);
			stringValue = stringValue.Replace(" ", string.Empty);
			// ","[0] is simply the comma character passed to Split.
			string[] strArr = stringValue.Split(","[0]);
			return new Color(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), float.Parse(strArr[2], CultureInfo.InvariantCulture), float.Parse(strArr[3], CultureInfo.InvariantCulture));
		} 
		throw new Exception("Value is not a Color");
	}

	public Vector3 ToVector3() {
		if (type == JsonType.STRING) {
			stringValue = stringValue.Replace("(", string.Empty);
			stringValue = stringValue.Replace(")", string.Empty);
			stringValue = stringValue.Replace(" ", string.Empty);
			string[] strArr = stringValue.Split(","[0]);
			return new Vector3(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), float.Parse(strArr[2], CultureInfo.InvariantCulture));
		} 
		throw new Exception("Value is not a Vector3");
	}

	public float ToFloat() {
		if (type == JsonType.NUMBER) {
			return (float)doubleValue;
		} else if (type == JsonType.STRING) {
			return float.Parse(stringValue, CultureInfo.InvariantCulture);
		}
		throw new Exception("Value is not a number");
	}
	public double ToDouble() {
		if (type == JsonType.NUMBER) {
			return doubleValue;
		} else if (type == JsonType.STRING) {
			return double.Parse(stringValue, CultureInfo.InvariantCulture);
		}
		throw new Exception("Value is not a number");
	}
	public bool ToBool() {
		if (type == JsonType.BOOL) {
			return boolValue;
		}
		throw new Exception("Value is not a bool");
	}

	
	// getter & setter
	public JsonData this[int inx] {
		get {
			if (type == JsonType.ARRAY) {
				return arrayData[inx];
			} 
			throw new Exception("Value is not an array");
		}
		set {
			if (type == JsonType.ARRAY) {
				// Only existing slots can be replaced; AddToArray or InsertToArray grow the array.
				if (inx < Count) {
					arrayData[inx] = value;
				} else {
					throw new Exception("Index " + inx + " is out of bounds");
				}
			} else {
				throw new Exception("Value is not an array");
			}
		}
	}
	
	public JsonData this[string key] {
		get {
			if (type == JsonType.OBJECT) {
				// A missing key returns null instead of throwing, so callers test the result
				// against null, as Language.GetLocalizedSize does.
				try {
					return objectData[key];
				}catch {
					return null;
				}
			}
			
			throw new Exception("Value is not an object" + type);
		}
		set {
			if (type == JsonType.OBJECT) {
				// Adds the key or replaces its value.
				objectData[key] = value;
			} else {
				throw new Exception("Value is not an object");
			}
		}
	}
	
	//custom enumerator for this class; NOT Generic

	public class JsonDataEnumerator : IEnumerator {
		private int nIndex;
		private JsonData collection;

		public JsonDataEnumerator(JsonData coll) {
			collection = coll;
			// Starts at -1 so the first MoveNext lands on index 0.
			nIndex = -1;
		}

		#region IEnumerator implementation
		public void Reset() {
			nIndex = -1;
		}
		
		public bool MoveNext() {
			nIndex++;
			return (nIndex < collection.Count);
		}
		
		public  JsonData Current {
			get {
				// Reads through the integer indexer, so only ARRAY nodes can be enumerated; on an
				// OBJECT, MoveNext succeeds but Current throws.
				return (collection[nIndex]);
			}
		}
		#endregion
		
		object IEnumerator.Current {
			get {
				return Current;
			}
		}
	}
	
	public JsonDataEnumerator GetEnumerator() {
		return new JsonDataEnumerator(this);
	}
}
