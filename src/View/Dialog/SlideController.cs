/*
 * Turns a server award JSON into the arguments of SmeltResultDialog.InitItem: gold, diamond and
 * exp amounts plus the list of awarded items.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.ScreenResolution;
using Galletor.Hunter.Framework.Test;
using Galletor.Hunter.Framework.Timer;
using Galletor.Hunter.Framework.Utils;
using Galletor.Hunter.Framework.Utils.Information;
using Galletor.Hunter.Manager.GuideManager;
using Galletor.Hunter.Model.Booster;
using Galletor.Hunter.Model.Item;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Resource;
using Galletor.Hunter.Model.Sprite;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Hanger;
using Galletor.Hunter.Model.VO.Monster;
using Galletor.Hunter.Framework.SceneManager;
using Galletor.Hunter.Controller.Arena;
using Galletor.Hunter.Controller.Battle.Arena;
using Galletor.Hunter.Controller.Rank;

namespace Galletor.Hunter.View.Dialog {
    [RequirePrefab("GUI/Dialog/slider")]
	public class SlideController : DialogBase {
        /// <summary>
        /// Must carry a SmeltResultDialog component, which receives the parsed award.
        /// </summary>
        public GameObject SmeltResult;
        public Text aa;

        /// <summary>
        /// Each missing currency key stays 0, so an award containing only gold 50 passes 50, 0, 0.
        /// </summary>
        public void Init(JsonData award)
        {
            int gold = 0, diamond = 0, exp =0;
            if (award["gold"] != null)
            {
                gold = (int)award["gold"];
            }
            if (award["diamond"] != null)
            {
                diamond = (int)award["diamond"];
            }
            if (award["exp"] != null)
            {
                exp = (int)award["exp"];
            }

            List<PackageInfoVO> list = PackageList(award);
            SmeltResult.GetComponent<SmeltResultDialog>().InitItem(gold, diamond, exp, list.ToArray());
        }

        //构造一个数据显示包（不用排序）
        public List<PackageInfoVO> PackageList(JsonData Award)
        {
            // A non-null award always yields a list, which is empty when there is no "items" key.
            // Items are deserialised as a PackageInfoVO array and kept in server order. A null
            // award yields null.
            List<PackageInfoVO> list = new List<PackageInfoVO>();
            if (Award != null)
            {
                if (Award["items"] != null)
                {
                    list.AddRange(Award["items"].GetType<PackageInfoVO[]>().ToList());
                }
                return list;
            }
            else
            {
                return null;
            }
        }
    }
}
