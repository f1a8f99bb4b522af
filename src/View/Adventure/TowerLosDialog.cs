/*
 * Defeat dialog shared by the tower and endless modes. Each mode has its own Create and SetData
 * overload that fills the same name, icon, recommendation and damage texts from that mode's
 * config. Awake fills the localized titles and the button label sprites. OnStart wires five
 * buttons, each of which opens an upgrade or shop screen and then closes the dialog.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Shop;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/TowerLosDialog")]
	public class TowerLosDialog : DialogBase
	{
		public UnityEngine.UI.Text Txt_Title;
		public UnityEngine.UI.Text Txt_Name;
		public UnityEngine.UI.Text Txt_Commend;
		public UnityEngine.UI.Text Txt_Damage;
        public UnityEngine.UI.Image Img_Monster;
        //小宝每日推荐
        public UnityEngine.UI.Button Btn_Mount;
        public UnityEngine.UI.Button Btn_Eternal;
        public UnityEngine.UI.Button Btn_Artifact;
        public UnityEngine.UI.Button Btn_Attribute;
        public UnityEngine.UI.Button Btn_Shop;

        /// <summary>
        /// Each handler opens its screen first and then closes this dialog.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            //坐骑
            Btn_Mount.onClick.AddListener(delegate ()
            {
                AttributeController.Instance.Show(ArtifactType.mount);
                close();
            });
            //武魂
            Btn_Eternal.onClick.AddListener(delegate ()
            {
                AttributeController.Instance.Show(ArtifactType.eternal);
                close();
            });
            //神器
            Btn_Artifact.onClick.AddListener(delegate ()
            {
                AttributeController.Instance.Show(ArtifactType.likewise);
                close();
            });
            //属性
            Btn_Attribute.onClick.AddListener(delegate ()
            {
                AttributeController.Instance.Show(ArtifactType.Attribute);
                close();
            });
            //钻石商城
            Btn_Shop.onClick.AddListener(delegate ()
            {
                ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal);
                close();
            });
        }


        /// <summary>
        /// Tower overload: builds the view through MonoView.Create and fills it right away, so the
        /// caller gets a populated dialog to show.
        /// </summary>
        public static TowerLosDialog Create(TowerConfig config, TowerFightVO tfv)
		{
			CreateViewRequest<TowerLosDialog> req = MonoView.Create<TowerLosDialog>();
			TowerLosDialog view = req.View;
			view.SetData(config, tfv);
			return view;
		}

		public void SetData(TowerConfig config ,TowerFightVO tfv)
		{
			// The NPC is looked up by the config's npc_id; its name goes into the title line and
			// its icon into the portrait.
			NpcVO npc = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format(Singleton<LanguageSystem>.Instance.getText("TowerLosDialog", "dg"), config.id, npc.name);
            // The portrait comes from the fixed 126X126 head icon folder plus the NPC's icon name.
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npc.icon);
            // The colour code is passed as a format argument, so the localized template decides
            // where it goes; Txt_Damage shows the damage dealt in this fight.
            Txt_Commend.text = string.Format(Singleton<LanguageSystem>.Instance.getText("TowerLosDialog", "tjtgms"), "#4FDD09", config.damage_desc);
            Txt_Damage.text = string.Format(Singleton<LanguageSystem>.Instance.getText("TowerLosDialog", "bcms"), "#4FDD09", tfv.damage);
        }

		/// <summary>
		/// Endless overload; same construction as the tower version but filled from an
		/// EndlessConfig.
		/// </summary>
		public static TowerLosDialog Create(EndlessConfig config)
		{
			CreateViewRequest<TowerLosDialog> req = MonoView.Create<TowerLosDialog>();
			TowerLosDialog view = req.View;
			view.SetData(config);
			return view;
		}

		public void SetData(EndlessConfig config)
		{
			NpcVO npc = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format(Singleton<LanguageSystem>.Instance.getText("TowerLosDialog", "xbmrt"), config.id, npc.name);
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npc.icon);
            // The recommendation shows the stage's power value instead of the tower's damage
            // description.
            Txt_Commend.text = string.Format(Singleton<LanguageSystem>.Instance.getText("TowerLosDialog", "tjtgzl"), "#4FDD09", config.power);
            int totalExp = 0;
            int id = config.id;
            // The pre-decrement skips the current stage, so only earlier stages are summed: for id
            // 4 the loop adds stages 3, 2 and 1, and for id 1 the total stays 0.
            while(--id > 0)
            {
                totalExp += Singleton<StaticHttpData>.Instance.GetEndless(id).exp;
            }
            // " EXP" is appended before formatting, so the template receives a single string.
            Txt_Damage.text = string.Format(Singleton<LanguageSystem>.Instance.getText("TowerLosDialog", "ljhd"), "#4FDD09", totalExp + " EXP");
		}

        protected override void Awake()
        {
            // The title and the strengthen caption come from the Adventure language table. The
            // button labels are images, swapped in from paths returned by ResourceManager.GetPath.
            transform.Find("Txt_Title").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "Tower los");
            transform.Find("Txt_Strengthen").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure", "streng then");
            var path = ResourceManager.GetPath(false, true, "Attribute/zi-zuoqi");
            transform.Find("MountBtn/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Attribute/zi-shuxing");
            transform.Find("AttributeBtn/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Attribute/zi-wuhun");
            transform.Find("EternalBtn/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Attribute/zi-shenbing");
            transform.Find("ArtifactBtn/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Forge/zi-duihuan");
            transform.Find("ShopBtn/Text").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(path);
            
        }
    }
}
