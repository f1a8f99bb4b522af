/*
 * Main forge scene. On load it sets the sprites for the top tab labels. Each time it is enabled,
 * it greys out the mosaic and reforge buttons while the player's level is below each module's
 * unlock level. Otherwise it clears their materials back to default. Every frame it advances the
 * forge controller's timer, if one exists, using the current game time.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Forge;

using System;
using System.Collections.Generic;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Props;

using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Forge
{
    [RequirePrefab("GUI/Forge/ForgeView")]
    public class ForgeView : SceneBase
    {
        #region UI

        [SerializeField]
        public Button back_Btn;

        [SerializeField]
        public Button Streng_Btn;
        [SerializeField]
        public Button Advance_Btn;
        [SerializeField]
        public Button Mosaic_Btn;
        [SerializeField]
        public Button Change_Btn;
        [SerializeField]
        public Button Compose_Btn;
        
        [SerializeField]
        public PowerNumView PowerNum;


        [SerializeField]
        public Transform Grid;

        [SerializeField]
        public GameObject ButtomPanel;

        [SerializeField]
        public GameObject List;

        #endregion

        protected override void Awake()
        {
            //底端路径的修改
            //合成
            string path = ResourceManager.GetPath(false, true, "Forge/hecheng-blue");
            // Each tab label sprite comes from a path built by ResourceManager, and the tab is
            // found by a fixed child path, so renaming tabs in the prefab breaks these lookups.
            transform.Find("TopButton/Grid/Compound_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //镶嵌
            path = ResourceManager.GetPath(false, true, "Forge/zi-xiangqian");
            transform.Find("TopButton/Grid/Mosaic_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //洗练
            path = ResourceManager.GetPath(false, true, "Forge/zi_xilian");
            transform.Find("TopButton/Grid/Change_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //锻造
            path = ResourceManager.GetPath(false, true, "Forge/zi-qianghua");
            transform.Find("TopButton/Grid/Streng_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //进阶
            path = ResourceManager.GetPath(false, true, "Forge/zi-jinjie");
            transform.Find("TopButton/Grid/Advance_Btn/Name").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Delay(float time, System.Action AfterCall)
        {
        }


        protected override void OnEnable()
        {
            // This runs on every enable, so a player who levels up sees the buttons unlock the
            // next time the scene is shown.
            base.OnEnable();
            int level = UserModel.Instance.Level;
            if (level < StaticHttpData.Instance.GetUnlockSystem(Config.ModuleEnum.Mosaic).unlock_lv)
            {
                // GetComponentsInChildren also returns the Image on the button itself, so that
                // Image already gets the material inside the loop.
                var tag = Mosaic_Btn.GetComponentsInChildren<Image>();
                var greymat = Resources.Load<Material>("Materials/Grey Material");
                foreach (var img in tag)
                {
                    img.material = greymat;
                }
                Mosaic_Btn.GetComponent<Image>().material = greymat;
                
            }
            else
            {
                var tag = Mosaic_Btn.GetComponentsInChildren<Image>();
               
                foreach (var img in tag)
                {
                    // A null material makes each Image use its default material again, which
                    // undoes the grey.
                    img.material = null;
                }
                Mosaic_Btn.GetComponent<Image>().material = null;
            }
            if (level < StaticHttpData.Instance.GetUnlockSystem(Config.ModuleEnum.Reforge).unlock_lv)
            {

                var tag = Change_Btn.GetComponentsInChildren<Image>();
                var greymat = Resources.Load<Material>("Materials/Grey Material");
                foreach (var img in tag)
                {
                    img.material = greymat;
                }

                Change_Btn.GetComponent<Image>().material = greymat;
                
            }
            else
            {
                var tag = Change_Btn.GetComponentsInChildren<Image>();

                foreach (var img in tag)
                {
                    img.material = null;
                }

                Change_Btn.GetComponent<Image>().material = null;
            }
        }

        void Update()
        {
            // Without a timer there is nothing to advance. When one exists, it is driven by
            // Time.time once per frame.
            if (ForgeController.Instance._Timer == null)
                return;
            float _curtime = Time.time;
            ForgeController.Instance._Timer.exec(_curtime);
        }
    }
}
