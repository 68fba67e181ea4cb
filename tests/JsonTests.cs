// The game's JSON parser and JsonData (parse, encode, convert, files, resources), and the
// SellCheckJson.JsonData the activation code builds and encodes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class JsonTests {
	/// <summary>
	/// Two public fields and a property, so ToObject is checked on both kinds of member.
	/// </summary>
	public class Record {
		public string title;
		public int count;
		public float Size { get; set; }
	}

	[Fact]
	public void BookInfoAndSoundConfigRead() {
		Support.Load("FlipGameScene");
		JsonData info = JSON.JsonDecodeFromFile(Application.streamingAssetsPath + "/flipgame/abc/info.json");
		Assert.Equal(9, info["pagecount"].ToInt());
		Assert.Equal(-20f, info["location"][1].ToFloat());
		Assert.Equal(0.2f, info["loop"][1]["duration"].ToFloat());
		Assert.Equal(2, info["loop"][1]["times"].ToInt());
		// This title entry is a single string holding three comma-separated parts.
		Assert.Equal(3, info["title1_cn"][1].ToString().Split(',').Length);
		Assert.Equal(0.8f, JSON.JsonDecodeFromResource("SoundConfig")["flipgame/shareAudio/click"]["volume"].ToFloat());
		// Reading through JsonData.ReadFromResource gives the same config as
		// JSON.JsonDecodeFromResource.
		Assert.Equal(0f, JsonData.ReadFromResource("SoundConfig")["flipgame/shareAudio/click"]["pan"].ToFloat());
	}

	[Fact]
	public void NestedValuesEscapesAndNullRoundTrip() {
		Support.Load("Empty");
		string text = "{\"s\":\"q\\\"n\\nt\\t\\u00e9\\/\", \"n\":[-1.5e2, 0, 3], \"deep\":[[1,[2]],[]], \"o\":{\"b\":true,\"f\":false,\"z\":null}}";
		JsonData jd = JSON.JsonDecode(text);
		Assert.Equal("q\"n\nt\té/", jd["s"].ToString());
		Assert.Equal(-150, jd["n"][0].ToDouble());
		Assert.Equal(2, jd["deep"][0][1][0].ToInt());
		Assert.Equal(0, jd["deep"][1].Count);
		Assert.True(jd["o"]["b"].ToBool());
		Assert.True(jd["o"].ContainsKey("z"));
		// A null value keeps its key, but the indexer returns C# null.
		Assert.Null(jd["o"]["z"]);
		string encoded = jd.JsonEncode();
		JsonData again = JSON.JsonDecode(encoded);
		// Encoding is stable: re-encoding the decoded output gives the same text.
		Assert.Equal(encoded, again.JsonEncode());
		Assert.Equal("q\"n\nt\té/", again["s"].ToString());
		Assert.Null(again["o"]["z"]);
		Assert.False(again["o"]["f"].ToBool());
		List<int> items = new List<int>();
		foreach (JsonData item in again["n"]) items.Add(item.ToInt());
		Assert.Equal(new[] { -150, 0, 3 }, items);
	}

	[Fact]
	public void MalformedInputGivesNull() {
		Support.Load("Empty");
		// The malformed inputs are: unterminated object, unterminated array, missing colon,
		// unquoted key, partial literal, open string and a lone minus sign.
		foreach (string bad in new[] { null, "", "{\"a\":1", "[1,2", "{\"a\" 1}", "{a:1}", "tru", "{\"a\":\"open", "[1,-]" }) Assert.Null(JSON.JsonDecode(bad));
		// A top-level "null" also gives null, so a null result cannot tell the literal apart from
		// a failed parse.
		Assert.Null(JSON.JsonDecode("null"));
		string path = Path.Combine(Application.persistentDataPath, "broken.json");
		// A raw newline inside a string is rejected.
		File.WriteAllText(path, "{\"a\":\"line\nbreak\"}");
		Assert.Null(JSON.JsonDecodeFromFile(path));
		Assert.Null(JsonData.ReadFromFile(path));
		Assert.Null(JSON.JsonDecodeFromFile(path + ".missing"));
		Assert.Null(JSON.JsonDecodeFromResource("no/such/resource"));
	}

	[Fact]
	public void ValuesConvertAndFilesKeepThem() {
		Support.Load("Empty");
		// Built from an object, so both fields and the Size property become keys.
		JsonData jd = new JsonData(new Record { title = "abc", count = 3, Size = 1.5f });
		jd["color"] = new JsonData(new Color(0.5f, 0.25f, 1, 1));
		jd["at"] = new JsonData(new Vector3(1.5f, -2, 3));
		jd["mode"] = new JsonData(LoopKind.PingPong);
		jd["list"] = new JsonData(new List<int> { 1, 2, 3 });
		jd["tex"] = new JsonData(new Texture2D(5, 3));
		jd["num"] = new JsonData("42");
		string path = Path.Combine(Application.persistentDataPath, "record.json");
		jd.WriteToFile(path);
		JsonData read = JsonData.ReadFromFile(path);
		Record record = read.ToObject<Record>();
		Assert.Equal("abc", record.title);
		Assert.Equal(3, record.count);
		Assert.Equal(1.5f, record.Size);
		Assert.Equal(new Color(0.5f, 0.25f, 1, 1), read["color"].ToColor());
		Assert.Equal(new Vector3(1.5f, -2, 3), read["at"].ToVector3());
		Assert.Equal(LoopKind.PingPong, read["mode"].ToEnum<LoopKind>());
		Assert.Equal(new[] { "1", "2", "3" }, read["list"].ToStringArray());
		Texture2D tex = read["tex"].ToTexture2D();
		Assert.Equal(new Vector2(5, 3), new Vector2(tex.width, tex.height));
		// The string "42" still converts with ToInt.
		Assert.Equal(42, read["num"].ToInt());
		// Moving index 0 to index 2 turns [1, 2, 3] into [2, 3, 1].
		read["list"].MoveObject(0, 2);
		Assert.Equal(new[] { "2", "3", "1" }, read["list"].ToStringArray());
		// Assert.Throws needs exactly System.Exception, not a subclass, when ToBool meets the
		// string "abc".
		Assert.Throws<System.Exception>(() => read["title"].ToBool());
	}

	[Fact]
	public void SellCheckJsonEncodesWhatItBuilds() {
		Support.Load("Empty");
		SellCheckJson.JsonData form = new SellCheckJson.JsonData(new Dictionary<string, string> { { "user", "ann" }, { "code", "A-1" } });
		form.AddToDictionary("price", new SellCheckJson.JsonData(12.5f));
		form["paid"] = new SellCheckJson.JsonData(false);
		SellCheckJson.JsonData list = new SellCheckJson.JsonData(SellCheckJson.JsonType.ARRAY);
		foreach (string s in new[] { "a", "b", "c", "d" }) list.AddToArray(new SellCheckJson.JsonData(s));
		// Trace: [a, b, c, d] with "a" moved to 9, past the end, becomes [b, c, d, a]. Removing
		// index 1 gives [b, d, a], and removing the last gives [b, d].
		list.MoveObject(0, 9);
		list.RemoveObjectAtIndex(1);
		list.RemoveLastObject();
		form["list"] = list;
		JsonData jd = JSON.JsonDecode(form.JsonEncode());
		Assert.Equal("ann", jd["user"].ToString());
		Assert.Equal("A-1", jd["code"].ToString());
		Assert.Equal(12.5f, jd["price"].ToFloat());
		Assert.False(jd["paid"].ToBool());
		Assert.Equal(new[] { "b", "d" }, jd["list"].ToStringArray());
		// The form still reads its own values after JsonEncode.
		Assert.Equal(12.5f, form["price"].ToFloat());
	}

	[Fact]
	public void PairsBackslashesNullsAndVectorsSurvive() {
		Support.Load("Empty");
		// The escaped surrogate pair must decode to the single code point U+1F600.
		Assert.Equal("\U0001F600", JSON.JsonDecode("\"\\ud83d\\ude00\"").ToString());
		JsonData jd = new JsonData(JsonType.OBJECT);
		// A trailing backslash must be escaped on encode, or it would swallow the closing quote.
		jd["path"] = new JsonData("C:\\dir\\");
		jd["none"] = new JsonData(JsonType.NULL);
		jd["at"] = new JsonData(new Vector3(1.234f, -0.05f, 3));
		JsonData back = JSON.JsonDecode(jd.JsonEncode());
		Assert.Equal("C:\\dir\\", back["path"].ToString());
		Assert.True(back.ContainsKey("none"));
		// Exact equality: the encoded text must keep enough digits to give back the same floats.
		Assert.Equal(new Vector3(1.234f, -0.05f, 3), back["at"].ToVector3());
		// A null title must not stop ToObject from filling count.
		Assert.Equal(2, JSON.JsonDecode("{\"title\":null,\"count\":2}").ToObject<Record>().count);
	}

	[Fact]
	public void CommaDecimalCultureKeepsNumbersAndColors() {
		Support.Load("Empty");
		CultureInfo culture = CultureInfo.CurrentCulture;
		try {
			// de-DE writes 1.5 as "1,5". Encoding must still produce a decimal point for the JSON
			// to parse back, and the finally block restores the culture.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			JsonData jd = new JsonData(JsonType.OBJECT);
			jd["size"] = new JsonData(1.5);
			jd["color"] = new JsonData(new Color(0.5f, 0.25f, 1, 1));
			JsonData back = JSON.JsonDecode(jd.JsonEncode());
			Assert.Equal(1.5, back["size"].ToDouble());
			Assert.Equal(new Color(0.5f, 0.25f, 1, 1), back["color"].ToColor());
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	public enum LoopKind {
		Once,
		PingPong
	}
}
