/*
 * Runs the role-creation screen. Init loads two JSON name tables, picks a random starting type
 * from 0 to 2, highlights its button and shows the view. The male, female and barbarian buttons
 * route through OnSexBtnClick to SetSex, which greys the old button, enables the new one and
 * updates the skill text and 3D preview. The random-name button joins a family name and a given
 * name. Create trims the nickname, rejects empty or sensitive names, and passes the name with the
 * 1-based type to LoginController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.View.Login;
using Framework.Common.Wrap;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Battle;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.Battle;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.Controller.Login
{
    public class CreateNickController : BasicSceneController<CreateNickView>
    {        
        /// <summary>
        /// Created once when the class loads and exposed through Instance.
        /// </summary>
        private static readonly CreateNickController mInstance = new CreateNickController();
        /// <summary>
        /// Zero-based selection, 0 male, 1 female, 2 barbarian per OnSexBtnClick; the 3D preview
        /// and doCreateNick receive it plus one.
        /// </summary>
        private int _mSex;
        public CreateNickController()
        { }

        /// <summary>
        /// Entries are read through their "boy" and "girl" fields.
        /// </summary>
        private List<JsonData> _nameDateList;  //职业名字字段
        /// <summary>
        /// Entries are read through their "name" field.
        /// </summary>
        private List<JsonData> _familynameDateList;  //职业姓字段
        public void Init()
        {
            string nickPath = ResourceManager.GetPath(false, true, "Configs/RandomName");
            string familyPath = ResourceManager.GetPath(false, true, "Configs/RandomFamilyName");
            var All = Resources.Load<TextAsset>(nickPath);
            var allJson = JsonMapper.ToObject(All.text);
            _nameDateList = allJson.asList();
            // Only the parsed lists are kept, so the text asset is unloaded right after parsing.
            Resources.UnloadAsset(All);

            All = Resources.Load<TextAsset>(familyPath);
            allJson = JsonMapper.ToObject(All.text);
            _familynameDateList = allJson.asList();
            Resources.UnloadAsset(All);

            // The integer overload excludes the upper bound, giving 0, 1 or 2.
            _mSex = UnityEngine.Random.Range(0, 3);
            // isFirstShow forces a full pass even though _mSex already equals sex.
            SetSex(_mSex, true);

            Show();
        }

        private void SetSex(int sex, bool isFirstShow = false)
        {

            // Reselecting the current type does nothing.
            if (_mSex == sex && !isFirstShow)
                return;
            var mat = Resources.Load("Materials/Grey Material") as Material;
            var sexTransform = View.transform.Find("Bottom/Sex").gameObject;
            // On first show every button except the selected one is greyed and made clickable.
            // Later only the previously selected button is restored, since _mSex still holds the
            // old value here. Child order under Bottom/Sex must match the type index.
            if (isFirstShow)
            {
                int cc = sexTransform.transform.childCount;
                for (int i = 0; i < cc; i++)
                {
                    if (i != _mSex)
                    {
                        sexTransform.transform.GetChild(i).GetComponent<Button>().interactable = true;
                        sexTransform.transform.GetChild(i).GetComponent<Image>().material = mat;
                        sexTransform.transform.GetChild(i).Find("Image").GetComponent<Image>().material = mat;
                    }
                }
            }
            else
            {
                sexTransform.transform.GetChild(_mSex).GetComponent<Button>().interactable = true;
                sexTransform.transform.GetChild(_mSex).GetComponent<Image>().material = mat;
                sexTransform.transform.GetChild(_mSex).Find("Image").GetComponent<Image>().material = mat;
            }

            _mSex = sex;

            View.SkillInfoText.text = Singleton<LanguageSystem>.Instance.getText("createNickView", "NickSkill" + sex);

            // The chosen button is disabled and its material cleared, so it is the only one drawn
            // without the grey material.
            sexTransform.transform.GetChild(_mSex).GetComponent<Button>().interactable = false;
            sexTransform.transform.GetChild(_mSex).GetComponent<Image>().material = null;
            sexTransform.transform.GetChild(_mSex).Find("Image").GetComponent<Image>().material = null;

            View._ui3dCamera.ShowRole(sex + 1, View);
        }

        private void RandomNameBtn()
        {
            var randName = GetRandomName(_mSex);
            View.input_name.text = randName;
            // The child Text is also set directly, so the displayed text matches at once.
            View.input_name.transform.Find("Text").GetComponent<Text>().text = randName;
        }

        public string GetRandomName(int sex)
        {
            string familyName = string.Empty;   //姓
            string name = string.Empty;    //名字          

            //随即名字
            if (_nameDateList.Count == 0)
            {
                // An empty given-name table yields an empty name.
                return string.Empty;
            }

            // Random picks are repeated until a non-empty entry is found.
            while (string.IsNullOrEmpty(familyName))
            {
                int family_index = UnityEngine.Random.Range(0, _familynameDateList.Count);
                familyName = _familynameDateList[family_index]["name"].GetType<string>();
            }

            while (string.IsNullOrEmpty(name))
            {
                // Only 1 uses the "girl" column; 0 and 2 both use "boy".
                string strSex = (sex == 1 ? "girl" : "boy");
                int nickIndex = UnityEngine.Random.Range(0, _nameDateList.Count);
                name = _nameDateList[nickIndex][strSex].GetType<string>();
            }
            // Joined with no separator, e.g. "X" and "Y" give "XY".
            return familyName + name;
        }
        private void CreateRole()
        {
            // Trimming makes a whitespace-only nickname count as empty.
            string nick = View.input_name.text.Trim();
            if (string.IsNullOrEmpty(nick))
            {             
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("server", "empty name"), null, null);
            }
            else
            {
                // A non-empty result means a sensitive word was found; it is appended to the
                // warning.
                var fromNick = Singleton<LanguageSystem>.Instance.GetSensitiveString(nick);
                if (!string.IsNullOrEmpty(fromNick))
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("CreateNickController", "ffzf") + fromNick, null, null);
                }
                else
                {
                    LoginController.Instance.doCreateNick(nick, _mSex + 1);
                }
            }
        }

        private void OnSexBtnClick(GameObject go)
        {
            // An unrecognised button name falls back to 0.
            int sex = 0;
            switch (go.name)
            {
                case "male":
                    sex = 0;
                    break;
                case "female":
                    sex = 1;
                    break;
                case "barbarian":
                    sex = 2;
                    break;
            }
            SetSex(sex);
            AudioManager.Instance.PlayClick();
        }

        protected override void OnBind(CreateNickView view)
        {
            base.OnBind(view);
            // Selection runs through EventTriggerListener, so any Button listeners on these are
            // cleared.
            view.sex_male.onClick.RemoveAllListeners();
            view.sex_female.onClick.RemoveAllListeners();
            view.btn_create.onClick.AddListener(CreateRole);
            view.RandomBtn.onClick.AddListener(RandomNameBtn);
            // The chained assignment gives all three buttons the same handler, which tells them
            // apart by GameObject name.
            EventTriggerListener.Get(view.sex_female.gameObject).onClick = EventTriggerListener.Get(view.sex_male.gameObject).onClick = EventTriggerListener.Get(view.sex_barbarian.gameObject).onClick = OnSexBtnClick;
        }

        protected override void OnUnbind(CreateNickView view)
        {
            base.OnUnbind(view);
            view.sex_male.onClick.RemoveAllListeners();
            view.sex_female.onClick.RemoveAllListeners();
            view.btn_create.onClick.RemoveAllListeners();
            view.RandomBtn.onClick.RemoveAllListeners();
            EventTriggerListener.Get(view.sex_female.gameObject).onClick = EventTriggerListener.Get(view.sex_male.gameObject).onClick = null;
        }
        public static CreateNickController Instance
        {
            get
            {
                return mInstance;
            }
        }

        public override void Close()
        {
            base.Close();
            // Only the given-name list is cleared, so GetRandomName returns empty until Init
            // reloads it.
            if (_nameDateList!=null)
            {
                _nameDateList.Clear();
            }            
        }
    }
}
