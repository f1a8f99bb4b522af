/*
 * Sets the label sprites of six top-bar buttons once at wake-up, loading each from Resources at a
 * path that ResourceManager.GetPath builds from a fixed key.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.CommonDefine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.ModuleBase;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Battle;
using Galletor.Hunter.Model.Common;
using Galletor.Hunter.Model.Pakage;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Notifications;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.RechargeSystem;

namespace Galletor.Hunter.View.HUD
{
    class HUDTopBtns:MonoBehaviour
    {
        /// <summary>
        /// Each transform.Find path is relative to this object, so the prefab must have children
        /// named RechargeBtn, FactionBtn, CombatBtn, DreamlandBtn, ActivityBtn and EmailBtn, each
        /// with an "Image" child. A missing child makes Find return null, and the GetComponent call
        /// on it then throws.
        /// </summary>
        void Awake()
        {
        // Every key is passed with the same flags (false, true). If no sprite exists at the built
        // path, Resources.Load returns null and the Image is left without a sprite.
        string path = ResourceManager.GetPath(false, true, "HUD/zi-chongzhi");
            this.transform.Find("RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-bangpai");
            this.transform.Find("FactionBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-zhandou");
            this.transform.Find("CombatBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-huanjing");
            this.transform.Find("DreamlandBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "HUD/zi-huodong");
            this.transform.Find("ActivityBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);


            path = ResourceManager.GetPath(false, true, "HUD/zi-youjian");
            this.transform.Find("EmailBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
