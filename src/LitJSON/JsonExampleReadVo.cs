/*
 * Target shape for JsonMapper in the examples; field names match the JSON keys.
 */
namespace LitJson
{
	internal class JsonExampleReadVo
	{
		public string key1;
		public string key2;
		public bool key3;
		public int key4;
		public double key5;
		public string[] key6;
	}
}
