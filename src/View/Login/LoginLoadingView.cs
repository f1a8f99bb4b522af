/*
 * Login loading screen. Awake fills in the version, a random notice of type 6, the company line
 * and the logo; SetProgress moves the bar as loading goes on.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Upgrade;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Login
{
	[RequirePrefab("GUI/Login/LoginLoadingView")]
	public class LoginLoadingView : SceneBase 
	{	    
		public Slider Slider_Progress;
		public Text Txt_Slider;
		public Text Txt_Version;
        public Text Txt_Tips;
		
        protected override void Awake()
		{
			base.Awake();
            
            Txt_Version.text = UpgradeConfig.AppVersion;
            Txt_Tips.text = Singleton<StaticHttpData>.Instance.GetRandomNoticeByType(6);
            
            transform.Find("Txt_Left").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "company");

            string path = ResourceManager.GetPath(false, true, "Login/LOGO");
            transform.Find("Img_Logo").GetComponent<RawImage>().texture = Resources.Load<Texture>(path);
		}
		
		public void SetProgress(int progress)
		{
			// progress is a percentage, and dividing by 100f keeps the fraction: 45 gives 0.45 and
			// LOADING 45%, where integer division would give 0.
			this.Slider_Progress.value = progress / 100f;
			this.Txt_Slider.text = string.Format("LOADING {0}%", progress);
        }
	}
}
