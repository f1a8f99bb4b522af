/*
 * Describes one game server entry with its URL, status, chat host and port, role flag and three
 * extra strings. ServerStatus2 starts at -1 until it is assigned.
 */
namespace Galletor.Hunter.Model.VO
{
    using LitJson;

    public class SppServerItem
    {
        public int lv;
        public int serverId;
        public string serverName;
        public string serverUrl;
        public int status;
        public string chatServer;
        public int chatPort;
        public int ServerHasRole;
        public string ServerExt1;
        public string ServerExt2;
        public string ServerExt3;
        public int ServerStatus2 = -1;
    }
}
