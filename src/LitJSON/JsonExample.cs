/*
 * Demonstrates the library against one fixed sample document. The methods read values through
 * JsonData indexers and conversions, map the same text into JsonExampleReadVo either directly or
 * via GetType<T>, re-encode a parsed tree, and build a tree by hand before encoding it. Each
 * method is independent and prints through echo to the console.
 */
using System;

namespace LitJson
{
	internal class JsonExample
	{
		public JsonExample()
		{
		}

		public static void test()
		{
		}

		public void testread1()
		{
			this.echo("testread1\n");
			string json = "{\"key1\":\"just a string\",\"key2\":\"\\u4e2d\\u6587\",\"key3\":true,\"key4\":100,\"key5\":0.102,\"key6\":[\"a\",\"b\",\"c\"]}";
			// key4 is parsed as a long and key5 as a double. The casts below use JsonData's
			// conversion operators.
			JsonData data = JsonMapper.ToObject(json);
			string value = data["key1"].ToString();
			string value2 = data["key2"].ToString();
			bool flag = (bool)data["key3"];
			int number = (int)data["key4"];
			double num = (double)data["key5"];
			// asList returns the node's own list, so each element is a JsonData and prints through
			// ToString.
			System.Collections.Generic.IList<JsonData> array = data["key6"].asList();
			this.echo(string.Concat(new object[]
			{
				"key1=",
				value,
				"\nkey2=",
				value2,
				"\nkey3=",
				flag,
				"\nkey4=",
				number,
				"\nkey5=",
				num,
				"\n"
			}));
			for (int i = 0; i < array.Count; i++)
			{
				this.echo(string.Concat(new object[]
				{
					"key6(array",
					i,
					")=",
					array[i],
					"\n"
				}));
			}
		}

		public void testread2()
		{
			this.echo("\ntestread2\n");
			string json = "{\"key1\":\"just a string\",\"key2\":\"\\u4e2d\\u6587\",\"key3\":true,\"key4\":100,\"key5\":0.102,\"key6\":[\"a\",\"b\",\"c\"]}";
			// key6 maps into a string[] sized to the JSON array, so index 2 is its third element.
			JsonExampleReadVo jsonExampleReadVo = JsonMapper.ToObject<JsonExampleReadVo>(json);
			this.echo(string.Concat(new string[]
			{
				"key1=",
				jsonExampleReadVo.key1,
				"\nkey6(array2)=",
				jsonExampleReadVo.key6[2],
				"\n"
			}));
		}

		public void testread3()
		{
			this.echo("\ntestread2\n");
			string json = "{\"key1\":\"just a string\",\"key2\":\"\\u4e2d\\u6587\",\"key3\":true,\"key4\":100,\"key5\":0.102,\"key6\":[\"a\",\"b\",\"c\"]}";
			// Parses to a tree first and maps it afterwards. Both paths end in the same mapping
			// call, so the result matches ToObject<T>(json).
			JsonExampleReadVo jsonExampleReadVo = JsonMapper.ToObject(json).GetType<JsonExampleReadVo>();
			this.echo(string.Concat(new string[]
			{
				"key1=",
				jsonExampleReadVo.key1,
				"\nkey6(array2)=",
				jsonExampleReadVo.key6[2],
				"\n"
			}));
		}

		public void testwrite1()
		{
			this.echo("\ntestwrite1\n");
			string json = "{\"key1\":\"just a string\",\"key2\":\"\\u4e2d\\u6587\",\"key3\":true,\"key4\":100,\"key5\":0.102,\"key6\":[\"a\",\"b\",\"c\"]}";
			JsonData jsonData = JsonMapper.ToObject(json);
			// Key order in the output follows the dictionary's enumeration.
			string text = jsonData.ToJson();
			this.echo(text + "\n");
		}

		public void testwrite2()
		{
			this.echo("\ntestwrite2\n");
			JsonData jsonData = new JsonData(JsonType.Object);
			// Indexer assignment relies on the implicit conversions from string, bool, int and
			// double.
			jsonData["key1"] = "just a string";
			jsonData["key3"] = true;
			jsonData["key4"] = 100;
			jsonData["key5"] = 0.102;
			jsonData["key6"] = new JsonData(JsonType.Object);
			// Chaining works because the getter returns the stored node itself, not a copy.
			jsonData["key6"]["v1"] = "test";
			// Adding through asDict bypasses the indexer, and Dictionary.Add throws if the key
			// already exists.
			jsonData["key6"].asDict().Add("v2", true);
			jsonData["key6"].asDict().Add("v3", 100);
			jsonData["key7"] = new JsonData(JsonType.Array);
			jsonData["key7"].asList().Add("a");
			jsonData["key7"].asList().Add("b");
			jsonData["key7"].asList().Add("c");
			string json = jsonData.ToJson();
			this.echo(json);
		}

		private void echo(string str)
		{
			Console.Write(str);
		}
	}
}
