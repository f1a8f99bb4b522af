/*
 * Drives the mail dialog: Show requests the mail list from the server, sorts it, adds a dimming
 * backdrop and builds one MailDetail row per mail under the view's grid. GetMail sends either a
 * delete or an award-claim request for a single mail and, on success, removes it from the local
 * list and rebuilds the rows, applying any package change the server returns. SetMailList also
 * keeps the HUD email button in step with the list, hiding it and optionally closing the dialog
 * once no mail remains. The email button's notice badge is decided by ValidateShowMail from the
 * user's mail count.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Mail;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.Mail
{
    public class MailController : DialogBaseController<MailView>
    {
        /// <summary>
        /// Created once at type initialization, so the constructor's validator registration runs
        /// for this instance.
        /// </summary>
        private static readonly MailController mInstance = new MailController();

        private List<MailVo> MailList = new List<MailVo>();

        /// <summary>
        /// When true, SetMailList closes the dialog as soon as the list becomes empty.
        /// </summary>
        public bool m_bIsAutoClose = true;

        public MailController()
        {
            // Lets ShowIconTipsController ask ValidateShowMail whether the HUD email button should
            // show its notice.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_EmailBtn.ToString(), ValidateShowMail);
        }

        public static MailController Instance
        {
            get { return mInstance; }
        }

        public override void Show()
        {
            base.Show();
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Mail.main",null,
               (ret)=>{
                    // Replaces the whole local list with the server's mailList, so rows from an
                    // earlier opening are not kept.
                    MailList = ret.data["mailList"].GetType<MailVo[]>().ToList();
                    SortMail();
                    AddBackMask(View.transform);
                    SetMailList();   
                });
        }

        /// <summary>
        /// Mails on the same local calendar day are ordered by type, higher type first; otherwise,
        /// and for equal types, the newer ct (seconds since 1970) comes first. Example: two mails
        /// on one day with type 2 and type 1 put type 2 first even if the type-1 mail is newer;
        /// mails at ct 200 and ct 100 on different days put 200 first.
        /// </summary>
        private void SortMail()
        {
            MailList.Sort((vo, MailVO) => {
                // The epoch is converted to local time so that .Date groups mails by the player's
                // local day.
                var dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                var dt1 = dtStart.AddSeconds(vo.ct);
				var dt2 = dtStart.AddSeconds(MailVO.ct ); 
                if(dt1.Date == dt2.Date)
                {
                    if (vo.type > MailVO.type)
                    {
                        return -1;
                    }
                    if (vo.type < MailVO.type)
                    {
                        return 1;
                    }
                }
                if (vo.ct > MailVO.ct)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            });
        }

        public void UpdateMailIcon()
        {
            if (CombatUIController.Instance.View.EmailBtn.gameObject != null)
            {
                CombatUIController.Instance.View.EmailBtn.gameObject.SetActive(true);
            }
        }

        private void AddBackMask(Transform parentTF)
        {
            // Builds a 3000 by 1200 overlay of 30% black, placed as the first child so it renders
            // behind the dialog's other children; clicking it closes the dialog through OnMaskBtn.
            GameObject go = new GameObject { name = "BackMask" };
            go.transform.SetParent(parentTF);
            var rectTF = go.AddComponent<RectTransform>();
            rectTF.localScale = Vector3.one;
            rectTF.localPosition = Vector3.zero;
            rectTF.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,3000);
            rectTF.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,1200);
            var image = go.AddComponent<UnityEngine.UI.Image>();
            image.color = new Color(0, 0, 0, 0.3f);
            var btn = go.AddComponent<UnityEngine.UI.Button>();
            btn.onClick.AddListener(OnMaskBtn);
            go.transform.SetAsFirstSibling();
        }

        private void OnMaskBtn()
        {
            View.DestroyTarget(View.gameObject);
        }

        private void SetMailList()
        {
            //header
            Text num = View.transform.Find("MainPanel/TopTips/NumInfo/NumText").GetComponent<Text>();
            // The header shows the count against a fixed 20, for example "7/20".
            num.text = MailList.Count + "/20";
            // content
            var content = View.transform.Find("MainPanel/MailList/MailRect/Grid").GetComponent<Image>().gameObject;
            // Old rows are cleared first so that each call rebuilds the grid instead of appending
            // to it.
            DisplayUtils.DestoryAllChildren(content.transform);
            for (int i = 0; i < MailList.Count; i++)
            {
                var go = CreateUi("GUI/Mail/MailDetailInfo", content);
                var mailDetail = go.GetComponent<MailDetail>();
                mailDetail.SetMail(MailList[i]);
            }
            if(MailList.Count>0)
            {
                if(CombatUIController.Instance.View.EmailBtn.gameObject!=null)
                {
                    CombatUIController.Instance.View.EmailBtn.gameObject.SetActive(true);
                }
                CombatUIController.Instance.View.ShowNewNIcon();
            }
            // When the last mail is gone the HUD email button is hidden and, if m_bIsAutoClose is
            // set, the dialog is destroyed.
            if (MailList.Count == 0)
            {

                if (CombatUIController.Instance.View.EmailBtn.gameObject != null)
                {
                    CombatUIController.Instance.View.EmailBtn.gameObject.SetActive(false);
                }
                if(m_bIsAutoClose)
                    View.DestroyTarget(View.gameObject);
            }

        }

        public void GetMail(MailVo mail)
        {
            string url;
            // A JSON-array award selects Mail.deleteMail; any other award value selects
            // Mail.getAward.
            if (mail.award.IsArray)
            {
                url = Framework.Config.Config.HTTPROOT + "?act=Mail.deleteMail";
            }
            else
            {
                url = Framework.Config.Config.HTTPROOT + "?act=Mail.getAward";
            }
            var form = new WWWForm();
            form.AddField("mailId", mail.id);
            HTTP.json(url, form,
                (ret) => {
                    // On a non-zero code the message is only logged and the mail stays in the
                    // list.
                    if (ret.code != 0)
                    {
                        MLogger.Log(ret.msg);
                    }
                    else
                    {
                        // The badge is refreshed from UserModel.MailNum, not from the local list.
                        ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_EmailBtn.ToString(), ValidateShowMail(null));
                        // Both branches remove the mail locally and rebuild the rows; only a reply
                        // carrying an award also applies packageChange to PackageModel.
                        if (ret.data["award"] != null)
                        {
                            MailList.Remove(mail);
                            SetMailList();
                            if (ret.data["packageChange"] != null)
                            {
                                var packageVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                                Singleton<PackageModel>.Instance.ModifyPackage(packageVO);
                            }
                        }
                        else
                        {
                            MailList.Remove(mail);
                            SetMailList();
                        }
                    }
                });
        }

        public void Init()
        {
        }

        public bool ValidateShowMail(JsonData jd)
        {
            if (Singleton<UserModel>.Instance.MailNum > 0)
            {
                return true;
            }
            else
                return false;
        }

        //创建UI对象方法
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object obj = Resources.Load(prefabPath);//根据路径读取
            GameObject ui;
            ui = Object.Instantiate(obj) as GameObject;//克隆预设体上的对象
            if (parent != null) ui.transform.SetParent(parent.transform);
            //设置相关参数
            ui.transform.localScale = Vector3.one;
            ui.transform.localPosition = Vector3.zero;
            ui.transform.localEulerAngles = Vector3.zero;
            // A zero sizeDelta makes the RectTransform exactly the size spanned by its anchors.
            ui.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            return ui;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                var child = parentGameObject.transform.GetChild(0);
                // Detaching first matters: Destroy takes effect at the end of the frame, so
                // without SetParent(null) childCount would not drop and this loop would not end.
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
        }
    }
}
