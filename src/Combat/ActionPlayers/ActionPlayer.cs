/*
 * Plays one combat-log action as a coroutine, choosing its behaviour from the configured handler
 * id. Attack and skill handlers animate the attacker and wait until the hit moment. Damage, crit,
 * heal, mp, buff and dead handlers change the unit and show HUD feedback at once. After the
 * handler finishes, every child in `to` and then every child in `effect` is handed back to the
 * CombatLogPlayer's Play, one after another. As a result, targets are only resolved once the
 * attacker's hit delay has passed. Handler options such as clip, speed, effect and delay come from
 * the config's JSON parameters through getParam.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    /// <summary>
    /// 播放战报中的一个动作：按配置的 handler 表现攻击、技能、伤害、暴击（震屏）、闪避、治疗、回蓝、加 buff、死亡，
    /// 再依次播放它的目标（to）和附加效果（effect）
    /// </summary>
    public class ActionPlayer
    {
        //攻击动作到命中的默认时间
        private const float DefaultHitDelay = 0.3f;

        private readonly CombatLogPlayer mPlayer;
        private readonly ActionConfigInfo mConfig;

        public ActionPlayer(CombatLogPlayer player, ActionConfigInfo config)
        {
            mPlayer = player;
            mConfig = config;
        }

        public IEnumerator Play(ActionInfo action)
        {
            // A null config gives a null handler, which matches no case, so only the children are
            // played.
            string handler = mConfig != null ? mConfig.HandlerId : null;
            // The unit this action applies to; attack and skill look up the attacker from `from`
            // instead.
            Unit unit = action.id != null ? mPlayer.Map.GetUnitById(action.id) : null;
            switch (handler)
            {
                case "attack":
                    yield return mPlayer.StartCoroutine(playAttack(action));
                    break;
                case "skill":
                    //val：技能初始 id，当前玩家的技能进入冷却、扣蓝
                    Unit caster = action.@from != null ? mPlayer.Map.GetUnitById(action.@from.id) : null;
                    // Looks the skill up by its initial id, so the cast still works after the
                    // skill has changed from that initial id.
                    UnitSkill skill = caster != null ? caster.Skills.GetSkillByInitialId(action.val) : null;
                    if (skill != null)
                    {
                        // Cast runs before the animation, so cooldown and MP cost apply at once
                        // rather than at hit time.
                        skill.Cast();
                    }
                    yield return mPlayer.StartCoroutine(playAttack(action));
                    break;
                case "damage":
                case "crit":
                    if (unit != null)
                    {
                        // The text shows the negated value, and the crit flag picks the crit
                        // style; for example, val 120 on a unit with 500 HP shows -120 and leaves
                        // 380.
                        mPlayer.Hud.ShowFloatText(unit, -action.val, handler == "crit");
                        unit.Properties.SetHp(unit.Properties.Hp - action.val);
                        if (handler == "crit")
                        {
                            // Searches the scene for a CameraShake on every crit; with none
                            // present, the damage still applies with no shake.
                            CameraShake shake = Object.FindObjectOfType<CameraShake>();
                            if (shake != null)
                            {
                                shake.Play();
                            }
                        }
                    }
                    break;
                case "dodge":
                    if (unit != null)
                    {
                        mPlayer.Hud.ShowDodgeTextImg(unit);
                    }
                    break;
                case "heal":
                    if (unit != null)
                    {
                        mPlayer.Hud.ShowFloatText(unit, action.val, false);
                        unit.Properties.SetHp(unit.Properties.Hp + action.val);
                    }
                    break;
                case "mp":
                    if (unit != null)
                    {
                        mPlayer.Hud.ShowMpFloatText(unit, action.val);
                        unit.Properties.SetMp(unit.Properties.Mp + action.val);
                    }
                    break;
                case "buff":
                    //val：buff id，持续时间取战斗配置的 buffs（0 为一直有效）
                    if (unit != null && unit.Properties.IsAlive)
                    {
                        // The buff's Id and Duration are set right after Add; a duration missing
                        // from config keeps the buff's own value.
                        UnitBuff buff = unit.Buffs.Add<UnitBuff>(action.val);
                        buff.Id = action.val;
                        buff.Duration = getBuffDuration(action.val, buff.Duration);
                    }
                    break;
                case "dead":
                    // Only a living unit is zeroed, so a repeated dead entry changes nothing.
                    if (unit != null && unit.Properties.IsAlive)
                    {
                        unit.Properties.SetHp(0);
                    }
                    break;
            }
            // Targets play first and effects second, and each child finishes before the next
            // starts.
            yield return mPlayer.StartCoroutine(playChildren(action.to));
            yield return mPlayer.StartCoroutine(playChildren(action.effect));
        }

        /// <summary>
        /// 攻击者播放攻击动作和特效，到命中时间再结算目标
        /// </summary>
        private IEnumerator playAttack(ActionInfo action)
        {
            Unit attacker = action.@from != null ? mPlayer.Map.GetUnitById(action.@from.id) : null;
            if (attacker == null || !attacker.Properties.IsAlive)
            {
                // A missing or dead attacker ends the coroutine with no wait, so the targets that
                // follow play at once.
                yield break;
            }
            string clip = getParam<string>("clip", null);
            if (clip == null)
            {
                attacker.Animation.PlayAttack();
            }
            else
            {
                // A custom clip plays at the configured speed, which defaults to 1.
                attacker.Animation.PlayCustom(clip, getParam("speed", 1f));
            }
            string effect = getParam<string>("effect", null);
            if (effect != null)
            {
                attacker.Effect.Play(effect);
            }
            // -1 marks the delay as unset; any value of 0 or more, including 0, is used as it is.
            float hitDelay = getParam("delay", -1f);
            if (hitDelay < 0)
            {
                hitDelay = DefaultHitDelay;
                if (attacker.Animation.Signal != null)
                {
                    // With no custom clip, the "hit" event is read from the "atk" clip; for
                    // example, a hit event at 0.45 gives a wait of 0.45 instead of 0.3.
                    float eventTime = attacker.Animation.Signal.GetEventTime(clip ?? "atk", "hit");
                    if (eventTime >= 0)
                    {
                        hitDelay = eventTime;
                    }
                }
            }
            // Play waits for this before its children, so damage on the targets lands at the hit
            // moment.
            yield return new WaitForSeconds(hitDelay);
        }

        private IEnumerator playChildren(ActionInfo[] actions)
        {
            if (actions == null)
            {
                yield break;
            }
            foreach (ActionInfo child in actions)
            {
                yield return mPlayer.StartCoroutine(mPlayer.Play(child));
            }
        }

        private float getBuffDuration(int buffId, float defaultValue)
        {
            if (mPlayer.Config == null || mPlayer.Config.BuffConfigs == null)
            {
                return defaultValue;
            }
            // The first config with a matching id and a duration entry wins; later duplicates are
            // ignored.
            foreach (BuffConfigInfo buffConfig in mPlayer.Config.BuffConfigs)
            {
                if (buffConfig.Id == buffId && buffConfig.Parameter != null && buffConfig.Parameter["duration"] != null)
                {
                    return buffConfig.Parameter["duration"].ToObject<float>();
                }
            }
            return defaultValue;
        }

        private T getParam<T>(string name, T defaultValue)
        {
            if (mConfig == null || mConfig.Parameter == null)
            {
                return defaultValue;
            }
            JToken token = mConfig.Parameter[name];
            // A missing key gives defaultValue; a present value is converted to T with ToObject.
            return token == null ? defaultValue : token.ToObject<T>();
        }
    }
}
