/*
 * Wraps a response: retcode, message and a raw JsonData payload.
 */
namespace Galletor.Hunter.Model.VO
{
    using LitJson;

    public class SppResult
    {
        public int retcode;
        public string message;
        public JsonData data;
    }
}
