/*
 * Holds the account info and server list from the account server, plus the server the player has
 * picked. Setting CurrentServer raises CurrentServerChanged every time, even when the same server
 * is set again. setDefaultServer stores the list and picks a server in a fixed order of
 * preference, using FindServer to look up ids in the stored list.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO;

namespace Galletor.Hunter.Model.Login
{
    /// <summary>
    /// 登录数据：账号服务器给的账号信息、服务器列表和当前选中的服务器
    /// </summary>
    public class LoginModel : Singleton<LoginModel>, IModel
    {
        private SppServerItem _currentServer;

        /// <summary>
        /// 当前服务器改变
        /// </summary>
        public event Action CurrentServerChanged;

        /// <summary>
        /// 账号信息（账号服务器或平台登录后得到）
        /// </summary>
        public SppPuinfo Puinfo { get; set; }

        /// <summary>
        /// 服务器列表
        /// </summary>
        public SppIndex ServerIndex { get; private set; }

        /// <summary>
        /// 当前选中的服务器
        /// </summary>
        public SppServerItem CurrentServer
        {
            get { return _currentServer; }
            set
            {
                _currentServer = value;
                if (CurrentServerChanged != null)
                {
                    CurrentServerChanged();
                }
            }
        }

        /// <summary>
        /// 收到服务器列表：选中上次登录的服务器，没有则用默认服务器
        /// </summary>
        public void setDefaultServer(SppIndex index)
        {
            // A null list becomes empty, so FindServer and the Length check below can loop over it
            // without null checks.
            if (index.serverList == null)
            {
                index.serverList = new SppServerItem[0];
            }
            // This must be set before FindServer runs, because FindServer searches this list.
            ServerIndex = index;

            // Order of preference: the locally saved server, then the account server's last-login
            // id, then the default object or default id, then the first entry. For example, a
            // saved id of 0 is rejected by FindServer, and the next choice is tried.
            SppServerItem server = FindServer(SystemSettingModel.Instance.lastServer);
            if (server == null)
            {
                server = FindServer(index.lastLoginServerId);
            }
            if (server == null)
            {
                server = index.defaultServer ?? FindServer(index.defaultServerId);
            }
            if (server == null && index.serverList.Length > 0)
            {
                server = index.serverList[0];
            }
            // Raises CurrentServerChanged even when server is still null because the list was
            // empty.
            CurrentServer = server;
        }

        private SppServerItem FindServer(int serverId)
        {
            // Ids of zero or below mean no server; an unset saved server reads as 0.
            if (serverId <= 0)
            {
                return null;
            }
            foreach (SppServerItem item in ServerIndex.serverList)
            {
                if (item.serverId == serverId)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
