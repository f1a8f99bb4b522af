/*
 * Runs the login screen. Awake subscribes to the login model's current-server change, fills the
 * server label, shows the version (and build info in debug builds only), starts the background
 * music, picks the platform or non-platform layout through SetBtns, then fills localized labels
 * and loads images from paths given by ResourceManager.GetPath. SetBtns chooses the layout by
 * whether the platform SDK reports itself ready; only the non-platform layout restores the last
 * saved id and password. ShowRemoveEffect slides the controls out, fades a mask and the logo to
 * black, then runs a callback. OnDestroy removes the handler that Awake added.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Login;
// using Galletor.Hunter.Controller.System; (names no namespace: one of that name would hide System in Galletor.Hunter.Controller.*)
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Login
{
    /// <summary>
    /// 登录视图
    /// </summary>
    [RequirePrefab("GUI/Login/LoginView")]
    public class LoginView : SceneBase
    {
        /// <summary>
        /// 名字
        /// </summary>
        public InputField nameInput;

        /// <summary>
        /// 密码
        /// </summary>
        public InputField pwdInput;

        /// <summary>
        /// 登录按钮
        /// </summary>
        public Button loginBtn;

        /// <summary>
        /// 服务器列表按钮
        /// </summary>
        public Button ServerListBtn;

        /// <summary>
        /// 登出按钮
        /// </summary>
        public Button logoutBtn;

        /// <summary>
        /// 服务器文字
        /// </summary>
        public Text serverText;

        /// <summary>
        /// 登录Logo
        /// </summary>
        public RawImage LogoImage;

        /// <summary>
        /// QQ按钮(只在腾讯平台打开)
        /// </summary>
        public Button QQBtn;

        /// <summary>
        /// WX按钮(只在腾讯平台打开)
        /// </summary>
        public Button WXBtn;

        /// <summary>
        ///     所有服务器列表 
        /// </summary>
        public GameObject AllServerList;
        /// <summary>
        ///     单服列表
        /// </summary>
        public GameObject SingleServerList;

        /// <summary>
        ///     单服文字
        /// </summary>
        public Text SingleServerText;

        /// <summary>
        ///     最近登录的服务器
        /// </summary>
        public Button LastLoginServer;

        /// <summary>
        ///     版本
        /// </summary>
        public Text VersionText;

        /// <summary>
        /// Build label, activated and filled only when Debug.isDebugBuild is true in Awake;
        /// otherwise it keeps its prefab state.
        /// </summary>
        public Text BuildTimeText;

        /// <summary>
        ///     公告按钮
        /// </summary>
        public Button NoticeButton;

        /// <summary>
        ///     登录模型实例
        /// </summary>
        private readonly LoginModel mModel = LoginModel.Instance;

        /// <summary>
        /// 登录Aware
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Paired with the removal in OnDestroy; without it the model would keep a reference to
            // this view after it is destroyed and keep calling update on it.
            mModel.CurrentServerChanged += update;
            // Called directly once so the label shows the server already selected, without waiting
            // for a change event.
            update();
            VersionText.text = string.Format("V. {0}", UpgradeConfig.AppVersion);
            // Debug.isDebugBuild is true in the Editor and in development builds, so release
            // players never show the build label.
            if (Debug.isDebugBuild)
            {
                BuildTimeText.gameObject.SetActive(true);
                BuildTimeText.text = string.Format("Build: {0}", UpgradeConfig.VersionBuild);
            }

            var bgm = Resources.Load("Sounds/BGM/main") as AudioClip;
            AudioSystem.Instance.PlayBGM(bgm);

            // Initializes DOTween before any of this view's tweens run in OnStartMove or
            // ShowRemoveEffect.
            DOTween.Init();
            SetBtns();//设置按钮是否显示(平台/非平台)
            // Children are looked up by name; if the prefab renames "Label", "Placeholder" or any
            // path below, Find returns null and GetComponent throws.
            nameInput.transform.Find("Label").GetComponent<Text>().text= Singleton<LanguageSystem>.Instance.getText("Login", "Id");
            pwdInput.transform.Find("Label").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "Pwd");
            nameInput.transform.Find("Placeholder").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "changeId");
            this.CachedTransform.Find("ChooseSeverPanel/TopName/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "serverListTitle");
            this.CachedTransform.Find("ChooseSeverPanel/Left/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "allServer");
            LastLoginServer.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "lastLogin");
            ServerListBtn.transform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "serverTips");
            // One local is reused for three image paths; each Resources.Load returns null if the
            // asset is missing, leaving the image blank.
            string LOGOPath = ResourceManager.GetPath(false, true, "Login/LOGO");
            this.CachedTransform.Find("LogoImage").GetComponent<RawImage>().texture = Resources.Load<Texture>(LOGOPath);
            LOGOPath = ResourceManager.GetPath(false, true, "Login/qiehuanzhanghao");
            this.CachedTransform.Find("Panel/LogoutButton/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(LOGOPath);
            LOGOPath = ResourceManager.GetPath(false, true, "Login/zi-jinruyouxi");
            this.CachedTransform.Find("Panel/Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(LOGOPath);
        }

        /// <summary>
        /// 设置按钮是否显示(平台/非平台)
        /// </summary>
        private void SetBtns()
        {
            // The layout depends only on the platform readiness flag at the moment Awake runs.
            if (!MpassportController.Instance().IsPlatReady)//平台未准备好
            {
                // Saved credentials are restored only when logging in without the platform.
                nameInput.text = SystemSettingModel.Instance.lastId;//上次输入的账号
                pwdInput.text = SystemSettingModel.Instance.lastPwd;//上次输入的密码
                SetNoPlatView();
            }
            else
            {
                SetPlatView();
            }
        }

        /// <summary>
        /// 设置为平台视图
        /// </summary>
        public void SetPlatView()
        {
            // Compares the configured platform string with the enum's name. Only the Android
            // Tencent build hides the whole "Panel" subtree and shows the QQ and WX buttons.
            if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
            {//如果是Android腾讯平台 
                this.CachedTransform.Find("Panel").gameObject.SetActive(false); //非平台视图的操作全部不需要打开,游戏登录由 OnPlatLoginState 触发。(当平台切换账号时)
                QQBtn.gameObject.SetActive(true);//QQ登录按钮打开. (腾讯平台才需要)
                WXBtn.gameObject.SetActive(true);//WX登录按钮打开. (腾讯平台才需要)
            }
            // The platform supplies the account, so the password box is hidden and the name box is
            // read-only.
            logoutBtn.gameObject.SetActive(true); //账号切换按钮
            pwdInput.gameObject.SetActive(false);//密码输入框关闭
            nameInput.interactable = false;//账号输入框不能互动
        }

        /// <summary>
        /// 设置为无平台视图
        /// </summary>
        public void SetNoPlatView()
        {
            // Reverses only the three changes made at the end of SetPlatView; the "Panel" object
            // and the QQ/WX buttons are not touched here.
            logoutBtn.gameObject.SetActive(false);//账号切换按钮关闭
            pwdInput.gameObject.SetActive(true);//密码输入框打开
            nameInput.interactable = true;//账号输入框互动打开
        }

        /// <summary>
        /// 开始移动
        /// </summary>
        /// <param name="objects"></param>
        private void OnStartMove(GameObject[] objects)
        {
            // Expects at least four objects. Elements 0 and 2 (through its parent) start at x =
            // -530, elements 1 and 3 at x = 530, and the logo and ChooseSeverPanel start at scale
            // 0.1.
            LogoImage.transform.localScale = new Vector3(0.1f, 0.1f);

            objects[0].transform.localPosition = new Vector3(-530, objects[0].transform.localPosition.y);
            objects[1].transform.localPosition = new Vector3(530, objects[1].transform.localPosition.y);

            // For element 2, its parent is moved instead of the object itself.
            objects[2].transform.parent.localPosition = new Vector3(-530, objects[2].transform.parent.localPosition.y);

            objects[3].transform.localPosition = new Vector3(530, objects[3].transform.localPosition.y);

            this.transform.Find("ChooseSeverPanel").localScale = new Vector3(0.1f, 0.1f);

            // Logo grows to full size over 0.3 s; only after that do the four objects slide to x =
            // 0 over 0.25 s, about 0.55 s in all.
            LogoImage.transform.DOScale(Vector3.one, 0.3f).OnComplete(() =>
            {
                objects[0].transform.DOLocalMoveX(0, 0.25f);
                objects[1].transform.DOLocalMoveX(0, 0.25f);

                objects[2].transform.parent.DOLocalMoveX(0, 0.25f);

                objects[3].transform.DOLocalMoveX(0, 0.25f);
            });
        }

        /// <summary>
        /// 显示移除效果
        /// </summary>
        /// <param name="objs"></param>
        /// <param name="callback"></param>
        public void ShowRemoveEffect(GameObject[] objs, System.Action callback)
        {
            // The name box always slides left. The other moves depend on the same platform flag
            // SetBtns checked, so they match the layout that is on screen.
            nameInput.transform.DOLocalMoveX(-530f, 0.25f);

            if (!MpassportController.Instance().IsPlatReady)
            {
                pwdInput.transform.DOLocalMoveX(530, 0.25f);
                serverText.transform.parent.DOLocalMoveX(-530f, 0.25f);

                // The fade starts only when the login button's slide ends, so callback runs about
                // 0.5 s after the call (0.25 s slide plus 0.25 s fade). callback must not be null,
                // because callback.Invoke is read inside this lambda.
                loginBtn.transform.DOLocalMoveX(530f, 0.25f).OnComplete(() =>
                {
                    this.transform.Find("LoginMask").GetComponent<Image>().DOColor(Color.black, 0.25f);
                    LogoImage.DOColor(Color.black, 0.25f).OnComplete(callback.Invoke);
                });
            }
            else
            {
                // In the platform layout the server row and login button move the opposite way,
                // and the logout button also slides right.
                serverText.transform.parent.DOLocalMoveX(530f, 0.25f);

                loginBtn.transform.DOLocalMoveX(-530f, 0.25f).OnComplete(() =>
                {
                    this.transform.Find("LoginMask").GetComponent<Image>().DOColor(Color.black, 0.25f);
                    LogoImage.DOColor(Color.black, 0.25f).OnComplete(callback.Invoke);
                });

                logoutBtn.transform.DOLocalMoveX(530f, 0.25f);
            }
        }

        /// <summary>
        /// Removes the handler before the base cleanup so the model stops calling update on this
        /// view.
        /// </summary>
        protected override void OnDestroy()
        {
            mModel.CurrentServerChanged -= update;
            base.OnDestroy();
        }

        /// <summary>
        /// The lowercase name is not Unity's Update message, so this runs only from Awake and the
        /// CurrentServerChanged event. A null server shows the net_io_error text; otherwise
        /// serverId and serverName are substituted into the "LoginController"/"name" template.
        /// </summary>
        private void update()
        {
            if (mModel.CurrentServer == null)
            {
                serverText.text = Singleton<LanguageSystem>.Instance.getText("system", "net_io_error");
                return;
            }

            var info = mModel.CurrentServer;
            serverText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("LoginController", "name", info.serverId, info.serverName);
        }
    }
}
