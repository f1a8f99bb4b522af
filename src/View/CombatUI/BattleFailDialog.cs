/*
 * Shows a failure dialog after a lost battle that grades six progression areas (three artifacts,
 * equipment strengthening, skills and gem mosaic) and lets the player jump to each area's screen.
 * Awake fills in the localized labels, and Init must then be called to wire the buttons and grade
 * each tile. Each Set method first checks the player's level against the module unlock level and
 * greys out a locked tile through SetLevel(icon, 0). For an open tile it adds a click listener
 * that opens the matching controller and closes the dialog, then computes a score. The score is
 * compared with the DevelopScoreVO thresholds d, c, b and a to pick a rank from 5 down to 1, and
 * SetLevel shows that rank.
 */
using Galletor.Hunter.Framework;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using Galletor.Hunter.Config;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Combat;
using Galletor.Hunter.Model.Combat;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Map;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Forge;
namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/BattleFailDialog")]
    public class BattleFailDialog : DialogBase
    {
		/// <summary>
		/// The numeric values serve as sids for getDevelopBySid, and SetAtrifact uses the member
		/// names as child names under FunctionGrid.
		/// </summary>
		public enum DevelopScoreEnum
		{
			Level = 1,
			Skill = 2,
			Streng = 3,
			Mosaic = 4,
			Reforge = 5,
			Likewise = 6,
			Eternal = 7,
			Mount = 8,
			Meridian = 9,
			Understand = 10,
		}
		
		/// <summary>
		/// Index 0 is never read, because rank 0 hides the Rank image; ranks 1 to 5 name the
		/// sprites under icon/RankIcon.
		/// </summary>
		private string[] RankIcon = new string[] {string.Empty ,"S","A","B","C","D"};
        public BattleFailDialog() { }

        /// <summary>
        /// Only the Back button's listeners are cleared before adding; the tile Set methods append
        /// their listeners to whatever the tile buttons already hold.
        /// </summary>
        public void Init()
        {
            GameObject backBtn = transform.Find("Back").GetComponent<Button>().gameObject;
            backBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            backBtn.GetComponent<Button>().onClick.AddListener(CloseDlg);
			
			SetAtrifact(DevelopScoreEnum.Likewise);
			SetAtrifact(DevelopScoreEnum.Eternal);
			SetAtrifact(DevelopScoreEnum.Mount);
			SetStreng();
			SetSkill();
			SetMosaic();
        }

        protected override void Awake()
        {
            isClickMaskClose = false;
            base.Awake();
			
            transform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "battleFailTitle");
            transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "battleFailTips");;
			transform.Find("CloseTips").GetComponent<Text>().text = LanguageSystem.Instance.getText("RankActiveDialog", "closeTips");;
			transform.Find("FunctionGrid/Likewise/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "likewise");;
			transform.Find("FunctionGrid/Eternal/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "eternal");;
			transform.Find("FunctionGrid/Mount/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "mount");;
			transform.Find("FunctionGrid/Streng/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "streng");;
			transform.Find("FunctionGrid/Skill/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "skill");;
			transform.Find("FunctionGrid/Mosaic/Name").GetComponent<Text>().text = LanguageSystem.Instance.getText("systemFunc", "mosaic");;
        }
        void CloseDlg()
        {
            close();
        }

		private void SetAtrifact(DevelopScoreEnum type)
		{
			DevelopScoreVO vo = StaticHttpData.Instance.getDevelopBySid((int)type);
			// The enum name forms the path, so DevelopScoreEnum.Mount resolves
			// "FunctionGrid/Mount", and the prefab's child names must match the enum names.
			GameObject icon = transform.Find("FunctionGrid/"+type).gameObject;
			int level = 0;
			switch (type)
			{
				case DevelopScoreEnum.Likewise:
					// A locked tile gets no listener and no rank and leaves the method before any
					// score is computed.
					if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
					{
						SetLevel(icon, 0);
						return;
					}
					// Keeps only the last two decimal digits of the stored value, so a stored 305
					// yields level 5.
					level = UserModel.Instance.Likewise % 100;
					icon.GetComponent<Button>().onClick.AddListener(()=>
					{
						AttributeController.Instance.Show(ArtifactType.likewise);
						CloseDlg();
					});
				break;
				
				case DevelopScoreEnum.Eternal:
					// This case is gated by the Understand module's unlock level.
					if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
					{
						SetLevel(icon, 0);
						return;
					}
					level = UserModel.Instance.Eternal % 100;
					icon.GetComponent<Button>().onClick.AddListener(()=>
					{
						AttributeController.Instance.Show(ArtifactType.eternal);
						CloseDlg();
					});
				break;
				
				case DevelopScoreEnum.Mount:
					if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
					{
						SetLevel(icon, 0);
						return;
					}
					level = UserModel.Instance.Mount % 100;
					icon.GetComponent<Button>().onClick.AddListener(()=>
					{
						AttributeController.Instance.Show(ArtifactType.mount);
						CloseDlg();
					});
				break;
				// For any other type, level stays 0 and the ranking below still runs.
				default : MLogger.LogError("type is not atrifact"); break;
			}
			
			int rank;
			// The thresholds are checked from d upward and the first one reached wins. With d=10,
			// c=20, b=30, a=40, a level of 25 gives rank 3 ("B"), and a level of 41 exceeds all
			// four and gives rank 1 ("S").
			if(level <= vo.d)
				rank = 5;
			else if(level <= vo.c)
				rank = 4;
			else if(level <= vo.b)
				rank = 3;
			else if(level <= vo.a)
				rank = 2;
			else
				rank = 1;
			
			SetLevel(icon, rank);
		}
		
		private void SetStreng()
		{
			GameObject icon = transform.Find("FunctionGrid/Streng").gameObject;
			if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
			{
				SetLevel(icon, 0);
				return;
			}
			icon.GetComponent<Button>().onClick.AddListener(()=>
			{
				ForgeController.Instance.ChooseWeapon();
				CloseDlg();
			});
			
			int level = 0;
			// Walks EquipmentPart values 0 to 9 and skips empty slots.
			for (int i = 0; i < 10; i++)
			{
				if (EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i) == null)
				{
					continue;
				}
				level += EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i).Level;
			}
			
			DevelopScoreVO vo = StaticHttpData.Instance.getDevelopBySid(3);
			// Integer division by 10 whatever the number of filled slots, so empty slots count as
			// zero. Items of levels 20, 10 and 5 sum to 35 and give an average of 3.
			int avgLevel = level/10;
			
			int rank;
			if(avgLevel <= vo.d)
				rank = 5;
			else if(avgLevel <= vo.c)
				rank = 4;
			else if(avgLevel <= vo.b)
				rank = 3;
			else if(avgLevel <= vo.a)
				rank = 2;
			else
				rank = 1;
			
			SetLevel(icon, rank);
		}
		
		private void SetSkill()
		{
			GameObject icon = transform.Find("FunctionGrid/Skill").gameObject;
			// This tile has no unlock check, so it is never greyed out.
			icon.GetComponent<Button>().onClick.AddListener(()=>
			{
				Galletor.Hunter.Controller.Martial.MartialController.Instance.Show();
				CloseDlg();
			});
			
			// Skill ids with no static entry are dropped, and the divisor below counts only the
			// skills that remain.
			var SkillVOs = UserModel.Instance.Skills.Select(skillId => { return StaticHttpData.Instance.GetSkill(skillId); }).Where(skill => skill != null).ToArray();
            int skillLevel = 0;
			for (int i = 0; i < SkillVOs.Length; i++)
			{
				// Skills above the player's level add nothing to the sum but still count in
				// SkillVOs.Length. Levels 4 and 6 with the second one locked give 4/2 = 2.
				if (UserModel.Instance.Level < SkillVOs[i].unlock)
				{
					continue;
				}
				skillLevel += SkillVOs[i].level;
			}
			DevelopScoreVO vo = StaticHttpData.Instance.getDevelopBySid(2);
			// With no skills the average is 0, which avoids dividing by zero.
			int avgLevel = SkillVOs.Length > 0 ? skillLevel/SkillVOs.Length : 0;
			int rank;
			if(avgLevel <= vo.d)
				rank = 5;
			else if(avgLevel <= vo.c)
				rank = 4;
			else if(avgLevel <= vo.b)
				rank = 3;
			else if(avgLevel <= vo.a)
				rank = 2;
			else
				rank = 1;
			
			SetLevel(icon, rank);
		}

        public void SetMosaic()
        {
            GameObject icon = transform.Find("FunctionGrid/Mosaic").gameObject;
			if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
			{
				SetLevel(icon, 0);
				return;
			}
			
			icon.GetComponent<Button>().onClick.AddListener(()=>
			{
				// Opens the weapon selection first and then switches it to the mosaic view.
				ForgeController.Instance.ChooseWeapon();
				ForgeController.Instance.MosaicBtn();
				CloseDlg();
			});
			
			// gemPower is summed as a total rather than averaged, so the sid 4 thresholds are
			// compared with the total.
			int powerLevel = 0;
			for (int i = 0; i < 10; i++)
			{
				if (EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i) == null)
				{
					continue;
				}
				powerLevel += EquipmentModel.Instance.EquipmentByPart((EquipmentPart)i).gemPower;
			}
			DevelopScoreVO vo = StaticHttpData.Instance.getDevelopBySid(4);;
			int rank;
			if(powerLevel <= vo.d)
				rank = 5;
			else if(powerLevel <= vo.c)
				rank = 4;
			else if(powerLevel <= vo.b)
				rank = 3;
			else if(powerLevel <= vo.a)
				rank = 2;
			else
				rank = 1;
			
			SetLevel(icon, rank);
        }
		
		/// <summary>
		/// Rank 0 means locked; ranks 1 to 5 index RankIcon.
		/// </summary>
		private void SetLevel(GameObject icon, int rank)
		{
			if(rank > 0)
			{
				icon.transform.Find("Rank").gameObject.SetActive(true);
				icon.transform.Find("Rank").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/RankIcon/"+RankIcon[rank]);
				// Setting the material to null restores the Image's default material, which undoes
				// a grey material left by an earlier locked state.
				icon.transform.Find("Icon/Image").GetComponent<Image>().material = null;
				icon.transform.Find("Name").GetComponent<Text>().color = new Color(1f,0.47f,0f);
			}
			else
			{
				// A locked tile hides the rank, greys its icon with the shared material and turns
				// its name grey.
				Material mat = Resources.Load<Material>("Materials/Grey Material");
				icon.transform.Find("Rank").gameObject.SetActive(false);
				icon.transform.Find("Icon/Image").GetComponent<Image>().material = mat;
				icon.transform.Find("Name").GetComponent<Text>().color = new Color(0.5f,0.5f,0.5f);
			}
		}
    }
}
