/*
 * Fills a drop preview dialog's grid with item entries built from the Itemdo prefab. Each entry
 * shows its name and opens an item tips dialog with the NullBtn button set when clicked. Init
 * takes bare item ids, InitScene takes id_count pairs, and InitSceneCopy adds gold and experience
 * entries from a scene copy config before passing its item string to InitScene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Controller.Props;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/VipSenceDropDlg")]
    public class VipDropDlg : DialogBase
    {
        public GameObject ItemGrid;
        public void Init(string ItemString)
        {
            // The input is ';'-separated item ids, e.g. "1001;1002". Empty segments, such as the
            // one after a trailing ';', are skipped, and every item is given quantity 1.
            string[] strArr = ItemString.Split(';');
            for (int i = 0; i < strArr.Length; i++)
            {
                if (string.IsNullOrEmpty(strArr[i]))
                {
                    continue;
                }
                GameObject ob = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/Itemdo", ItemGrid.transform);
                
                // A new PackageInfoVO per entry carries the id and count into ItemIconView; the
                // false flag is passed through to its Init.
                var info = new PackageInfoVO();
                info.itemId = int.Parse(strArr[i]);
                info.num = 1;
                ob.transform.Find("name").gameObject.SetActive(true);
                ob.transform.Find("name").GetComponent<Text>().text = info.ItemVO.name;
                // The click handler opens item tips for the clicked info, with null as the second
                // argument and the NullBtn button set.
                ob.GetComponent<ItemIconView>().Init(info, (info1, obj) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(info1, null, PropsController.PropsButton.NullBtn);
                }, false);
            }


            
        }

        public void InitScene(string ItemString,bool IsShow)
        {
            // Entries are id_count pairs, e.g. "1001_3;1002_1" gives item 1001 with count 3 and
            // item 1002 with count 1. Both parts are required, and IsShow is forwarded to
            // ItemIconView.Init.
            string[] strArr = ItemString.Split(';');
            for (int i = 0; i < strArr.Length; i++)
            {
                if (string.IsNullOrEmpty(strArr[i]))
                {
                    continue;
                }
                GameObject ob = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/Itemdo", ItemGrid.transform);
                var info = new PackageInfoVO();
                string[] MstrArr = strArr[i].Split('_');
                info.itemId = int.Parse(MstrArr[0]);
                info.num = int.Parse(MstrArr[1]);
                ob.transform.Find("name").gameObject.SetActive(true);
                ob.transform.Find("name").GetComponent<Text>().text = info.ItemVO.name;
                ob.GetComponent<ItemIconView>().Init(info, (info1, obj) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(info1, null, PropsController.PropsButton.NullBtn);
                }, IsShow);
            }
        }
        public void InitSceneCopy(SenceCopyConfig data)
        {
            // Gold and experience entries are added only when the config's reward is nonzero. They
            // reuse the item prefab, swap its image through overrideSprite and set a fixed label.
            if (data.rew_gold!=0)
            {
                int gold = data.rew_gold;
                GameObject ob = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/Itemdo", ItemGrid.transform);
                ob.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;                
                ob.transform.Find("name").gameObject.SetActive(true);
                ob.transform.Find("name").GetComponent<Text>().text ="金币";
            }
            if (data.rew_exp != 0)
            {
                int exp = data.rew_exp;
                GameObject ob = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/itemdo", ItemGrid.transform);
                ob.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;
                ob.transform.Find("name").gameObject.SetActive(true);
                ob.transform.Find("name").GetComponent<Text>().text = "经验";
            }
            // Item rewards go through InitScene with IsShow set to true, so they must use the
            // id_count format.
            if (data.rew_item!= string.Empty)
            {
                InitScene(data.rew_item,true);
            }
           
        }
    }
}
