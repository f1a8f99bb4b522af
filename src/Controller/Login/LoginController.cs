/*
 * Runs the login scene. It wires the LoginView buttons, starts a platform SDK login or a password
 * login, and lets the player pick a server from lists paged in groups of ten. It then handles the
 * server's login reply by opening role creation or by storing the user and starting the game. A
 * platform login comes back through loginSuccess, which fills the name field, so a later press of
 * the login button goes through SppController. The chosen server is kept in
 * LoginModel.Instance.CurrentServer, which ChangeServer sets and OnLoginBtn reads.
 */
using System;
using System.Linq;
using allSdk;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Login;
namespace Galletor.Hunter.Controller.Login
{
	/// <summary>
	/// There is one shared instance, created eagerly and reached through Instance at the end of the
	/// class.
	/// </summary>
	public class LoginController : BasicSceneController<LoginView>
	{
		public string platStringMsg = string.Empty;
		private string platStringMsg2 = string.Empty;

		private readonly LoginModel mModel = LoginModel.Instance;

		/// <summary>
		/// Set to 1 when login starts from QQBtn and to 2 when it starts from WXBtn; it stays 0
		/// otherwise.
		/// </summary>
		public int PlatTengxun { get; private set; }

		//Handle login from platforms
		public void LoginPlat()
		{
			MLogger.Log("Login Plat");
			// The same handler is passed for both callbacks, so either callback ends in
			// loginSuccess.
			MpassportController.Instance().Login(loginSuccess, loginSuccess);
		}

		//Handle Logoff from platforms
		public void LogoutPlat()
		{
			MLogger.Log("Loginout Plat");
			MpassportController.Instance().Logout();
		}

		/// <summary>
		/// Forwards the message unchanged, as if it came from the SDK login.
		/// </summary>
		public void YDlogin(string message)
		{
			loginSuccess(message);
		}

		//通过SDK获取平台登陆信息
		public void loginSuccess(string message)
		{
			MLogger.Log("LoginController, loginSuccess: " + message);
            //平台登录成功反馈
            View.nameInput.text = MpassportController.Instance().LoginSuccess(message);

			// On ANDROID_TENGXUN a finished platform login shows the Panel child and hides the QQ
			// and WX choice buttons.
			if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
			{
				View.CachedTransform.Find("Panel").gameObject.SetActive(true);
				View.QQBtn.gameObject.SetActive(false);
				View.WXBtn.gameObject.SetActive(false);
			}

			LoginEnd();
		}

		public void LoginEnd()
		{
			DialogSystem.Instance.ShowNoticeDialog();
		}

		protected override void OnBind(LoginView view)
		{
			base.OnBind(view);
			// This is an assignment to the listener's onClick rather than an added listener, so
			// rebinding replaces the previous handler.
			EventTriggerListener.Get(view.loginBtn.gameObject).onClick = OnLoginBtn;
			// Clearing before adding keeps a repeated OnBind from stacking duplicate handlers.
			view.logoutBtn.onClick.RemoveAllListeners();
			view.logoutBtn.onClick.AddListener(LogoutPlat);

			//服务器列表
			view.ServerListBtn.onClick.RemoveAllListeners();
			view.ServerListBtn.onClick.AddListener(ShowServerList);
			//关闭服务器列表按钮
            view.transform.Find("ChooseSeverPanel/Image").GetComponent<Button>().onClick.RemoveAllListeners();
            view.transform.Find("ChooseSeverPanel/Image").GetComponent<Button>().onClick.AddListener(CloseChooseServer);
			//公告按钮
			view.NoticeButton.onClick.AddListener(() =>
			{
				DialogSystem.Instance.ShowNoticeDialog();
			});

			// The QQ and WX buttons only get handlers on this platform.
			if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
			{
				view.QQBtn.onClick.RemoveAllListeners();
				view.QQBtn.onClick.AddListener(LoginWithQQ);

				view.WXBtn.onClick.RemoveAllListeners();
				view.WXBtn.onClick.AddListener(LoginWithWX);
			}
		}

		private void LoginWithWX()
		{
			PlatTengxun = 2;
			LoginPlat();
		}

		private void LoginWithQQ()
		{
			PlatTengxun = 1;
			LoginPlat();
		}

