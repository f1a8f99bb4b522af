/*
 * Nickname creation scene. Awake finds the scene's UI3DCamera and loads the localized button
 * sprites. Update fakes a stream of players joining: after a random number of frames it shows a
 * random name with a sex-coloured symbol. OnHide hides the 3D role and destroys its artifact on
 * that camera.
 */
using System;
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Upgrade;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Main;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Login
{
	[RequirePrefab("GUI/Login/CreateNickView")]
	public class CreateNickView : SceneBase
	{		
		public Button sex_male;
		public Button sex_female;
		public Button sex_barbarian;
		public InputField input_name;
		public Button RandomBtn;
        public Button btn_create;
		
		public UI3DCamera _ui3dCamera;

        public Text AddText;
        public Text SkillInfoText;

        private Queue<string> addTexts=new Queue<string>();

        /// <summary>
        /// A frame counter, not seconds, so the first message appears after 20 frames.
        /// </summary>
        private int time = 20;
		
		protected override void OnHide()
		{
			base.OnHide();
			// Runs after the base hide and passes this view to the camera.
			HideRole();
		}
		
		public void HideRole()
		{
			// FindObjectOfType returns null when no UI3DCamera exists, and hiding is then skipped.
			if (_ui3dCamera!=null) {
				_ui3dCamera.HideRole(this);
				_ui3dCamera.DestoryArtifact(this);
			}
		}

        void Update()
        {
            time--;
            if (time <= 0)
            {
                // Random.Range with ints excludes the upper bound. The next delay is therefore 10
                // to 49 frames, and sex is only 0 or 1, giving green ♂ or purple ♀.
                time = UnityEngine.Random.Range(10, 50);
                int sex = UnityEngine.Random.Range(0, 2);
                string nickName = CreateNickController.Instance.GetRandomName(sex);
                string str = string.Format(Singleton<LanguageSystem>.Instance.getText("CreateNickView", "jryx"), sex == 0 ? "#57F10B" : "#E30BFD", sex == 0 ? "♂" : "♀", nickName);
                AddText.text = str;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _ui3dCamera = UnityEngine.Object.FindObjectOfType<UI3DCamera>();
            string path = ResourceManager.GetPath(false, true, "Login/zi-chuangjian");
            CachedTransform.Find("Bottom/Create/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //Sex
            path = ResourceManager.GetPath(false, true, "Login/sex_female");
            CachedTransform.Find("Bottom/Sex/female/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Login/sex_male");
            CachedTransform.Find("Bottom/Sex/male/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Login/sex_barbarian");
            CachedTransform.Find("Bottom/Sex/barbarian/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
