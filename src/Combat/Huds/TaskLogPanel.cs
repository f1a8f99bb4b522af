/*
 * Tracks a quest progress counter for the combat HUD and collapses its info panel. SetQuest loads
 * the quest record and seeds the counter. RefreshTask adds one when a listed monster id is
 * reported, and both methods redraw through RefreshPanelText. Awake caches the panel, text and
 * buttons, so it must run before closeTaskPanel.
 */
using System;
using System.Linq;
using DG.Tweening;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds {
    public class TaskLogPanel : MonoBehaviour {
        private QuestVO currentQuest;
        private int mQuestNum;
        private int mNextQuest;
        private int mLevel;
        private string[] monsterList;
        private string CurrMonster;

        private GameObject InfoPanel;
        private Text mText;
        private Button mCloseBtn;
        private Button mOpenBtn;

        /// <summary>
        /// 更新显示信息
        /// </summary>
        public void SetQuest(int QuestId, int nextquest, int QuestNum, int level, string[] list) {
            // Both ids being zero means there is no quest; the previous state is kept untouched.
            if (QuestId == 0 && nextquest == 0) {
                return;
            }
            currentQuest = Singleton<StaticHttpData>.Instance.GetQuest(QuestId);
            mNextQuest = nextquest;
            // A positive target is reduced by the number of listed monsters: QuestNum 10 with 3
            // ids stores 7, and each later matching kill adds one back. Zero or negative values
            // are stored unchanged, and list is only read in the positive case.
            if (QuestNum > 0) {
                mQuestNum = QuestNum - list.Length;
            } else {
                mQuestNum = QuestNum;
            }
            mLevel = level;
            monsterList = list;
            RefreshPanelText();
        }

        public void RefreshTask(string pid) {
            // A repeat of the same id is ignored, so two consecutive reports with equal ids count
            // once; only ids present in monsterList change the counter.
            if (CurrMonster == pid) return;
            CurrMonster = pid;
            if (monsterList != null && monsterList.Contains(pid)) {
                mQuestNum++;
                RefreshPanelText();
            }
        }

        /// <summary>
        /// 刷新文本信息
        /// </summary>
        private void RefreshPanelText() {
          
        }

        /// <summary>
        /// 关闭信息框 isForce主动关闭
        /// </summary>
        public void closeTaskPanel(bool isForce = false) {
			
            // A panel that is already hidden returns early, so a second close animation is not
            // started.
            if (!InfoPanel.activeInHierarchy) {
                return;
            }
            if (isForce) {
                // Only a close the user starts records the preference; other closes leave the
                // setting as it was.
                SystemSettingModel.Instance.TaskPanelOpen = false;
            }
			
            mCloseBtn.gameObject.SetActive(false);
            mOpenBtn.gameObject.SetActive(true);
            InfoPanel.transform.Find("Text - Title").gameObject.SetActive(false);
            mText.gameObject.SetActive(false);
            InfoPanel.GetComponent<Image>().DOFade(0, 0.15f);
            // The contents are hidden first, then the background fades and shrinks to 40x40 over
            // 0.15 s, and only when that completes is the panel switched off.
            InfoPanel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(40, 40), 0.15f).OnComplete(delegate () {
                InfoPanel.SetActive(false);
            });
        }

        protected void Awake() {
            InfoPanel = transform.Find("InfoPanel").gameObject;

            mText = transform.Find("InfoPanel/Text - Log").GetComponent<Text>();
            mText.text = string.Empty;
            mCloseBtn = transform.Find("TaskIcon/Close").GetComponent<Button>();
            mCloseBtn.onClick.RemoveAllListeners();
            // The close button passes isForce true, so its clicks are stored in
            // SystemSettingModel.
            mCloseBtn.onClick.AddListener(delegate {
                closeTaskPanel(true);
            });

            mOpenBtn = transform.Find("TaskIcon/Open").GetComponent<Button>();
            mOpenBtn.onClick.RemoveAllListeners();
        }


    }
}
