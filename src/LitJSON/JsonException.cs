/*
 * Exception thrown by the parser and JsonData; its message is prefixed with "JsonException:".
 */
using System;
namespace LitJson
{
	public class JsonException : Exception
	{
		public JsonException(string message) : base(message)
		{
		}
		public override string Message
		{
			get
			{
				return "JsonException:" + base.Message;
			}
		}
	}
}