		//登录游戏
		private void OnLoginBtn(GameObject go)
		{
			//1.平台登陆
			if (string.IsNullOrEmpty(View.nameInput.text))
			{
				// An empty name means no platform login has filled the field yet, so pressing the
				// button starts one and does nothing else.
				LoginPlat();
				return;
			}

			MLogger.Log("Step1: 平台登录成功,开始进入游戏");
			// Remembering the server lets ShowServerList preselect it next time.
			SystemSettingModel.Instance.lastServer = LoginModel.Instance.CurrentServer.serverId;
			// The branches are checked in order: AnySDK first, then a ready platform, and only
			// then the typed name and password.
			if (MpassportController.Instance().IsAnySDK)
			{
				SppController.Instance.LoginPlatAnySDK();
			}
			else if (MpassportController.Instance().IsPlatReady)
			{
				SppController.Instance.LoginPlat();
			}
			else
			{
				SystemSettingModel.Instance.lastId = View.nameInput.text;
				SystemSettingModel.Instance.lastPwd = View.pwdInput.text;
				// In a development build, the password "8888" logs in by name alone through
				// LoginForce.
				if (UpgradeConfig.IsDevelopment && View.pwdInput.text.Equals("8888"))
				{
					SppController.Instance.LoginForce(View.nameInput.text);
				}
				else
				{
					SppController.Instance.LoginPwd(mModel.CurrentServer.serverId, View.nameInput.text, View.pwdInput.text);
				}
			}
		}

		//展示服务器列表
		private void ShowServerList()
		{
			var ServerIndex = LoginModel.Instance.ServerIndex;
			var ListLength = ServerIndex.serverList.Length;
			// The index's default id is used unless the remembered last server is still in the
			// list; in that case it replaces the default.
			var DefaultServer = ServerIndex.defaultServerId;
			// Resetting this means ShowSingleServerList neither skips the first group nor
			// unhighlights a child of the rebuilt list by a stale index.
			CurrentChoose = -1;

			var LastServer = ServerIndex.serverList.FirstOrDefault(vo => vo.serverId == SystemSettingModel.Instance.lastServer);
			if (LastServer != null)
			{
				DefaultServer = LastServer.serverId;
				Transform lastView = View.LastLoginServer.transform;

				lastView.Find("LastServerTxt").GetComponent<Text>().text =
					LanguageSystem.Instance.getReplaceTxt("LoginController", "name", LastServer.serverId, LastServer.serverName);
				// The server id is stored as the object's name, and the click handler parses it
				// back.
				View.LastLoginServer.gameObject.name = LastServer.serverId.ToString();

				// Status 1, 2 and 3 map to full (red), new (yellow) and maintenance (grey); any
				// other value leaves the label unchanged.
				switch(LastServer.status)
				{
					case 1:
						lastView.Find("LastServerState").GetComponent<Text>().text
							= LanguageSystem.Instance.getText("LoginController", "full");
						lastView.Find("LastServerState").GetComponent<Text>().color = Color.red;
						break;
					case 2:
						lastView.Find("LastServerState").GetComponent<Text>().text
							= LanguageSystem.Instance.getText("LoginController", "new_server");
						lastView.Find("LastServerState").GetComponent<Text>().color = Color.yellow;
						break;
					case 3:
						lastView.Find("LastServerState").GetComponent<Text>().text
							= LanguageSystem.Instance.getText("LoginController", "maintain");
						lastView.Find("LastServerState").GetComponent<Text>().color = Color.grey;
						break;
				}
				View.LastLoginServer.onClick.AddListener(() => {
					ChangeServer(int.Parse(View.LastLoginServer.name));
				});
			}


			// The groups from any earlier opening are cleared before the list is rebuilt.
			RemoveAllChild(View.AllServerList);
			// ListLength / 10 rounds down and the bound is inclusive. With 25 servers, i runs 0 to
			// 2, giving groups 001–010, 011–020 and 021–030. With 20 servers, i also runs 0 to 2.
			for(int i=0; i <= ListLength / 10; i++)
			{
				var one = DisplayUtils.CreateUiToParent("GUI/Login/ServerAll", View.AllServerList.transform);
				one.transform.Find("Text").GetComponent<Text>().text =
					LanguageSystem.Instance.getReplaceTxt("LoginController", "server1", (i * 10 + 1).ToString("D3"), (i * 10 + 10).ToString("D3"));
				// The group index is kept as the name, which the click handler below parses back.
				one.name = i.ToString();

				// Group i covers ids i*10+1 to i*10+10. For example, a default id of 15 highlights
				// group 1 and expands it.
				if(DefaultServer > i * 10 && DefaultServer <= i * 10 + 10)
				{
					one.transform.Find("Choose").gameObject.SetActive(true);
					ShowSingleServerList(i);
				}

				EventTriggerListener.Get(one).onClick = (GameObject go) => {
					ShowSingleServerList(int.Parse(go.name));
				};
			}

			//显示列表
			View.transform.Find("ChooseSeverPanel").gameObject.SetActive(true);
			// The panel is scaled up to full size; CloseChooseServer shrinks it to 0.1 and then
			// hides it.
			View.transform.Find("ChooseSeverPanel").DOScale(Vector3.one, 0.1f);
		}
		//展示单服列表
		private int CurrentChoose = -1;
		private void ShowSingleServerList(int ChooseServer)
		{
			// Clicking the group that is already shown does nothing.
			if(ChooseServer == CurrentChoose)
			{
				return;
			}
			// The previous group's highlight is turned off before the new one is marked.
			if (CurrentChoose >= 0)
			{
				View.AllServerList.transform.GetChild(CurrentChoose).Find("Choose").gameObject.SetActive(false);
			}
			CurrentChoose = ChooseServer;
			View.AllServerList.transform.GetChild(CurrentChoose).Find("Choose").gameObject.SetActive(true);
			View.SingleServerText.text =
				LanguageSystem.Instance.getReplaceTxt("LoginController", "server", (ChooseServer * 10 + 1).ToString("D3") , (ChooseServer * 10 + 10).ToString("D3"));

			var ServerIndex = LoginModel.Instance.ServerIndex;
			RemoveAllChild(View.SingleServerList);
			// The list covers positions CurrentChoose*10 to CurrentChoose*10+9 in serverList. With
			// 25 servers, group 2 shows positions 20 to 24, and the loop stops early at the end of
			// the list.
			for (int i = CurrentChoose*10; i < CurrentChoose * 10 + 10; i++)
			{
				if(i >= ServerIndex.serverList.Length)
				{
					break;
				}
				var one = DisplayUtils.CreateUiToParent("GUI/Login/ServerSingel", View.SingleServerList.transform);
				SppServerItem vo = ServerIndex.serverList[i];

				// The name holds the list position, not the id; the click handler uses it to look
				// up serverId.
				one.name = i.ToString();
				one.transform.Find("NameText").GetComponent<Text>().text =
					LanguageSystem.Instance.getReplaceTxt("LoginController", "name", vo.serverId, vo.serverName);
				// The level label is only shown for lv above 0.
				if (vo.lv > 0)
				{
					one.transform.Find("LevelText").gameObject.SetActive(true);
					one.transform.Find("LevelText").GetComponent<Text>().text = string.Format("{0}级", vo.lv);
				}

                switch (vo.status)
                {
                    case 1:
                        one.transform.Find("StateText").GetComponent<Text>().text
                            = LanguageSystem.Instance.getText("LoginController", "full");
                        one.transform.Find("StateText").GetComponent<Text>().color = Color.red;
                        break;
                    case 2:
                        one.transform.Find("StateText").GetComponent<Text>().text
                            = LanguageSystem.Instance.getText("LoginController", "new_server");
                        one.transform.Find("StateText").GetComponent<Text>().color = Color.yellow;
                        break;
                    case 3:
                        one.transform.Find("StateText").GetComponent<Text>().text
                            = LanguageSystem.Instance.getText("LoginController", "maintain");
                        one.transform.Find("StateText").GetComponent<Text>().color = Color.grey;
                        break;
                }

				EventTriggerListener.Get(one).onClick = (GameObject go) =>
				{
					ChangeServer(ServerIndex.serverList[int.Parse(go.name)].serverId);
				};
			}
		}

