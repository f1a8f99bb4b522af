/*
 * Bit flags for the top HUD buttons. Each member takes its own bit from 0 to 22, so any set can be
 * combined with | and tested with &.
 */
using System;

namespace Galletor.Hunter.Controller.HUD
{
    /// <summary>
    /// HUD 顶部显示的按钮, 可组合
    /// </summary>
    [Flags]
    public enum HUDViewTopsButtonState
    {
        None = 0,
        Back = 1 << 0,
        Renwu = 1 << 1,
        CongZhi = 1 << 2,
        Fuben = 1 << 3,
        Gonghui = 1 << 4,
        Huanjin = 1 << 5,
        HuoDong = 1 << 6,
        ShangCheng = 1 << 7,
        SheJiao = 1 << 8,
        Home = 1 << 9,
        Adventure = 1 << 10,
        Shop = 1 << 11,
        ShopBtn = 1 << 12,
        BornPiecesbag = 1 << 13,
        Setting = 1 << 14,
        /// <summary>
        /// Setting and SETTING are separate bits, 14 and 15.
        /// </summary>
        SETTING = 1 << 15,
        MAIL = 1 << 16,
        FRIEND = 1 << 17,
        CHAT = 1 << 18,
        CapacityBtn = 1 << 19,
        GLBtn = 1 << 20,
        power = 1 << 21,
        returnToHome = 1 << 22
    }
}
