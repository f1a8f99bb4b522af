/*
 * Shows the VIP gift list: it caches the VIP configs for levels 1 to 15, asks the server for each
 * level's gift status and creates one detail row per returned entry, clearing the grid first so
 * that a reload does not duplicate rows. Each row gets Init itself as its refresh callback, so
 * claiming a gift fetches the statuses again and rebuilds the whole list.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class VipRebateView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        private List<VIPVo> _singleServerRecharge;
        private List<JsonData> _rechargeList = new List<JsonData>();
        private int _remainTime;
        private int[] _vipGiftStatus = new int[16];

        public void Init()
        {
            _singleServerRecharge = new List<VIPVo>();
            for (int i = 1; i < 16; i++)
            {
                _singleServerRecharge.Add(Singleton<StaticHttpData>.Instance.GetVipByVipLevel(i));
            }

            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "vip title");
            HTTP.JsonAct("?act=Vip.getVipGiftInfo", null, (ret) =>
            {
                DisplayUtils.DestoryAllChildren(Grid.transform);
                // Reply entry i belongs to VIP level i + 1, so entry 0 is paired with the config
                // at index 0, which is level 1.
                for (int i = 0; i < ret.data.Count; i++)
                {
                    _vipGiftStatus[i] = (int)ret.data[i]["status"];
                    CreateRecharge(i + 1, _vipGiftStatus[i]);
                }
            }, true, false);
        }

        private void CreateRecharge(int viplv, int status)
        {
            GameObject Detail = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/VipGiftBag", Grid.transform);
            Detail.GetComponent<VipGiftBagRebateDetail>().Init(_singleServerRecharge[viplv-1].vip, status, 0, () => Init());
        }
    }
}
