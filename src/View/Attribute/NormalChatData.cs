/*
 * Holds one chat message's content and writes it out as hand-built JSON. SetInfo stores the
 * content after the language system's sensitive-word filter. GetJson reads the sender's uid, name,
 * sex, VIP level and society from the UserModel singleton at call time, then appends the given
 * type and the stored content. String values go through EscapeJson, while sex, VIP level, society
 * id and type are written as bare numbers.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.MainInterFace;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Attribute
{
using System;
using System.Text;

using UnityEngine;

using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.MainInterFace;
using Galletor.Hunter.Model.User;

public class NormalChatData
{
    public string UID;
    public string UName;
    public int Sex;
    public int SocietyID;
    public string SocietyName;
    public int TeamId;
    public int VipLv;
    public string Content;
    public int Type;

    public void SetInfo(string content)
    {
        // Replaces any previous content; GetJson uses whatever the last SetInfo stored.
        this.Content = Singleton<LanguageSystem>.Instance.FilterSensitive(content);
    }

    public string GetJson(int type)
    {
        //UID
        string Json = "{\"UID\":\"" + Singleton<UserModel>.Instance.Uid + "\",";
        //UName
        Json += string.Format("\"UName\":\"{1}\",", Singleton<SearchIpAddress>.Instance.IPAdd, EscapeJson(Singleton<UserModel>.Instance.UserName));
        //Sex
        Json += "\"Sex\":" + Singleton<UserModel>.Instance.Sex + ",";
        //VipLv
        Json += "\"VipLv\":" + Singleton<UserModel>.Instance.Viplv + ",";
        //SocietyID
        Json += "\"SocietyID\":" + Singleton<UserModel>.Instance.SocietyId + ",";
        //SocietyName
        Json += "\"SocietyName\":\"" + EscapeJson(Singleton<UserModel>.Instance.SocietyName) + "\",";
        //Type
        Json += "\"Type\":" + type + ",";
        //Content
        Json += "\"Content\":\"" + EscapeJson(this.Content) + "\"}";

        // Keys always come in the order UID, UName, Sex, VipLv, SocietyID, SocietyName, Type,
        // Content; with Content never set, EscapeJson returns null and the output ends in
        // "Content":"".
        return Json;
    }

    private static string EscapeJson(string value)
    {
        // Null or empty input is returned as is, which string concatenation then writes as an
        // empty JSON value.
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        var sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }
}
}
