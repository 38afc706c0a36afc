/*
 * Reads JSON by recursive descent over one shared index, which each parse method moves past
 * whatever it consumes, and writes values back recursively into a StringBuilder. A parse step that
 * fails clears the shared success flag and returns null, and callers check that flag before
 * reading on. parseValue picks a parser from the first non-space character, and nested objects and
 * arrays call back into it.
 */
using System.Globalization;
using System.Text;

/// <summary>
/// JSON reader and writer: objects become BBHashTable, arrays BBArrayList and numbers double.
/// JsonDecode returns null when the text is not valid JSON.
/// </summary>
public static class BBJSONParser {

	/// <summary>
	/// A null string gives null, but so does the valid text "null", so a null result alone does not
	/// mark an error.
	/// </summary>
	public static object JsonDecode(string json) {
		if(json == null)
			return null;
		int index = 0;
		bool success = true;
		object value = parseValue(json, ref index, ref success);
		// Text after the first value fails the decode: "1 2" parses 1, skips to index 2, and since
		// 2 is not the length 3 the result is null.
		skipWhitespace(json, ref index);
		if(!success || index != json.Length)
			return null;
		return value;
	}

	public static string JsonEncode(object value) {
		StringBuilder builder = new StringBuilder();
		encodeValue(value, builder);
		return builder.ToString();
	}

	static void skipWhitespace(string json, ref int index) {
		while(index < json.Length && char.IsWhiteSpace(json[index]))
			index++;
	}

	static object parseValue(string json, ref int index, ref bool success) {
		skipWhitespace(json, ref index);
		if(index >= json.Length) {
			success = false;
			return null;
		}
		char c = json[index];
		if(c == '{')
			return parseObject(json, ref index, ref success);
		if(c == '[')
			return parseArray(json, ref index, ref success);
		if(c == '"')
			return parseString(json, ref index, ref success);
		if(c == '-' || char.IsDigit(c))
			return parseNumber(json, ref index, ref success);
		// Literals match as prefixes, so "trueX" consumes "true" and the leftover X fails at a
		// later check.
		if(string.CompareOrdinal(json, index, "true", 0, 4) == 0) {
			index += 4;
			return true;
		}
		if(string.CompareOrdinal(json, index, "false", 0, 5) == 0) {
			index += 5;
			return false;
		}
		if(string.CompareOrdinal(json, index, "null", 0, 4) == 0) {
			index += 4;
			return null;
		}
		success = false;
		return null;
	}

	static BBHashTable parseObject(string json, ref int index, ref bool success) {
		BBHashTable table = new BBHashTable();
		index++;
		skipWhitespace(json, ref index);
		if(index < json.Length && json[index] == '}') {
			index++;
			return table;
		}
		// Each pass reads one "key": value pair, then needs a comma or the closing brace; {"a":1,}
		// fails because the next pass finds } where a quoted key must start.
		while(success) {
			skipWhitespace(json, ref index);
			if(index >= json.Length || json[index] != '"')
				break;
			string key = parseString(json, ref index, ref success);
			skipWhitespace(json, ref index);
			if(!success || index >= json.Length || json[index] != ':')
				break;
			index++;
			table[key] = parseValue(json, ref index, ref success);
			skipWhitespace(json, ref index);
			if(!success || index >= json.Length)
				break;
			if(json[index] == '}') {
				index++;
				return table;
			}
			if(json[index] != ',')
				break;
			index++;
		}
		success = false;
		return null;
	}

	static BBArrayList parseArray(string json, ref int index, ref bool success) {
		BBArrayList list = new BBArrayList();
		index++;
		skipWhitespace(json, ref index);
		if(index < json.Length && json[index] == ']') {
			index++;
			return list;
		}
		while(success) {
			// An empty slot fails inside parseValue, so [1,] and [,] are rejected.
			list.Add(parseValue(json, ref index, ref success));
			skipWhitespace(json, ref index);
			if(!success || index >= json.Length)
				break;
			if(json[index] == ']') {
				index++;
				return list;
			}
			if(json[index] != ',')
				break;
			index++;
		}
		success = false;
		return null;
	}

	static string parseString(string json, ref int index, ref bool success) {
		StringBuilder builder = new StringBuilder();
		// Skips the opening quote; reaching the end before a closing quote fails.
		index++;
		while(index < json.Length) {
			char c = json[index++];
			if(c == '"')
				return builder.ToString();
			if(c != '\\') {
				builder.Append(c);
				continue;
			}
			if(index >= json.Length)
				break;
			c = json[index++];
			// Escapes b, f, n, r and t give control characters, u reads a code unit, and any other
			// escaped character is kept as is.
			if(c == 'b') builder.Append('\b');
			else if(c == 'f') builder.Append('\f');
			else if(c == 'n') builder.Append('\n');
			else if(c == 'r') builder.Append('\r');
			else if(c == 't') builder.Append('\t');
			else if(c == 'u') {
				int code;
				if(index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					break;
				builder.Append((char)code);
				index += 4;
			}
			else builder.Append(c);
		}
		success = false;
		return null;
	}

	static object parseNumber(string json, ref int index, ref bool success) {
		int start = index;
		// Takes the longest run of number characters and lets double.TryParse judge it: 1.5e3
		// gives 1500, while 1-2 is read whole and fails.
		while(index < json.Length && "0123456789+-.eE".IndexOf(json[index]) != -1)
			index++;
		double number;
		if(!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			success = false;
		// On failure the value is 0 with success cleared.
		return number;
	}

	/// <summary>
	/// Types are tested in this order: int is written without a fraction, double and float use the
	/// round-trip "R" format, and any other type is written as its ToString text in quotes.
	/// </summary>
	static void encodeValue(object value, StringBuilder builder) {
		if(value == null) {
			builder.Append("null");
		}
		else if(value is BBHashTable) {
			BBHashTable table = (BBHashTable)value;
			builder.Append('{');
			bool first = true;
			foreach(string key in table.Keys) {
				if(!first)
					builder.Append(',');
				first = false;
				encodeString(key, builder);
				builder.Append(':');
				encodeValue(table[key], builder);
			}
			builder.Append('}');
		}
		else if(value is BBArrayList) {
			builder.Append('[');
			bool first = true;
			foreach(object item in (BBArrayList)value) {
				if(!first)
					builder.Append(',');
				first = false;
				encodeValue(item, builder);
			}
			builder.Append(']');
		}
		else if(value is bool) {
			builder.Append((bool)value ? "true" : "false");
		}
		else if(value is int) {
			builder.Append(((int)value).ToString(CultureInfo.InvariantCulture));
		}
		else if(value is double) {
			builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if(value is float) {
			builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else {
			encodeString(value.ToString(), builder);
		}
	}

	static void encodeString(string text, StringBuilder builder) {
		builder.Append('"');
		foreach(char c in text) {
			if(c == '"') builder.Append("\\\"");
			else if(c == '\\') builder.Append("\\\\");
			else if(c == '\b') builder.Append("\\b");
			else if(c == '\f') builder.Append("\\f");
			else if(c == '\n') builder.Append("\\n");
			else if(c == '\r') builder.Append("\\r");
			else if(c == '\t') builder.Append("\\t");
			else if(c < ' ') builder.Append("\\u" + ((int)c).ToString("x4"));
			else builder.Append(c);
		}
		builder.Append('"');
	}
}
