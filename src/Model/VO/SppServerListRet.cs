/*
 * Holds a server list array and a default server id.
 */
namespace Galletor.Hunter.Model.VO
{
    public class SppServerListRet
    {
        public SppServerItem[] serverlist;
        public int defaultsid;
    }
}
