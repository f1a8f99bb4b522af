/*
 * A reward icon slot. SetData fills it from the item config table, and SetOtherData shows an icon
 * picked by name. The id, count and level stored by SetData are what OnClick puts into the item
 * tip dialog.
 */
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Adventure
{
    public class AwardItem : MonoBehaviour
    {
        /// <summary>
        /// Set only by SetData, so it stays 0 on slots filled through SetOtherData.
        /// </summary>
        int _itemId;

        public int _num;

        public int _level;

        /// <summary>
        /// Looks up the item's config, shows its icon with a count label, and picks a frame and
        /// effect by quality. An icon value of "0" falls back to the icon/item_1 sprite.
        /// </summary>
        public void SetData(int itemId, int num, int level = 0)
        {
            _itemId = itemId;
            _num = num;
            _level = level;
            ItemVO vo = StaticHttpData.Instance.GetItem(itemId);

            transform.Find("Item").gameObject.SetActive(true);
            if (vo.icon == "0")
            {
                transform.Find("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                transform.Find("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/" + vo.icon, typeof(Sprite)) as Sprite;
            }
            transform.Find("Item").GetComponent<Image>().SetNativeSize();
            transform.Find("Num").GetComponent<Text>().text = string.Format("×{0}", num);

            UIUVEffectItem itemEffect = transform.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any effect is destroyed first, so a reused slot
            // does not keep the previous item's quality. A quality outside 1..5 keeps this default
            // frame with no effect.
            transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (itemEffect != null) itemEffect.DestoryEffect();
            switch (vo.quality)
            {
                case 1:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Qualities 3, 4 and 5 also configure the UV effect when the component exists;
                    // qualities 1 and 2 only change the frame.
                    if (itemEffect != null) itemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true,false);
                    break;
                case 4:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (itemEffect != null) itemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    if (itemEffect != null) itemEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1, 1, 1), 25, 14, true, false);
                    break;
            }
        }

        /// <summary>
        /// Builds the sprite path from the name, so "star" loads icon/common/icon_star_88x88. The
        /// Button is disabled because the item id fields stay unset for this kind of slot.
        /// </summary>
        public void SetOtherData(string name, int num)
        {
            gameObject.GetComponent<Button>().enabled = false;
            transform.Find("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_" + name + "_88x88", typeof(Sprite)) as Sprite;
            transform.Find("Item").GetComponent<Image>().SetNativeSize();
            transform.Find("Num").GetComponent<Text>().text = string.Format("×{0}", num);
        }

        /// <summary>
        /// The click listener is added once per instance, so calling SetData again does not add
        /// duplicate handlers.
        /// </summary>
        void Awake()
        {
            gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Rebuilds a PackageInfoVO from the stored fields each time, so the tip shows the values
        /// from the last SetData call.
        /// </summary>
        void OnClick()
        {
            var info = new PackageInfoVO();
            info.itemId = _itemId;
            info.num = _num;
            info.level = _level;
            DialogSystem.Instance.ShowItemTipsDialog(info);
        }

    }
}
