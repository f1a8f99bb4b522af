/*
 * Shows a scrollable dialog of the player's gems to pick from, along with the row widget used for
 * each gem. GemListView.Init gathers the gem list and builds one of two layouts: an empty one, or
 * one that also shows the gem currently set. Both layouts give their rows GemListView.ChooseGem as
 * the click handler. DoDealPosition creates rows lazily as the grid scrolls and hides the content
 * of rows outside a ten-row window. Clicking a row passes its PackageInfoVO to the callback given
 * to Init and then closes the dialog.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Package;
using UnityEngine;
using UnityEngine.UI;
namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// One gem row, which sets the icon, quality frame, name and either the level or the count
    /// text, and routes its button click to the callback given to Init.
    /// </summary>
    public class GemListDetail : MonoBehaviour
    {
        public UIUVEffectItem Effect;
        public Image IconImage;
        public Text LevelText;
        public Text GemNameText;
        public Button ChooseBtn;
        /// <summary>
        /// Item this row shows and passes back on click; Init sets it before SetIcon reads it.
        /// </summary>
        private PackageInfoVO _item;
        /// <summary>
        /// In compose mode the button shows its Compose child and LevelText shows the item count
        /// instead of the level.
        /// </summary>
        private bool _isCompose;
        
        public void Init(PackageInfoVO item, Action<PackageInfoVO> callback, bool isCompose = false)
        {
            _isCompose = isCompose;
            _item = item;
            SetIcon();
            GemNameText.text = _item.ItemVO.name;
            // Both button children are hidden first, so exactly one of them ends up active after
            // the branch below.
            ChooseBtn.transform.Find("Compose").gameObject.SetActive(false);
            ChooseBtn.transform.Find("ChooseIcon").gameObject.SetActive(false);
            if(_isCompose)
            {
                ChooseBtn.transform.Find("Compose").gameObject.SetActive(true);
            }
            else
            {
                ChooseBtn.transform.Find("ChooseIcon").gameObject.SetActive(true);
            }
            // The listener reads the _item field when the button is clicked, not when the listener
            // is added.
            ChooseBtn.onClick.AddListener(delegate()
            {
                callback(_item);
            });
            transform.Find("Info").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "currentGem");
        }
        
        void SetIcon()
        {
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/" + _item.ItemVO.icon);
            // The frame is reset to the icon/0 sprite and any effect is removed before the quality
            // switch, so a quality outside 1 to 5 keeps that default frame with no effect.
            Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (Effect != null)
                Effect.DestoryEffect();
            switch (_item.ItemVO.quality)
            { 
                // Qualities 1 and 2 only change the frame sprite; qualities 3 to 5 also configure
                // Effect through SetConfig with a texture loaded from VFX/Textures.
                case 1:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f,1.2f,1.2f ), 16, 14, true, false);
                    break;
                case 4:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f,1.2f,1.2f ), 16, 14, true, false);
                    break;
                case 5:
                    Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f,1f,1f),25, 14,true, false);
                    break;
            }
            // Level mode shows the level with the 级 suffix, so level 3 gives 3级; compose mode
            // shows the held count in orange, so num 5 gives ×5.
            if(!_isCompose)
            {
                LevelText.text = _item.ItemVO.level + "级";
            }
            else
            {
                LevelText.text = "<color=#FF7800>×" + _item.num + "</color>";
            }
        }
    }
    
    /// <summary>
    /// Dialog loaded from the GUI/Forge/GemListView prefab that lists gems and reports the pick
    /// through the Init callback.
    /// </summary>
    [RequirePrefab("GUI/Forge/GemListView")]
    public class GemListView : DialogBase
    {
        public Button closeBtn;
        public Text TopName;
        public GameObject hasChoose;
        public GameObject emptyChoose;
        public GameObject hasChooseGrid;
        public GameObject emptyChooseGrid;
        public GameObject currentGem;
        private ScrollRect SRect;
        /// <summary>
        /// The grid of the active layout (empty or has-choose); DoDealPosition fills it and reads
        /// its scroll offset.
        /// </summary>
        private GameObject _currentGrid;
        /// <summary>
        /// Row objects created so far; DoDealPosition appends one for each GemList index it reaches
        /// beyond this list's current length.
        /// </summary>
        private List<GameObject> PackageGameObjects = new List<GameObject>();
        private ItemVO _currentGemInfo;
        private List<PackageInfoVO> GemList;
        private Action<PackageInfoVO> _callback;
        private bool _compose;
        /// <summary>
        /// First index of the window used in the last DoDealPosition run; -1 forces the next run to
        /// proceed, because computed indices are never negative.
        /// </summary>
        private int _showIndex;
        
        public void Init(ItemVO current, bool hasSkillGem, Action<PackageInfoVO> callback, bool compose = false)
        {
            _currentGemInfo = current;
            
            // GemList holds the gems returned for argument 1 followed by those returned for
            // argument 2, and rows are indexed by position in this combined list.
            GemList = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.Gem, 1);
            List<PackageInfoVO> temp = Singleton<PackageModel>.Instance.GetItemsByType(ItemType.Gem, 2);
            GemList.AddRange(temp);
            foreach (PackageInfoVO vo in GemList)
            {
                Debug.Log("itemid="+vo.itemId);
            }
            
            _compose = compose;
            // A null current gem selects the empty layout; otherwise the layout that also shows
            // the current gem.
            if (current == null)
            {
                SetEmptyChoose();
            }
            else
            {
                SetHasChoose();
            }
            // The callback is stored after the layout is built, which works because rows only
            // reach _callback through ChooseGem when clicked.
            _callback = callback;
            closeBtn.onClick.AddListener(close);
        }
        
        void SetEmptyChoose()
        {
            emptyChoose.SetActive(true);
            DisplayUtils.DestoryAllChildren(emptyChooseGrid.transform);
            _showIndex = -1;
            _currentGrid = emptyChooseGrid;
            SRect = emptyChooseGrid.transform.parent.GetComponent<ScrollRect>();
            // Clearing the ScrollRect listeners before attaching DoDealPosition keeps repeated
            // setup from stacking handlers, and the direct call with Vector2.zero fills the first
            // window.
            SRect.onValueChanged.RemoveAllListeners();
            SRect.onValueChanged.AddListener(DoDealPosition);
            DoDealPosition(Vector2.zero);
        }
        
        void SetHasChoose()
        {
            hasChoose.SetActive(true);
            // The current-gem row gets a new PackageInfoVO with only itemId set, so userItemId
            // keeps its default; MosaicView.ChooseGemEnd treats a userItemId of 0 as a request to
            // remove the gem.
            PackageInfoVO vo = new PackageInfoVO();
            vo.itemId = _currentGemInfo.itemId;
            currentGem.GetComponent<GemListDetail>().Init(vo, ChooseGem);
            DisplayUtils.DestoryAllChildren(hasChooseGrid.transform);
            _showIndex = -1;
            _currentGrid = hasChooseGrid;
            SRect = hasChooseGrid.transform.parent.GetComponent<ScrollRect>();
            SRect.onValueChanged.RemoveAllListeners();
            SRect.onValueChanged.AddListener(DoDealPosition);
            DoDealPosition(Vector2.zero);
        }
        
        /// <summary>
        /// Picks a ten-row window from the grid's scroll offset, starting four rows above the row
        /// at that offset. For example, cell height 100 plus spacing 10 gives 110; y 550 gives
        /// ceil(5) = 5, minus 4 is 1, so indices 1 to 10 are shown.
        /// </summary>
        void DoDealPosition(Vector2 pos)
        {
            float y = _currentGrid.transform.localPosition.y;
            int cellSpace =(int)_currentGrid.GetComponent<GridLayoutGroup>().cellSize.y + (int)_currentGrid.GetComponent<GridLayoutGroup>().spacing.y;
            int toshowIndex = (int)Math.Ceiling(y / cellSpace);
            toshowIndex = (toshowIndex -4) > 0 ? toshowIndex -4 :0;
            // Scroll events that land in the same window return here, so scrolling within a row
            // does no work.
            if (toshowIndex == _showIndex)
                return;
            _showIndex = toshowIndex;
            
            //这是有窗口一开始就展示10个图标时候的近似逻辑处理。   
            int limit = GemList.Count;
            limit = (toshowIndex + 10) < limit ? (toshowIndex + 10) : limit;
            
            for (int i = toshowIndex; i < limit; i ++)
            {
                // An index past the created list gets a new GemDetail prefab under the grid, with
                // its first child's GemListDetail initialized; a row already created just has its
                // content child shown again.
                if (PackageGameObjects.Count <= i)
                {
                    GameObject code = DisplayUtils.CreateUiToParent("GUI/Forge/GemDetail", _currentGrid.transform);
                    code.transform.GetChild(0).GetComponent<GemListDetail>().Init(GemList[i],ChooseGem, _compose);
                    PackageGameObjects.Add(code);
                }
                else if (PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            // Rows before the window, and rows from toshowIndex + 10 on, have only child 0 hidden;
            // the root stays active, so the GridLayoutGroup keeps its cell in place.
            for (int i=0;i<toshowIndex;i++)
            {
                if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            for (int i = toshowIndex + 10; i < GemList.Count; i++)
            {
                if (PackageGameObjects.Count > i && PackageGameObjects[i] != null)
                {
                    PackageGameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Passes the pick to the Init callback if one was given, and closes the dialog either way.
        /// </summary>
        void ChooseGem(PackageInfoVO choose)
        {
            if(_callback!=null)
            {
                _callback(choose);
            }
            close();
        }
        
        protected override void Awake()
        {
            base.Awake();
            // The title text and both button sprites on the current-gem row are set once in Awake,
            // with the sprite path built by ResourceManager.GetPath.
            transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("mosaic", "gemListTitle");
            string silverpath = ResourceManager.GetPath(false, true, "Forge/zi_xiexia");
            currentGem.transform.Find("chooseBtn/Compose").GetComponent<Image>().sprite = Resources.Load<Sprite>(silverpath);
            currentGem.transform.Find("chooseBtn/ChooseIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>(silverpath);
        }
    }
}
