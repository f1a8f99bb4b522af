/*
 * Holds one manor member's profile fields. officeString looks up a localized title in the
 * "SocietyMember" section under a key built from office, so office 3 reads key "Lv3".
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
    public class ManorMemberVO
    {
        public long uid;
        public String name;
        public int lv;
        public int viplv;
        public int fightVal;
        public int office;
        public ManorMemberVO() { }

        public string officeString
        {
            get
            {
                return Singleton<LanguageSystem>.Instance.getText("SocietyMember", string.Format("Lv{0}", office));
            }
        }
    }
}
