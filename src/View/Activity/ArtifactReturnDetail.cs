/*
 * Renders one row of the artifact return activity. Init looks up the artifact's static data by
 * sid, labels the row with its type name, name sprite and level, and sets the claim button from
 * the server status. Awake runs first on instantiation and loads the level texture into LevelImg's
 * RawImage; Init then sets the level shown. A click on a claimable row sends the claim by artifact
 * type and shows the awards dialog. It then applies any package change and switches the button to
 * claimed through the dialog callback.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Activity
{
    public class ArtifactReturnDetail : MonoBehaviour
    {
        public Button AwardBtn;
        public Image NameImg;
        public UVImage LevelImg;


        /// <summary>
        /// Static artifact data for the sid given to Init; its type and sid drive the texts,
        /// sprites and the claim request.
        /// </summary>
        private ArtifactVO _rewardInfo;

        
        public void Init(int sid,int status)
        {
            _rewardInfo = Singleton<StaticHttpData>.Instance.GetArtifact(sid);
            // For example, type 2 gives the key "artifact name2", then a space and the localized
            // "advance to" text, written into the row's "AdvanceText" child.
            string txt = LanguageSystem.Instance.getText("artifact", "artifact name" + _rewardInfo.type) + " " + LanguageSystem.Instance.getText("activity", "advance to");
            transform.Find("AdvanceText").GetComponent<Text>().text = txt;
            SetArtifactName();
            SetButton(status);
        }
        private void SetArtifactName()
        {
            // The name sprite is chosen per sid, e.g. sid 2005 loads "Artifact/name_2005".
            string path = ResourceManager.GetPath(false, true, "Artifact/name_" + _rewardInfo.sid);
            LevelImg.SetCur(_rewardInfo.level);
            NameImg.sprite = Resources.Load<Sprite>(path);
        }


        /// <summary>
        /// 设置按钮贴图
        /// </summary>
        /// <param name="status">0未领取1已领取不可操作2不可操作</param>
        private void SetButton(int status)
        {
            // Status 0 means claimable: the button is enabled, gets the "get" label and the click
            // listener. Status 1 is disabled with the "claimed" label, and 2 is disabled with the
            // "not claimable" label. Any other nonzero value only disables the button and leaves
            // its label as it was.
            if (status != 0)
            {
                AwardBtn.interactable = false;
                if (status == 2)
                {
                    string path = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    AwardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = UnityEngine.Resources.Load<Sprite>(path);
                    AwardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                }
                else if (status == 1)
                {
                    string path = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    AwardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = UnityEngine.Resources.Load<Sprite>(path);
                    AwardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                }
            }
            else
            {
                AwardBtn.interactable = true;
                string path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                AwardBtn.transform.Find("Image").GetComponent<Image>().overrideSprite = UnityEngine.Resources.Load<Sprite>(path);
                AwardBtn.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                // The listener is added only in this branch. After a claim SetButton(1) makes the
                // button non-interactable, so the listener stays attached but no longer receives
                // clicks.
                AwardBtn.onClick.AddListener(RewardItem);
            }
        }


        /// <summary>
        /// 点击领取奖励
        /// </summary>
        private void RewardItem()
        {

            WWWForm form = new WWWForm();
            // The claim request carries the artifact type, not the sid.
            form.AddField("type", _rewardInfo.type);

            HTTP.JsonAct("?act=User.getArtifactLvAward", form, (ret) =>
            {
                DialogSystem.Instance.ShowGetItemDialog(ret.data["awards"],
                    LanguageSystem.Instance.getText("activity", "artifact reward name"),
                    LanguageSystem.Instance.getText("common", "get item"), () =>
                    {
                        // The row turns to claimed only inside this dialog callback, not when the
                        // response itself arrives.
                        SetButton(1);

                    });
                //包裹操作
                if (ret.data["packageChange"] != null)
                {
                    // The bag is updated in the response handler right after the dialog is opened,
                    // independently of the dialog callback.
                    PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                }
            });
        }

        void Awake()
        {
            // Awake runs when the row is instantiated, before its Init, so the level texture is in
            // place when Init sets the level.
            string path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            LevelImg.GetComponent<RawImage>().texture = Resources.Load<Texture>(path);
        }
    }
}
