/*
 * Recursive-descent parser that turns JSON text into JsonData trees. NextToken skips whitespace
 * and classifies the next character or keyword, advancing the index; LookAhead runs it on a copy
 * so the position stays put. ParseValue dispatches on that token to ParseObject, ParseArray,
 * ParseString or ParseNumber. All of them share the same char array, a ref index that each one
 * moves past what it consumed, and a ref success flag cleared on malformed input. Encoding is
 * handed to JsonData.JsonEncode.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using UnityEngine;

public class JSON {

	/// <summary>
	/// Token codes returned by NextToken; TOKEN_NONE means end of input or an unrecognised
	/// character.
	/// </summary>
	public const int TOKEN_NONE = 0;
	public const int TOKEN_CURLY_OPEN = 1;
	public const int TOKEN_CURLY_CLOSE = 2;
	public const int TOKEN_SQUARED_OPEN = 3;
	public const int TOKEN_SQUARED_CLOSE = 4;
	public const int TOKEN_COLON = 5;
	public const int TOKEN_COMMA = 6;
	public const int TOKEN_STRING = 7;
	public const int TOKEN_NUMBER = 8;
	public const int TOKEN_TRUE = 9;
	public const int TOKEN_FALSE = 10;
	public const int TOKEN_NULL = 11;

	/// <summary>
	/// Starting StringBuilder size for each parsed string; longer strings still grow past it.
	/// </summary>
	const int BUILDER_CAPACITY = 2000;

	// deserialize from resource
	public static JsonData JsonDecodeFromResource(string jsonFilePath) {
		TextAsset targetFile = Resources.Load(jsonFilePath) as TextAsset;
		// A missing resource, or one that is not a TextAsset, gives null.
		if (targetFile == null) return null;
		return JsonDecode(targetFile.text);
	}

	// deserialize from file
	public static JsonData JsonDecodeFromFile(string jsonFilePath) {
		// File errors and exceptions from parsing both end in null.
		try {
			return JsonDecode(File.ReadAllText(jsonFilePath));
		} catch {
		}
		return null;
	}

	// deserialize string
	public static JsonData JsonDecode(string jsonString) {
		bool success = true;

		// Only the first value is read, and trailing text is ignored. The success flag is
		// discarded here, so the caller sees only the returned node, which is null for null or
		// empty input, for the literal null, or when a container fails to parse.
		if (!string.IsNullOrEmpty(jsonString)) {
			char[] json = jsonString.ToCharArray();
			int index = 0;
			return ParseValue(json, ref index, ref success);
		}
		return null;
	}
	public static string JsonEncode(JsonData jd) {
		return jd.JsonEncode();
	}

	#region JSON Parser

	protected static JsonData ParseObject(char[] json, ref int index, ref bool success) {
		JsonData table = new JsonData(JsonType.OBJECT);
		
		// {
		NextToken(json, ref index);
		
		int token;
		
		bool done = false;
		while (!done) {
			// Each pass peeks one token: commas are consumed and skipped, a closing brace ends the
			// object, and anything else must begin a name:value member.
			token = LookAhead(json, index);
			
			if (token == TOKEN_NONE) {
				success = false;
				return null;
			} else if (token == TOKEN_COMMA) {
				NextToken(json, ref index);
			} else if (token == TOKEN_CURLY_CLOSE) {
				// {}
				NextToken(json, ref index);
				return table;
			} else {
				
				// string
				string name = ParseString(json, ref index, ref success);
				if (!success) {
					success = false;
					return null;
				}
				
				// :
				token = NextToken(json, ref index);
				if (token != TOKEN_COLON) {
					success = false;
					return null;
				}
				
				// value
				JsonData value = ParseValue(json, ref index, ref success);
				if (!success) {
					success = false;
					return null;
				}
				
				// object
				table.AddToDictionary(name, value);
			}
		}
		return table;
	}

	protected static JsonData ParseArray(char[] json, ref int index, ref bool success) {
		
		JsonData array = new JsonData(JsonType.ARRAY);
		
		// [
		NextToken(json, ref index);
		
		
		
		bool done = false;
		
		while (!done) {
			
			// Same peek loop as ParseObject: commas are skipped, ] ends the array, and any other
			// token starts an element. A JSON null element is added as a C# null entry.
			int token = LookAhead(json, index);
			
			if (token == TOKEN_NONE) {
				success = false;
				return null;
			} else if (token == TOKEN_COMMA) {
				NextToken(json, ref index);
			} else if (token == TOKEN_SQUARED_CLOSE) {
				NextToken(json, ref index);
				break;
			} else {
				
				JsonData value = ParseValue(json, ref index, ref success);
				
				if (!success)
					return null;
				
				array.AddToArray(value);
			}
		}
		
		return array;
	}

	protected static JsonData ParseValue(char[] json, ref int index, ref bool success) {
		
		// Only peeks; each branch consumes its own token. The string and number parsers skip
		// whitespace and start at the token's first character.
		switch (LookAhead(json, index)) {
			// 字符串
		case TOKEN_STRING:
			return new JsonData(ParseString(json, ref index, ref success));
			// 数字
		case TOKEN_NUMBER:
			return new JsonData(ParseNumber(json, ref index, ref success));
			// 字典
		case TOKEN_CURLY_OPEN:
			return ParseObject(json, ref index, ref success);
			// 数组
		case TOKEN_SQUARED_OPEN:
			return ParseArray(json, ref index, ref success);
			// true
		case TOKEN_TRUE:
			JsonData jdTrue = new JsonData(true);
			NextToken(json, ref index);
			return jdTrue;
			// false
		case TOKEN_FALSE:
			JsonData jdFalse = new JsonData(false);
			NextToken(json, ref index);
			return jdFalse;
			// null
		case TOKEN_NULL:
			// JSON null becomes C# null, not a node of type NULL.
			NextToken(json, ref index);
			return null;
		case TOKEN_NONE:
			break;
		}
		
		// End of input or an unrecognised character lands here and marks failure.
		success = false;
		return null; 
	}

	protected static string ParseString(char[] json, ref int index, ref bool success) {
		StringBuilder s = new StringBuilder(BUILDER_CAPACITY);
		EatWhitespace(json, ref index);
		
		// Consumes the opening quote.
		char c = json[index++];
		bool complete = false;
		while (!complete) {
			// Running out of input before the closing quote leaves complete false, so the method
			// reports failure.
			if (index == json.Length)
				break;
			
			c = json[index++];
			if (c == '"') {
				complete = true;
				break;
			} else if (c == '\\') {
				
				if (index == json.Length)
					break;
				c = json[index++];
				// An escape letter not listed below is dropped together with its backslash, so \x
				// adds nothing.
				if (c == '"') {
					s.Append('"');
				} else if (c == '\\') {
					s.Append('\\');
				} else if (c == '/') {
					s.Append('/');
				} else if (c == 'b') {
					s.Append('\b');
				} else if (c == 'f') {
					s.Append('\f');
				} else if (c == 'n') {
					s.Append('\n');
				} else if (c == 'r') {
					s.Append('\r');
				} else if (c == 't') {
					s.Append('\t');
				} else if (c == 'u') {
					int remainingLength = json.Length - index;
					if (remainingLength >= 4) {
						uint codePoint;
						if (!(success = uint.TryParse(new string(json, index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out codePoint)))
							return string.Empty;
						
						
						s.Append((char)codePoint);
						
						// skip 4 chars
						index += 4;
					} else {
						break;
					}
				}
			} else {
				if (c == '\n') {
					// A raw newline inside a string raises an exception rather than clearing the
					// success flag, which is why the encoder writes \n.
					throw new Exception("Error: string broken '"+ s + "<', use \\n instead");
				}
				s.Append(c);
			}
		}
		
		if (!complete) {
			success = false;
			return null;
		}
		
		return s.ToString();
	}

	protected static double ParseNumber(char[] json, ref int index, ref bool success) {
		EatWhitespace(json, ref index);
		
		// Takes the longest run of number characters: for -3.5, followed by a comma, the run is
		// -3.5 and stops at the comma.
		int lastIndex = GetLastIndexOfNumber(json, index);
		int charLength = (lastIndex - index) + 1;
		
		double result;
		// NumberStyles.Any with the invariant culture fixes '.' as the decimal point whatever the
		// device's language. A run that does not parse, such as 1-2, clears success and returns 0.
		success = double.TryParse(new string(json, index, charLength), NumberStyles.Any, CultureInfo.InvariantCulture, out result);
		
		// The index moves past the run whether or not it parsed.
		index = lastIndex + 1;
		
		return result;
	}

	protected static int GetLastIndexOfNumber(char[] json, int index) {
		int lastIndex;
		
		for (lastIndex = index; lastIndex < json.Length; lastIndex++)
			if ("0123456789+-.eE".IndexOf(json[lastIndex]) == -1)
				break;
		// Index of the last number character: one before the first non-number character or the end
		// of input.
		return lastIndex - 1;
	}

	protected static void EatWhitespace(char[] json, ref int index) {
		while (index < json.Length) {
			if (" \t\n\r".IndexOf(json[index]) == -1)
				break;
			
			index++;
		}
	}

	protected static int LookAhead(char[] json, int index) {
		int saveIndex = index;
		return NextToken(json, ref saveIndex);
	}

	protected static int NextToken(char[] json, ref int index) {
		EatWhitespace(json, ref index);
		
		// End of input is reported as TOKEN_NONE.
		if (index == json.Length) {
			return TOKEN_NONE;
		}
		
		char c = json[index];
		index++;
		
		int remainingLength;
		switch (c) {
		case '{':
			return TOKEN_CURLY_OPEN;
		case '}':
			return TOKEN_CURLY_CLOSE;
		case '[':
			return TOKEN_SQUARED_OPEN;
		case ']':
			return TOKEN_SQUARED_CLOSE;
		case ',':
			return TOKEN_COMMA;
		// Only the opening quote is recognised here; ParseString reads the rest.
		case '"':
			return TOKEN_STRING;
		case '0':
		case '1':
		case '2':
		case '3':
		case '4':
		case '5':
		case '6':
		case '7':
		case '8':
		case '9':
		// A leading minus counts as the start of a number; '+' and '.' do not.
		case '-':
			return TOKEN_NUMBER;
		case ':':
			return TOKEN_COLON;
		default:
			// Not a single-character token, so step back and test for the keywords false, true and
			// null, each consumed whole when it matches.
			index--;
			
			remainingLength = json.Length - index;
			
			if (remainingLength >= 5) {
				if (json[index] == 'f' &&
				    json[index + 1] == 'a' &&
				    json[index + 2] == 'l' &&
				    json[index + 3] == 's' &&
				    json[index + 4] == 'e') {
					index += 5;
					return TOKEN_FALSE;
				}
			}
			
			if (remainingLength >= 4) {
				if (json[index] == 't' &&
				    json[index + 1] == 'r' &&
				    json[index + 2] == 'u' &&
				    json[index + 3] == 'e') {
					index += 4;
					return TOKEN_TRUE;
				}
			}
			
			
			if (remainingLength >= 4) {
				if (json[index] == 'n' &&
				    json[index + 1] == 'u' &&
				    json[index + 2] == 'l' &&
				    json[index + 3] == 'l') {
					index += 4;
					return TOKEN_NULL;
				}
			}
			break;
		}
		
		
		// Anything else, including a partial keyword such as tru at the end of input, gives
		// TOKEN_NONE with the index left on that character.
		return TOKEN_NONE;
	}

	#endregion
}
