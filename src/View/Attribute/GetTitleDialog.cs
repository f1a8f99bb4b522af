/*
 * Dialog that shows the image of each newly granted title and closes itself after three seconds.
 * Init fills the grid, schedules the close and starts a one-second alarm chain that counts the
 * on-screen number down. Awake sets the header text before that.
 */
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.NetworkMessage;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/GetTitleDialog")]
    public class GetTitleDialog :DialogBase
    {
        public GameObject TitleNameGrid;
        public Text CountDownText;

        private Alarm _alarm;

        private   int countdownTime;

        public GetTitleDialog()
        {
        }


        /// <summary>
        /// Adds one Image per title id under TitleNameGrid, with its sprite loaded from the title
        /// config's resource path. An empty array leaves the grid empty but still starts the
        /// countdown and the close.
        /// </summary>
        public void Init(int[] titleId)
        {
            foreach (int id in titleId)
            {
                TitleVo titleVO = StaticHttpData.Instance.getTitleById(id);

                string titlePath = ResourceManager.GetPath(false, true, "Title/" +
                    titleVO.title);
                Image titleImg = new GameObject().AddComponent<Image>();
                titleImg.sprite = Resources.Load<Sprite>(titlePath);
                titleImg.transform.SetParentTo(TitleNameGrid.transform);
            }
            countdownTime = 3;

            M6Main.Instance.DelayExecute(3f, close);

            RegisterAlarm();


        }

        /// <summary>
        /// Any pending alarm is unregistered first so only one is ever queued. The alarm fires at
        /// server time plus one, times 1000. Trace from 3: it shows 3, 2, then 1; at 0 it returns
        /// without updating, so 1 stays on screen until the dialog closes.
        /// </summary>
        private void RegisterAlarm()
        {
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }

            if (this.countdownTime < 1)
            {
                return;
            }

            this.CountDownText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "jump countdown", countdownTime);

            _alarm = new Alarm((TimeManager.NowServer + 1) * 1000L, () =>
            {
                this.countdownTime--;
                RegisterAlarm();
            });

            TimeManager.Instance.RegisterAlarm(_alarm);
        }

        protected override void Awake()
        {
            base.Awake();

            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "getTitle");
        }
	}

}
