/*
 * Holds a server list with default and last-login server ids and the default server object.
 */
namespace Galletor.Hunter.Model.VO
{
    using LitJson;

    public class SppIndex
    {
        public int defaultServerId;
        public SppServerItem[] serverList;
        public int lastLoginServerId;
        public SppServerItem defaultServer;
    }
}
