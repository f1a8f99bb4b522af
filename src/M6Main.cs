using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Platform;

namespace Galletor.Hunter
{
    /// <summary>
    /// 游戏入口：第一个场景里挂着的 MonoBehaviour。
    /// 启动框架单例，初始化平台 SDK，然后进入登录（服务器列表、登录界面）。
    /// </summary>
    public class M6Main : MonoBehaviour
    {
        public static M6Main Instance { get; private set; }

        private readonly List<IUpdatable> mUpdatables = new List<IUpdatable>();
        private int mInputLocks;

        /// <summary>
        /// UI 缩放：设计分辨率 640x960
        /// </summary>
        public float ScaleFactor
        {
            get
            {
                if (Screen.width >= 0.7f * Screen.height)
                {
                    return Screen.height * 1f / 960;
                }
                return Screen.width * 1f / 640;
            }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            //框架
            var time = TimeManager.Instance;
            var ui = UISystem.Instance;
            var dialog = DialogSystem.Instance;

            //平台 SDK
            MpassportController.Instance().InitSDK();

            //服务器列表 + 登录界面
            SppController.Instance.InitStart(false);
        }

        private void Update()
        {
            foreach (IUpdatable updatable in mUpdatables.ToArray())
            {
                updatable.Update();
            }
        }

        public void RegisterUpdatable(IUpdatable updatable)
        {
            if (!mUpdatables.Contains(updatable))
            {
                mUpdatables.Add(updatable);
            }
        }

        /// <summary>
        /// delayTime 秒后执行
        /// </summary>
        public void DelayExecute(float delayTime, Action callback)
        {
            StartCoroutine(delayExecute(delayTime, callback));
        }

        /// <summary>
        /// 下一帧执行
        /// </summary>
        public void ExecuteAtNextFrame(Action callback)
        {
            StartCoroutine(executeAtNextFrame(callback));
        }

        /// <summary>
        /// 锁住触屏（可嵌套），全部解锁后恢复
        /// </summary>
        public void LockInput()
        {
            mInputLocks++;
            EventSystem.current.enabled = false;
        }

        public void UnlockInput()
        {
            if (mInputLocks > 0)
            {
                mInputLocks--;
            }
            if (mInputLocks == 0)
            {
                EventSystem.current.enabled = true;
            }
        }

        private IEnumerator delayExecute(float delayTime, Action callback)
        {
            yield return new WaitForSeconds(delayTime);
            callback();
        }

        private IEnumerator executeAtNextFrame(Action callback)
        {
            yield return null;
            callback();
        }
    }
}
