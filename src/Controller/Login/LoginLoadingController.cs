/*
 * Shows login loading progress. While shown, it ticks progress up by random steps until it reaches
 * at least 99. Close unregisters the tick, sets progress to 100 and closes on the next frame
 * before the callback runs.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Login;

namespace Galletor.Hunter.Controller.Login
{
    public class LoginLoadingController : BasicSceneController<LoginLoadingView>, ITick
    {
		private int _curProgress;
		private int _curStatus;

		public override void Show()
		{
			TimeManager.Instance.RegisterTick(this);

			_curStatus = 1;
			_curProgress = 0;
		    base.Show();
		}

        public void Close(Action callback)
        {
            TimeManager.Instance.UnRegisterTick(this);

            _curProgress = 100;
			View.SetProgress(_curProgress);
			M6Main.Instance.ExecuteAtNextFrame(delegate
		    {
				base.Close();
				callback();
		    });
        }

		public void SetStatus(int status)
		{
			_curStatus = status;
		}

    	public void Tick(float deltatime)
    	{
    		if (_curStatus < 1)
    			return;
    		if (_curProgress >= 99)
    		{
    			return;
    		}
    		// The integer Range excludes its maximum, so each step adds 0, 1 or 2. Starting from
    		// 98, progress can reach 100.
    		_curProgress += UnityEngine.Random.Range(0, 3);
    		View.SetProgress(_curProgress);
    	}

    	private static readonly LoginLoadingController mInstance = new LoginLoadingController();

		public static LoginLoadingController Instance
		{
			get { return mInstance; }
		}
	}
}
