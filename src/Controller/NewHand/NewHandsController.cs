/*
 * Runs a step-by-step tutorial overlay on top of the game UI. Init maps the player's saved
 * progress to an index into the guide sequence from StaticHttpData, shows the NewHands view and
 * has it invoke a method named "Step" plus the guide id at that index. Clicks on the grey
 * background panels go through ClickBG, which advances the index, reports progress with
 * User.updateNewHand once it passes UserModel.NewHand, and then invokes the next Step method or
 * LastStep. Step5, Step10 and Step12 open dialogs that also call ClickBG. The remaining methods
 * place a pointer prefab, a tip bubble and mask panels around a target, and Instance exposes one
 * shared controller.
 */
using static Galletor.Hunter.Framework.MonoView;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.NewHand;
using UnityEngine;
using Galletor.Hunter.Scene;
using Galletor.Hunter.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Map;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Controller.NewHand
{
	using System;
	using Galletor.Hunter.Framework.Config;
	using Galletor.Hunter.View.Equipment;
	using Galletor.Hunter.Combat;
	using Galletor.Hunter.Controller.Equipment;
	using Galletor.Hunter.Controller.CombatUI;

	using Galletor.Hunter.Framework.Language;
	using Galletor.Hunter.Framework.Dialog;

	
	using Framework.Log;
	using Hunter;
	using UnityEngine.UI;
	using Package;
	using Model.Equipment;
	using Attribute;
	using Galletor.Hunter.Controller.Props;
	
	public class NewHandsController : MonoViewController<NewHands>
	{
		/// <summary>
		/// Index into the guide sequence; GetPlayerGuide(step) turns it into the id that names the
		/// view's Step method.
		/// </summary>
		private int step                 = 0;
		/// <summary>
		/// Screen size that SetMask(Vector4) uses to size the panels measured from the screen
		/// centre.
		/// </summary>
		private int ScreenWidth          = 0;
		private int ScreenHeight         = 0;

		/// <summary>
		/// At most one pointer exists, because SetPoint and SetPointByGO destroy the previous one
		/// before creating another.
		/// </summary>
		private GameObject pointGO;
		private GameObject TipsGO;

		/// <summary>
		/// Makes ClickBG ignore clicks while an advance is in progress, including while the server
		/// call is pending; the completion path resets it.
		/// </summary>
		private bool isClick             = false;
		/// <summary>
		/// After ClickBG("package") runs once, later "package" calls are ignored until Init resets
		/// this flag.
		/// </summary>
		private bool package             = false;
		/// <summary>
		/// _mask and _bg1–_bg4 are cached in CreateView from the "Mask" child. SetMask(GameObject)
		/// uses them. They are separate from the BG1–BG4 found directly under the view, which
		/// OneMask and SetMask(Vector4) use.
		/// </summary>
		private Transform _mask;
		private Transform _bg1;
		private RectTransform _bgr1;
		private Transform _bg2;
		private RectTransform _bgr2;
		private Transform _bg3;
		private RectTransform _bgr3;
		private Transform _bg4;
		private RectTransform _bgr4;
		
		
		/// <summary>
		/// Step is the saved progress. The checks below run in order, and each one reads the guide
		/// id at the step as left by the earlier checks, so one remap can trigger a later one. For
		/// example, id 6 sets step to 4.
		/// </summary>
		public void Init(int Step)
		{
			
			// Sends finishNewHand first. Its callback destroys the view, re-enables
			// PlayLogFromServer and starts the combat UI when the response arrives.
			SkipNewHand();
			
			isClick                         =false;
			step                            =Step;
			package                         =false;

			if(StaticHttpData.Instance.GetPlayerGuide (step)==6)//set Cancle  hunter rank guide
			{
				step                        =4;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==7)//set fast fight tips guide 
			{
				// Reports progress with an empty callback and does not wait for it before jumping
				// to the new index.
				HTTP.JsonAct("?act=User.updateNewHand",null,(GameResponse ret)=> {
				});
				step                        =7;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==9||StaticHttpData.Instance.GetPlayerGuide (step)==10)//set gird  tips guide 
			{
				step                        =7;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==12)//set package Attribute   tips guide 
			{
				step                        =10;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==15)//set package Back    tips guide 
			{
				step                        =13;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==16)//set mine tips guide 
			{
				HTTP.JsonAct("?act=User.updateNewHand",null,(GameResponse ret)=> {
				});
				// Moves past this guide entry after reporting it, so the next check reads the
				// following id.
				step++;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==18)//set mine  tips guide 
			{
				HTTP.JsonAct("?act=User.updateNewHand",null,(GameResponse ret)=> {
				});
				step++;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==22)//set mine  tips guide 
			{
				HTTP.JsonAct("?act=User.updateNewHand",null,(GameResponse ret)=> {
				});
				step++;	
			}
			if(StaticHttpData.Instance.GetPlayerGuide (step)==24)//set end 
			{
				step                        =22;	
			}

			// Tests the original parameter, not the remapped step, so Step 9 always ends at 12
			// whatever the checks above did.
			if(Step==9)
			{
				step                        =12;
			}

			// Only 1–23 show a step, and 24 advances through ClickBG. Any other value does nothing
			// beyond SkipNewHand.
			if(Step<24&&Step>0)
			{
				View.Show();
				
				// The method name comes from the guide id; for example, id 5 invokes Step5 on the
				// view.
				View.Invoke("Step"+StaticHttpData.Instance.GetPlayerGuide (step), 0);
			}else if(Step==24)
			{
				ClickBG();
			}
			

			

		}
		
		public void Step5()
		{
			// Two localized lines; the second has the player's VIP level substituted in.
			string content                  =LanguageSystem.Instance.getText("fight", "quick fight tips1")+"\n"+
				LanguageSystem.Instance.getReplaceTxt("fight","quick fight tips2",UserModel.Instance.Viplv,1);
			// Confirming advances step, removes the pointer and invokes Step7 directly, without
			// ClickBG's progress report.
			DialogSystem.Instance.ShowAffirmDialog(content, LanguageSystem.Instance.getText("fight", "quick fight"),()=>{
				step++;
				DestoryPoint();
				View.Invoke("Step7", 0);
			},null,true);
			// Advances right away, while the dialog is still open.
			ClickBG();
		}
		
		public void Step10(Model.Package.PackageInfoVO ItemInfo)
		{
			// Only item 11301 is accepted. Any other item is logged and the guide does not
			// advance.
			if(ItemInfo.itemId!=11301)
			{
				Galletor.Framework.Log.MLogger.LogError("NotHasItem 11301");
				return;
			}
			PropsController.PropsButton button =PropsController.PropsButton.Package;
			bool[] weaponBoold=new bool[]{true,false};
			DialogSystem.Instance.ShowItemTipsDialog(ItemInfo,(GameObject go)=>{
				EquipmentPart part                     =EquipmentPart.weapon;
				// Equips the item as the weapon, then opens the attribute panel and advances the
				// guide.
				EquipmentModel.Instance.EquipFixup (part, ItemInfo.itemId, ItemInfo.userItemId,()=>{
					AttributeController.Instance.Show();
					ItemInfo                    =null;
					ClickBG();
				});
				
			},button,weaponBoold);
			ClickBG();
		}
		
		public void Step12(EquipmentPart part)
		{
			DialogSystem.Instance.Show(EquipmentDialog.CreateEquip(part,(EquipmentVO vo)=>{
				EquipmentModel.Instance.EquipFixup(part,vo.ItemId,vo.UserItemId,()=>{
					AttributeController.Instance.View.SetData(UserModel.Instance.AttrUserInfoVO);
					AttributeController.Instance.View.showAttribte(true);
					ClickBG();
				});
				
			}));
			// Disables the equipment dialog's close button, so the player has to pick an item.
			// Find returns null if the path is missing, and the chained calls then throw.
			GameObject DialogLayer=GameObject.Find("Canvas/DialogLayer");
			DialogLayer.transform.Find("EquipmentDialog/Btn_Close").GetComponent<Button>().interactable=false;
			ClickBG();
		}
		
		/// <summary>
		/// 设置灰色区域 can 
		/// </summary>
		public void ClickBG(string name="")
		{	
			
			// A "package" click is refused if one was already handled; any click is refused while
			// isClick is set.
			if(isClick) 				return ;
			if(name=="package")	
			{
				if(package) 			return ;
				package=true;
			}


			isClick                    =true;
			OneMask();
			View.SetBGBtnInteractable (false);
			step++;
			// For example, if GetLastStep returns 24 and step reaches 24, LastStep runs and
			// isClick stays true, so later clicks are ignored.
			if(step>=StaticHttpData.Instance.GetLastStep())
			{
				
				View.Invoke("LastStep", 0);
			}else
			{
				
				int sid =StaticHttpData.Instance.GetPlayerGuide (step);
				// Steps up to the saved NewHand value are already recorded, so they move on at
				// once. Later steps wait for the server update and continue in its callback.
				if(step<=UserModel.Instance.NewHand)
				{
					View.Invoke("Step"+sid, 0);
					DestoryPoint();
					isClick                    =false;
					
				}else
				{
					HTTP.JsonAct("?act=User.updateNewHand",null,(GameResponse ret)=> {
					
						View.Invoke("Step"+sid, 0);
						DestoryPoint();
						isClick                    =false;
					},true);
				}
			}
		}

		private void SkipNewHand()
		{

			HTTP.JsonAct("?act=User.finishNewHand",null,(GameResponse ret)=> {
				View.DestoryGO();
				if(FindObjectOfType<PlayLogFromServer>() != null)
				{
					FindObjectOfType<PlayLogFromServer>().enabled = true;
				}
				M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());

			},true);
		}
		
		/// <summary>
		/// Places the pointer at the midpoint of the target's bottom edge, or its top edge when
		/// rotation is set. GetWorldCorners orders the corners bottom-left, top-left, top-right,
		/// bottom-right. For example, corners at y 100/160 and x 200/300 give (250,100), or
		/// (250,160) rotated.
		/// </summary>
		public void SetPointByGO(GameObject go,bool rotation,Transform parent)
		{
			
			Vector3[] corners = new Vector3[4];
			RectTransform rectT                = go.GetComponent<RectTransform>();
			rectT.GetWorldCorners(corners);
			
			
			float X                            =0;
			float Y                            =0;
			Y                                  =corners[0].y;
			if(rotation)
				Y                              =Y+(corners[1].y-corners[0].y);
			X                                  =corners[1].x+(corners[2].x-corners[1].x)/2;

			
			
			Vector3 point                      =new Vector3(X,Y,corners[0].z);
			
			if(pointGO!=null)
			{
				DestoryPoint();
			}
			UnityEngine.Object prefab 			=Resources.Load ("GUI/HUD/NewHandPoint") ;
			pointGO                            =Instantiate(prefab) as GameObject;
			pointGO.transform.SetParent(parent);
			// A world position, unlike SetPoint, which takes a local position in parent.
			pointGO.transform.position         =point;
			pointGO.transform.localScale       =Vector3.one;
			if(!rotation)
				pointGO.GetComponent<NewHandPoint>().Show();
			else
				pointGO.GetComponent<NewHandPoint>().ShowRotation();




		}
		
		public void SetPoint(Vector3 pos,bool rotation,Transform parent)
		{
			if(pointGO!=null)
			{
				DestoryPoint();
			}
			UnityEngine.Object prefab 			=Resources.Load ("GUI/HUD/NewHandPoint") ;
			pointGO                            =Instantiate(prefab) as GameObject;
			pointGO.transform.SetParent(parent);
			pointGO.transform.localPosition    =pos;
			pointGO.transform.localScale       =Vector3.one;
			if(!rotation)
				pointGO.GetComponent<NewHandPoint>().Show();
			else
				pointGO.GetComponent<NewHandPoint>().ShowRotation();
		}
		public void DestoryPoint()
		{
			if(pointGO==null)	return;
			Destroy (pointGO);
			pointGO                     =null;
		}
		
		
		/// <summary>
		/// Keeps the prefab's width and sets its height to the text's preferred height plus 40; for
		/// example, a preferred height of 60 gives 100.
		/// </summary>
		public void SetTipsDialog(Transform parent, string text,Vector3 pos)
		{
			
			if(TipsGO!=null)
			{
				DestoryTips();
			}
			TipsGO                          =DisplayUtils.CreateUiToParent("GUI/HUD/NewHandTips",parent);
			TipsGO.transform.Find("Text").GetComponent<Text>().text=text;
			float X                         =TipsGO.GetComponent<RectTransform>().sizeDelta.x;
			TipsGO.GetComponent<RectTransform>().sizeDelta=new Vector2(X,TipsGO.transform.Find("Text").GetComponent<Text>().preferredHeight+40);
			TipsGO.transform.localPosition  =pos;

		}
		
		
		public void DestoryTips()
		{
			if(TipsGO==null)		return;
			Destroy (TipsGO);
			TipsGO                          =null;
		}

		/// <summary>
		/// Leaves only BG1 shown and hides BG2–BG4 and the Mask group, between steps.
		/// </summary>
		public void OneMask()
		{
			for (int i = 2; i < 5;i ++) {
				View.transform.Find ("BG" + i).gameObject.SetActive (false);
			}
			_mask.gameObject.SetActive (false);
			View.transform.Find ("BG" + 1).gameObject.SetActive (true);
		}

		
		/// <summary>
		/// pos is x,y = target centre and z,w = target width and height, measured from the screen
		/// centre. With a height of 800, y 100 and w 60, BG1 is 400−100−30=270 tall and BG2 is
		/// 400+100−30=470. BG3 and BG4 fill left and right at height w.
		/// </summary>
		public void SetMask(Vector4 pos)
		{
			Galletor.Framework.Log.MLogger.Log ("SetMask....");
			Transform t = View.CachedTransform;
			_mask.gameObject.SetActive (false);
			for (int i = 1; i < 5;i ++) {
				t.Find ("BG" + i).gameObject.SetActive (true);
			}
			t.Find ("BG" + 1).GetComponent<RectTransform> ().sizeDelta = new Vector2 (t.Find ("BG" + 1).GetComponent<RectTransform> ().sizeDelta.x, (0.5f * ScreenHeight - pos.y - pos.w * 0.5f));
			t.Find ("BG" + 2).GetComponent<RectTransform> ().sizeDelta = new Vector2 (t.Find ("BG" + 2).GetComponent<RectTransform> ().sizeDelta.x, (0.5f * ScreenHeight + pos.y - pos.w * 0.5f));
			t.Find ("BG" + 3).GetComponent<RectTransform> ().sizeDelta = new Vector2 (0.5f * ScreenWidth + pos.x - pos.z * 0.5f, pos.w);
			t.Find ("BG" + 3).localPosition = new Vector3 (t.Find ("BG" + 3).localPosition.x, pos.y);
			t.Find ("BG" + 4).GetComponent<RectTransform> ().sizeDelta = new Vector2 (0.5f * ScreenWidth - pos.x - pos.z * 0.5f, pos.w);
			t.Find ("BG" + 4).localPosition = new Vector3 (t.Find ("BG" + 4).localPosition.x, pos.y);
		}
		
		
		/// <summary>
		/// Moves each Mask panel to a corner of the target in world space. It reads the resulting
		/// anchored offset as the distance to the panel's anchor, then resets the position and uses
		/// that distance as the size.
		/// </summary>
		public void SetMask(GameObject go)
		{
			for (int i = 1; i < 5;i ++) {
				View.CachedTransform.Find("BG" + i).gameObject.SetActive (false);
			}

			_mask.gameObject.SetActive (true);

			Vector3[] corners = new Vector3[4];
			RectTransform rectT                = go.GetComponent<RectTransform>();
			rectT.GetWorldCorners(corners);
			

			// Screen width in canvas units, after dividing by the canvas scale factor.
			float width						=Screen.width/M6Main.Instance.ScaleFactor;

			_bg2.position = corners[0];
			Vector3 v3 = _bgr2.anchoredPosition3D;
			_bgr2.anchoredPosition = Vector2.zero;
			_bgr2.sizeDelta = new Vector2 (width, Math.Abs(v3.y));
			_bg1.position = corners [1];
			Vector3 v32 = _bgr1.anchoredPosition3D;
			_bgr1.anchoredPosition = Vector2.zero;
			_bgr1.sizeDelta = new Vector2 (width, Math.Abs(v32.y));
			_bg3.position = corners [1];
			Vector3 v33 = _bgr3.anchoredPosition3D;
			// The side panels share BG1's vertical offset and take their height from the target's
			// sizeDelta.y.
			_bgr3.anchoredPosition = new Vector3 (0, v32.y, 0);
			_bgr3.sizeDelta = new Vector2 (v33.x, rectT.sizeDelta.y);
			_bg4.position = corners [3];
			Vector3 v34 = _bgr4.anchoredPosition3D;
			_bgr4.anchoredPosition = new Vector3 (0, v32.y, 0);
			_bgr4.sizeDelta = new Vector2 (Math.Abs(v34.x), rectT.sizeDelta.y);

		}
		
		protected override void OnBind(NewHands view)
		{
			base.OnBind(view);
			Transform t=view.CachedTransform;
			
			for (int i = 1; i < 5; i ++)
			{
				// Clears listeners before adding ClickBG, so binding again does not stack
				// handlers; the skip button's listener is added without clearing.
				t.Find("BG"+i).GetComponent<Button>().onClick.RemoveAllListeners();
				t.Find("BG"+i).GetComponent<Button>().onClick.AddListener(() => ClickBG());
			}
			view.SkipBtn.onClick.AddListener(() => SkipNewHand());
		}
		

		

		
		/// <summary>
		/// CreateView 
		/// </summary>
		protected override NewHands CreateView()
		{
			
			
			// Parents the view under the scene object "NewHandLayer" and caches the Mask panels.
			// The prefab needs a Mask child holding BG1–BG4, or the lookups below throw.
			CreateViewRequest<NewHands> request = MonoView.Create<NewHands>();
			//为Panel的对象赋名
			request.View.name        = LayerTagNames.NewHandLayer;
			request.View.Controller  = this;
			GameObject go=GameObject.Find("NewHandLayer");
			//初始化UI
			request.View.transform.SetParent(go.transform);
			request.View.transform.localPosition = Vector3.zero;
			request.View.transform.localScale    = Vector3.one;
			
			if (request.View.transform as RectTransform)
			{
				(request.View.transform as RectTransform).sizeDelta = Vector2.zero;
			}
			Transform t                          =request.View.transform;
			_mask = t.Find ("Mask");
			_bg1 = _mask.Find ("BG" + 1);
			_bgr1 = _bg1.GetComponent<RectTransform> ();
			_bg2 = _mask.Find ("BG" + 2);
			_bgr2 = _bg2.GetComponent<RectTransform> ();
			_bg3 = _mask.Find ("BG" + 3);
			_bgr3 = _bg3.GetComponent<RectTransform> ();
			_bg4 = _mask.Find ("BG" + 4);
			_bgr4 = _bg4.GetComponent<RectTransform> ();
			return request.View;
		}
		/// <summary>
		/// Removes the pointer and tip, then destroys everything under NewHandLayer, including the
		/// view.
		/// </summary>
		public void Clear()
		{
			DestoryPoint();
			DestoryTips();
			GameObject newHandLayer                 =GameObject.Find("NewHandLayer");
			if(newHandLayer!=null)
			{
				DisplayUtils.DestoryAllChildren(newHandLayer.transform);
			}
		}
		
		/// <summary>
		/// One instance, created when the class is first used, is shared by every caller.
		/// </summary>
		public static NewHandsController Instance
		{
			get
			{
				return mInstance;
			}
		}
		
		/// <summary>
		/// 标识实例
		/// </summary>
		private readonly static NewHandsController mInstance=new NewHandsController();
	}
}
