/*
 * Base for full-screen scenes built on MonoView. Showing waits a frame, then hides other UI layers
 * and optionally the combat UI. Closing locks input, removes and disposes the scene's layer, and
 * unlocks input after a short delay. Disposal raises Closed before the base cleanup. A helper
 * fetches typed components from child paths.
 */
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Topfight;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.View.Activity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util.TimerUtil;
using Galletor.Hunter.Controller.Activity.DialActivity;
using Galletor.Hunter.Controller.Activity.StrengthenActivity;
using System.Collections.Generic;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Net;
using LitJson;
using Galletor.Hunter.Framework.Control;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.Activity.StrengthenActivity;
using Galletor.Hunter.Model.Effect;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.MainUI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Task;
using Galletor.Hunter.Controller.TopMsg;

namespace Galletor.Hunter.View
{

	public class SceneBase : MonoView
	{
		/// <summary>
		/// Raised from OnDispose, so listeners run on any disposal, not only after Close.
		/// </summary>
		public event EventHandler Closed;

		/// <summary>
		/// When true, showing the scene also hides the combat UI; a subclass can set it to false to
		/// keep the combat UI visible.
		/// </summary>
		public bool isHideCombat = true;
		
		/// <summary>
		/// Defaults to true; subclasses read and change it through DisposeImmediateOnClose.
		/// </summary>
		private bool mDisposeImmediateOnClose = true;

		protected bool DisposeImmediateOnClose {
			get { return mDisposeImmediateOnClose; }
			set { mDisposeImmediateOnClose = value; }
		}
		
		public virtual void Close()
		{
			// Input stays locked until the close coroutine finishes its delay. The coroutine runs
			// on M6Main because this view's own layer is disposed inside it.
			M6Main.Instance.LockInput();
			M6Main.Instance.StartCoroutine(close());
		}

		public void Home()
		{
			//隐藏场景而不关闭
			UISystem.Instance.Home();
		}

		protected T GetComponentInChild<T>(string path) where T : UnityEngine.Component
		{
			// The path is relative to this view's transform. A missing child or component logs a
			// warning and returns null, so callers must check the result.
			Transform tf = CachedTransform.Find(path);
			if (tf == null)
			{
				Debug.LogWarning("Can't find child " + path);
				return null;
			}
			T result = tf.GetComponent<T>();
			if (result == null)
			{
				Debug.LogWarning("Can't find component " + typeof(T).Name + " in child " + path);
				return null;
			}
			return result;
		}

		protected override void OnDispose()
		{
			if (Closed != null)
			{
				// Closed fires before base.OnDispose runs, so listeners see the view before the
				// base cleanup.
				Closed(this, EventArgs.Empty);
			}
			base.OnDispose();
		}

		protected override void OnShow()
		{
			// The work is deferred by one frame, and the guard skips it if the scene was disposed
			// or began disposing in between.
			M6Main.Instance.ExecuteAtNextFrame(delegate
			{
				if (IsDisposed || IsDisposing)
				{
					return;
				}
				UISystem.Instance.InactiveAllButLayer(this.gameObject);
				if (isHideCombat)
				{
					CombatUIController.Instance.hideCombat();
				}
			});
		}

		protected override void OnStart()
		{
			base.OnStart();
		}

		

		/// <summary>
		/// 打开关闭界面，关闭界面延迟针对入场所有界面都做了动效  
		/// </summary>
		/// <returns></returns>
		System.Collections.IEnumerator close()
		{
			UILayer layer = UISystem.Instance.GetLayer(CachedGameObject);
			UISystem.Instance.RemoveLayer(layer);
			// The layer is removed from UISystem before it is disposed; the input unlock then
			// waits 0.3 seconds.
			layer.Dispose(false);
			
			yield return new WaitForSeconds(0.3f);

			M6Main.Instance.UnlockInput();
		}

	
	}
}
