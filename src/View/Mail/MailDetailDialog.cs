/*
 * Shows one mail in full. Init stores the mail and, when the award JSON is not an array, builds
 * reward icons into the grid with ShowItem before SetMailInfo sizes the panel. This order matters
 * because the height is computed from the grid's child count. The award button claims the mail
 * through MailController and closes the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using ZarState = Galletor.Hunter.Framework.FSM.ZarState;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Props;

namespace Galletor.Hunter.View.Mail
{
    /// <summary>
    ///     邮件详细界面
    /// </summary>
    [RequirePrefab("GUI/Mail/MailDetailDialog")]
    public class MailDetailDialog : DialogBase
    {
        /// <summary>
        ///     标题
        /// </summary>
        public Text TitleText;

        /// <summary>
        ///     信息
        /// </summary>
        public Text InfoText;

        /// <summary>
        ///     物品格子
        /// </summary>
        public GameObject ItemGridGO;

        /// <summary>
        ///     领取按钮
        /// </summary>
        public Button AwardBtn;

        /// <summary>
        ///     邮件信息
        /// </summary>
        private MailVo _mailInfo;

        /// <summary>
        /// Static and shared by all dialogs: six colors at indexes 0 to 5, where index 4 is halfway
        /// between Color.red and Color.yellow.
        /// </summary>
        public static Color[] QualityColor = new Color[]
        {
            Color.white,
            Color.green,
            Color.blue,
            Color.magenta,
            Color.Lerp(Color.red, Color.yellow, 0.5f),
            Color.red
        };

        /// <summary>
        /// Sets the award button image to the sprite at the path from ResourceManager.GetPath; the
        /// "MailInfo/Button/Image" child must exist.
        /// </summary>
        protected override void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            CachedTransform.Find("MailInfo/Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        ///     初始化
        /// </summary>
        /// <param name="info">邮件信息</param>
        public void Init(MailVo info)
        {
            _mailInfo = info;
            // award must not be null. An array-shaped award adds no icons here, so the grid keeps
            // whatever children it already has.
            if (!_mailInfo.award.IsArray)
            {
                ShowItem(info.award);
            }

            SetMailInfo();
            // AddListener appends, so each Init adds one more claim handler; the dialog expects
            // Init once per instance.
            AwardBtn.onClick.AddListener(AwardMail);
        }

        /// <summary>
        ///     设置邮件信息
        /// </summary>
        private void SetMailInfo()
        {
            TitleText.text = _mailInfo.title;
            InfoText.text = _mailInfo.content;

            //设置背景的高度
            float tempHeight = InfoText.preferredHeight; //信息文本的高度
            // Rows are childCount / 4 + 1 with integer division: 3 icons give 1 row (103), 4 give
            // 2 rows (206), 8 give 3 rows (309), and 0 icons give no rows.
            int groupNum = (ItemGridGO.transform.childCount > 0)
                ? ItemGridGO.transform.childCount / 4 + 1
                : 0; //物品创建组数
            float itemHeight = 103 * groupNum;
            float tempWidth = CachedTransform.Find("MailInfo").GetComponent<RectTransform>().sizeDelta.x;
            // Keeps the current width and sets the height to 250 plus the text's preferred height
            // plus the item rows; for example, 120 of text and 1 row give 473.
            CachedTransform.Find("MailInfo").GetComponent<RectTransform>().sizeDelta =
                new Vector2(tempWidth, 250 + tempHeight + itemHeight);
            // Puts the panel back at a fixed position after resizing.
            CachedTransform.Find("MailInfo").transform.localPosition = new Vector3(0, 50, 0);
        }

        /// <summary>
        ///     显示物品
        /// </summary>
        /// <param name="Award"></param>
        void ShowItem(LitJson.JsonData Award)
        {
            // Removes any existing reward icons before new ones are built.
            DisplayUtils.DestoryAllChildren(ItemGridGO.transform);
            // Each currency key that is present adds one icon showing its amount as "×N"; for
            // example, gold 500 shows "×500". The four currencies are added in a fixed order:
            // gold, diamond, exp, credit.
            if (Award["gold"] != null)
            {
                int Num = (int) Award["gold"];
                var item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                item.transform.Find("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                item.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                item.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Num);
            }

            if (Award["diamond"] != null)
            {
                int Num = (int) Award["diamond"];
                var item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                item.transform.Find("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_diamond_88x88", typeof(Sprite)) as Sprite;
                item.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                item.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Num);
            }

            if (Award["exp"] != null)
            {
                int Num = (int) Award["exp"];
                var item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                item.transform.Find("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                item.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                item.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Num);
            }

            if (Award["credit"] != null)
            {
                int Num = (int) Award["credit"];
                var item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGridGO.transform);
                item.transform.Find("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_credit_88x88", typeof(Sprite)) as Sprite;
                item.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                item.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", Num);
            }

            if (Award["items"] != null)
            {
                // Item entries are converted to PackageInfoVO objects. The loop stops once the
                // grid holds 8 children, counting the currency icons, so 2 currencies leave room
                // for 6 items.
                List<PackageInfoVO> itemList = Award["items"].GetType<PackageInfoVO[]>().ToList();
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (ItemGridGO.transform.childCount >= 8)
                    {
                        break;
                    }

                    GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",
                        ItemGridGO.transform);
                    // Clicking an item icon opens its tips dialog with the item and the NullBtn
                    // button option.
                    obj.GetComponent<ItemIconView>().Init(itemList[i], (itemvo, extra) =>
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn,
                            null, 0, null, true);
                    }, false);
                }
            }
        }


        /// <summary>
        ///     领取邮件
        /// </summary>
        private void AwardMail()
        {
            // Asks the controller to claim this mail, then closes the dialog at once, without
            // waiting for a reply in this method.
            MailController.Instance.GetMail(_mailInfo);
            close();
        }
    }
}
