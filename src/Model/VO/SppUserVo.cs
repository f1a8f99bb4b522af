/*
 * Holds login results, where SppPuinfo carries the platform session fields. Those fields can be
 * written either into a Unity WWWForm or into a JSON string.
 */
namespace Galletor.Hunter.Model.VO
{
    using LitJson;

    public class SppLoginResult
    {
        public SppPuinfo puinfo;
    }

    public class SppPuinfo
    {
        public string platUid = string.Empty;//通联SDK平台Uin
        public uint ptime;
        public string puid;
        public string sign;
        public string Puname;
        public string PSign;
        public string PWSign;
        public int IsBind;
        public string guid;
        public string gname;
        public string access_token;
        public string bstr;

        /// <summary>
        /// 增加字段platUid
        /// </summary>
        /// <param name="form"></param>
        public void addToForm(UnityEngine.WWWForm form)
        {
            form.AddField("platUid", platUid);
            form.AddField("puid", puid);
            form.AddField("sign", sign);
            form.AddField("ptime", ptime.ToString());
            // access_token is posted only when non-empty. The four fields above are always added,
            // with ptime sent as its decimal text.
            if (!string.IsNullOrEmpty(access_token))
            {
                form.AddField("access_token", access_token);
            }
        }

        public string toJsonString
        {
            get
            {
                // Built by string concatenation: the "sign" key carries PSign rather than the sign
                // field, and ptime and IsBind are written as quoted text. A null field yields an
                // empty string between its quotes.
                return "{\"puid\":\"" + puid + "\",\"Puname\":\"" + Puname + "\",\"gname\":\"" +
                        gname + "\",\"access_token\":\"" + access_token + "\" ,\"sign\":\"" + PSign + "\",\"ptime\": \"" +
                        ptime + "\",\"PWSign\":\"" + PWSign + "\",\"IsBind\":\"" + IsBind + "\",\"guid\":\"" + guid + "\"}";
            }
        }
    }
}
