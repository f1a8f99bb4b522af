/*
 * Shows what a society needs to reach its next level and sends the level-up request. Init looks up
 * the requirement row for the society's current level, then fills the contribution and fund lines
 * and the four token lines, each as held/required and coloured by whether the held amount is
 * enough. It then wires the upgrade button. Pressing it posts the level action, and on response a
 * refresh of the society info is requested and the dialog closes. Init must run before anything
 * else here, since the text helpers and the button handler both depend on it.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using Galletor.Hunter.Controller.Battle;
using Galletor.Hunter.Controller.Equip;
using Galletor.Hunter.Controller.Global;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Math;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.Chat;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.Equip;
using Galletor.Hunter.Model.VO.Hero;
using Galletor.Hunter.Model.VO.Item;
using Galletor.Hunter.Script.View;
using Galletor.Hunter.Util;
using Galletor.Hunter.Util.Graphic;
using Galletor.Hunter.View.Social.Comment;
using Galletor.Hunter.View.Hero;
using Galletor.Script.Gui.Hunter.Dialog;

using Galletor.Hunter.Controller.MysteryShop;
using Galletor.Hunter.Model.Society;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/SocietyLvUpDlg")]
    public class SocietyLvUpDlg : DialogBase
    {
        protected override void Awake()
        {
            base.Awake();

            transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyLvUp", "title");
            transform.Find("Info/Contribute/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyLvUp", "Contribute");
            transform.Find("Info/Gold/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyLvUp", "Gold");
        }

        //分别表示需求玩家贡献，公会基金，4种符石
        public Text ContributeText;
        public Text GoldText;
        public Text Item1Text;
        public Text Item2Text;
        public Text Item3Text;
        public Text Item4Text;
        //升级按钮
        public Button LvupBtn;

        /// <summary>
        /// Requirement row for the society's current level, set by Init; SetTopInfo and SetItemInfo
        /// read it, so they must not run before Init.
        /// </summary>
        private GulidVO _gulidInfo;
        string[] colorlist = { "#E41401", "#57F10B" };//第1个为红色，第2个绿色
        public void Init(SocietyVO societyInfo)
        {
            // The requirement is looked up by societyInfo.level, so the targets shown are the ones
            // tied to the current level.
            _gulidInfo = Singleton<StaticHttpData>.Instance.getGulidBySid(societyInfo.level);
            SetTopInfo(societyInfo);
            SetItemInfo(societyInfo);
            LvupBtn.onClick.RemoveAllListeners();
            LvupBtn.onClick.AddListener(ClickLvUpBtn);
        }
        //设置上面贡献和基金的显示
        private void SetTopInfo(SocietyVO info)
        {
            // Meeting the target exactly counts as enough: 500 held against 500 required picks the
            // second colour.
            var colorstr = info.contribution >= _gulidInfo.contribution ? colorlist[1] : colorlist[0];
            ContributeText.text = string.Format("<color={0}>{1}/{2}</color>", colorstr, info.contribution, _gulidInfo.contribution);
            colorstr = info.contribution_gold >= _gulidInfo.gold ? colorlist[1] : colorlist[0];
            GoldText.text = string.Format("<color={0}>{1}/{2}</color>", colorstr, info.contribution_gold, _gulidInfo.gold);
        }
        //设置下面4种符石的显示
        private void SetItemInfo(SocietyVO info)
        {
            // Items use the inverted test (held < required picks the first colour), which gives
            // the same result as the >= checks above, so equal amounts still count as met. Each
            // token line pairs the name of one SocietyToken item with the matching num_3900x field
            // on both the society and the requirement row.
            var num = info.num_39001;
            var color = num < _gulidInfo.num_39001 ? colorlist[0] : colorlist[1];
	        var name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken1).name;
            Item1Text.text = String.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name, color, num, _gulidInfo.num_39001);
            
            num = info.num_39002;
            color = num < _gulidInfo.num_39002 ? colorlist[0] : colorlist[1];
	        name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken2).name;
            Item2Text.text = String.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name, color, num, _gulidInfo.num_39002);
            
            num = info.num_39003;
            color = num < _gulidInfo.num_39003 ? colorlist[0] : colorlist[1];
	        name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken3).name;
            Item3Text.text = String.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name, color, num, _gulidInfo.num_39003);
            
            num = info.num_39004;
            color = num < _gulidInfo.num_39004 ? colorlist[0] : colorlist[1];
	        name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken4).name;
            Item4Text.text = String.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name, color, num, _gulidInfo.num_39004);
        }
        private void ClickLvUpBtn()
        {
            // No form is sent; the refresh of society data is requested before close() so it
            // happens even though the dialog goes away.
            HTTP.JsonAct( "?act=Sociaty.level", null, ret =>
            {
                SocietyController.Instance.RefreshSocietyInfo();
                close();
            });
        }
    }
}
