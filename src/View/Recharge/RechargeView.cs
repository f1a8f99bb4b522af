/*
 * Declares the recharge scene view. It inherits showing and closing from SceneBase and only
 * exposes scene references: diamond labels, a VIP slider and a grid container. It has no logic of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.MainUI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Util.FrameUtils;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Guide;
using Galletor.Hunter.Model.Level;
using Galletor.Hunter.Controller.Guide;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Util.Extension;
using Galletor.Hunter.Util.TimerUtil;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.MsgSystem;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.User;
using Galletor.Hunter.Util.TimeUtil;
using Galletor.Hunter.Controller.CombatEntity;
using Galletor.Hunter.Controller.Topfight;
using Galletor.Hunter.Controller.Copy;
using Galletor.Hunter.Model.Skill;
using Galletor.Hunter.Controller.Skill;
using Galletor.Hunter.Model.Buff;
using Galletor.Hunter.Controller.Replay;
using Galletor.Hunter.Framework.Uploader;

namespace Galletor.Hunter.View.Recharge
{
    /// <summary>
    /// Bound to the GUI/Recharge/RechargeView prefab through RequirePrefab.
    /// </summary>
    [RequirePrefab("GUI/Recharge/RechargeView")]
    public class RechargeView : SceneBase
    {
        /// <summary>
        /// Two diamond text labels plus a separate count label; nothing in this class writes to
        /// them.
        /// </summary>
        public Text diamondText1;
        public Text diamondText2;
        public Text diamondNumText;
        /// <summary>
        /// Slider for VIP progress; this class never sets its value.
        /// </summary>
        public Slider VipSlider;
        public GameObject Grid;
    }
}
