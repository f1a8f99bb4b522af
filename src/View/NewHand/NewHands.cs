/*
 * Runs a step-by-step tutorial overlay on top of the game's UI. Each StepN method restyles the
 * overlay: it sets the tip text from the "new hand" language table, resizes and places the tip
 * box, shows or hides the person image, and sets whether the BG1–BG4 background buttons respond.
 * Most steps then start a coroutine that polls the scene with GameObject.Find every 0.2 or 0.3
 * seconds until the target control exists, and for dialogs until the dialog has finished showing,
 * then passes it to NewHandsController.SetMask and SetPointByGO. Step9 stores a bag slot in
 * gridnum for step9_1 to read, and ScreenHeight, computed in Awake, feeds Step18 and Step21.
 * LastStep reports completion to the server and destroys the overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Achievement;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Item;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Skill;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Pattern;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Protocol.Language;
using Galletor.Hunter.Protocol.Martial;

namespace Galletor.Hunter.View.NewHand
{
    /// <summary>
    /// Tutorial overlay view whose step methods each prepare one screen of the guide; the step
    /// coroutines are started on this component, so Unity stops them when the overlay object is
    /// destroyed.
    /// </summary>
    [RequirePrefab("GUI/HUD/NewHandDialog")]
    public class NewHands : MonoView
    {
        public Button BackgroundBtn;
        public Text TipsText;
        /// <summary>
        /// Tip box behind TipsText; most steps resize its height to fit the text and move it
        /// vertically near the control being pointed at.
        /// </summary>
        public Image TipsImage;
        /// <summary>
        /// Character picture, shown on narration steps (1, 3, 13, 19) and hidden on most others.
        /// </summary>
        public RawImage PersonImage;
        public Button CombatBtn;
        public Button StartBattleBtn;
        public Button AccelerateBtn;
        public Button PackageBtn;
        public Button SkipBtn;

        private int ScreenWidth;
        /// <summary>
        /// Screen height in canvas units, set once in Awake and used by Step18 and Step21 to place
        /// the tip relative to the lower edge.
        /// </summary>
        private int ScreenHeight;

        private int step = 0;
        /// <summary>
        /// Guards the Step3 start-battle button so its fade-and-advance runs once; nothing shown
        /// here resets it, so later clicks on the same instance are ignored.
        /// </summary>
        private bool isclick = false;
        /// <summary>
        /// Bag slot index of the tutorial item, written by Step9 and read by step9_1 to pick the
        /// matching child of the package grid.
        /// </summary>
        private int gridnum = 0;
        /// <summary>
        /// Converts the pixel height to canvas units and loads the button label sprites through
        /// ResourceManager paths.
        /// </summary>
        protected override void Awake()
        {
            // Dividing by the scale factor gives canvas units, and the int cast truncates; for
            // example, 1920 pixels with a factor of 1.5 gives 1280.
            ScreenHeight = (int)(Screen.height / M6Main.Instance.ScaleFactor);
            // Each sprite is looked up by the path ResourceManager builds and assigned to the
            // Image under the named child. Transform.Find returns null if a child path is missing,
            // and the GetComponent call that follows would then throw.
            string path = ResourceManager.GetPath (false,true,"CombatUI/kuaisuzhandou");
            transform.Find("AccelerateBtn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath (false,true,"HUD/zi-baoguo");
            transform.Find("PakageBtn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath (false,true,"HUD/zi-zhandou");
            transform.Find("CombatBtn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath (false,true,"HUD/zi-kaishizhuzhaishijie");
            transform.Find("StartBattleBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Opening narration: shows the person image, darkens BG1 to opaque black, and places the
        /// step1 tip above centre.
        /// </summary>
        private void Step1()
        {
            PersonImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();

            transform.Find("BG1").GetComponent<Image>().color = Color.black;

            TipsText.text = LanguageSystem.Instance.getText("new hand", "step1");
            // The width is kept and the height becomes the text's preferred height plus 40, so a
            // 120-unit paragraph gives a 160-unit box; every step that shows a tip repeats this
            // after setting the text.
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 100);
            TipsImage.gameObject.SetActive(true);
        }
        /// <summary>
        /// Opens the combat screen behind a black backdrop, locks the background buttons, and
        /// points at StartBattleBtn, which is the only way forward from this step.
        /// </summary>
        private void Step3()
        {

            // Started on M6Main rather than on this view, so the combat screen coroutine keeps
            // running even if this overlay is destroyed.
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());

            PersonImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();
            transform.Find("BG1").GetComponent<Image>().color = Color.black;
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step3");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -90);
            TipsImage.gameObject.SetActive(true);
            StartBattleBtn.gameObject.SetActive(true);
            NewHandsController.Instance.SetPointByGO(StartBattleBtn.gameObject, true, transform);
            // AddListener adds a new handler on every call, so the isclick flag is what keeps the
            // fade from starting twice.
            StartBattleBtn.onClick.AddListener(delegate
            {
                Debug.Log(isclick);
                // A second click while the fade is running, or after it has finished, returns
                // immediately.
                if (isclick)
                {
                    return;
                }
                isclick = true;
                // Fades BG1 from black to almost transparent (alpha 0.04) over half a second; only
                // when the tween completes is the server log player enabled and ClickBG called.
                transform.Find("BG1").GetComponent<Image>().DOFade(0.04f, 0.5f).OnComplete(delegate
                {
                    // FindObjectOfType returns the first active PlayLogFromServer in the scene; if
                    // none exists, this line throws inside the tween callback.
                    FindObjectOfType<PlayLogFromServer>().enabled = true;
                    NewHandsController.Instance.ClickBG();
                });
            });
        }
        /// <summary>
        /// Hides the start-battle button, makes the background clickable again, hides the person
        /// image, and centres the step4 tip.
        /// </summary>
        private void Step4()
        {
            Debug.Log("aaaa");
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            StartBattleBtn.gameObject.SetActive(false);

            SetBGBtnInteractable(true);
            NewHandsController.Instance.OneMask();
            PersonImage.gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step4");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = Vector3.zero;
            TipsImage.gameObject.SetActive(true);
        }
        /// <summary>
        /// Re-shows combat, locks the background, and places the tip low, then waits for the combat
        /// view's accelerate button in step5_1.
        /// </summary>
        private void Step5()
        {
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());

            SetBGBtnInteractable(false);
            PersonImage.gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step5");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -140);
            TipsImage.gameObject.SetActive(true);
            this.StartCoroutine(step5_1());
        }


        /// <summary>
        /// Polls every 0.2 seconds until the accelerate button exists under CombatUIView.
        /// GameObject.Find only returns active objects, so the loop also waits while that button is
        /// inactive.
        /// </summary>
        IEnumerator step5_1()
        {
            var btn = GameObject.Find("Canvas/SceneLayer/CombatUIView/Bottom/AccelerateBtn");
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/CombatUIView/Bottom/AccelerateBtn");
            }
            // The button is passed both as the mask target and as the pointer target.
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn.gameObject, false, transform);
        }
        /// <summary>
        /// Places the step6 tip low and waits in step6_1 for the AffirmDialog confirmation button.
        /// </summary>
        private void Step6()
        {
            SetBGBtnInteractable(false);
            PersonImage.gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step6");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -245);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step6_1());
        }


        /// <summary>
        /// Waits until AffirmDialog exists and reports hasShowComplete, then looks up its
        /// background and OK button. It highlights the background and points at the button.
        /// </summary>
        IEnumerator step6_1()
        {
            GameObject dlg = null;
            GameObject dlgbtn = null;

            // Both lookups must succeed; if either child is not found yet, the loop waits another
            // 0.2 seconds and retries the whole check.
            while(dlgbtn == null || dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                var maindlg = GameObject.Find("Canvas/DialogLayer/AffirmDialog");
                // Skipping until hasShowComplete is true keeps the mask from being placed while
                // the dialog is still animating in.
                if(maindlg == null || maindlg.GetComponent<DialogBase>().hasShowComplete == false)
                    continue;

                dlg = GameObject.Find("Canvas/DialogLayer/AffirmDialog/ItemTips/backGround");
                dlgbtn = GameObject.Find("Canvas/DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlgbtn, false, transform);
        }
        /// <summary>
        /// Sends the User.updateNewHand request, and if the reply carries an award, shows it in a
        /// get-item dialog and highlights that dialog.
        /// </summary>
        private void Step7()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step7");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -245);
            TipsImage.gameObject.SetActive(true);
            // The reply callback does all the work; the tip is already on screen while the request
            // is in flight.
            HTTP.JsonAct("?act=User.updateNewHand", null, delegate(GameResponse ret)
            {
                  // If data["award"] is null, no dialog is shown, no highlight starts and ClickBG
                  // is not called from this step.
                  if (ret.data["award"] != null)
                  {
                      // Closing the get-item dialog runs this delegate, which shows the award in
                      // the top slide message and then calls ClickBG.
                      DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("fight", "quick fight"),LanguageSystem.Instance.getText("common", "get item"), delegate()
                      {
                          TopMsgController.Instance.ShowSlide(ret.data["award"]);
                          NewHandsController.Instance.ClickBG();
                      });


                      // Started right after the dialog is requested; step7_1 itself waits for the
                      // dialog to finish showing.
                      this.StartCoroutine(step7_1());
                  }
            }, true);
        }

        /// <summary>
        /// Waits for GetItemDialog to exist and finish showing, then masks and points at its
        /// background panel.
        /// </summary>
        IEnumerator step7_1()
        {
            GameObject dlg = null;

            while (dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                var maindlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog");
                if(maindlg == null || maindlg.GetComponent<DialogBase>().hasShowComplete == false)
                    continue;

                dlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog/ItemTips/backGround");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlg, false, transform);
            
        }
        /// <summary>
        /// Places the step8 tip low and waits in step8_1 for the HUD package button.
        /// </summary>
        private void Step8()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step8");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step8_1());
        }

        /// <summary>
        /// Polls every 0.2 seconds for the HUD bottom bar's PakageBtn, then masks it and points at
        /// it.
        /// </summary>
        IEnumerator step8_1()
        {
            GameObject dlg = null;

            while (dlg == null)
            {
                yield return new WaitForSeconds(0.2f);

                dlg = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/PakageBtn");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlg, true, transform);

        }
        /// <summary>
        /// Finds item 11301 in the bag. When it is missing, the item steps are skipped by jumping
        /// straight to Step12.
        /// </summary>
        private void Step9()
        {
            SetBGBtnInteractable(false);
            int grid = PackageController.Instance.GetIteminBag(11301);
            // Stored before the check, so gridnum holds the negative value when the item is
            // absent; step9_1 is not started in that case.
            gridnum = grid;
            // A negative slot means the item was not found; the error is logged and Step12 runs in
            // place of this step's tip and coroutine.
            if (grid < 0)
            {
                MLogger.LogError("NotHasItem 11301");
                Step12();
                return;
            }
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step9");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            // grid / 5 is integer division, so each run of five slots shares one height and each
            // later run moves the tip down 122 units. For example, slot 7 gives 7 / 5 = 1 and y =
            // 145 - 122 = 23.
            TipsImage.transform.localPosition = new Vector3(0, 145 - 122 * (grid / 5));
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step9_1());
        }
        /// <summary>
        /// Waits in three stages: until the package grid exists, until it has a child at index
        /// gridnum, and until that child has a non-zero size. Only then does it highlight the
        /// child.
        /// </summary>
        IEnumerator step9_1()
        {
            GameObject dlg = null;
            
            while (dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                dlg = GameObject.Find("Canvas/SceneLayer/PackageView/Center/ScrollRect/Grid");
            }
            // gridnum + 1 children are needed before GetChild(gridnum) is valid; for slot 7 this
            // waits for at least 8 children.
            while (gridnum+1 > dlg.transform.childCount)
            {
                yield return new WaitForSeconds(0.2f);
            }

            
            
            var btn = dlg.transform.GetChild(gridnum).gameObject;
            
            var rtf = btn.GetComponent<RectTransform>();
            // A zero sizeDelta means layout has not sized the cell yet, and masking it now would
            // target an empty rectangle. rtf is a component reference, so each pass reads the
            // current size.
            while (rtf.sizeDelta.Equals(Vector2.zero))
            {
                yield return new WaitForSeconds(0.2f);
            }

            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }
        /// <summary>
        /// Places the step10 tip low and waits in step10_1 for the PropsView equip button.
        /// </summary>
        private void Step10()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step10");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -320);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step10_1());
        }
        /// <summary>
        /// Waits for PropsView to exist and finish showing, then masks its WeaponTips background
        /// and points at the equip button. The loop exits once the button is found.
        /// </summary>
        IEnumerator step10_1()
        {
            GameObject dlg = null;
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                var maindlg = GameObject.Find("Canvas/DialogLayer/PropsView");
                if(maindlg == null || maindlg.GetComponent<DialogBase>().hasShowComplete == false)
                    continue;

                dlg = GameObject.Find("Canvas/DialogLayer/PropsView/WeaponTips/backGround");
                btn = GameObject.Find("Canvas/DialogLayer/PropsView/WeaponTips/btns/Package/equip_Btn");

            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }
        /// <summary>
        /// Opens the attribute view before showing the tip, so step11_1 has the clothing slot to
        /// wait for.
        /// </summary>
        private void Step11()
        {
            AttributeController.Instance.Show();
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step11");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -66);
            TipsImage.gameObject.SetActive(true);


            this.StartCoroutine(step11_1());
        }

        /// <summary>
        /// Polls every 0.2 seconds for the clothing slot in AttributeView, then masks it and points
        /// at it.
        /// </summary>
        IEnumerator step11_1()
        {
            GameObject btn = null;
            
            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/AttributeView/Center/Attribute/Left/clothe");
            }

            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, false, transform);
        }
        /// <summary>
        /// Places the step12 tip low and waits in step12_1 for the first choose button in
        /// EquipmentDialog. Step9 also jumps here when the tutorial item is missing.
        /// </summary>
        private void Step12()
        {
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step12");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -297);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step12_1());
        }

        /// <summary>
        /// Waits for EquipmentDialog to finish showing and for its attribute grid to have at least
        /// one entry. It then masks the dialog background and points at the first entry's
        /// ChooseBtn.
        /// </summary>
        IEnumerator step12_1()
        {
            GameObject dlg = null;
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                var maindlg = GameObject.Find("Canvas/DialogLayer/EquipmentDialog");
                if(maindlg == null || maindlg.GetComponent<DialogBase>().hasShowComplete == false)
                    continue;

                dlg = GameObject.Find("Canvas/DialogLayer/EquipmentDialog/BackGround");
                var grid = GameObject.Find("Canvas/DialogLayer/EquipmentDialog/Attr_Choose/ChooseAttr/ScrollRect/Grid");
                // A missing or still-empty grid means the entries have not been created yet, so
                // the loop keeps waiting.
                if (grid == null || grid.transform.childCount == 0)
                    continue;
                // Always the first grid entry; if that entry has no ChooseBtn child, Find returns
                // null and reading gameObject throws.
                btn = grid.transform.GetChild(0).Find("ChooseBtn").gameObject;
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }
        /// <summary>
        /// Narration step: shows the person image, makes the background clickable again, and calls
        /// OneMask.
        /// </summary>
        private void Step13()
        {
            PersonImage.gameObject.SetActive(true);
            SetBGBtnInteractable(true);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step13");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -297);
            TipsImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();
        }
        /// <summary>
        /// Re-shows combat and places the tip above centre, then waits in step14_1 for the combat
        /// view's FightBossBtn.
        /// </summary>
        private void Step14()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step14");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 130);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step14_1());
        }

        /// <summary>
        /// Polls every 0.2 seconds for FightBossBtn, then masks it and points at it.
        /// </summary>
        IEnumerator step14_1()
        {
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/CombatUIView/FightBossBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }
        /// <summary>
        /// Centres the step15 tip and waits in step15_1 for the first entry in BossListDialog.
        /// </summary>
        private void Step15()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step15");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 0);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step15_1());
        }

        /// <summary>
        /// Polls every 0.3 seconds until BossListDialog has finished showing and its list has an
        /// entry. It then masks the dialog background and points at the first entry.
        /// </summary>
        IEnumerator step15_1()
        {
            GameObject dlg = null;
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.3f);
                var maindlg = GameObject.Find("Canvas/DialogLayer/BossListDialog");
                if(maindlg == null || maindlg.GetComponent<DialogBase>().hasShowComplete == false)
                    continue;

                dlg = GameObject.Find("Canvas/DialogLayer/BossListDialog/Background");
                var grid = GameObject.Find("Canvas/DialogLayer/BossListDialog/ListMask/ListRect/Grid");
                // An empty list means the boss entries are not filled in yet, so this waits
                // another 0.3 seconds.
                if (grid.transform.childCount == 0)
                    continue;
                btn = grid.transform.GetChild(0).gameObject;
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(btn.gameObject, true, transform);
        }
        /// <summary>
        /// Hides the tip and person image, locks the background and calls OneMask, with no text or
        /// target for this step.
        /// </summary>
        private void Step16()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsImage.gameObject.SetActive(false);
            NewHandsController.Instance.OneMask();
        }
        /// <summary>
        /// Places the step17 tip low and waits in step17_1 for the HUD MartialBtn.
        /// </summary>
        private void Step17()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step17");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step17_1());
        }

        /// <summary>
        /// Polls every 0.2 seconds for the HUD bottom bar's MartialBtn, then masks it and points at
        /// it.
        /// </summary>
        IEnumerator step17_1()
        {
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/MartialBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }
        /// <summary>
        /// Opens the martial view and shows the "step19" language text, then waits in step18_1 for
        /// its upgrade button.
        /// </summary>
        private void Step18()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            MartialController.Instance.Show();
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step19");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            // -0.5 × ScreenHeight reaches the lower edge measured from the centre, and 75 raises
            // the tip above it. With ScreenHeight 1280, y = -640 + 75 = -565.
            TipsImage.transform.localPosition = new Vector3(0, -0.5f * ScreenHeight + 75);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step18_1());
        }

        /// <summary>
        /// Polls every 0.2 seconds for martialUpBtn in MartialView's detail panel, then masks it
        /// and points at it.
        /// </summary>
        IEnumerator step18_1()
        {
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/SceneLayer/MartialView/bottom/MartialDetail/martialState/martialUpBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }
         /// <summary>
         /// Narration step with the "step20" text: shows the person image, makes the background
         /// clickable and calls OneMask.
         /// </summary>
         private void Step19()
        {
            PersonImage.gameObject.SetActive(true);
            SetBGBtnInteractable(true);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step20");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -297);
            TipsImage.gameObject.SetActive(true);
            NewHandsController.Instance.OneMask();
        }
        /// <summary>
        /// Re-shows combat and places the "step21" tip high, then waits in step20_1 for the HUD
        /// activity button.
        /// </summary>
        private void Step20()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step21");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 200);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step20_1());
        }

        /// <summary>
        /// Polls every 0.2 seconds for ActivityBtn in the HUD top grid, then masks it and points at
        /// it.
        /// </summary>
        IEnumerator step20_1()
        {
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/ActivityBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, false, transform);
        }
        /// <summary>
        /// Opens the activity view and shows the "step22" text near the lower edge, then waits in
        /// step21_1 for a claim button.
        /// </summary>
        private void Step21()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            ActivityController.Instance.Show();
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step22");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            // Same scheme as Step18 with an offset of 130.5; with ScreenHeight 1280, y = -640 +
            // 130.5 = -509.5.
            TipsImage.transform.localPosition = new Vector3(0, -0.5f*ScreenHeight + 130.5f );
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step21_1());
        }

        /// <summary>
        /// Waits until the activity bottom panel has at least one entry and that entry has a
        /// RightPanel/GetItemBtn. It then masks that button and points at it.
        /// </summary>
        IEnumerator step21_1()
        {
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                var panel = GameObject.Find("Canvas/SceneLayer/ActivityView/ActivityPanel/ButtomPanel");
                if (panel == null || panel.transform.childCount == 0)
                    continue;
                // Transform.Find returns null until the entry's button exists, so btn stays null
                // and the loop keeps polling.
                var getBtn = panel.transform.GetChild(0).Find("RightPanel/GetItemBtn");
                if (getBtn != null)
                    btn = getBtn.gameObject;
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, false, transform);
        }
        /// <summary>
        /// Hides the tip and person image, then waits in step22_1 for the get-item dialog to
        /// highlight.
        /// </summary>
        private void Step22()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsImage.gameObject.SetActive(false);

            this.StartCoroutine(step22_1());
        }

        /// <summary>
        /// Same wait as step7_1: waits for GetItemDialog to finish showing, then masks and points
        /// at its background panel.
        /// </summary>
        IEnumerator step22_1()
        {
            GameObject dlg = null;
            while (dlg == null)
            {
                yield return new WaitForSeconds(0.2f);
                var maindlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog");
                if(maindlg == null || maindlg.GetComponent<DialogBase>().hasShowComplete == false)
                    continue;

                dlg = GameObject.Find("Canvas/DialogLayer/GetItemDialog/ItemTips/backGround");
            }
            NewHandsController.Instance.SetMask(dlg);
            NewHandsController.Instance.SetPointByGO(dlg, false, transform);
        }
        /// <summary>
        /// Places the step23 tip low and waits in step23_1 for the HUD StoreBtn.
        /// </summary>
        private void Step23()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step23");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step23_1());
        }

        /// <summary>
        /// Polls every 0.2 seconds for the HUD bottom bar's StoreBtn, then masks it and points at
        /// it.
        /// </summary>
        IEnumerator step23_1()
        {
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                btn = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/StoreBtn");
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }
        /// <summary>
        /// Places the step24 tip low and waits in step24_1 for the shop's single-open button.
        /// </summary>
        private void Step24()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step24");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, -285);
            TipsImage.gameObject.SetActive(true);

            this.StartCoroutine(step24_1());
        }

        /// <summary>
        /// Looks for OpenOneBtn in the instantiated treasure panel inside ShopView. Unity gives
        /// instantiated copies the "(Clone)" suffix, which is why that suffix appears in the path.
        /// </summary>
        IEnumerator step24_1()
        {
            GameObject btn = null;

            while (btn == null)
            {
                yield return new WaitForSeconds(0.2f);
                // Found through the SceneLayer transform rather than one GameObject.Find call,
                // because Transform.Find can also reach children that are inactive. The SceneLayer
                // lookup itself has no null check.
                var Scenelayer = GameObject.Find("Canvas/SceneLayer");
                var openBtn = Scenelayer.transform.Find("ShopView/ShopPanel/ButtonPanel/TresurePanel(Clone)/RightDiamond/ButtonInfo/OpenOneBtn");
                if (openBtn != null)
                    btn = openBtn.gameObject;
            }
            NewHandsController.Instance.SetMask(btn);
            NewHandsController.Instance.SetPointByGO(btn, true, transform);
        }

        /// <summary>
        /// Final tip screen: calls OneMask, hides the BG1 backdrop and the Mask child so the game
        /// shows through, and places the step25 tip above centre.
        /// </summary>
        private void Step25()
        {
            PersonImage.gameObject.SetActive(false);
            SetBGBtnInteractable(false);
            NewHandsController.Instance.OneMask();
            // BG1 is deactivated here, and nothing shown turns it back on; SetBGBtnInteractable
            // still finds it afterwards because Transform.Find also reaches inactive children.
            transform.Find("BG1").gameObject.SetActive(false);
            transform.Find("Mask").gameObject.SetActive(false);
            TipsText.text = LanguageSystem.Instance.getText("new hand", "step25");
            var width = TipsImage.GetComponent<RectTransform>().sizeDelta.x;
            TipsImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, TipsText.preferredHeight + 40);
            TipsImage.transform.localPosition = new Vector3(0, 160);
            TipsImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sends User.updateNewHand without waiting for or reading the reply, then destroys the
        /// overlay right away.
        /// </summary>
        private void LastStep()
        {
            // The empty callback means a failed request goes unnoticed here.
            HTTP.JsonAct("?act=User.updateNewHand", null, delegate (GameResponse ret)
            {
            }, true);
            DestoryGO();
        }

        /// <summary>
        /// Destroys the whole overlay object, which also stops every coroutine this component
        /// started.
        /// </summary>
        public void DestoryGO()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Sets interactable on the Buttons of children BG1 through BG4; each of these children
        /// must exist and carry a Button, or the lookup throws.
        /// </summary>
        public void SetBGBtnInteractable(bool isInter)
        {
            // The loop runs from 1 while i is less than 5, so it covers exactly four children, BG1
            // to BG4.
            for (var i = 1; i < 5; i++)
            {
                transform.Find("BG" + i).GetComponent<Button>().interactable = isInter;
            }
        }

    }
}
