/*
 * Fills the weekly gift shop page with one detail row per recharge entry of type 4, both when the
 * page is initialised and whenever the chat manager raises its weekly-gift update. Awake caches
 * the transform that Init and the update handler use, and the grid is cleared before each rebuild
 * so that repeated refreshes do not stack rows.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Shop;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using D2P_Enums;
using Galletor.Hunter.Component;
using Galletor.Hunter.Manager;
using T2PChat.SimpleChat;
using Galletor.Hunter.Managers;

namespace Galletor.Hunter.View.Shop
{
    public class VipWeekPanel : SubNormalShopPanel
    {
        private Transform _cachedTf;
        private void Start()
        {
            // Removing the handler before adding it keeps a single subscription, so one update
            // never triggers two rebuilds.
            ChatManager.Instance.UpdateWeekGifts -= Init1;
            ChatManager.Instance.UpdateWeekGifts += Init1;            
        }
        private void OnDestroy()
        {
            // Unsubscribing here stops the manager from calling Init1 on a destroyed panel, whose
            // cached transform could no longer be used.
            ChatManager.Instance.UpdateWeekGifts -= Init1;
        }
        public override void Init()
        {
            _cachedTf.Find("TopTips/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "weekgiftrefresh");
            _cachedTf.Find("SpecialItemMask").gameObject.SetActive(true);
            Transform parent = _cachedTf.Find("SpecialItemMask/Rect/Grid");
            CreateExcItem(parent);
        }

        /// <summary>
        /// Does the same rebuild as Init but matches the event's signature; the chat message itself
        /// is not read.
        /// </summary>
        private void Init1(ChatMessage info)
        {
            _cachedTf.Find("TopTips/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "weekgiftrefresh");
            _cachedTf.Find("SpecialItemMask").gameObject.SetActive(true);
            Transform parent = _cachedTf.Find("SpecialItemMask/Rect/Grid");
            CreateExcItem(parent);
        }

        public void OnStart()
        {
            
        }

        private void CreateExcItem(Transform parent)
        {
            DisplayUtils.DestoryAllChildren(parent);
            List<RechargeVO> voList = Singleton<StaticHttpData>.Instance.GetAllRechargeList();
            foreach (var vo in voList)
            {
                if (vo.type == 4)
                {
                    var go = DisplayUtils.CreateUiToParent("GUI/Recharge/RechargWeekDetail", parent);
                    go.GetComponent<Recharge.RechargeDetail>().InitWeek(vo);
                }
            }
        }

        private void Update()
        {
            
        }

        private void Awake()
        {
            _cachedTf = transform;
        }
    }
}