		//更改服务器
		private void ChangeServer(int serverID)
		{
			var ServerIndex = LoginModel.Instance.ServerIndex;
			// An id that is not in the list leaves CurrentServer unchanged and keeps the panel
			// open.
			var vo = ServerIndex.serverList.FirstOrDefault(v => v.serverId == serverID);
			if (vo != null)
			{
				LoginModel.Instance.CurrentServer = vo;
				CloseChooseServer();
			}
		}

		private void CloseChooseServer()
		{
			// The panel is only deactivated once the shrink tween completes.
			View.transform.Find("ChooseSeverPanel").DOScale(new Vector3(0.1f, 0.1f), 0.1f).OnComplete(() =>
			{
				View.transform.Find("ChooseSeverPanel").gameObject.SetActive(false);
			});
		}


		public void loginSucess(JsonData data)
		{
			//是否已经创建了角色
			int isCreate = int.Parse(data["isCreate"].ToString());

			if (isCreate == 1)
			{
				// 还没有创建角色//展示创建界面
				showCreateNick();
			}
			else
			{
				// The user is stored before startgame so the game starts with it in place.
				UserModel.Instance.SetUserVO(data["user"].GetType<Model.VO.User.UserVO>());
				startgame();
			}
			// This runs after either branch, so the chat host and port are set after role creation
			// or startgame has already begun.
			if (data["serverInfo"] != null)
			{
				var chatPort = data["serverInfo"]["chatPort"].GetType<int>();
				var chatServer = data["serverInfo"]["chatServer"].GetType<string>();
				Framework.Config.Config.CHATPORT = chatPort;
				Framework.Config.Config.CHATHOST = chatServer;
			}
		}

