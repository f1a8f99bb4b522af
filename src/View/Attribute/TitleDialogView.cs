/*
 * Dialog that lists every title, marks the ones the player owns, shows a chosen title's stat
 * bonuses and where it comes from, and equips it. Init asks the server for owned title IDs through
 * User.getTitles, and only when that reply arrives does it build the grid and wire the equip
 * button. Clicking a grid entry calls clickTitle, which records the choice and enables equipping
 * only for owned titles or for the empty entry. EquipTitle posts the choice to User.changeTitle
 * and, on reply, reports the title ID (0 for none) to the Init callback before closing.
 */
using System.Linq;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Toast;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
    [Framework.RequirePrefab("GUI/Attribute/TitleDialog")]
    public class TitleDialogView : DialogBase
    {
        public GameObject TitleGrid;
        public Text AddAttriTitleText;
        public Text AddAttriText;
        public Text GetWayText;
        public Button EquipButton;

        /// <summary>
        /// Owned title IDs from User.getTitles; null until that reply arrives, and clickTitle reads
        /// it.
        /// </summary>
        private int[] _getTitles;
        /// <summary>
        /// Current selection; null stands for the empty entry and is sent as titleId 0.
        /// </summary>
        private TitleVo _currentChoose;
        /// <summary>
        /// Receives the equipped title ID after the change request returns, with 0 meaning no
        /// title.
        /// </summary>
        private System.Action<int> _callback;

        public void Init(System.Action<int> callback)
        {
            _callback = callback;
            // The reply handler runs later, so the grid and the equip listener appear only after
            // the server answers.
            HTTP.JsonAct("?act=User.getTitles", null, ret =>
            {
                _getTitles = ret.data["titleIds"].GetType<int[]>();
                SetAllTitleBtn();
                // One listener is added for each Init call, and the button starts disabled until a
                // title is picked.
                EquipButton.onClick.AddListener(EquipTitle);
                SetButton(false);
            });
        }

        private void SetAllTitleBtn()
        {
            //添加空
            var obj = DisplayUtils.CreateUiToParent("GUI/Attribute/TitleDetail", TitleGrid.transform);
            // The first entry carries a null title and is flagged as owned, which lets the player
            // choose to wear no title.
            obj.GetComponent<TitleDetail>().Init(null, true, clickTitle);

            var allTitle = StaticHttpData.Instance.GetAllTitleList();
            for(int i=0;i<allTitle.Count;i++)
            {
                var title = DisplayUtils.CreateUiToParent("GUI/Attribute/TitleDetail", TitleGrid.transform);
                // Each static title counts as owned when its id is found in _getTitles.
                title.GetComponent<TitleDetail>().Init(allTitle[i], _getTitles.Contains(allTitle[i].id), clickTitle);
            }
        }

        /// <summary>
        /// Disabling also greys the button image and its first child image with the shared Grey
        /// Material; enabling clears both materials.
        /// </summary>
        private void SetButton(bool canUse)
        {
            if (canUse)
            {
                EquipButton.interactable = true;
                EquipButton.GetComponent<Image>().material = null;
                EquipButton.transform.GetChild(0).GetComponent<Image>().material = null;
            }
            else
            {
                EquipButton.interactable = false;
                Material grey = Resources.Load<Material>("Materials/Grey Material");
                EquipButton.GetComponent<Image>().material = grey;
                EquipButton.transform.GetChild(0).GetComponent<Image>().material = grey;
            }
        }

        public void clickTitle(TitleVo choose)
        {
            _currentChoose = choose;
            if (choose != null)
            {
                string intro = GetIntro(choose);
                AddAttriText.text = intro;
                GetWayText.text = choose.desc;
                // Owned titles show green text and can be equipped; unowned ones show grey
                // bonuses, red acquisition text and a disabled button.
                if (_getTitles.Contains(choose.id))
                {
                    //获得了
                    AddAttriTitleText.text = LanguageSystem.Instance.getText("TitleDialogView", "title");
                    AddAttriText.color = new Color(0.34f, 0.95f, 0.04f);
                    GetWayText.color = new Color(0.34f, 0.95f, 0.04f);
                    SetButton(true);
                }
                else
                {
                    AddAttriTitleText.text = LanguageSystem.Instance.getText("TitleDialogView", "title1");
                    AddAttriText.color = new Color(0.5f, 0.5f, 0.5f);
                    GetWayText.color = new Color(0.9f, 0.08f, 0f);
                    SetButton(false);
                }
            }
            else
            {
                // The empty entry clears both texts and keeps the button enabled, so equipping no
                // title is allowed.
                AddAttriTitleText.text = LanguageSystem.Instance.getText("TitleDialogView", "title");
                AddAttriText.color = new Color(0.34f, 0.95f, 0.04f);
                GetWayText.color = new Color(0.34f, 0.95f, 0.04f);
                AddAttriText.text = string.Empty;
                GetWayText.text = string.Empty;
                SetButton(true);
            }
        }

        private void EquipTitle()
        {
            WWWForm form = new WWWForm();
            // A null choice is sent as titleId 0, the same value later passed to the callback.
            if (_currentChoose == null)
            {
                form.AddField("titleId", 0);
            }
            else
            {
                form.AddField("titleId", _currentChoose.id);
            }
            HTTP.JsonAct("?act=User.changeTitle", form, ret =>
            {
                if(_callback!=null)
                {
                    if(_currentChoose!=null)
                    {
                        _callback(_currentChoose.id);
                    }
                    else
                    {
                        _callback(0);
                    }
                }
                // The dialog closes only inside the reply handler, so it stays open until
                // User.changeTitle answers.
                close();
            });
        }

        /// <summary>
        /// Builds the bonus text by appending one localized line for each stat above zero, in a
        /// fixed order: hp, mp, attack, armor, hit, dodge, crit, uncrit. For example, hp 100 and
        /// crit 5 give the hp text followed by the crit text. A title with no positive stat gives
        /// an empty string.
        /// </summary>
        private string GetIntro(TitleVo title)
        {
            string descStr = string.Empty;
            if (title.hp > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "hp", title.hp);
            }
            if (title.mp > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "mp", title.mp);
            }
            if (title.attack > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "attack", title.attack);
            }
            if (title.armor > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "armor", title.armor);
            }
            if (title.hit > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "hit", title.hit);
            }
            if (title.dodge > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "dodge", title.dodge);
            }
            if (title.crit > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "crit", title.crit);
            }
            if (title.uncrit > 0)
            {
                descStr += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "uncrit", title.uncrit);
            }
            return descStr;
        }


        /// <summary>
        /// base.Awake runs before the CachedTransform lookups. The method then sets the static
        /// localized labels and loads the equip and unequip button sprites from paths built by
        /// ResourceManager.GetPath.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //多语言
            CachedTransform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "titleDlg");
            CachedTransform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("RankActiveDialog", "closeTips");
            CachedTransform.Find("TitleInfo/AddAttriTitleText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "AddAttriTitle");
            CachedTransform.Find("TitleInfo/GetWayTitleText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "GetWayTitle");


            string path = ResourceManager.GetPath(false, true, "Attribute/zi-peidai");
            CachedTransform.Find("EquipBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-xiexia");
            CachedTransform.Find("BottomBtn/UnequipBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
