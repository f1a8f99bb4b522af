/*
 * Lists the kinds of value a LitJson node can hold.
 */
namespace LitJson
{
	public enum JsonType
	{
		NULL,
		Object,
		Array,
		String,
		Int,
		Double,
		Boolean
	}
}
