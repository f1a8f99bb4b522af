/*
 * Runs at game start and stays alive across scenes. Awake publishes the instance and builds the
 * persistent UI 3D camera and combat objects. Start touches the framework singletons, initializes
 * the platform SDK, starts the resource update, waits for it, then opens the server list and
 * login. It also offers shared services: a per-frame tick for registered IUpdatable objects,
 * delayed or next-frame callbacks run as coroutines on this object, and counted input locking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Resource;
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
        /// <summary>
        /// Set in Awake, so other code can use it only after this object has awakened.
        /// </summary>
        public static M6Main Instance { get; private set; }

        private readonly List<IUpdatable> mUpdatables = new List<IUpdatable>();
        /// <summary>
        /// Nesting depth of LockInput calls; input returns only when it drops back to zero.
        /// </summary>
        private int mInputLocks;

        /// <summary>
        /// UI 缩放：设计分辨率 640x960
        /// </summary>
        public float ScaleFactor
        {
            get
            {
                // Wide screens scale by height and tall ones by width. For example, 1536x2048
                // gives 2048/960 ≈ 2.13, while 1080x1920 (1080 < 1344) gives 1080/640 = 1.69.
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
            // Kept across scene loads, so Instance, its coroutines and the registered updatables
            // persist.
            DontDestroyOnLoad(gameObject);

            //第一个场景里的 3D 界面相机：角色、神器、神格的模型显示在界面上（属性、神格、创建角色、战斗界面都找它）
            var ui3dCamera = new GameObject("UI3DCamera");
            ui3dCamera.AddComponent<Camera>();
            ui3dCamera.AddComponent<UI3DCamera>();
            DontDestroyOnLoad(ui3dCamera);

            loadCombatScene();
        }

        /// <summary>
        /// 战斗场景（build index 1）的对象：战斗相机、战斗 HUD 画布、战报播放器（自动战斗先关着）。
        /// 场景资源不在：它的画布按名字一找就是空占位，CombatUIController 便不再加载场景，所以开始时就建好，画布先不显示
        /// </summary>
        private void loadCombatScene()
        {
            var combatCamera = new GameObject("CombatCamera");
            // The real Camera sits on a child, so CombatCamera and CameraShake on the parent can
            // move it.
            new GameObject("Camera").AddComponent<Camera>().transform.SetParent(combatCamera.transform, false);
            combatCamera.AddComponent<Galletor.Hunter.Combat.Cameras.CombatCamera>();
            combatCamera.AddComponent<Galletor.Hunter.Combat.Effects.CameraShake>();

            var hud = GameObject.Find("Canvas - CombatHud");
            // The HUD canvas exists from the start but stays hidden until combat shows it.
            hud.AddComponent<Canvas>().enabled = false;
            hud.AddComponent<Galletor.Hunter.Combat.Huds.CombatHud>();

            var player = new GameObject("CombatLogPlayer");
            // Components are added while the object is inactive, so their Awake calls wait until
            // it is activated. Because PlayLogFromServer is disabled first, its OnEnable doesn't
            // run on activation.
            player.SetActive(false);
            player.AddComponent<Galletor.Hunter.Combat.CombatLogPlayer>();
            player.AddComponent<Galletor.Hunter.Combat.PlayLogFromServer>().enabled = false;
            player.SetActive(true);
        }

        private IEnumerator Start()
        {
            //框架
            var time = TimeManager.Instance;
            var ui = UISystem.Instance;
            var dialog = DialogSystem.Instance;

            //平台 SDK
            MpassportController.Instance().InitSDK();

            //资源更新：注册表在游戏服务器上，资源包的 CDN 也用它的地址；与本地资源版本比较，变了的包重新下载，更新完（或失败）再登录
            var resources = ResourceSystem.Instance;
            resources.Initialize(new ResourceSystemConfig { CdnRoot = Framework.Config.Config.HTTPROOT, UpdateMode = UpdateMode.ONLINE });
            resources.BeginUpdate(true);
            LoadingViewController.Instance.Show("update");
            // The loop exits as soon as the update leaves Unchecked or progress reaches 1, so
            // login also follows a failed check.
            while (resources.Status == ResourceStatus.Unchecked && resources.Progress < 1)
            {
                yield return null;
            }
            LoadingViewController.Instance.close("update");

            //服务器列表 + 登录界面
            SppController.Instance.InitStart(false);
        }

        private void Update()
        {
            // Iterates over a snapshot, so an updatable can register others during Update; the new
            // ones first tick on the next frame.
            foreach (IUpdatable updatable in mUpdatables.ToArray())
            {
                updatable.Update();
            }
        }

        public void RegisterUpdatable(IUpdatable updatable)
        {
            // Duplicates are ignored, so each object ticks once per frame. Nothing here removes
            // entries.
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
            // Disabling the current EventSystem blocks UI input for as long as any lock is held.
            EventSystem.current.enabled = false;
        }

        public void UnlockInput()
        {
            // The count never goes below zero; an extra unlock just re-enables input.
            if (mInputLocks > 0)
            {
                mInputLocks--;
            }
            if (mInputLocks == 0)
            {
                // Example: two locks then one unlock leave input blocked; the second unlock
                // restores it.
                EventSystem.current.enabled = true;
            }
        }

        private IEnumerator delayExecute(float delayTime, Action callback)
        {
            yield return new WaitForSeconds(delayTime);
            // The callback runs on this object's coroutine; it is skipped if this object is
            // disabled or destroyed first.
            callback();
        }

        private IEnumerator executeAtNextFrame(Action callback)
        {
            yield return null;
            callback();
        }
    }
}