        /// <summary>
        /// The name field, password field and server text slide 530 units to the sides over 0.25 s.
        /// Once the login button's slide ends, the mask and logo fade to black, and onSucceed runs
        /// when the logo fade completes.
        /// </summary>
        public void EnterGame(Action onSucceed)
        {
			//名称文本框 密码文本框 移出屏幕
            View.nameInput.transform.DOLocalMoveX(-530f, 0.25f);
            View.pwdInput.transform.DOLocalMoveX(530, 0.25f);
            View.serverText.transform.parent.DOLocalMoveX(-530, 0.25f);

			//点击按钮滑开
            View.loginBtn.transform.DOLocalMoveX(530f, 0.25f).OnComplete(() =>
                {
                    //遮罩渲染图
                    View.transform.Find("LoginMask").GetComponent<Image>().DOColor(Color.black, 0.25f);
                    //Logo
                    View.LogoImage.DOColor(Color.black, 0.25f).OnComplete(onSucceed.Invoke);

                });
        }

		//提交角色名称
		public void doCreateNick(string name,int sex)
		{
			// The request carries sex, name, the device fields from SppModel and the platform
			// name, and it is posted to User.main.
			var postData = new WWWForm();
			postData.AddField("sex", sex);
			postData.AddField("name", name);
			SppModel.Instance.setDeviceInfo(postData);
			postData.AddField("plat", MpassportController.Instance().PlatFormNameStr);

			HTTP.JsonAct("?act=User.main", postData, ret =>
			{
				if (ret.IsError == true)
				{
					// An error shows the server's message through the language system, slightly
					// below centre.
					TopMsgController.Instance.showLangMsg("server",ret.msg, new Vector3(0, -140, 0));
				}
				else
				{
					// On success, the opening dialog plays first. The user is stored, the game is
					// started and CreateRoleSuccess is reported only from its callback.
					DialogSystem.Instance.ShowOpeningDialog(() =>
					{
						UserModel.Instance.SetUserVO(ret.data["user"].GetType<Model.VO.User.UserVO>());
						startgame(true);
						MpassportController.Instance().SetGameStatus(GameStatusMode.CreateRoleSuccess, name,
							ret.Data.ToString());
					});
				}
			},true,false);
		}

		//进入游戏
		private void startgame(bool closeNickView = false)
		{
			// The name-creation view is closed only when the game is started from role creation.
			if (closeNickView)
				CreateNickController.Instance.Close();
			// The loading screen is shown only after the removal effect ends, but the application
			// init below starts at once.
			Close(LoginLoadingController.Instance.Show);
			ApplicationController.Instance.init();
		}

		//显示创建角色界面
		private void showCreateNick()
		{
			CreateNickController.Instance.Init();
		}

		/// <summary>
		/// 删除parentGameObject下的所有子物体
		/// </summary>
		public void RemoveAllChild(GameObject parentGameObject)
		{
			// Each child is detached before Destroy, which takes effect later, so childCount drops
			// on every pass and the loop ends.
			while(parentGameObject.transform.childCount > 0)
			{
				var t = parentGameObject.transform.GetChild(0);
				t.SetParent(null);
				UnityEngine.Object.Destroy(t.gameObject);
			}
		}

		public void Close(Action callback)
		{
			GameObject[] removeGameObject;
			// Without a ready platform, the name field, password field, server button and login
			// button are animated out. With one, the logout button is removed instead of the
			// password field.
			if (MpassportController.Instance().IsPlatReady == false)
			{
				removeGameObject = new GameObject[]
				{
					View.nameInput.gameObject,
					View.pwdInput.gameObject,
					View.ServerListBtn.gameObject,
					View.loginBtn.gameObject
				};
			}
			else
			{
				removeGameObject = new GameObject[]
				{
					View.nameInput.gameObject,
					View.ServerListBtn.gameObject,
					View.loginBtn.gameObject,
					View.logoutBtn.gameObject
				};
			}

			// After the effect, the view is closed with the parameterless Close, then the callback
			// runs.
			View.ShowRemoveEffect(removeGameObject, () =>
			{
				Close();
				callback();
			});
        }

        private static readonly LoginController mInstance = new LoginController();
        public static LoginController Instance => mInstance;
    }
}
