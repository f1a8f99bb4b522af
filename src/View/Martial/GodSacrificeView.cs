/*
 * Fetches the sacrifice list from the server, sorts it by ascending id, and places one stone item
 * per entry around a centre. Each item gets its static data, looked up by id, and the exp value
 * from the server. SetSacrificeIcon reads the list that Init fills.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Martial
{
    public class GodSacrificeView : MonoBehaviour
    {
        public GameObject GodSacrificeGo;

        List<LitJson.JsonData> GodSacrificeList;

        public void Init()
        {
            HTTP.JsonAct("?act=Equip.getSacrifice", null, (ret) =>
            {
                GodSacrificeList = ret.data["list"].asList();
                GodSacrificeList.Sort((data1, data2) => { return (int)data1["id"] - (int)data2["id"]; });

                SetSacrificeIcon();

            }, true, false);
        }

        void SetSacrificeIcon()
        {
            for (int i = 0; i < GodSacrificeList.Count; i++)
            {
                // Items sit 45 degrees apart on a circle of radius 210, with sin as x and cos as
                // y, so i=0 is at (0,210) and i=2 at (210,0), going clockwise.
                float val1 = (float)Math.Cos((Math.PI / 4) * i) * 210;
                float val2 = (float)Math.Sin((Math.PI / 4) * i) * 210;

                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Martial/GodStoneGO", GodSacrificeGo.transform);
                obj.transform.localPosition = new Vector3(val2, val1);
                GodSacrificeVO info = Framework.Common.Singleton<StaticHttpData>.Instance.GetGodSacrificeById((int)GodSacrificeList[i]["id"]);
                obj.GetComponent<GodSacrificeItem>().SetGodStone(info, (int)GodSacrificeList[i]["exp"]);
            }
        }
    }
}
