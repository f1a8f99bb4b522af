/*
 * Runs the combat screen. Each Give* coroutine, and BossFight, sets a combat type, plays a
 * CombatLog through ShowCombat, then in most cases turns server-driven playback
 * (PlayLogFromServer) back on, returns to Normal and runs the caller's callback. Every assignment
 * to the combat type calls ShowBtnUse, which shows or hides HUD buttons for that type. ShowCombat
 * loads the combat scene additively when its HUD canvas is missing and waits for it to appear;
 * hideCombat and Clear reverse what it did. Init fetches the main task over HTTP and binds the
 * button handlers; isShowingCombat, the combat type and the task fields are shared by these paths.
 */
using System;
using System.Collections;
using Connector;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Controller.CombatUI
{
    /// <summary>
    /// Singleton controller for the combat HUD; reached through Instance and bound to a
    /// CombatUIView via BasicSceneController.
    /// </summary>
    public class CombatUIController : BasicSceneController<CombatUIView>
    {

        /// <summary>
        /// 当前战斗类型
        /// </summary>
        public enum CombatType
        {
            /// <summary>
            /// Default value of the backing field until something assigns a type; ShowBtnUse has no
            /// case for it, so no button changes.
            /// </summary>
            None,
            Normal,
            World,
            Leaderboard,
            Tower,
            WorldBoss,
            Endless,
            SenceCopy,
            SocietySence,
            VipSence,
            Abattoir,
            MapBoss,
        }

        /// <summary>
        /// Created once when the class is first used, so the constructor's validator registration
        /// happens a single time.
        /// </summary>
        private static readonly CombatUIController mInstance = new CombatUIController();
        /// <summary>
        /// taskid, tasknum and taskstatus are filled from the Task.index response and read by
        /// SetMainTaskInfo and the main-task click handler.
        /// </summary>
        public int taskid;
        public int tasknum;
        public int taskstatus;

        /// <summary>
        /// Backing store, always written through _curCombatType so that ShowBtnUse runs on each
        /// change.
        /// </summary>
        private CombatType _tmpCombatType;
        /// <summary>
        /// Remaining quick fights; AccelerateBattle replaces it with the server's remainNum and
        /// VipLvChange adds to it, and a value below 1 blocks the request.
        /// </summary>
        public int QuickFightNum;
        /// <summary>
        /// True while the bottom bar is in its raised position; SetMoveBtn flips it on each click.
        /// </summary>
        private bool isShowBotton = true;
        /// <summary>
        /// Set by ShowCombat and cleared by hideCombat and Clear; a repeat ShowCombat call with no
        /// log returns early while it is true.
        /// </summary>
        private bool isShowingCombat = false;

        /// <summary>
        /// Cached scene transforms, looked up by object name on first successful access in
        /// CombatMap and CombatHud.
        /// </summary>
        private Transform combatMap;
        private Transform combatHud;

        public CombatUIController()
        {
            // Lets the icon-tips system ask ValidateShowCombatUIButton whether the HUD combat
            // button should be flagged.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_CombatBtn.ToString(), ValidateShowCombatUIButton);
        }

        public static CombatUIController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Any assignment, including the same value, calls ShowBtnUse, which touches View members
        /// for every type except None.
        /// </summary>
        private CombatType _curCombatType
        {
            get { return _tmpCombatType; }
            set
            {
                _tmpCombatType = value;
                ShowBtnUse();
            }
        }
        /// <summary>
        /// Public access to the same property, so outside assignments also refresh the button
        /// layout.
        /// </summary>
        public CombatType CurCombatType
        {
            get { return _curCombatType; }
            set { _curCombatType = value; }
        }
        /// <summary>
        /// True only in Normal combat; in any other state each read also shows a localized top
        /// message.
        /// </summary>
        public bool CanCombatSpecial
        {
            get
            {
                bool canChange = _curCombatType == CombatType.Normal;
                if (!canChange) TopMsgController.Instance.showMsg(LanguageSystem.Instance.getText("CombatUIController", "tzz"));
                return canChange;
            }
        }

        /// <summary>
        /// Type is set before playback so ShowBtnUse hides the normal-mode buttons while the log
        /// plays; callback runs with no null check, so callers supply one.
        /// </summary>
        public IEnumerator GiveChallengeData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.Leaderboard;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// Server playback is turned back on only when the log has win == 1; otherwise it stays
        /// off, as ShowCombat left it.
        /// </summary>
        public IEnumerator GiveWorldBossData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.WorldBoss;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            if (log.win == 1)
            {
                FindObjectOfType<PlayLogFromServer>().enabled = true;
            }
            _curCombatType = CombatType.Normal;
            callback();
        }

        public IEnumerator GiveTowerData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.Tower;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// With ishide the log plays through CombatLogPlayer directly, skipping ShowCombat, so the
        /// scene is not loaded or shown and isShowingCombat is unchanged; server playback resumes
        /// only when win == 0.
        /// </summary>
        public IEnumerator GiveEndlessData(CombatLog log, System.Action callback, bool ishide)
        {
            Debug.Log("战斗日志是否正常" + log);
            _curCombatType = CombatType.Endless;
            if (ishide)
            {
                yield return M6Main.Instance.StartCoroutine(FindObjectOfType<CombatLogPlayer>().Play(log));
            }
            else
            {
                yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            }
            if (log.win == 0) FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// Resumes server-driven fights and puts the HUD back in Normal mode without playing
        /// anything.
        /// </summary>
        public void ContinueNormalCombat()
        {
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
        }

        /// <summary>
        /// A null log ends the coroutine before the type changes. The win flag is read before
        /// playback so the callback decision uses the log as received.
        /// </summary>
        public IEnumerator GiveSenceCopyBossData(CombatLog log, bool isContinue, System.Action callback)
        {
            if (log == null)
            {
                yield break;
            }
            _curCombatType = CombatType.SenceCopy;
            bool _iswin = log.IsWin;
            // After playback the model's info is refreshed, then ShowFight(true) is asked whether
            // another fight follows.
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            SenceCopyModel.Instance.SetSenceCopyInfo();
            // When another fight is queued the type stays SenceCopy and no callback runs; the
            // queued fight takes over.
            if (SenceCopyModel.Instance.ShowFight(true))
            {
                MLogger.Log("GiveSenceCopyBossData, 播放下一条");
            }
            else if (isContinue)
            {
                // With isContinue the coroutine polls once a second until the model reports a
                // fight to show, again leaving the type as SenceCopy.
                while (!SenceCopyModel.Instance.ShowFight(true))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                MLogger.Log("GiveSenceCopyBossData, 没有下一条, 切回普通战斗");
                FindObjectOfType<PlayLogFromServer>().enabled = true;
                _curCombatType = CombatType.Normal;
                // Reached only when nothing is queued and isContinue is false; the callback then
                // runs only for a won fight and a non-null callback.
                if (_iswin && callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// The society buff icon is shown only for the length of this fight and is hidden again
        /// after playback.
        /// </summary>
        public IEnumerator GiveSocietySenceData(CombatLog log, bool showBuff, System.Action callback)
        {
            _curCombatType = CombatType.SocietySence;
            View.SocietyBuffIcon.gameObject.SetActive(true);
            if (!showBuff)
            {
                // A grey material marks the buff as inactive; assigning null restores the Image's
                // default material when the buff is active.
                View.SocietyBuffIcon.transform.Find("Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
                View.SocietyBuffIcon.transform.Find("Image").GetComponent<Image>().material = null;
            }
            SocietyBuffClick(showBuff);
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            View.SocietyBuffIcon.gameObject.SetActive(false);
            callback();
        }

        /// <summary>
        /// Listeners are cleared first so repeated fights do not stack handlers; the closure keeps
        /// hasBuff from this call to choose the last text piece.
        /// </summary>
        private void SocietyBuffClick(bool hasBuff)
        {
            View.SocietyBuffIcon.onClick.RemoveAllListeners();
            View.SocietyBuffIcon.onClick.AddListener(delegate()
            {
                string refreshstr = string.Format(LanguageSystem.Instance.getText("CombatUIController", "qzgh"));
                refreshstr += LanguageSystem.Instance.getText("CombatUIController", "xgsm");
                refreshstr += LanguageSystem.Instance.getText("CombatUIController", "cxsj");
                if (hasBuff)
                {
                    refreshstr += string.Format(LanguageSystem.Instance.getText("CombatUIController", "yjh"));
                }
                else
                {
                    refreshstr += string.Format(LanguageSystem.Instance.getText("CombatUIController", "wjh"));
                }
                DialogSystem.Instance.ShowTipsDialog(refreshstr);
            });
        }

        /// <summary>
        /// Same flow as the SenceCopy version but with no null-log check and no win condition: with
        /// nothing queued and isContinue false, the callback always runs, with no null check.
        /// </summary>
        public IEnumerator GiveAbattoirBossData(CombatLog log, bool isContinue, System.Action callback)
        {
            _curCombatType = CombatType.Abattoir;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            if (AbattoirModel.Instance.ShowFight(true))
            {
                MLogger.Log("GiveSenceCopyBossData, 播放下一条");
            }
            else if (isContinue)
            {
                while (!AbattoirModel.Instance.ShowFight(true))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                MLogger.Log("GiveSenceCopyBossData, 没有下一条, 切回普通战斗");
                FindObjectOfType<PlayLogFromServer>().enabled = true;
                _curCombatType = CombatType.Normal;
                callback();
            }
        }

        public IEnumerator GiveVipSenceData(CombatLog log, System.Action callback)
        {
            _curCombatType = CombatType.VipSence;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
            callback();
        }

        /// <summary>
        /// Shared playback path. With no log it only shows the combat view; with a log it also
        /// waits until CombatLogPlayer finishes it.
        /// </summary>
        public IEnumerator ShowCombat(CombatLog log = null)
        {
            // Only the no-log call is skipped while already showing; a call with a log always runs
            // on.
            if (isShowingCombat && log == null)
            {
                yield break;
            }
            isShowingCombat = true;

            // Build index 1 is loaded additively when the HUD canvas cannot be found. The load
            // completes on a later frame, so the loop below polls every 0.1 s until CombatHud
            // finds it.
            if (CombatHud == null)
            {
                SceneManager.LoadScene(1, LoadSceneMode.Additive);
            }
            while (CombatHud == null)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // CombatMap comes from a name lookup and is dereferenced without a check, so a "Map"
            // object has to exist once the HUD is present.
            CombatMap.localPosition = Vector3.zero;
            CombatHud.GetComponent<Canvas>().enabled = true;

            RefreshTeamBtn();
            // Paired with the removal in hideCombat, so the team icon follows user changes only
            // while combat is displayed.
            UserModel.Instance.userVOChanged += RefreshTeamBtn;

            Show();
            // The UI 3D camera is turned off while combat shows and on again in hideCombat.
            FindObjectOfType<UI3DCamera>().GetComponent<Camera>().enabled = false;

            if (log == null)
            {
                // Server-driven fights stay off outside Normal mode and while NewHand is 1 to 3.
                // For example NewHand 2 disables them, while 0 or 4 in Normal mode enables them.
                if (_curCombatType != CombatType.Normal || (UserModel.Instance.NewHand < 4 && UserModel.Instance.NewHand > 0))
                    FindObjectOfType<PlayLogFromServer>().enabled = false;
                else
                    FindObjectOfType<PlayLogFromServer>().enabled = true;
            }
            else
            {
                // Server playback is paused so it does not compete with the log being played; the
                // Give* callers turn it back on afterwards.
                FindObjectOfType<PlayLogFromServer>().enabled = false;
                yield return M6Main.Instance.StartCoroutine(FindObjectOfType<CombatLogPlayer>().Play(log));
            }
        }

        /// <summary>
        /// Picks sprite "CombatUI/0" when the user has no team (TeamId 0) and "CombatUI/1"
        /// otherwise, resolved to a path by ResourceManager.GetPath.
        /// </summary>
        public void RefreshTeamBtn()
        {
            string pathsrtzu = "CombatUI/" + (UserModel.Instance.TeamId == 0 ? "0" : "1");
            string c = ResourceManager.GetPath(false, true, pathsrtzu);

            View.InviteBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(c);
        }

        /// <summary>
        /// Does nothing unless combat is showing; otherwise undoes ShowCombat's canvas, event
        /// subscription, view and camera changes.
        /// </summary>
        public void hideCombat()
        {
            if (isShowingCombat)
            {
                isShowingCombat = false;
                CombatHud.GetComponent<Canvas>().enabled = false;
                UserModel.Instance.userVOChanged -= RefreshTeamBtn;
                Hide();
                FindObjectOfType<UI3DCamera>().GetComponent<Camera>().enabled = true;
            }
        }

        /// <summary>
        /// The remaining-count check runs inside the dialog's confirm callback, so it uses the
        /// count at the moment of confirming.
        /// </summary>
        public void AccelerateBattle()
        {
            DialogSystem.Instance.ShowQuickFightDlg(delegate()
            {
                if (QuickFightNum < 1)
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("fight", "quick fight end"));
                    return;
                }
                HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Fight.quickFight", null, delegate(GameResponse ret)
                {
                    // Without an award node nothing changes; with one, remainNum replaces the
                    // local count, the reward dialog opens and the bag is refetched.
                    if (ret.data["award"] != null)
                    {
                        QuickFightNum = (int)ret.data["award"]["remainNum"];
                        DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("fight", "quick fight"), LanguageSystem.Instance.getText("common", "get item"));
                        PackageModel.Instance.GetBag();
                    }
                });
            });
        }

        /// <summary>
        /// Adds the given amount to the quick-fight count; a negative value lowers it.
        /// </summary>
        public void VipLvChange(int changeLv)
        {
            QuickFightNum += changeLv;
        }


        /// <summary>
        /// The boss list opens only in Normal mode; otherwise a localized message is shown.
        /// </summary>
        public void GetBossList()
        {
            if (_curCombatType != CombatType.Normal)
            {
                TopMsgController.Instance.showMsg(LanguageSystem.Instance.getText("CombatUIController", "zdz"));
                return;
            }
            DialogSystem.Instance.ShowBossList();
        }

        /// <summary>
        /// Map boss fight: same set, play, resume and reset sequence as the other types, but with
        /// no callback.
        /// </summary>
        public IEnumerator BossFight(CombatLog log)
        {
            _curCombatType = CombatType.MapBoss;
            yield return M6Main.Instance.StartCoroutine(ShowCombat(log));
            FindObjectOfType<PlayLogFromServer>().enabled = true;
            _curCombatType = CombatType.Normal;
        }

        /// <summary>
        /// The panel stays visible until the type returns to Normal, where ShowBtnUse hides it.
        /// </summary>
        public void SetInfoPanel(string title, string infotext)
        {
            View.InfoPanelGO.gameObject.SetActive(true);
            View.InfoTitle.text = title;
            View.InfoText.text = infotext;
        }

        public void SetUnlockSystemInfo()
        {
            // The result is dereferenced here without a null check; an unlock_lv of 0 hides the
            // widget, and otherwise the icon is loaded by id and the text shows level and system
            // name.
            UnlockSystemVO a = StaticHttpData.Instance.GetNextUnlockSystemByLevel(UserModel.Instance.Level);
            if (a.unlock_lv != 0)
            {
                View.UnlockSystem.gameObject.SetActive(true);
                View.UnlockSystem.transform.Find("UnlockSystemIcon").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/Function/" + a.id);
                View.UnlockSystem.transform.Find("Back/Text").GetComponent<Text>().text = string.Format(LanguageSystem.Instance.getText("fight", "unlock system"), a.unlock_lv, a.system);
            }
            else
            {
                View.UnlockSystem.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the main-task label from the quest config. Progress above the target is clamped
        /// in the field itself, e.g. num 12 with value 10 becomes 10 and shows 10/10, and that
        /// clamped value is what the click handler later passes on.
        /// </summary>
        public void SetMainTaskInfo()
        {
            QuestVO d = StaticHttpData.Instance.GetQuest(taskid);
            if(tasknum > d.value)
            {
                tasknum = d.value;
            }
            // Status 1: white text. Types 7 and 8 show only the name, type 15 measures progress by
            // player level, and other types use tasknum; a guide pointer is added for types 23, 4
            // and 5.
            if (taskstatus == 1)
            {
                View.MainTask.transform.Find("Back/Text").GetComponent<Text>().color = Color.white;
                if (d.type == 7 || d.type == 8)
                {
                    View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = "<color=white>" + d.name + "</color>";
                }
                else if (d.type == 15)
                {
                    View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = "<color=white>" + d.name + "</color>" + string.Format(LanguageSystem.Instance.getText("fight", "main task progress"), UserModel.Instance.Level, d.value);
                }
                else
                {
                    View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = "<color=white>" + d.name + "</color>" + string.Format(LanguageSystem.Instance.getText("fight", "main task progress"), tasknum, d.value);
                }

                // Any existing guide pointer is removed first, so only the types below get a new
                // one.
                NewHandsController.Instance.DestoryPoint();
                if ((d.type == 23) || (d.type == 4) || (d.type == 5))
                {
                    NewHandsController.Instance.SetPointByGO(View.MainTask.gameObject, true, View.MainTask.transform);
                }
            }
            else if (taskstatus == 2)
            {
                View.MainTask.transform.Find("Back/Text").GetComponent<Text>().color = Color.green;
                if (d.type == 7 || d.type == 8)
                {
                    View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = d.name;
                }
                else if (d.type == 15)
                {
                    View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = d.name + "(" + UserModel.Instance.Level + "/" + d.value + ")";
                }
                else
                {
                    View.MainTask.transform.Find("Back/Text").GetComponent<Text>().text = d.name + "(" + tasknum + "/" + d.value + ")";
                }

                if (taskid <= 10)
                {
                    NewHandsController.Instance.SetPointByGO(View.MainTask.gameObject, true, View.MainTask.transform);
                }
                else
                {
                    NewHandsController.Instance.DestoryPoint();
                }
            }

            // Handler is replaced on each refresh. The closure keeps this quest object but reads
            // tasknum and taskstatus at click time.
            View.MainTask.GetComponent<Button>().onClick.RemoveAllListeners();
            View.MainTask.GetComponent<Button>().onClick.AddListener((() =>
            {
                NewHandsController.Instance.DestoryPoint();
                DialogSystem.Instance.ShowMainTaskDialog(d.id, tasknum, taskstatus);
            }));
        }

        /// <summary>
        /// Issues the same Task.index request as Init and refreshes the task label from the reply.
        /// </summary>
        public void SendMessage()
        {
            HTTP.JsonAct("?act=Task.index", null, delegate(GameResponse ret)
            {
                taskid = (int) ret.data["id"];
                tasknum = (int) ret.data["num"];
                taskstatus = (int)ret.data["status"];
                SetMainTaskInfo();
            });
        }

        /// <summary>
        /// Toggles the bottom bar by 161 units relative to its current y over 0.2 s and turns the
        /// arrow. For example y 0 tweens to -161, and the next click tweens back to 0.
        /// </summary>
        private void SetMoveBtn()
        {
            if (isShowBotton)
            {
                isShowBotton = false;
                View.MoveBtn.transform.localRotation = Quaternion.Euler(0, 0, 0);
                float down = View.BottonGO.transform.localPosition.y - 161;
                View.BottonGO.transform.DOLocalMoveY(down, 0.2f);
            }
            else
            {
                isShowBotton = true;
                View.MoveBtn.transform.localRotation = Quaternion.Euler(0, 0, 180);
                float down = View.BottonGO.transform.localPosition.y + 161;
                View.BottonGO.transform.DOLocalMoveY(down, 0.2f);
            }
        }

        /// <summary>
        /// After the player confirms, posts the chat entry's TeamId to Team.joinTeam; the reply is
        /// only logged.
        /// </summary>
        public void ApplyTeam(NormalChatData data)
        {
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getReplaceTxt("fight", "apply team", data.UName), LanguageSystem.Instance.getText("fight", "apply team top"), delegate() 
            {
                Debug.Log("请求了吗");
                WWWForm form = new WWWForm();
                form.AddField("teamId", data.TeamId);
                HTTP.JsonAct("?act=Team.joinTeam", form, delegate(GameResponse ret2)
                {
                    Debug.Log("lolololololololo" + ret2.data.ToJson());
                });
            });
        }

        public void ShowRankActiviBtn(bool show)
        {
            View.RankActiviBtn.gameObject.SetActive(show);
        }

        /// <summary>
        /// Clears the continue flags of the world boss and endless models; the combat type is not
        /// changed here.
        /// </summary>
        private void ExitSpecialBattle()
        {
            WorldBossModel.Instance.continueBossFight = false;
            EndlessModel.Instance.continueEndlessFight = false;
        }

        /// <summary>
        /// ExitBtn is shown only for WorldBoss and Endless and hidden only in Normal, so other
        /// types leave it as it was; None has no case and changes nothing.
        /// </summary>
        private void ShowBtnUse()
        {
            switch (_curCombatType)
            {
                case CombatType.Leaderboard:
                case CombatType.Tower:
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    break;
                case CombatType.WorldBoss:
                case CombatType.Endless:
                    View.ExitBtn.gameObject.SetActive(true);
                    View.InviteBtn.gameObject.SetActive(false);
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    break;
                case CombatType.SenceCopy:
                case CombatType.SocietySence:
                case CombatType.VipSence:
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    break;
                case CombatType.Abattoir:
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    break;
                case CombatType.MapBoss:
                    View.FightBossBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(false);
                    View.UnlockSystem.gameObject.SetActive(false);
                    View.AccelerateBtn.gameObject.SetActive(false);
                    View.InviteBtn.gameObject.SetActive(false);
                    break;
                // Normal restores the regular buttons and closes the info panel; unlock info is
                // refreshed only when a next unlock entry exists.
                case CombatType.Normal:
                    View.FightBossBtn.gameObject.SetActive(true);
                    View.AccelerateBtn.gameObject.SetActive(true);
                    View.InviteBtn.gameObject.SetActive(true);
                    View.InfoPanelGO.gameObject.SetActive(false);
                    View.ExitBtn.gameObject.SetActive(false);
                    View.MainTask.gameObject.SetActive(true);
                    if (StaticHttpData.Instance.GetNextUnlockSystemByLevel(UserModel.Instance.Level) != null)
                    {
                        SetUnlockSystemInfo();
                    }
                    break;
            }
        }

        #region 屏蔽ICON逻辑
        /// <summary>
        /// The argument is not used. Returns false until user info and static data are loaded, then
        /// true when the NPC of the current stage has a level at or below the player's level.
        /// </summary>
        public bool ValidateShowCombatUIButton(JsonData jd)
        {
            if (!UserModel.Instance.HasUserInfo || !StaticHttpData.Instance.hasSetEnd)
                return false;

            SenceVO senceVO=StaticHttpData.Instance.GetSence(UserModel.Instance.CurrentStage);
            NpcVO npcVO = StaticHttpData.Instance.GetNpc(senceVO.npc_id);
            if (npcVO.lv <= UserModel.Instance.Level)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Each call adds another userVOChanged handler, which refreshes the combat-button notice
        /// on user changes.
        /// </summary>
        public void Init()
        {
            UserModel.Instance.userVOChanged += delegate()
            {
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_CombatBtn.ToString(), ValidateShowCombatUIButton(null));
            };
            HTTP.JsonAct("?act=Task.index", null, delegate(GameResponse ret)
            {
                taskid = (int) ret.data["id"];
                tasknum = (int) ret.data["num"];
                taskstatus = (int) ret.data["status"];
                SetMainTaskInfo();
            });
            SetUnlockSystemInfo();

            // Listeners are cleared before adding, so calling Init again does not leave duplicate
            // button handlers.
            View.FightBossBtn.onClick.RemoveAllListeners();
            View.AccelerateBtn.onClick.RemoveAllListeners();
            View.InviteBtn.onClick.RemoveAllListeners();
            View.ChatBtn.onClick.RemoveAllListeners();
            View.RankActiviBtn.onClick.RemoveAllListeners();
            View.AccelerateBtn.onClick.AddListener((() => { AccelerateBattle(); }));
            View.FightBossBtn.onClick.AddListener((GetBossList));
            View.InviteBtn.onClick.AddListener((ClickTeamBtn));
            View.ChatBtn.onClick.AddListener((() => { MainInterfaceController.Instance.Show(); }));
            View.RankActiviBtn.onClick.AddListener((() => { DialogSystem.Instance.ShowRankActiviDlg(); }));

            View.ExpBtn.onClick.RemoveAllListeners();
            View.ExpBtn.onClick.AddListener((() => { DialogSystem.Instance.ShowCombatExpDialog(); }));

            View.EmailBtn.onClick.RemoveAllListeners();
            View.EmailBtn.onClick.AddListener((() => { MailController.Instance.Show(); }));

            View.ExitBtn.onClick.RemoveAllListeners();
            View.ExitBtn.onClick.AddListener((ExitSpecialBattle));

            View.MoveBtn.onClick.RemoveAllListeners();
            View.MoveBtn.onClick.AddListener((SetMoveBtn));
        }

        /// <summary>
        /// With no team (TeamId 0) a team is created first; otherwise the team list opens directly.
        /// </summary>
        private void ClickTeamBtn()
        {
            if (UserModel.Instance.TeamId == 0)
            {
                CreateTeam();
            }
            else
            {
                GetTeamList();
            }
        }

        private void CreateTeam()
        {
            // On the server's reply a confirmation appears, and closing it opens the team list.
            HTTP.JsonAct("?act=Team.createTeam", null, (delegate(GameResponse ret)
            {
                string str = LanguageSystem.Instance.getText("fight", "team create success");
                DialogSystem.Instance.ShowConfirmDialog(str, delegate()
                {
                    GetTeamList();
                });
            }));
        }

        private void GetTeamList()
        {
            HTTP.JsonAct("?act=Team.showTeamInfo", null, (delegate(GameResponse ret)
            {
                // Team bonus experience is read as a string and passed to the list dialog with the
                // teamInfo node.
                string exp = ret.data["teamAddExp"].GetType<string>();
                DialogSystem.Instance.ShowTeamList(ret.data["teamInfo"], exp);
            }));
        }

        /// <summary>
        /// Hides combat and clears the player only when a CombatLogPlayer exists; the flag and the
        /// Normal type are reset in either case, and the type reset runs ShowBtnUse.
        /// </summary>
        public void Clear()
        {
            CombatLogPlayer player = FindObjectOfType<CombatLogPlayer>();
            if (player != null)
            {
                FindObjectOfType<PlayLogFromServer>().enabled = false;
                hideCombat();
                player.Clear();
            }
            isShowingCombat = false;
            _curCombatType = CombatType.Normal;
        }

        public bool IsShowingCombat
        {
            get
            {
                return isShowingCombat;
            }
        }

        /// <summary>
        /// Returns null while no "Map" object exists. Once found it is cached, and because a
        /// destroyed Unity object compares equal to null, it is looked up again after the map is
        /// unloaded.
        /// </summary>
        public Transform CombatMap
        {
            get
            {
                if (combatMap == null && GameObject.Find("Map") != null)
                {
                    combatMap = GameObject.Find("Map").transform;
                }
                return combatMap;
            }
        }

        /// <summary>
        /// Same lazy lookup for the HUD canvas; ShowCombat's wait loop ends when this stops
        /// returning null.
        /// </summary>
        public Transform CombatHud
        {
            get
            {
                if (combatHud == null && GameObject.Find("Canvas - CombatHud") != null)
                {
                    combatHud = GameObject.Find("Canvas - CombatHud").transform;
                }
                return combatHud;
            }
        }

        /// <summary>
        /// After the base show, the HUD is set to show the player bar, top buttons and bottom, with
        /// no top-bar button state.
        /// </summary>
        public override void Show()
        {
            base.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom,HUDViewTopsButtonState.None);
        }
    }
}
