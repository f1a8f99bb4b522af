/*
 * Plays a Unit model's legacy animation clips and returns the model to idle. Each Play method
 * passes its clip change to run, which calls it at once after OnUnitModelLoaded has finished setup
 * and queues it otherwise. Update drains one queued call per frame once Root exists. When no clip
 * is playing, Update picks std for a living unit and die for a dead one. Mounted units, where
 * mount is non-zero, use r_ rider clips and also play the matching clip on the mount's own
 * Animation.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Galletor.Hunter.Combat.Data.AnimationEvents;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Combat.Effects
{
    public class UnitAnimation : MonoBehaviour
    {
        private Unit mUnit;
        /// <summary>
        /// Calls made before the model was ready, replayed in arrival order at one per Update.
        /// </summary>
        private readonly Queue<Action> mActionQueue = new Queue<Action>();
        /// <summary>
        /// Reset at the start of each model load, so calls made during setup are queued, and set
        /// again once createAnimations has run.
        /// </summary>
        private bool mIsInitialized;

        public Animation Root { get; private set; }

        public AnimationEventSignal Signal { get; private set; }

        public void PlayAttack()
        {
            run(delegate
            {
                Root.Play("atk");
            });
        }

        /// <summary>
        /// 临时测试技能动作效果用，改成对应动作播放
        /// </summary>
        /// <param name="clipName"></param>
        /// <param name="speed"></param>
        public void PlayCustom(string clipName, float speed)
        {
            run(delegate
            {
                // PlayQueued with PlayNow starts the clip at once as its own state, so the speed
                // applies to this play only.
                AnimationState animationState = Root.PlayQueued(clipName, QueueMode.PlayNow);
                animationState.speed = speed;
            });
        }

        public void PlayDeath()
        {
            run(delegate
            {
                if (mUnit.Properties.mount != 0)
                {
                    Root.Play("r_die");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("die");
                    }
                }
                else
                {
                    Root.Play("die");
                }
            });
        }

        public void PlayRun()
        {
            run(delegate
            {
                if (mUnit.Properties.mount != 0)
                {
                    // While running mounted, the rider holds r_std and only the mount plays run.
                    Root.Play("r_std");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("run");
                    }
                }
                else
                {
                    Root.Play("run");
                }
            });
        }

        public void PlaySpell()
        {
        }

        public void PlayStand()
        {
            run(delegate
            {
                if (mUnit.Properties.mount != 0)
                {
                    Root.Play("r_std");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("std");
                    }
                }
                else
                {
                    Root.Play("std");
                }
            });
        }

        public void Stop()
        {
            run(delegate
            {
                Root.Stop();
            });
        }

        protected void Awake()
        {
            mUnit = GetComponent<Unit>();
        }

        protected void OnUnitDead()
        {
            // Death sounds play only while the combat view is active and enabled, and a unit that
            // is neither player nor monster gets none. PlayDeath runs in every case.
            if (this.mUnit.Properties.IsPlayer && CombatUIController.Instance.View.isActiveAndEnabled)
            {
                AudioManager.Instance.PlayDie();
            }
            else if (this.mUnit.Properties.IsMonster && CombatUIController.Instance.View.isActiveAndEnabled)
            {
                AudioManager.Instance.PlayMDie();
            }
            PlayDeath();
        }

        /// <summary>
        /// Runs on each model load. Monsters get a random turn of 0 to 359 degrees about the up
        /// axis.
        /// </summary>
        protected void OnUnitModelLoaded()
        {
            mIsInitialized = false;

            createAnimations();

            if (mUnit.Properties.IsMonster)
            {
                transform.Rotate(Vector3.up, new System.Random().Next(0, 360));
            }

            mIsInitialized = true;
        }

        protected void Update()
        {
            // Nothing, including the queue, is processed until a model has supplied Root.
            if (Root == null) return;

            if (mActionQueue.Count > 0)
            {
                var action = mActionQueue.Dequeue();
                action.Invoke();
            }

            // When a clip stops, the model falls back to std or die according to IsAlive, going
            // through run like any other call.
            if (!Root.isPlaying)
            {
                if (mUnit.Properties.IsAlive)
                {
                    PlayStand();
                }
                else
                {
                    PlayDeath();
                }
            }
        }

        /// <summary>
        /// An AnimationEventSignal is added and configured only when the model root lacks one; a
        /// root that already has one keeps its event data and scale. The event file path repeats
        /// the resource id, so ResId 1001 gives Models/Units/1001/1001.
        /// </summary>
        private void createAnimations()
        {
            Signal = mUnit.Model.Root.GetComponent<AnimationEventSignal>();
            if (Signal == null)
            {
                Signal = mUnit.Model.Root.AddComponent<AnimationEventSignal>();
                var assetPath = string.Format("Models/Units/{0}/{0}", mUnit.Model.ResId);
                TextAsset asset = Resources.Load<TextAsset>(assetPath);
                if (asset == null || asset.text == null)
                {
                    Debug.LogWarning("Can't load animation event signal config -> " + mUnit.Model.ResId);
                }
                else
                {
                    Signal.EventInfo = JsonConvert.DeserializeObject<AnimationEventInfo>(asset.text);
                    float scale = Signal.EventInfo.Scale;
                    // A zero or missing scale leaves the model's own scale unchanged.
                    if (scale > 0)
                    {
                        Signal.gameObject.transform.localScale = new Vector3(scale, scale, scale);
                    }
                }
            }

            Root = mUnit.Model.Root.GetComponent<Animation>();
            // Turning off autoplay and stopping hands clip control to this component. With nothing
            // playing, the next Update starts std or die.
            Root.playAutomatically = false;
            Root.Stop();
        }

        private void run(Action action)
        {
            if (mIsInitialized)
            {
                action.Invoke();
            }
            else
            {
                mActionQueue.Enqueue(action);
            }
        }
    }
}
