/*
 * Represents one smelting slot that can hold a single chosen item. Clicking an empty slot opens a
 * bag list from SmeltController, with SetItem as the callback. Clicking a filled slot removes its
 * item from the controller and resets the slot through DestoryItem. ShowItem decides whether the
 * "Image" child pulses: ToShowPlus(true) starts an endless fade loop in which HidePlus and
 * ShowPlus call each other, and ToShowPlus(false) stops it by clearing DoTweenOn and killing the
 * tweens. SetItem fills the visuals from the item, then registers it with the controller before
 * recording it in Choose.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins.Core.PathCore;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Smelt
{
    public class SmeltItemDetail: MonoBehaviour
    {
        public Image ItemImage;
        public Text LevelText;

        public Text PlusText;
        public Image Diamond;

        /// <summary>
        /// The item currently in the slot, or null when the slot is empty.
        /// </summary>
        PackageInfoVO Choose;

        /// <summary>
        /// True while the fade loop runs; it both blocks a second loop and tells the loop callbacks
        /// when to stop.
        /// </summary>
        private bool DoTweenOn = false;

        public void SetButton()
        {
            // Listeners are cleared so that calling SetButton again keeps a single click handler.
            this.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            this.transform.GetComponent<Button>().onClick.AddListener(CLickButton);
            ShowItem();
        }

        private void CLickButton()
        {
            if (Choose == null)
            {
                DialogSystem.Instance.ShowBagWeaponList(SmeltController.Instance.getChooseList(), SetItem);
            }
            else
            {
                // The controller is updated here because DestoryItem itself resets only the
                // visuals and Choose.
                SmeltController.Instance.RemoveFromChooseList(Choose);
                Choose = null;
                DestoryItem();
                ShowItem();
            }
        }

        private void ShowItem()
        {
            // The slot pulses only when it is empty and the controller's list has entries.
            if (SmeltController.Instance.getChooseList().Count > 0 && Choose == null)
            {
                ToShowPlus(true);
            }
            else
            {
                ToShowPlus(false);
            }
        }

        public void ToShowPlus(bool toshow)
        {
            if (toshow == true)
            {
                // A second request while the loop is running is ignored, so fades are not doubled.
                if (DoTweenOn == true)
                    return;

                DoTweenOn = true;

                transform.Find("Image").gameObject.SetActive(true);
                HidePlus();
            }
            else
            {
                if (SmeltController.Instance.getChooseList().Count <= 0)
                {
                    // With an empty list, the slot's button is made non-interactive.
                    GetComponent<Button>().interactable = false;
                }

                DoTweenOn = false;
                // DOKill stops the running fade, and DOFade(1, 0) snaps opacity back to full at
                // once.
                transform.Find("Image").GetComponent<Image>().DOKill();
                transform.Find("Image").GetComponent<Image>().DOFade(1,0);

                if (Choose == null)
                {
                    transform.Find("Image").gameObject.SetActive(false);
                }
            }
        }

        private void ShowPlus()
        {
            if (DoTweenOn  == true)
            {
                // Fades to full opacity over one second, then hands control back to HidePlus, so
                // one full cycle takes two seconds.
                transform.Find("Image").GetComponent<Image>().DOFade(1, 1).OnComplete(HidePlus);
            }
            else
            {
                transform.Find("Image").GetComponent<Image>().DOFade(1,0);
            }
        }

        private void HidePlus()
        {
            if (DoTweenOn == true)
            {
                // Starts the cycle by fading out over one second. Once DoTweenOn is false, the
                // next callback only restores full opacity and the loop ends.
                transform.Find("Image").GetComponent<Image>().DOFade(0, 1).OnComplete(ShowPlus);
            }
            else
            {
                transform.Find("Image").GetComponent<Image>().DOFade(1,0);
            }
        }

        public void SetItem(PackageInfoVO item)
        {
            if (item.ItemVO.icon == "0")
            {
                ItemImage.overrideSprite = Resources.Load("icon/item_1",typeof(Sprite)) as Sprite;
            }
            else
            {
                ItemImage.overrideSprite = Resources.Load("icon/" + item.ItemVO.icon,typeof(Sprite)) as Sprite;
            }


            ItemImage.gameObject.SetActive(true);
            LevelText.gameObject.SetActive(true);
            LevelText.text = string.Format("{0}级", item.ItemVO.level);

            // The text is red when the item's level is above the player's level, and green
            // otherwise.
            if (item.ItemVO.level > Singleton<UserModel>.Instance.Level)
            {
                LevelText.color = new Color(0.9f, 0.08f, 0f, 1.0f);
            }
            else
            {
                LevelText.color = new Color(0.34f, 0.95f, 0.04f, 1.0f);
            }

            Diamond.gameObject.SetActive(false);
            PlusText.gameObject.SetActive(false);

            // Uses the item's own level, not ItemVO.level. With nMaxLev at 10, level 3 shows "+3",
            // level 10 or more shows the diamond, and level 0 shows neither.
            if (item.level < ForgeController.Instance.nMaxLev && item.level > 0)
            {
                PlusText.gameObject.SetActive(true);
                PlusText.text = string.Format("+{0}", item.level);
            }
            else if(item.level >= ForgeController.Instance.nMaxLev)
            {
                Diamond.gameObject.SetActive(true);
            }

            var ES = this.transform.GetComponent<UIUVEffectItem>();

            // Qualities 0 to 2 clear the effect and set a plain frame. Qualities 3 to 5 set a
            // coloured frame and configure the effect. Any other value leaves the frame as it was.
            switch (item.ItemVO.quality)
            {
                case 0:
                    if(ES !=null)
                        ES.DestoryEffect();
                    this.transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/0",typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    if(ES !=null)
                        ES.DestoryEffect();
                    this.transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green",typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    if (ES != null)
                        ES.DestoryEffect();
                    this.transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue",typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    this.transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple",typeof(Sprite)) as Sprite;
                    ES.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f),
                        16, 16, true, false);
                    break;
                case 4:
                    this.transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow",typeof(Sprite)) as Sprite;
                    ES.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f),
                        16, 16, true, false);
                    break;
                case 5:
                    this.transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red",typeof(Sprite)) as Sprite;
                    ES.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25,
                        14, true, false);
                    break;
            }

            // The previous choice is passed along with the new item, so this call must come before
            // Choose is overwritten.
            SmeltController.Instance.AddItemToList(item,Choose);
            Choose = item;
            // Stops any pulsing now that the slot holds an item.
            ToShowPlus(false);
        }

        public bool hasItem()
        {
            return Choose != null;
        }

        public void DestoryItem()
        {
            // Puts the plus sprite back and the frame to icon/0. ShowItem at the end restarts the
            // pulse if the controller's list still has entries.
            ItemImage.overrideSprite  = Resources.Load("icon/plus",typeof(Sprite)) as Sprite;
            this.transform.GetComponent<UIUVEffectItem>().DestoryEffect();
            this.transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/0",typeof(Sprite)) as Sprite;
            LevelText.gameObject.SetActive(false);
            PlusText.gameObject.SetActive(false);
            Diamond.gameObject.SetActive(false);
            Choose = null;
            ShowItem();
        }
    }

}
