/*
 * Holds per-table version strings, each empty by default, and renders them as one JSON object.
 */
namespace Galletor.Hunter.Model.Upgrade.VO
{
    public class DataVersionVO
    {
        public string skill = string.Empty;
        public string pass = string.Empty;
        public string card = string.Empty;
        public string rune = string.Empty;
        public string gem = string.Empty;
        public string item = string.Empty;
        public string achievement = string.Empty;
        public string patchcard = string.Empty;

        public DataVersionVO()

        {
        }

        public string ToJsonString
        {
            get
            {
                // Values are joined in by concatenation with no escaping, so a quote or backslash
                // in any of them yields invalid JSON.
                return "{\"skill\":\"" + skill + "\",\"pass\":\"" + pass + "\"" + " ,\"card\":\"" + card + "\"" + ",\"rune\": \"" + rune + "\"" + ",\"gem\":\"" + gem + "\"" + ",\"item\":\"" + item + "\"" + ",\"achievement\":\"" + achievement + "\"" + ",\"patchcard\":\"" + patchcard + "\"" + "}";
            }
        }

    }
}
