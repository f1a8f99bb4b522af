/*
 * Represents one JSON value as a tagged union: the type field chooses whether inst_list (array),
 * inst_dict (object) or inst_value (string, number, boolean or null) holds the content. Type
 * changes go through init, which creates the matching container on demand and clears the scalar
 * slot for non-container types, so a scalar must be assigned after its type is set. Indexers, Add,
 * asDict and asList switch the node to object or array on first use. The explicit interface
 * members, by contrast, delegate straight to the container and assume it already exists. Implicit
 * conversions to and from C# primitives let callers read and build trees without casts, and ToJson
 * and GetType<T> hand the tree to JsonParse and JsonMapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace LitJson
{
	public class JsonData : IDictionary<string, JsonData>, IList<JsonData>, IEquatable<JsonData>, ICollection<KeyValuePair<string, JsonData>>, IEnumerable<KeyValuePair<string, JsonData>>, IEnumerable, ICollection<JsonData>, IEnumerable<JsonData>
	{
		private List<JsonData> inst_list;
		private Dictionary<string, JsonData> inst_dict;
		/// <summary>
		/// Boxed scalar. Parsed integers arrive here as long, while the int constructor and int
		/// conversion store int, so the boxed type depends on where the value came from.
		/// </summary>
		private object inst_value;
		/// <summary>
		/// Chooses which of the three storage fields is meaningful. The other two may still hold
		/// earlier content after a type change.
		/// </summary>
		private JsonType type;
		/// <summary>
		/// Starts as JSON null with no container allocated.
		/// </summary>
		public JsonData()
		{
			this.type = JsonType.NULL;
			this.init();
		}
		/// <summary>
		/// For Array or Object this allocates the empty container, so Count and Clear work
		/// immediately.
		/// </summary>
		public JsonData(JsonType type)
		{
			this.type = type;
			this.init();
		}
		/// <summary>
		/// The scalar constructors set the value directly without calling init, so both containers
		/// stay null.
		/// </summary>
		public JsonData(string value)
		{
			this.type = JsonType.String;
			this.inst_value = value;
		}
		public JsonData(int value)
		{
			this.type = JsonType.Int;
			this.inst_value = value;
		}
		public JsonData(bool value)
		{
			this.type = JsonType.Boolean;
			this.inst_value = value;
		}
		/// <summary>
		/// Write-only raw setter. It stores the object without checking it against type, so set the
		/// type first; a later SetJsonType to a different scalar type would clear it.
		/// </summary>
		public object value
		{
			set
			{
				this.inst_value = value;
			}
		}
		/// <summary>
		/// Does nothing when the type is unchanged, so an existing value or container survives.
		/// Otherwise init runs.
		/// </summary>
		public void SetJsonType(JsonType type)
		{
			if (this.type == type)
			{
				return;
			}
			this.type = type;
			this.init();
		}
		public JsonType GetJsonType()
		{
			return this.type;
		}
		/// <summary>
		/// Builds a diagnostic label, e.g. an array gives "json type=array". Types not listed, such
		/// as Double, fall through to the generic label.
		/// </summary>
		public string GetJsonTypeString()
		{
			string text;
			switch (this.type)
			{
			case JsonType.Object:
				text = "object";
				break;
			case JsonType.Array:
				text = "array";
				break;
			case JsonType.String:
				text = "string";
				break;
			case JsonType.Boolean:
				text = "Boolean";
				break;
			case JsonType.Int:
				text = "Int";
				break;
			case JsonType.NULL:
				text = "NULL";
				break;
			default:
				text = "jsontype";
				break;
			}
			return "json type=" + text;
		}
		/// <summary>
		/// Allocates the list or dictionary only when it is absent, so switching away and back
		/// keeps earlier elements. Every other type sets inst_value to null.
		/// </summary>
		private void init()
		{
			switch (this.type)
			{
			case JsonType.Array:
				if (this.inst_list == null)
				{
					this.inst_list = new List<JsonData>();
					return;
				}
				return;
			case JsonType.Object:
				if (this.inst_dict == null)
				{
					this.inst_dict = new Dictionary<string, JsonData>();
					return;
				}
				return;
			default:
				this.inst_value = null;
				return;
			}
		}
		/// <summary>
		/// Arrays and objects yield fixed placeholder text, not serialized JSON; use ToJson for
		/// that. Non-string scalars go through Convert.ToString, e.g. Int 100 gives "100" and
		/// Boolean true gives "True".
		/// </summary>
		public static explicit operator string(JsonData data)
		{
			if (data == null)
			{
				return null;
			}
			if (data.type == JsonType.Array)
			{
				return "json array";
			}
			if (data.type == JsonType.Object)
			{
				return "json object";
			}
			if (data.type == JsonType.String)
			{
				return (string)data.inst_value;
			}
			if (data.inst_value == null)
			{
				return null;
			}
			return Convert.ToString(data.inst_value);
		}
		/// <summary>
		/// A non-empty array, object or string is true. Other scalars go through Convert.ToBoolean,
		/// so Int 0 is false, any other number is true, and a null value is false.
		/// </summary>
		public static implicit operator bool(JsonData data)
		{
			if (data == null)
			{
				return false;
			}
			if (data.type == JsonType.Array)
			{
				return data.inst_list != null && data.inst_list.Count > 0;
			}
			if (data.type == JsonType.Object)
			{
				return data.inst_dict != null && data.inst_dict.Keys.Count > 0;
			}
			if (data.type == JsonType.String)
			{
				return data.inst_value != null && (string)data.inst_value != string.Empty;
			}
			return Convert.ToBoolean(data.inst_value);
		}
		/// <summary>
		/// Arrays and objects always give 0. Scalars go through Convert.ToInt32, which rounds
		/// doubles half to even (2.5 gives 2, 3.5 gives 4). A non-numeric string yields 0 because
		/// FormatException is caught, but an out-of-range value still throws OverflowException.
		/// </summary>
		public static implicit operator int(JsonData data)
		{
			if (data == null)
			{
				return 0;
			}
			if (data.type == JsonType.Array)
			{
				return (data.inst_list == null) ? 0 : ((data.inst_list.Count <= 0) ? 0 : 0);
			}
			if (data.type == JsonType.Object)
			{
				return (data.inst_dict == null) ? 0 : ((data.inst_dict.Keys.Count <= 0) ? 0 : 0);
			}
			int result;
			try
			{
				result = Convert.ToInt32(data.inst_value);
			}
			catch (FormatException)
			{
				result = 0;
			}
			return result;
		}
		/// <summary>
		/// Same rules as the int conversion, widened to Int64. The encoder uses this for every Int
		/// node.
		/// </summary>
		public static implicit operator long(JsonData data)
		{
			if (data == null)
			{
				return 0L;
			}
			if (data.type == JsonType.Array)
			{
				return (data.inst_list == null) ? 0L : ((data.inst_list.Count <= 0) ? 0L : 0L);
			}
			if (data.type == JsonType.Object)
			{
				return (data.inst_dict == null) ? 0L : ((data.inst_dict.Keys.Count <= 0) ? 0L : 0L);
			}
			long result;
			try
			{
				result = Convert.ToInt64(data.inst_value);
			}
			catch (FormatException)
			{
				result = 0L;
			}
			return result;
		}
		/// <summary>
		/// Unlike the integer conversions, no exception is caught here, so a non-numeric string
		/// throws FormatException.
		/// </summary>
		public static implicit operator double(JsonData data)
		{
			if (data == null)
			{
				return 0.0;
			}
			if (data.type == JsonType.Array)
			{
				return (data.inst_list == null) ? 0.0 : ((data.inst_list.Count <= 0) ? 0.0 : 0.0);
			}
			if (data.type == JsonType.Object)
			{
				return (data.inst_dict == null) ? 0.0 : ((data.inst_dict.Keys.Count <= 0) ? 0.0 : 0.0);
			}
			return Convert.ToDouble(data.inst_value);
		}
		/// <summary>
		/// These conversions let plain values be assigned through the indexers, e.g. data["k"] =
		/// 100 creates an Int node holding a boxed int.
		/// </summary>
		public static implicit operator JsonData(string data)
		{
			return new JsonData(JsonType.String)
			{
				value = data
			};
		}
		public static implicit operator JsonData(int data)
		{
			return new JsonData(JsonType.Int)
			{
				value = data
			};
		}
		public static implicit operator JsonData(bool data)
		{
			return new JsonData(JsonType.Boolean)
			{
				value = data
			};
		}
		public static implicit operator JsonData(double data)
		{
			return new JsonData(JsonType.Double)
			{
				value = data
			};
		}
		/// <summary>
		/// Returns null in three cases: no dictionary exists, the key is missing, or the stored
		/// node represents JSON null (Equals(null) is true for it). Callers must therefore
		/// null-check before chaining.
		/// </summary>
		public JsonData this[string prop_name]
		{
			get
			{
				if (this.inst_dict == null)
				{
					return null;
				}
				if (!this.inst_dict.ContainsKey(prop_name))
				{
					return null;
				}
				JsonData jsonData = this.inst_dict[prop_name];
				if (jsonData == null || jsonData.Equals(null))
				{
					return null;
				}
				return jsonData;
			}
			set
			{
				// Assigning a key turns any non-object into an object first. An existing key is
				// overwritten.
				if (this.type != JsonType.Object)
				{
					this.type = JsonType.Object;
					this.init();
				}
				this.inst_dict[prop_name] = value;
			}
		}
		/// <summary>
		/// On an array the index is positional. On an object it returns the value of the index-th
		/// key in the dictionary's key enumeration, or null past the end. A negative index throws
		/// from List.
		/// </summary>
		public JsonData this[int index]
		{
			get
			{
				if (this.type == JsonType.Array)
				{
					if (this.inst_list == null)
					{
						return null;
					}
					JsonData jsonData = this.inst_list[index];
					if (jsonData == null || jsonData.Equals(null))
					{
						return null;
					}
					return jsonData;
				}
				else
				{
					if (this.type != JsonType.Object)
					{
						return null;
					}
					if (this.inst_dict == null)
					{
						return null;
					}
					List<string> list = new List<string>(this.inst_dict.Keys);
					if (index >= list.Count)
					{
						return null;
					}
					string key = list[index];
					if (!this.inst_dict.ContainsKey(key))
					{
						return null;
					}
					JsonData jsonData2 = this.inst_dict[key];
					if (jsonData2 == null || jsonData2.Equals(null))
					{
						return null;
					}
					return jsonData2;
				}
			}
			set
			{
				// Converts the node to an array if needed, but only replaces existing slots. An
				// index equal to Count throws, so grow the array with Add.
				if (this.type != JsonType.Array)
				{
					this.type = JsonType.Array;
					this.init();
				}
				this.inst_list[index] = value;
			}
		}
		/// <summary>
		/// Returns the live dictionary, converting the node to an object first. Edits made through
		/// it change this node directly.
		/// </summary>
		public Dictionary<string, JsonData> asDict()
		{
			if (this.type != JsonType.Object)
			{
				this.type = JsonType.Object;
				this.init();
			}
			return this.inst_dict;
		}
		/// <summary>
		/// Returns the live list, converting the node to an array first.
		/// </summary>
		public List<JsonData> asList()
		{
			if (this.type != JsonType.Array)
			{
				this.type = JsonType.Array;
				this.init();
			}
			return this.inst_list;
		}
		/// <summary>
		/// Scalars and null report 0 rather than throwing.
		/// </summary>
		public int Count
		{
			get
			{
				if (this.type == JsonType.Array)
				{
					return this.inst_list.Count;
				}
				if (this.type == JsonType.Object)
				{
					return this.inst_dict.Count;
				}
				return 0;
			}
		}
		public bool Contains(string key)
		{
			return this.type == JsonType.Object && this.inst_dict.ContainsKey(key);
		}
		public bool IsObject
		{
			get
			{
				return this.type == JsonType.Object;
			}
		}
		public bool IsArray
		{
			get
			{
				return this.type == JsonType.Array;
			}
		}
		public bool IsInt
		{
			get
			{
				return this.type == JsonType.Int;
			}
		}
		public bool IsString
		{
			get
			{
				return this.type == JsonType.String;
			}
		}
		/// <summary>
		/// Forces array type on every call, so an object node becomes an array, then appends. The
		/// return value is the new element count, e.g. 3 after the third Add, not the inserted
		/// index.
		/// </summary>
		public int Add(JsonData value)
		{
			this.type = JsonType.Array;
			this.init();
			this.inst_list.Add(value);
			return this.inst_list.Count;
		}
		public void Clear()
		{
			if (this.type == JsonType.Object)
			{
				this.inst_dict.Clear();
				return;
			}
			if (this.type == JsonType.Array)
			{
				this.inst_list.Clear();
			}
		}
		/// <summary>
		/// Backs ICollection&lt;JsonData&gt; and non-generic enumeration: arrays expose their list
		/// and objects their dictionary's value collection. That value collection is read-only, so
		/// Add, Clear and Remove through it throw NotSupportedException.
		/// </summary>
		private ICollection<JsonData> EnsureCollection()
		{
			if (this.type == JsonType.Array)
			{
				return this.inst_list;
			}
			if (this.type == JsonType.Object)
			{
				return this.inst_dict.Values;
			}
			throw new JsonException("The JsonData instance has to be initialized first");
		}
		/// <summary>
		/// The explicit IDictionary members use inst_dict directly and never convert the type. They
		/// need an object node whose dictionary has been created.
		/// </summary>
		void IDictionary<string, JsonData>.Add(string key, JsonData value)
		{
			this.inst_dict.Add(key, value);
		}
		bool IDictionary<string, JsonData>.ContainsKey(string key)
		{
			return this.inst_dict.ContainsKey(key);
		}
		ICollection<string> IDictionary<string, JsonData>.Keys
		{
			get
			{
				return this.inst_dict.Keys;
			}
		}
		bool IDictionary<string, JsonData>.Remove(string key)
		{
			return this.inst_dict.Remove(key);
		}
		bool IDictionary<string, JsonData>.TryGetValue(string key, out JsonData value)
		{
			return this.inst_dict.TryGetValue(key, out value);
		}
		ICollection<JsonData> IDictionary<string, JsonData>.Values
		{
			get
			{
				return this.inst_dict.Values;
			}
		}
		JsonData IDictionary<string, JsonData>.this[string key]
		{
			get
			{
				return this.inst_dict[key];
			}
			set
			{
				this.inst_dict[key] = value;
			}
		}
		void ICollection<KeyValuePair<string, JsonData>>.Add(KeyValuePair<string, JsonData> item)
		{
			this.inst_dict.Add(item.Key, item.Value);
		}
		void ICollection<KeyValuePair<string, JsonData>>.Clear()
		{
			this.inst_dict.Clear();
		}
		/// <summary>
		/// True when the key exists and the value occurs under any key, not necessarily under this
		/// key.
		/// </summary>
		bool ICollection<KeyValuePair<string, JsonData>>.Contains(KeyValuePair<string, JsonData> item)
		{
			return this.inst_dict.ContainsKey(item.Key) && this.inst_dict.ContainsValue(item.Value);
		}
		void ICollection<KeyValuePair<string, JsonData>>.CopyTo(KeyValuePair<string, JsonData>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<string, JsonData>>)this.inst_dict).CopyTo(array, arrayIndex);
		}
		int ICollection<KeyValuePair<string, JsonData>>.Count
		{
			get
			{
				return this.inst_dict.Count;
			}
		}
		bool ICollection<KeyValuePair<string, JsonData>>.IsReadOnly
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Removes by key alone; item.Value is not compared.
		/// </summary>
		bool ICollection<KeyValuePair<string, JsonData>>.Remove(KeyValuePair<string, JsonData> item)
		{
			return this.inst_dict.Remove(item.Key);
		}
		IEnumerator<KeyValuePair<string, JsonData>> IEnumerable<KeyValuePair<string, JsonData>>.GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<string, JsonData>>)this.inst_dict).GetEnumerator();
		}
		/// <summary>
		/// Enumerating a scalar throws JsonException. Enumerating an object yields its values, not
		/// key/value pairs.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.EnsureCollection().GetEnumerator();
		}
		/// <summary>
		/// The IList members need an allocated list.
		/// </summary>
		int IList<JsonData>.IndexOf(JsonData item)
		{
			return this.inst_list.IndexOf(item);
		}
		void IList<JsonData>.Insert(int index, JsonData item)
		{
			this.inst_list.Insert(index, item);
		}
		void IList<JsonData>.RemoveAt(int index)
		{
			this.inst_list.RemoveAt(index);
		}
		JsonData IList<JsonData>.this[int index]
		{
			get
			{
				return this.inst_list[index];
			}
			set
			{
				this.inst_list[index] = value;
			}
		}
		void ICollection<JsonData>.Add(JsonData item)
		{
			this.EnsureCollection().Add(item);
		}
		void ICollection<JsonData>.Clear()
		{
			this.EnsureCollection().Clear();
		}
		bool ICollection<JsonData>.Contains(JsonData item)
		{
			return this.EnsureCollection().Contains(item);
		}
		void ICollection<JsonData>.CopyTo(JsonData[] array, int arrayIndex)
		{
			this.EnsureCollection().CopyTo(array, arrayIndex);
		}
		int ICollection<JsonData>.Count
		{
			get
			{
				return this.EnsureCollection().Count;
			}
		}
		bool ICollection<JsonData>.IsReadOnly
		{
			get
			{
				return this.EnsureCollection().IsReadOnly;
			}
		}
		bool ICollection<JsonData>.Remove(JsonData item)
		{
			return this.EnsureCollection().Remove(item);
		}
		IEnumerator<JsonData> IEnumerable<JsonData>.GetEnumerator()
		{
			return this.EnsureCollection().GetEnumerator();
		}
		/// <summary>
		/// Containers are compared by reference, so two separately built arrays with equal content
		/// are unequal. Scalars use object.Equals on the boxed values, so a node made from int 100
		/// and one parsed from "100" (stored as long) are not equal. Compared with null, a node
		/// counts as equal when its active slot is empty.
		/// </summary>
		public bool Equals(JsonData other)
		{
			if ((object)this == (object)other)
			{
				return true;
			}
			if (other == null)
			{
				if (this.type == JsonType.Array)
				{
					return this.inst_list == null;
				}
				if (this.type == JsonType.Object)
				{
					return this.inst_dict == null;
				}
				return this.inst_value == null;
			}
			else
			{
				if (this.type != other.type)
				{
					return false;
				}
				if (this.type == JsonType.Array)
				{
					return this.inst_list.Equals(other.inst_list);
				}
				if (this.type == JsonType.Object)
				{
					return this.inst_dict.Equals(other.inst_dict);
				}
				return object.Equals(this.inst_value, other.inst_value);
			}
		}
		/// <summary>
		/// Only valid on object nodes. JsonParse and JsonMapper enumerate it to walk the members.
		/// </summary>
		public ICollection<string> Keys
		{
			get
			{
				return this.inst_dict.Keys;
			}
		}
		/// <summary>
		/// Gives the same results as the explicit string conversion.
		/// </summary>
		public override string ToString()
		{
			if (this.type == JsonType.Array)
			{
				return "json array";
			}
			if (this.type == JsonType.Object)
			{
				return "json object";
			}
			if (this.type == JsonType.String)
			{
				return (string)this.inst_value;
			}
			if (this.inst_value == null)
			{
				return null;
			}
			return Convert.ToString(this.inst_value);
		}
		/// <summary>
		/// Produces compact output with no added whitespace.
		/// </summary>
		public string ToJson()
		{
			return JsonParse.encode(this);
		}
		/// <summary>
		/// Maps this tree onto a new T through JsonMapper. This generic method does not hide
		/// object.GetType, which takes no type argument.
		/// </summary>
		public T GetType<T>()
		{
			return JsonMapper.ToObject<T>(this);
		}
	}
}
