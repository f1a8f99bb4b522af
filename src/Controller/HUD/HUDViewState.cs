using System;

namespace Galletor.Hunter.Controller.HUD
{
    /// <summary>
    /// HUD 显示的部分, 可组合
    /// </summary>
    [Flags]
    public enum HUDViewState
    {
        /// <summary>
        /// Values are separate bits so parts combine with |, e.g. PlayerBar | Bottom = 5.
        /// </summary>
        None = 0,
        PlayerBar = 1,
        TopBtns = 2,
        Bottom = 4
    }
}
