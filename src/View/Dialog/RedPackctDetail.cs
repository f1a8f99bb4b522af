/*
 * Shows one grabbable red bag row: Init writes the sender name into the label and keeps the bag
 * id, and the button then posts that id to User.robRedBag and shows the diamond count from the
 * response as a top message.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    public class RedPackctDetail : MonoBehaviour
    {
        public Text RedPackctText;
        public Button RobRedPackctButton;
        /// <summary>
        /// Set by Init and sent by RobRedPackct as the id field.
        /// </summary>
        private int RedPackctID;

        void Awake()
        {
            //点击抢红包的按钮
            string path = ResourceManager.GetPath(false, true, "Activity/qianghongbao");
            transform.Find("Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init(JsonData info)
        {
            string name = info["name"].GetType<string>();
            RedPackctText.text = string.Format(LanguageSystem.Instance.getText("RedPackctDetail", "fhb"), name);
            RedPackctID = (int)info["id"];
            // The handler reads RedPackctID at click time, so it uses the id from the latest Init.
            RobRedPackctButton.onClick.AddListener(RobRedPackct);
        }

        private void RobRedPackct()
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("id", RedPackctID);
            HTTP.JsonAct("?act=User.robRedBag", wwwForm, ret =>
            {
                // The diamond value is cast to int and passed as the format argument of the qd
                // text.
                int num = (int)ret.data["diamond"];
                TopMsgController.Instance.showMsg(string.Format(LanguageSystem.Instance.getText("RedPackctDetail", "qd"),num));
            }, true);
        }
    }
}
