/*
 * Parses text into a JsonData tree and encodes a tree back to text. decode reads one value through
 * readvalue, which skips blanks, dispatches on the next character and recurses through ReadObject
 * and ReadArray. All readers share one reader position, so each must consume exactly what it
 * recognises. encode walks the tree recursively into a StringBuilder, and failures go through
 * error, which throws JsonException with up to 99 following characters as context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace LitJson
{
	internal class JsonParse
	{
		/// <summary>
		/// Caps the loop iterations within one object or array. Separators and whitespace count
		/// toward the cap as well as members.
		/// </summary>
		private static int maxdepth = 100000;
		/// <summary>
		/// Only the first value is read; any text after it is not examined.
		/// </summary>
		public static JsonData decode(string json)
		{
			StringReader sr = new StringReader(json);
			return JsonParse.readvalue(sr);
		}
		public static string encode(JsonData jd)
		{
			StringBuilder stringBuilder = new StringBuilder();
			JsonParse.writevalue(jd, stringBuilder);
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Object members follow Keys order. A member holding JSON null comes back from the indexer
		/// as null, which is handled like a NULL node and written as null.
		/// </summary>
		public static void writevalue(JsonData jd, StringBuilder sb)
		{
			bool flag = false;
			JsonType jsonType = JsonType.NULL;
			if (jd != null)
			{
				jsonType = jd.GetJsonType();
			}
			switch (jsonType)
			{
			case JsonType.Object:
			{
				sb.Append("{");
				flag = false;
				foreach (string text in jd.Keys)
				{
					if (flag)
					{
						sb.Append(',');
					}
					JsonParse.writestring(sb, text);
					sb.Append(':');
					JsonParse.writevalue(jd[text], sb);
					flag = true;
				}
				sb.Append("}");
				break;
			}
			case JsonType.Array:
				sb.Append("[");
				flag = false;
				foreach (JsonData current in (IEnumerable<JsonData>)jd)
				{
					if (flag)
					{
						sb.Append(',');
					}
					JsonParse.writevalue(current, sb);
					flag = true;
				}
				sb.Append("]");
				break;
			case JsonType.String:
			{
				string str = jd.ToString();
				JsonParse.writestring(sb, str);
				break;
			}
			case JsonType.Boolean:
			{
				bool flag2 = (bool)jd;
				if (flag2)
				{
					sb.Append("true");
				}
				else
				{
					sb.Append("false");
				}
				break;
			}
			case JsonType.Int:
			{
				// Int nodes go through the long conversion, so both int and long payloads print as
				// integers.
				long num = (long)jd;
				sb.Append(num);
				break;
			}
			case JsonType.Double:
			{
				double num2 = (double)jd;
				// InvariantCulture keeps the decimal point independent of the current culture, so
				// 0.102 never becomes 0,102.
				sb.Append(num2.ToString(CultureInfo.InvariantCulture));
				break;
			}
			case JsonType.NULL:
				sb.Append("null");
				break;
			}
		}
		/// <summary>
		/// Backslashes are escaped first so the backslashes inserted by later replacements are not
		/// doubled; e.g. a tab becomes the two characters backslash and t. Other control characters
		/// and non-ASCII characters pass through unchanged.
		/// </summary>
		private static void writestring(StringBuilder sb, string str)
		{
			sb.Append('"');
			StringBuilder stringBuilder = new StringBuilder(str);
			stringBuilder.Replace("\\", "\\\\");
			stringBuilder.Replace("\b", "\\b");
			stringBuilder.Replace("\f", "\\f");
			stringBuilder.Replace("\n", "\\n");
			stringBuilder.Replace("\r", "\\r");
			stringBuilder.Replace("\t", "\\t");
			stringBuilder.Replace("\"", "\\\"");
			sb.Append(stringBuilder);
			sb.Append('"');
		}
		private static JsonData readvalue(StringReader sr)
		{
			try
			{
				// Nesting recurses once per level. This turns a near stack overflow into a
				// JsonException.
				RuntimeHelpers.EnsureSufficientExecutionStack();
			}
			catch (InsufficientExecutionStackException)
			{
				JsonParse.error(sr, "readvalue max nesting read");
			}
			int num = 0;
			JsonData jsonData = new JsonData(JsonType.NULL);
			// Peek then Read skips blanks without consuming the first meaningful character.
			for (num = sr.Peek(); num != -1 && JsonParse.isBlank(num); num = sr.Peek())
			{
				sr.Read();
			}
			// The first character picks the reader. The string, array and object branches consume
			// their opening character before delegating, while numbers, booleans and null are read
			// starting from their first character.
			switch (num)
			{
			case 34:
			{
				// The type is set before the value because SetJsonType clears the scalar slot.
				jsonData.SetJsonType(JsonType.String);
				sr.Read();
				jsonData.value = JsonParse.ReadString(sr);
				break;
			}
			case 43:
			case 45:
			case 46:
			case 48:
			case 49:
			case 50:
			case 51:
			case 52:
			case 53:
			case 54:
			case 55:
			case 56:
			case 57:
			{
				JsonParse.ReadNumber(sr, jsonData);
				break;
			}
			case 70:
			case 84:
			case 102:
			case 116:
			{
				jsonData.SetJsonType(JsonType.Boolean);
				jsonData.value = JsonParse.ReadBool(sr);
				break;
			}
			case 78:
			case 110:
			{
				jsonData.SetJsonType(JsonType.NULL);
				jsonData.value = null;
				JsonParse.ReadNull(sr);
				break;
			}
			case 91:
			{
				sr.Read();
				JsonParse.ReadArray(sr, jsonData);
				break;
			}
			case 123:
			{
				sr.Read();
				JsonParse.ReadObject(sr, jsonData);
				break;
			}
			default:
			{
				JsonParse.error(sr, "Start Error");
				break;
			}
			}
			return jsonData;
		}
		/// <summary>
		/// Every code at or below space, and every code from 127 up, counts as blank outside
		/// strings. Non-ASCII characters between tokens are therefore skipped.
		/// </summary>
		private static bool isBlank(int c)
		{
			return c <= 32 || c >= 127;
		}
		/// <summary>
		/// Commas and whitespace are skipped wherever they appear, so separators are not required
		/// between members. A repeated key keeps the last value, and end of input reaches the
		/// default branch and throws.
		/// </summary>
		private static void ReadObject(StringReader sr, JsonData jd)
		{
			jd.SetJsonType(JsonType.Object);
			int num = 0;
			while (true)
			{
				num++;
				int num2 = sr.Peek();
				switch (num2)
				{
				case 34:
				{
					sr.Read();
					string text = JsonParse.ReadString(sr);
					int num3 = sr.Peek();
					for (; num3 != -1 && JsonParse.isBlank(num3); num3 = sr.Peek())
					{
						sr.Read();
					}
					if (num3 != 58)
					{
						JsonParse.error(sr, "ReadObject no : Found");
					}
					else
					{
						sr.Read();
						jd[text] = JsonParse.readvalue(sr);
					}
					break;
				}
				case 125:
					sr.Read();
					return;
				case 9:
				case 10:
				case 13:
				case 32:
				case 44:
					sr.Read();
					break;
				default:
					JsonParse.error(sr, "ReadObject value Error");
					break;
				}
				if (num > JsonParse.maxdepth)
				{
					JsonParse.error(sr, "ReadObject max level read");
				}
			}
		}
		/// <summary>
		/// Any character other than whitespace, a comma or the closing bracket starts an element.
		/// At end of input readvalue finds no start character and throws.
		/// </summary>
		private static void ReadArray(StringReader sr, JsonData jd)
		{
			jd.SetJsonType(JsonType.Array);
			int num = 0;
			while (true)
			{
				num++;
				int num2 = sr.Peek();
				switch (num2)
				{
				case 9:
				case 10:
				case 13:
				case 32:
				case 44:
					sr.Read();
					break;
				case 93:
					sr.Read();
					return;
				default:
					jd.Add(JsonParse.readvalue(sr));
					break;
				}
				if (num > JsonParse.maxdepth)
				{
					JsonParse.error(sr, "ReadArray max level(10000) read");
				}
			}
		}
		/// <summary>
		/// Called after the opening quote and returns at the next unescaped quote. num holds the
		/// previous character: a backslash is appended provisionally and replaced once the escape
		/// is known. For example, backslash then quote removes the backslash, appends a quote and
		/// continues the string.
		/// </summary>
		private static string ReadString(StringReader sr)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num = 0;
			while (true)
			{
				int num2 = sr.Read();
				if (num2 == -1)
				{
					JsonParse.error(sr, "ReadString not end");
				}
				if (num == 92)
				{
					// Resetting num stops an escaped backslash from escaping the character after
					// it.
					num = 0;
					switch (num2)
					{
					case 34:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('"');
						break;
					case 92:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('\\');
						break;
					case 47:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('/');
						break;
					case 98:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('\b');
						break;
					case 102:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('\f');
						break;
					case 110:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('\n');
						break;
					case 114:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('\r');
						break;
					case 116:
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						stringBuilder.Append('\t');
						break;
					case 117:
					{
						// The next four characters are parsed as a hexadecimal UTF-16 code unit.
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
						char[] array = new char[6];
						sr.Read(array, 0, 4);
						char value = (char)int.Parse(new string(array), NumberStyles.HexNumber);
						stringBuilder.Append(value);
						break;
					}
					// An unrecognised escape keeps the backslash and appends the character after
					// it.
					default:
						stringBuilder.Append(Convert.ToChar(num2));
						break;
					}
				}
				else
				{
					if (num2 == 34)
					{
						break;
					}
					stringBuilder.Append(Convert.ToChar(num2));
					num = num2;
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Only the first letter decides the result. The remaining letters are consumed by count
		/// (four or five characters) without being compared.
		/// </summary>
		private static bool ReadBool(StringReader sr)
		{
			int num = sr.Peek();
			char[] array = new char[6];
			bool result = false;
			switch (num)
			{
			case 84:
			case 116:
				sr.Read(array, 0, 4);
				result = true;
				break;
			case 70:
			case 102:
				sr.Read(array, 0, 5);
				break;
			default:
				JsonParse.error(sr, "ReadBool");
				break;
			}
			return result;
		}
		/// <summary>
		/// Collects sign, digit, point and exponent characters. A point or exponent marks a double:
		/// 0.102 and 1e3 give Double, while 100 gives Int stored as long. Malformed input throws
		/// from Convert, not as JsonException.
		/// </summary>
		private static void ReadNumber(StringReader sr, JsonData jd)
		{
			StringBuilder stringBuilder = new StringBuilder();
			bool flag = false;
			while (true)
			{
				bool flag2 = false;
				int num = sr.Peek();
				switch (num)
				{
				case 43:
				case 45:
				case 48:
				case 49:
				case 50:
				case 51:
				case 52:
				case 53:
				case 54:
				case 55:
				case 56:
				case 57:
					break;
				case 46:
				case 69:
				case 101:
					flag = true;
					break;
				default:
					flag2 = true;
					break;
				}
				if (flag2)
				{
					break;
				}
				int num2 = sr.Read();
				stringBuilder.Append(Convert.ToChar(num2));
			}
			if (flag)
			{
				jd.SetJsonType(JsonType.Double);
				jd.value = Convert.ToDouble(stringBuilder.ToString(), CultureInfo.InvariantCulture);
				return;
			}
			jd.SetJsonType(JsonType.Int);
			jd.value = Convert.ToInt64(stringBuilder.ToString());
		}
		/// <summary>
		/// Consumes four characters without comparing them.
		/// </summary>
		private static void ReadNull(StringReader sr)
		{
			char[] array = new char[6];
			sr.Read(array, 0, 4);
		}
		/// <summary>
		/// Reads up to 99 characters after the failure point into the message. It always throws, so
		/// callers never continue past it.
		/// </summary>
		private static void error(StringReader sr, string message)
		{
			char[] array = new char[100];
			sr.Read(array, 0, 99);
			throw new JsonException(message + ":" + new string(array));
		}
	}
}
