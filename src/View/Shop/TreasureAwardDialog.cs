/*
 * Shows a set of won items one at a time in a grid, then lets the player dismiss them with a
 * fly-away animation. Init fills a queue and hides the claim button. ShowItem starts a timed chain
 * in which AddItemIcon takes one item, builds its cell through CreateItem and schedules itself
 * again after the pop-in tween. The button appears once the queue is empty, and CloseDialog tweens
 * every cell out and closes the dialog when the first cell's tween ends. Init must run before
 * ShowItem, or the chain finds an empty queue and shows the button at once.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    [RequirePrefab("GUI/Shop/ShopChestAwardDialog")]
    public class TreasureAwardDialog : DialogBase
    {
        /// <summary>
        /// Name text colours indexed by item quality, so quality must lie in 0 through 5; index 4
        /// is the colour halfway between red and yellow.
        /// </summary>
        public static Color[] QualityColor = new Color[]
        {
            Color.white,
            Color.green,
            Color.blue,
            Color.magenta,
            Color.Lerp(Color.red,Color.yellow, 0.5f),
            Color.red,
        };

        public GameObject ItemGrid;
        /// <summary>
        /// Items still waiting to be shown; AddItemIcon removes one per step.
        /// </summary>
        private Queue<PackageInfoVO> _getItemList = new Queue<PackageInfoVO>();
        public Button AwardBtn;


        protected override void Awake()
        {
            // Swaps the claim button's label image for a UI-version sprite loaded from Resources.
            var titlePath = ResourceManager.GetPath(isCommon: false, isUiVersion: true, name: "Common/WenZi/zi-lingqu");
            var picture = CachedTransform.Find("AwardPanel/Button/Image").GetComponent<Image>();
            picture.sprite = Resources.Load<Sprite>(titlePath);
        }

        public void Init(PackageInfoVO[] changeVO)
        {
            for (int i = 0; i < changeVO.Length; i++)
            {
                _getItemList.Enqueue(changeVO[i]);
            }

            // Alignment depends on the item count: 9 items stay centred, while 10 or more start
            // from the upper left.
            if (_getItemList.Count < 10)
            {
                ItemGrid.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            }
            else
            {
                ItemGrid.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
            }

            AwardBtn.onClick.AddListener(CloseDialog);
            // The claim button stays hidden until AddItemIcon has shown the last queued item.
            AwardBtn.gameObject.SetActive(false);
        }

        public void ShowItem()
        {
            // The first icon appears after 0.2 s; every later one is scheduled by AddItemIcon
            // itself.
            M6Main.Instance.DelayExecute(delayTime:0.2f, callback: AddItemIcon);
        }
    
        void CloseDialog()
        {
            // The layout group is switched off so it does not pull the cells back into grid
            // positions while they move.
            ItemGrid.GetComponent<GridLayoutGroup>().enabled = false;
            for (int i = 0; i < ItemGrid.transform.childCount; i++)
            {
                if (i != 0)
                {
                    ItemGrid.transform.GetChild(i).DOLocalMove(new Vector3(60, -400), 0.4f, true);
                }
                else
                {
                    // All tweens share the 0.4 s duration, so only the first cell's completion
                    // closes the dialog; with no cells, no tween starts and close is not reached
                    // from here.
                    ItemGrid.transform.GetChild(i).DOLocalMove(new Vector3(60, -400), 0.4f, true).OnComplete(() =>
                    {
                        close();
                    });
                }
            }

        }

        void AddItemIcon()
        {

            // An empty queue ends the chain and reveals the claim button.
            if (_getItemList.Count < 1)
            {
                AwardBtn.gameObject.SetActive(true);
                return;
            }

            var item = _getItemList.Dequeue();
            var cell = CreateItem(item);

            // Each cell starts at 1.2 scale and shrinks to 1 over 0.1 s, and only then does a 0.3
            // s delay lead to the next item, so each item takes about 0.4 s.
            cell.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            cell.transform.DOScale(Vector3.one, 0.1f).OnComplete(() =>
            {
                M6Main.Instance.DelayExecute(delayTime: 0.3f, callback: AddItemIcon);
            });

        }
    
        GameObject CreateItem(PackageInfoVO item)
        {
            var cell = DisplayUtils.CreateUiToParent("GUI/Shop/AwardItem", ItemGrid.transform);
        
            // An icon id of "0" falls back to the item_1 sprite.
            if (item.ItemVO.icon == "0")
            {
                cell.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/item_1",typeof(Sprite)) as Sprite;
            }
            else
            {
                cell.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/" + item.ItemVO.icon,typeof(Sprite)) as Sprite;
            }

            cell.transform.Find("Image").GetComponent<Image>().SetNativeSize();
            cell.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", item.num);
            cell.transform.Find("Name").GetComponent<Text>().text = item.ItemVO.name;
            // Quality picks the name colour from QualityColor; for example, quality 2 gives blue.
            cell.transform.Find("Name").GetComponent<Text>().color = QualityColor[item.ItemVO.quality];

            var ES = cell.transform.Find("BG").GetComponent<UIUVEffectItem>();
            // The frame is first reset to the plain icon/0 sprite and any effect is removed;
            // quality 0 keeps this default.
            cell.transform.Find("BG").GetComponent<Image>().overrideSprite = Resources.Load("icon/0",typeof(Sprite)) as Sprite;

            if (ES != null)
                ES.DestoryEffect();

            // Qualities 1 and 2 only change the frame sprite. Qualities 3 and 4 also configure the
            // UV effect with one shared parameter set and different textures, and quality 5 uses
            // its own texture and parameters.
            switch (item.ItemVO.quality)
            {
                case 1:
                    cell.transform.Find("BG").GetComponent<Image>().overrideSprite = Resources.Load("icon/Green",typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    cell.transform.Find("BG").GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue",typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    cell.transform.Find("BG").GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple",typeof(Sprite)) as Sprite;
                    if (ES != null)
                    ES.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16,
                        14, true, false);
                    break;
                case 4:
                    cell.transform.Find("BG").GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow",typeof(Sprite)) as Sprite;
                    if (ES != null)
                    ES.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16,
                        14, true, false);
                    break;
                case 5:
                    cell.transform.Find("BG").GetComponent<Image>().overrideSprite = Resources.Load("icon/Red",typeof(Sprite)) as Sprite;
                    if (ES != null)
                    ES.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25,
                        14, true, false);
                    break;
            }

            return cell;
        }

    }

}
