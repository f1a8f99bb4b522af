/*
 * Drives the combat screen's overlay. Awake finds the child panels, builds two full-screen layers
 * for floating texts and unit bars, copies the fade mask's material and sets the canvas camera and
 * scale. Damage, dodge, buff and MP popups are spawned from prefabs into the text layer at an
 * entity's projected screen position, tweened, then destroyed. Unit bars go to the bar layer and
 * are removed singly or together, with two flags coordinating those paths. It also runs screen
 * fades, the boss bar, combat results and a ten-second countdown after a failed battle.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Combat.Cameras;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Activity;
namespace Galletor.Hunter.Combat.Huds
{
    public class CombatHud : MonoBehaviour
    {
        /// <summary>
        /// Lifts each entity's world position by 2 units before projection, so popups and bars sit
        /// above the model rather than at its origin.
        /// </summary>
        private readonly Vector3 mFloatOffset = new Vector3(0, 2, 0);
        /// <summary>
        /// Seconds left on the death panel countdown; BattleFail sets it to 10 and setDeadTimeNum
        /// counts it down.
        /// </summary>
        int currentSecond;
        /// <summary>
        /// Raised while the boss bar is shown and lowered when it is hidden by HideBossUnitBar or
        /// by the boss path of destoryUnitBar.
        /// </summary>
        private bool mNotShowTaskLog;

        /// <summary>
        /// Set by DestoryAllNormalBar only while a destoryUnitBar callback is pending; that
        /// callback then skips its own work and lowers this flag.
        /// </summary>
        private bool mAllBarClear=false;

        /// <summary>
        /// Raised by destoryUnitBar when it schedules its delayed removal, and lowered when that
        /// callback runs through to its end.
        /// </summary>
        private bool hasBarClear=false;

        public CombatLogPanel LogPanel { get; private set; }

        public UnitBuffPanel PlayerBuffPanel { get; private set; }

        public UnitSkillPanel PlayerSkillPanel { get; set; }

        public UnitStatePanel PlayerStatePanel { get; private set; }

        public UnitStatePanel TargetStatePanel { get; private set; }

        /// <summary>
        /// Fades the mask's own material alpha to 1, and the coroutine waits the same duration, so
        /// a caller yielding on it resumes once the screen is black.
        /// </summary>
        public IEnumerator FadeToBlack(float duration = 0.5f)
        {
            this.mBlackMask.material.DOFade(1f, duration);

            yield return new WaitForSeconds(duration);
        }

        /// <summary>
        /// Mirror of FadeToBlack, taking alpha back to 0 over the given duration.
        /// </summary>
        public IEnumerator FadeToBright(float duration = 0.5f)
        {
            this.mBlackMask.material.DOFade(0f, duration);

            yield return new WaitForSeconds(duration);
        }

        public void SetMapName(string map)
        {
            this.mMapNameText.text = map;
        }

        private Transform mTransform;

        private RectTransform mFloatTextRoot;

        private RectTransform mFloatBarRoot;

        private Image mBlackMask;

        private GameObject mBossBar;

        private GameObject mdeadInfoPanel;

        private Text mMapNameText; // 地图名称

        private Camera mCombatCamera;

        private Canvas mCanvas;

        /// <summary>
        /// Yellow number with a red outline that rises 20 canvas units in 0.5 s and is destroyed
        /// when the rise ends.
        /// </summary>
        public void ShowBuff(Entity entity, int value)
        {
            var entityScreenPosition = this.getScreenPosition(entity);

            var textGo = this.createFloatText();
            textGo.transform.localPosition = entityScreenPosition;
            textGo.color = Color.yellow;

            var outline = textGo.GetComponent<Outline>();
            outline.effectColor = Color.red;

            textGo.text = value.ToString();
            textGo.rectTransform.DOLocalMoveY(entityScreenPosition.y + 20, 0.5f).OnComplete(() => Destroy(textGo.gameObject));
        }

        public void OnDestroy()
        {
            this.mdeadInfoPanel = this.transform.Find("deadInfoPanel").gameObject;
            this.mdeadInfoPanel.SetActive(false);
        }

        /// <summary>
        /// Shows the combat reward first; when a task was completed it looks up the quest by id and
        /// adds that quest's reward display.
        /// </summary>
        public void ShowCombatResult(CombatLog log)
        {
            if (log == null)
            {
                return;
            }

            this.LogPanel.ShowReward(log.award,log.packageChange);
            if (log.HasCompleteTask)
            {
                var quest = StaticHttpData.Instance.GetQuest(log.completeTaskId);
                this.LogPanel.ShowTaskReward(quest, log.taskAward,log.packageChange);
            }
        }

        public void ShowTask(CombatLog log)
        {
            if (log == null)
            {
                return;
            }

            int currAni = 0;
            for (int i = 0; i < log.playerList.Length; i++)
            {
                if (log.currId == log.playerList[i].pid)
                {
                    currAni = log.playerList[i].lv;
                    break;
                }
            }
        }

        /// <summary>
        /// Plain damage number on the same 0.5 s rise and destroy; a critical hit adds a 0.5 s
        /// punch scale that runs alongside the rise.
        /// </summary>
        public void ShowDamage(Entity entity, int damage, bool isCritical)
        {
            var entityScreenPosition = this.getScreenPosition(entity);

            var textGo = this.createFloatText();
            textGo.transform.localPosition = entityScreenPosition;
            textGo.text = damage.ToString();
            textGo.rectTransform.DOLocalMoveY(entityScreenPosition.y + 20, 0.5f).OnComplete(() => Destroy(textGo.gameObject));

            if (isCritical)
            {
                textGo.rectTransform.DOPunchScale(new Vector3(1.2f, 1.2f, 1f), 0.5f, 5, 1.1f);
            }
        }

        /// <summary>
        /// Uses localized text, green with a black outline, on the same rise-and-destroy path as
        /// ShowDamage.
        /// </summary>
        public void ShowDodge(Entity entity)
        {
            var entityScreenPosition = this.getScreenPosition(entity);

            var textGo = this.createFloatText();
            textGo.transform.localPosition = entityScreenPosition;
            textGo.text = LanguageSystem.Instance.getText("CombatHud", "shanbi");
            textGo.color = Color.green;

            var outline = textGo.GetComponent<Outline>();
            outline.effectColor = Color.black;

            textGo.rectTransform.DOLocalMoveY(entityScreenPosition.y + 20, 0.5f).OnComplete(() => Destroy(textGo.gameObject));
        }

        // 显示巨大战斗飘字
        public GameObject ShowFloatText(Entity entity, int content, bool isCritical)
        {
            // Integer Random.Range excludes its maximum, so the x jitter is -25 to 24 and the y
            // jitter is -15 to 14.
            var textGo = this.CreateFloatTextImg();
            int random1 = UnityEngine.Random.Range(-25, 25);
            int random2 = UnityEngine.Random.Range(-15, 15);
            var entityScreenPosition = this.getScreenPosition(entity);
            textGo.transform.localPosition = new Vector3(entityScreenPosition.x + random1, entityScreenPosition.y);
            FloatTextImg floatTextImg = textGo.GetComponent<FloatTextImg>();
            floatTextImg.ShowNum(content, isCritical);

            textGo.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1f), 0.08f, 5, 1f);
            // The rise lasts 0.08 s, the same as the punch; afterwards the scale is already back
            // to one, so the 0.8 s scale tween mainly holds the popup before it is destroyed.
            textGo.transform.DOLocalMoveY(entityScreenPosition.y + 50 + random2, 0.8f / 10).OnComplete(() =>
            {
                textGo.transform.DOScale(Vector3.one, 0.8f).OnComplete(() => Destroy(textGo.gameObject));
            });

            // The returned object is destroyed about 0.88 s later, so a caller must not keep using
            // it past that.
            return textGo;
        }

        // 显示蓝药剂增加的蓝延迟
        public GameObject ShowMpFloatText(Entity entity, int content)
        {
            var textGo = this.CreateFloatTextImg();
            int random1 = UnityEngine.Random.Range(-25, 25);
            int random2 = UnityEngine.Random.Range(-15, 15);
            var entityScreenPosition = this.getScreenPosition(entity);
            textGo.transform.localPosition = new Vector3(entityScreenPosition.x + random1, entityScreenPosition.y);
            FloatTextImg floatTextImg = textGo.GetComponent<FloatTextImg>();
            // Same placement and timing as ShowFloatText; only the number display differs.
            floatTextImg.ShowMpFloatNum(content);

            textGo.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1f), 0.08f, 5, 1f);
            textGo.transform.DOLocalMoveY(entityScreenPosition.y + 50 + random2, 0.8f / 10).OnComplete(() =>
            {
                textGo.transform.DOScale(Vector3.one, 0.8f).OnComplete(() => Destroy(textGo.gameObject));
            });

            return textGo;
        }

        // 显示躲闪飘字
        public GameObject ShowDodgeTextImg(Entity entity)
        {
            var textGo = this.CreateFloatTextImg();
            int random1 = UnityEngine.Random.Range(-25, 25);
            int random2 = UnityEngine.Random.Range(-15, 15);
            var entityScreenPosition = this.getScreenPosition(entity);
            textGo.transform.localPosition = new Vector3(entityScreenPosition.x + random1, entityScreenPosition.y);
            FloatTextImg floatTextImg = textGo.GetComponent<FloatTextImg>();
            floatTextImg.ShowDodge();

            // The punch and rise both take 0.1 s (0.8/8), slightly longer than the number popups,
            // before the same 0.8 s hold.
            textGo.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1f), 0.1f, 5, 1f);
            textGo.transform.DOLocalMoveY(entityScreenPosition.y + 50 + random2, 0.8f / 8).OnComplete(() =>
            {
                textGo.transform.DOScale(Vector3.one, 0.8f).OnComplete(() => Destroy(textGo.gameObject));
            });

            return textGo;
        }

        // 显示进度条
        public GameObject ShowUnitBar(Entity entity)
        {
            // Placed 40 units above the projected point, while MoveUnitBar uses 80. The bar is not
            // named here, but destoryUnitBar finds bars by child name.
            var textGo = this.CreateUnitBar();
            var entityScreenPosition = this.getScreenPosition(entity);
            textGo.transform.localPosition = new Vector3(entityScreenPosition.x, entityScreenPosition.y + 40);
            return textGo;
        }

        // 显示Boss进度条
        public GameObject ShowBossUnitBar()
        {
            // The boss bar is a single scene object that is reused, not a prefab instance, so
            // every call returns the same one.
            this.mNotShowTaskLog = true;
            this.mBossBar.SetActive(true);
            return this.mBossBar;
        }

        // 隐藏Boss进度条
        public void HideBossUnitBar()
        {
            this.mBossBar.SetActive(false);
            this.mNotShowTaskLog = false;
        }

        // 杀死所有怪物 隐藏所有怪物血条
        public void DestoryAllNormalBar()
        {
            // The bar layer only exists after Awake, so calls before that do nothing.
            if (this.mFloatBarRoot == null)
            {
                return;
            }
            for (int i = 0; i < this.mFloatBarRoot.childCount; i++)
            {
                // Assumes every child of the bar layer carries a UnitStateBar, which holds for
                // bars made by CreateUnitBar.
                this.mFloatBarRoot.GetChild(i).GetComponent<UnitStateBar>().destoryUnit();
            }
            // This only marks the all-clear when a destoryUnitBar callback is still pending, so
            // that callback does not act on bars already handled here.
            if (this.hasBarClear) {
                this.mAllBarClear = true;
            }
            this.HideBossUnitBar();
        }

        public void MoveUnitBar(Unit entity)
        {
            var entityScreenPosition = this.getScreenPosition(entity);
            // The entity's HPbar must already be set, for example from the object ShowUnitBar
            // returned.
            entity.HPbar.transform.localPosition = new Vector3(entityScreenPosition.x, entityScreenPosition.y + 80);
        }
            

        protected void Awake()
        {
            // Cached first because CreateNullPanel parents the new layers to it.
            this.mTransform = this.transform;

            this.mCanvas = this.GetComponent<Canvas>();

            this.mCombatCamera = FindObjectOfType<CombatCamera>().GetComponentInChildren<Camera>();

            this.mFloatTextRoot = this.CreateNullPanel("FloatTexts");
            this.mFloatBarRoot = this.CreateNullPanel("FloatBars");
            // Moving the new last child to Background's index puts the bar layer just before
            // Background in the hierarchy, so UI ordering renders it beneath that panel. The text
            // layer likewise sits just before TaskLogPanel.
            this.mFloatBarRoot.transform.SetSiblingIndex(this.mTransform.Find("Background").GetSiblingIndex());
            this.mFloatTextRoot.transform.SetSiblingIndex(this.mTransform.Find("TaskLogPanel").GetSiblingIndex());


            this.mBlackMask = this.mTransform.Find("Image - FadeMask").GetComponent<Image>();
            this.mBlackMask.color = Color.black;
            // A private material copy lets the fades change alpha on this mask alone instead of on
            // a material shared with other graphics.
            this.mBlackMask.material = new Material(this.mBlackMask.materialForRendering);
            this.mBlackMask.gameObject.SetActive(true);

            this.mBossBar = this.mTransform.Find("BossHpBar").gameObject;
            this.PlayerStatePanel = this.transform.Find("UnitStatePanel - Player").GetComponent<UnitStatePanel>();
            this.TargetStatePanel = this.transform.Find("UnitStatePanel - Target").GetComponent<UnitStatePanel>();
            this.PlayerBuffPanel = this.transform.Find("UnitBuffPanel - Player").GetComponent<UnitBuffPanel>();
            this.PlayerSkillPanel = this.transform.Find("UnitSkillPanel - Player").GetComponent<UnitSkillPanel>();
            this.LogPanel = this.transform.Find("CombatLogPanel").GetComponent<CombatLogPanel>();
            this.mMapNameText = this.mTransform.Find("Background/Image - MapBackground/Text").GetComponent<Text>();

            this.mdeadInfoPanel = this.transform.Find("deadInfoPanel").gameObject;
            this.mdeadInfoPanel.SetActive(false);

            // Runs last; it sets the canvas scaleFactor that getScreenPosition divides by.
            this.initializeCamera();
        }

        /// <summary>
        /// Builds an empty layer stretched over the whole parent with zero offsets and a
        /// bottom-left pivot. A child's localPosition therefore measures from the bottom-left
        /// corner, matching the origin of the screen points from getScreenPosition.
        /// </summary>
        private RectTransform CreateNullPanel(string name)
        {
            var nullPanel = new GameObject(name).AddComponent<RectTransform>();
            nullPanel.transform.localPosition = Vector3.zero;
            nullPanel.transform.SetParent(this.mTransform, false);
            nullPanel.pivot = Vector2.zero;
            nullPanel.anchorMin = Vector2.zero;
            nullPanel.anchorMax = Vector2.one;
            nullPanel.offsetMin = Vector2.zero;
            nullPanel.offsetMax = Vector2.zero;
            return nullPanel;
        }

        private GameObject CreateUnitBar() {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Huds/UnitStateBar");
            var textGo = Object.Instantiate(prefab);
            // SetParent without false keeps world values, so the scale is reset to one afterwards
            // to undo any parent scaling.
            textGo.transform.SetParent(this.mFloatBarRoot);
            textGo.transform.localScale = Vector3.one;
            return textGo;
        }

        private GameObject CreateFloatTextImg()
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Huds/FloatTextImg");
            var textGo = Object.Instantiate(prefab);
            textGo.transform.SetParent(this.mFloatTextRoot);
            textGo.transform.localScale = Vector3.one;
            return textGo;
        }

        private Text createFloatText()
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Huds/FloatText");
            var textGo = Object.Instantiate(prefab);
            textGo.transform.SetParent(this.mFloatTextRoot);
            textGo.transform.localScale = Vector3.one;

            // The prefab must carry a Text; ShowBuff and ShowDodge also expect an Outline on it.
            Text text = textGo.GetComponent<Text>();
            return text;
        }

        /// <summary>
        /// After 0.8 s the callback first checks whether DestoryAllNormalBar already cleared
        /// everything, and if so only resets that flag. Otherwise a type2 other than 3 removes the
        /// bar child named pid. A type2 of 3 hides the boss bar and lowers mNotShowTaskLog.
        /// </summary>
        public void destoryUnitBar(string pid, int type2) {
            hasBarClear = true;
            M6Main.Instance.DelayExecute(0.8f, () => {
                if (this.mAllBarClear) {
                    this.mAllBarClear = false;
                    return;
                }
                if (type2 != 3 && this.mFloatBarRoot.transform.Find(pid) != null) {
                    var textGo = this.mFloatBarRoot.transform.Find(pid).gameObject;
                    textGo.GetComponent<UnitStateBar>().destoryUnit();
                    // After a further 0.5 s, if more than three bars remain and one named pid is
                    // still there, the whole removal is run again for that pid.
                    M6Main.Instance.DelayExecute(0.5f, () => {
                        if (this.mFloatBarRoot.transform.childCount > 3) {
                            for (int i = 0; i < this.mFloatBarRoot.transform.childCount; i++) {
                                if (this.mFloatBarRoot.transform.GetChild(i).name == pid) {
                                    this.destoryUnitBar(pid, type2);
                                    break;
                                }
                            }
                        }
                    });
                }
                if (type2 == 3) {
                    this.mNotShowTaskLog = false;
                    this.mBossBar.SetActive(false);
                }
                this.hasBarClear = false;
            });
        }

        public void BattleFail()
        {
            DialogSystem.Instance.ShowBattleFailDialog();
            mdeadInfoPanel.SetActive(true);
            // Starts the countdown at 10 and shows the first number immediately.
            currentSecond = 10;
            setDeadTimeNum();
        }

        /// <summary>
        /// Each step shows the number scaled from 3 down to 1 over 0.1 s, then waits 0.9 s more
        /// before decrementing, so each number lasts about one second. After 1 is shown the value
        /// drops to 0 and the next call hides the panel.
        /// </summary>
        private void setDeadTimeNum()
        {
            if (currentSecond < 1)
            {
                this.mdeadInfoPanel.SetActive(false);
                return;
            }
            GameObject num = this.mdeadInfoPanel.transform.Find("Num").gameObject;
            num.GetComponent<ImgStrView>().SetValue(currentSecond, false, ImgStrView.PivotType.Middle);
            num.transform.localScale = new Vector3(3,3,3);

            num.transform.DOScale(Vector3.one, 0.1f).OnComplete(() => {
                M6Main.Instance.DelayExecute(0.9f, () => {
                    currentSecond--;
                    this.setDeadTimeNum();
                });
            });
        }

        private Vector3 getScreenPosition(Entity entity)
        {
            var floatPosition = entity.Transform.position + this.mFloatOffset;

            // Projects to pixel coordinates and divides by the canvas scale to get canvas units.
            // For example, with scaleFactor 1.5 a point at (300, 600) px becomes (200, 400). The
            // depth component is divided too.
            var screenPosition = this.mCombatCamera.WorldToScreenPoint(floatPosition) / this.mCanvas.scaleFactor;
            return screenPosition;
        }

        // 适配
        private void initializeCamera()
        {
            // Switches the canvas to camera space on the scene's UICamera, which must exist.
            GameObject cameraGo = GameObject.Find("UICamera");

            Canvas canvas = this.GetComponent<Canvas>();
            canvas.worldCamera = cameraGo.GetComponent<Camera>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;

            // Screens at least 0.7 times as wide as tall fit 960 units of height; narrower ones
            // fit 640 units of width. For example, 1920x1080 gives 1080/960 = 1.125, and 1080x1920
            // falls to the width rule with 1080/640 = 1.6875.
            if (Screen.width >= 0.7f * Screen.height)
            {
                canvas.scaleFactor = Screen.height * 1f / 960;
            }
            else
            {
                canvas.scaleFactor = Screen.width * 1f / 640;
            }
        }
    }
}
