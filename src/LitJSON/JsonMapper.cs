/*
 * Converts a parsed JsonData tree into an instance of a requested type by reflection.
 * ToObject(string) parses with JsonParse, and the generic overloads pass the tree to writevalue.
 * writevalue recurses: objects fill a fresh instance's public fields or properties, arrays fill a
 * new typed array, and scalars are converted with JsonData's operators according to the target
 * type.
 */
using System;
using System.Reflection;
namespace LitJson
{
	public class JsonMapper
	{
		/// <summary>
		/// Null or empty text yields null without parsing.
		/// </summary>
		public static JsonData ToObject(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			return JsonParse.decode(json);
		}
		public static T ToObject<T>(string json)
		{
			return (T)JsonMapper.writevalue(typeof(T), JsonMapper.ToObject(json));
		}
		public static T ToObject<T>(JsonData jd)
		{
			return (T)JsonMapper.writevalue(typeof(T), jd);
		}
		/// <summary>
		/// Object nodes need a target with a public parameterless constructor. Each key is matched
		/// case-sensitively to a public field first, then to a property, and keys with no match are
		/// ignored. Array nodes need an array target type.
		/// </summary>
		private static object writevalue(Type ct, JsonData jd)
		{
			object obj = null;
			if (ct.Equals(typeof(JsonData)))
			{
				return jd;
			}
			JsonType jsonType = JsonType.NULL;
			if (jd != null)
			{
				jsonType = jd.GetJsonType();
			}
			switch (jsonType)
			{
			case JsonType.Object:
			{
				obj = Activator.CreateInstance(ct);
				foreach (string text in jd.Keys)
				{
					if (text != null)
					{
						FieldInfo field = ct.GetField(text);
						if (field != null)
						{
							field.SetValue(obj, JsonMapper.writevalue(field.FieldType, jd[text]));
						}
						else
						{
							PropertyInfo property = ct.GetProperty(text);
							if (property != null)
							{
								property.SetValue(obj, JsonMapper.writevalue(property.PropertyType, jd[text]), null);
							}
						}
					}
				}
				break;
			}
			case JsonType.Array:
			{
				// The array is sized to the node's element count, e.g. three for the sample key6.
				Array array = Array.CreateInstance(ct.GetElementType(), jd.Count);
				if (ct.IsArray)
				{
					for (int i = 0; i < jd.Count; i++)
					{
						object value = JsonMapper.writevalue(ct.GetElementType(), jd[i]);
						array.SetValue(value, i);
					}
				}
				obj = array;
				break;
			}
			case JsonType.String:
			case JsonType.Int:
			case JsonType.Double:
			case JsonType.Boolean:
				// A string target accepts any scalar, e.g. Int 100 becomes "100" and Boolean true
				// becomes "True".
				if (ct.Equals(typeof(string)))
				{
					obj = jd.ToString();
				}
				else if (ct.Equals(typeof(long)))
				{
					obj = (long)jd;
				}
				else if (ct.Equals(typeof(ulong)))
				{
					obj = (ulong)((long)jd);
				}
				else if (ct.Equals(typeof(int)) || ct.Equals(typeof(long)) || ct.Equals(typeof(int)) || ct.Equals(typeof(short)))
				{
					obj = ct.Equals(typeof(short)) ? (object)(short)(int)jd : (int)jd;
				}
				else if (ct.Equals(typeof(uint)) || ct.Equals(typeof(ushort)) || ct.Equals(typeof(uint)) || ct.Equals(typeof(ulong)))
				{
					obj = ct.Equals(typeof(ushort)) ? (object)(ushort)(int)jd : (uint)((int)jd);
				}
				else if (ct.Equals(typeof(double)) || ct.Equals(typeof(float)))
				{
					// Floats go through double, so 0.102 becomes the nearest float.
					obj = ct.Equals(typeof(float)) ? (object)(float)(double)jd : (double)jd;
				}
				else if (ct.Equals(typeof(bool)))
				{
					obj = (bool)jd;
				}
				else
				{
					// For any other target type the JSON type decides the result. A Boolean
					// reaching this point leaves the result null.
					switch (jsonType)
					{
					case JsonType.String:
						obj = jd.ToString();
						break;
					case JsonType.Int:
						obj = (int)jd;
						break;
					case JsonType.Double:
						obj = (double)jd;
						break;
					}
				}
				break;
			case JsonType.NULL:
				obj = null;
				break;
			}
			return obj;
		}
	}
}
