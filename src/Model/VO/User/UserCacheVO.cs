/*
 * Bundles a login's SppPuinfo with the chosen server id and URL.
 */
using System;

namespace Galletor.Hunter.Model.VO.User
{
    public class UserCacheVO 
    {
        public SppPuinfo puinfo;
        public int ServerId;
        public String ServerUrl;

        public UserCacheVO() { }
    }
}
