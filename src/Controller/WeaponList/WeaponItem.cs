/*
 * Fills one inventory slot in a forge panel from a PackageInfoVO and wires its click to the
 * matching ForgeController action. SetWeapon loads the item icon and a frame sprite picked by
 * quality, and for qualities 3 to 5 it also sets a UV texture effect. It then shows either the
 * stock count and coloured name (Compose) or the item level and enhancement marker (all other
 * panel types). ForgrType and type must be set before SetWeapon, because both the display branch
 * and the click handler read them. SetWeapon ends by calling SetButton, and Advance and Compose
 * hand SetWeapon to ForgeController as a delegate so the slot can be drawn again.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Controller.WeaponList
{
    public class WeaponItem : MonoBehaviour
    {
        public PackageInfoVO WeaponInfo;
        /// <summary>
        /// Name colours indexed by ItemVO.quality 0 to 5: white, green, blue, magenta, an orange
        /// halfway between red and yellow, and red. A quality outside 0 to 5 throws when a Compose
        /// slot colours its name.
        /// </summary>
        public static Color[] QualityColor = new Color[] { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f), Color.red};

		/// <summary>
		/// Chooses both what SetWeapon displays and which ForgeController method the click calls.
		/// </summary>
		public ForgeController.ForgePanelType ForgrType;
        public GameObject Choose;
        /// <summary>
        /// Passed to ForgeController on Streng, Advance, Mosaic and Sophistication clicks; the
        /// Compose handler does not use it.
        /// </summary>
        public EquipmentPart type;           //装备位置


        public void SetWeapon(PackageInfoVO info)
        {
            WeaponInfo = info;
            // Unity's overloaded == is true for a destroyed component, so a slot destroyed before
            // its data arrives stops here after only storing WeaponInfo.
            if (this == null)
            {
                return;
            }

            //设置图片     
            Image iconImg = transform.Find("WeaponBack/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the icon/item_1 sprite; any other value is used
            // as a sprite name under Resources/icon.
            if (WeaponInfo.ItemVO.icon == "0")
            {
                iconImg.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                iconImg.overrideSprite = Resources.Load("icon/" + WeaponInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            }

            // The effect component is reused across SetWeapon calls. An existing one is cleared
            // with DestoryEffect first, and only qualities 3 to 5 configure it again afterwards.
            UIUVEffectItem effect = transform.Find("WeaponBack").GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = transform.Find("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }

            //设置图片背景
            switch (WeaponInfo.ItemVO.quality)
            {
                // Quality picks the frame sprite; a quality with no case here leaves the frame
                // sprite and the effect as they were.
                case 0:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                break;
                case 1:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                break;
                case 2:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                break;
                case 3:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;                    
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                break;
                case 4:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                break;
                case 5:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    // The top quality uses a 5 by 5 grid at scale 1 with 25 as the fifth argument,
                    // while qualities 3 and 4 share 4 by 4, scale 1.2 and 16.
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true);
                break;
            }

            // Compose slots show stock count and coloured name; every other panel type hides the
            // name and shows level plus enhancement.
            if (ForgrType == ForgeController.ForgePanelType.Compose)
            {
                Text number = transform.Find("WeaponBack/Text").GetComponent<Text>();
                // The count comes from PackageModel looked up by itemId, not from this
                // PackageInfoVO.
                number.text = "x" + PackageModel.Instance.GetItemNumById(info.ItemVO.itemId);

                transform.Find("WeaponBack/name").gameObject.SetActive(true);

                Text text = transform.Find("WeaponBack/name").GetComponent<Text>();
                text.text = info.ItemVO.name;
                text.color = QualityColor[info.ItemVO.quality];
                
            }
            else
            {
                transform.Find("WeaponBack/name").gameObject.SetActive(false);
                 //设置等级
                 Text text = transform.Find("WeaponBack/Text").GetComponent<Text>();
                 // Item type 5 formats the level with the 阶 suffix; every other type uses 级.
                 if (WeaponInfo.ItemVO.type == 5)
                 {
                     text.text = string.Format("{0}阶", WeaponInfo.ItemVO.level);
                 }
                 else
                 {
                     text.text = string.Format("{0}级", WeaponInfo.ItemVO.level);
                 }


                 // Enhancement level 1 to nMaxLev-1 shows "+level"; for example, nMaxLev 10 and
                 // level 3 give "+3". Level nMaxLev or above turns on the Diamond marker instead,
                 // and level 0 turns on neither.
                 if (WeaponInfo.level < ForgeController.Instance.nMaxLev && WeaponInfo.level > 0)//强化等级
                 {
                     transform.Find("WeaponBack/Streng").gameObject.SetActive(true);
                     transform.Find("WeaponBack/Streng").GetComponent<Text>().text = string.Format("+{0}", WeaponInfo.level);
                 }
                 else if (WeaponInfo.level >= ForgeController.Instance.nMaxLev)//满强化等级显示钻石
                 {
                     transform.Find("WeaponBack/Diamond").gameObject.SetActive(true);
                 }
			}
            SetButton();
        }


        /// <summary>
        /// Rebinds the slot's Button for the current ForgrType. RemoveAllListeners comes first so
        /// that calling SetWeapon again does not stack handlers, and a ForgrType with no case
        /// leaves the button with no listener.
        /// </summary>
        public void SetButton()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
            switch (ForgrType)
            {
                case ForgeController.ForgePanelType.Streng:
                    GetComponent<Button>().onClick.AddListener(delegate
                    {
                        // CloseChoose is called before this slot's choose marker is turned on;
                        // every case below repeats this order.
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);
						ForgeController.Instance.StrengChooseEndView(type,WeaponInfo,0);
                    });
                    break;
                case ForgeController.ForgePanelType.Advance:
                    GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);
                        // Advance passes SetWeapon as a delegate, plus the value 0, so
                        // ForgeController can call back into this slot with a PackageInfoVO.
                        ForgeController.Instance.AdvanceChooseEndView(type, WeaponInfo,SetWeapon,0);
                    });
                    break;
                case ForgeController.ForgePanelType.Mosaic:
                    GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);
                        ForgeController.Instance.MosaicChooseEndView(type, WeaponInfo);
                    });
                    break;
                case ForgeController.ForgePanelType.Sophistication:
                    GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);
                        ForgeController.Instance.SophisticationEndChooseView(type, WeaponInfo);
                    });
                    break;
                case ForgeController.ForgePanelType.Compose:
                    GetComponent<Button>().onClick.AddListener(delegate
                    {
                        ForgeController.Instance.CloseChoose();
                        transform.Find("WeaponBack/choose").gameObject.SetActive(true);
                        // Compose passes only the item and SetWeapon, without the equipment
                        // position.
                        ForgeController.Instance.ComposeChooseEndView(WeaponInfo, SetWeapon);
                    });
                    break;
            }
        }
    }
}
