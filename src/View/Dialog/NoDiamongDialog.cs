/*
 * Tells the player they lack diamonds: init shows the given text, wires RechargrBtn to open
 * recharge and wires CloseBtn to close the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HeroTasks;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Vip;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Debuger;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Task;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Vip;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/NoDiamondDialog")]
    class NoDiamongDialog : Framework.Dialog.DialogBase
    {
        private string _content;
        public Button RechargrBtn;
        public Button CloseBtn;
        private Action _okFunc;
        private Action _cancelFunc;
        public Text txt_content;

        protected override void Awake()
        {
            // Loads the localized confirm label sprite onto Button/Image.
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void init(string content)
        {
            _content = content;
            txt_content.text = _content;
            // Listeners are cleared before adding, so calling init again does not bind duplicate
            // handlers.
            RechargrBtn.onClick.RemoveAllListeners();
            RechargrBtn.onClick.AddListener(this.Recharge);
            CloseBtn.onClick.RemoveAllListeners();
            CloseBtn.onClick.AddListener(this.close);
        }

        public void Recharge()
        {
            // Starts RechargeController, then closes this dialog.
            RechargeController.Instance.Init();
            close();
        }
    }
}
