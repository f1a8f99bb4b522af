/*
 * Holds the signed-in player's profile (UserVO), worn equipment (Equips) and artifact values in a
 * singleton, and exposes them through read-only properties. SetUserVO compares the incoming
 * profile with the previous one to fire level-up and VIP-change effects before replacing it. It
 * then raises userVOChanged and reports a login status when this is the first profile since
 * creation or Clear. RequestUserInfo fetches the profile, equipment and artifact values from the
 * server and pushes them through SetUserVO, SetEquips and SetArtifactValues. Most properties
 * dereference _userVO or _userEquips directly, so they require HasUserInfo and a non-null
 * equipment set first.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using System;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

namespace Galletor.Hunter.Model.User
{
    /// <summary>
    /// 用户信息数据Model
    /// </summary>
    class UserModel : Singleton<UserModel>, IModel
    {
        /// <summary>
        /// Every SetUserVO call sets this to true. RequestUserInfo's callback uses it to call
        /// TopMuiController.Bangding and then resets it to false.
        /// </summary>
        public bool Open = false;
        /// <summary>
        /// 刚登录时 isInit = true,发送TD数据上报
        /// </summary>
        bool isInit=false;
        /// <summary>
        /// 用户信息
        /// </summary>
        private UserVO _userVO;

        /// <summary>
        /// Null until SetEquips runs, and null again after Clear. The getters that check it return
        /// null; the other members that read it throw.
        /// </summary>
        private Equips _userEquips;

        /// <summary>
        /// Raised after the new profile is stored, so handlers already see the new values through
        /// this model.
        /// </summary>
        public event Action userVOChanged;

        /// <summary>
        /// 设置用户信息
        /// </summary>
        /// <param name="vo"></param>
        public void SetUserVO(UserVO vo)
        {
            // isInit is recomputed on each call. It is true only when no profile was held, which
            // is the first call or the first call after Clear.
            Open = true;
            isInit = false;
            if (_userVO == null)
            {
                isInit = true;
            }
            // The comparison with the previous profile must happen before _userVO is overwritten
            // below. With no previous profile, neither effect fires. Example: old lv 9 and new lv
            // 11 show the effect from 9 to 11.
            if (_userVO != null && vo.lv > _userVO.lv)
            {
                HUDController.Instance.ShowLvUpEffect(_userVO.lv,vo.lv);

                Platform.MpassportController.Instance().SetGameStatus(Platform.VO.GameStatusMode.UserLevelUp);
            }

            if (_userVO != null && vo.viplv != _userVO.viplv)
            {
                // The difference is passed as an absolute count, so a change from VIP 5 to 3 and a
                // change from 3 to 5 both pass 2.
                Controller.CombatUI.CombatUIController.Instance.VipLvChange(Math.Abs(vo.viplv - _userVO.viplv));
                Framework.Dialog.DialogSystem.Instance.ShowVIPLvUpdialog(vo.viplv);
            }
            _userVO = vo;

            if (userVOChanged != null)
            {
                userVOChanged();
            }

            // The login status is reported only after the userVOChanged listeners have run.
            if (isInit)//新号登录上报TD
            {
                Platform.MpassportController.Instance().SetGameStatus(Platform.VO.GameStatusMode.LoginSuccess);

            }
        }

        public void SetEquips(Equips equips)
        {
            _userEquips = equips;

        }

        /// <summary>
        /// Replaces ArtifactValues with the object built from the JSON node by the GetType
        /// extension.
        /// </summary>
        public void SetArtifactValues(JsonData jd)
        {
            ArtifactValues = jd.GetType<ArtifactValues>();
        }

        public ArtifactValues ArtifactValues
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取用户佩戴装备
        /// </summary>
        public EquipmentVO GetUserEquipment(EquipmentPart part)
        {
            // Returns null when no equipment set is held, when the slot is empty, or for a part
            // outside these ten.
            if (_userEquips == null)
            {
                return null;
            }

            switch (part)
            {
                case EquipmentPart.belt:
                    return _userEquips.belt == null ? null : _userEquips.belt.EquipmentVO;
                case EquipmentPart.clothe:
                    return _userEquips.clothe == null ? null : _userEquips.clothe.EquipmentVO;
                case EquipmentPart.helmet:
                    return _userEquips.helmet == null ? null : _userEquips.helmet.EquipmentVO;
                case EquipmentPart.jade:
                    return _userEquips.jade == null ? null : _userEquips.jade.EquipmentVO;
                case EquipmentPart.necklace:
                    return _userEquips.necklace == null ? null : _userEquips.necklace.EquipmentVO;
                case EquipmentPart.pant:
                    return _userEquips.pant == null ? null : _userEquips.pant.EquipmentVO;
                case EquipmentPart.ring1:
                    return _userEquips.ring1 == null ? null : _userEquips.ring1.EquipmentVO;
                case EquipmentPart.ring2:
                    return _userEquips.ring2 == null ? null : _userEquips.ring2.EquipmentVO;
                case EquipmentPart.shoe:
                    return _userEquips.shoe == null ? null : _userEquips.shoe.EquipmentVO;
                case EquipmentPart.weapon:
                    return _userEquips.weapon == null ? null : _userEquips.weapon.EquipmentVO;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same lookup as GetUserEquipment, but returns the slot's PackageInfoVO itself rather than
        /// its EquipmentVO.
        /// </summary>
        public PackageInfoVO GetUserEquipmentPackageInfoVO(EquipmentPart part)
        {
            if (_userEquips == null)
            {
                return null;
            }

            switch (part)
            {
                case EquipmentPart.belt:
                    return _userEquips.belt == null ? null : _userEquips.belt;
                case EquipmentPart.clothe:
                    return _userEquips.clothe == null ? null : _userEquips.clothe;
                case EquipmentPart.helmet:
                    return _userEquips.helmet == null ? null : _userEquips.helmet;
                case EquipmentPart.jade:
                    return _userEquips.jade == null ? null : _userEquips.jade;
                case EquipmentPart.necklace:
                    return _userEquips.necklace == null ? null : _userEquips.necklace;
                case EquipmentPart.pant:
                    return _userEquips.pant == null ? null : _userEquips.pant;
                case EquipmentPart.ring1:
                    return _userEquips.ring1 == null ? null : _userEquips.ring1;
                case EquipmentPart.ring2:
                    return _userEquips.ring2 == null ? null : _userEquips.ring2;
                case EquipmentPart.shoe:
                    return _userEquips.shoe == null ? null : _userEquips.shoe;
                case EquipmentPart.weapon:
                    return _userEquips.weapon == null ? null : _userEquips.weapon;
                default:
                    return null;
            }
        }


        /// <summary>
        /// 设置用户装备
        /// </summary>
        public void SetUserEquipment(EquipmentPart part, PackageInfoVO itemId)
        {
            // Requires a held equipment set, because _userEquips is not checked here. Passing null
            // empties the slot, and parts not listed are ignored.
            var vo = itemId;
            switch (part)
            {
                case EquipmentPart.belt:
                    _userEquips.belt = vo;
                    break;
                case EquipmentPart.clothe:
                    _userEquips.clothe = vo;
                    break;
                case EquipmentPart.helmet:
                    _userEquips.helmet = vo;
                    break;
                case EquipmentPart.jade:
                    _userEquips.jade = vo;
                    break;
                case EquipmentPart.necklace:
                    _userEquips.necklace = vo;
                    break;
                case EquipmentPart.pant:
                    _userEquips.pant = vo;
                    break;
                case EquipmentPart.ring1:
                    _userEquips.ring1 = vo;
                    break;
                case EquipmentPart.ring2:
                    _userEquips.ring2 = vo;
                    break;
                case EquipmentPart.shoe:
                    _userEquips.shoe = vo;
                    break;
                case EquipmentPart.weapon:
                    _userEquips.weapon = vo;
                    break;
            }
        }

        /// <summary>
        /// 请求更新用户信息
        /// </summary>
        public void RequestUserInfo()
        {
            // Uid reads _userVO.uid, so a profile must already be held before this request can be
            // built.
            WWWForm form = new WWWForm();
            form.AddField("uid", this.Uid);

            HTTP.JsonAct(UrlConfig.SHOW_USER_INFO, form, (ret) =>
            {
                // Order matters: SetUserVO runs first and raises userVOChanged while the equipment
                // and artifact values still hold the previous data.
                SetUserVO(ret.data["user"].GetType<UserVO>());
                SetEquips(ret.data["equip"].GetType<Equips>());
                SetArtifactValues(ret.Data["advance"]);
                AttrUserInfoVO userInfo = ret.data.GetType<AttrUserInfoVO>();

                int reforgeNum = userInfo.equip.reforgeNum;

                // SetUserVO has just set Open to true. Unless a userVOChanged handler cleared it,
                // this branch runs on each response and then sets Open back to false.
                if (Open)
                {
                    Framework.Common.Singleton<Controller.TopMsg.TopMuiController>.Instance.Bangding();
                    Open = !Open;
                }

            });
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string Uid
        {
            get
            {
                // Like most profile getters below, this throws when no profile is held.
                return _userVO.uid;
            }
        }

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string UserName
        {
            get
            {
                return _userVO.name;
            }
        }

        /// <summary>
        /// 等级
        /// </summary>
        public int Level
        {
            get
            {
                // Unlike the other profile getters, this one tolerates a missing profile and
                // returns 0.
                return _userVO == null ? 0 : _userVO.lv;
            }
        }

        /// <summary>
        /// 当前经验值
        /// </summary>
        public long Exp
        {
            get
            {
                return _userVO.exp;
            }
        }

        /// <summary>
        /// 升级经验值
        /// </summary>

        public double MaxExp
        {
            get
            {
                // Looks up the experience threshold for the current level in StaticHttpData.
                return StaticHttpData.Instance.GetRoleExp(_userVO.lv);
            }
        }

        /// <summary>
        /// 职业
        /// </summary>
        public int Career
        {
            get
            {
                return _userVO.career;
            }
        }

        /// <summary>
        /// 生命值
        /// </summary>
        public int HP
        {
            get
            {
                return _userVO.hp;
            }
        }

        /// <summary>
        /// 攻击力
        /// </summary>
        public int Attack
        {
            get
            {
                return _userVO.attack;
            }
        }

        /// <summary>
        /// 防御力
        /// </summary>
        public int Armor
        {
            get
            {
                return _userVO.armor;
            }
        }

        /// <summary>
        /// 金钱
        /// </summary>
        public long Gold
        {
            get
            {
                return _userVO.gold;
            }
        }

        /// <summary>
        /// 钻石
        /// </summary>
        public int Diamond
        {
            get
            {
                return _userVO.diamond;
            }
        }

        /// <summary>
        /// VIP等级
        /// </summary>
        public int Viplv
        {
            get
            {
                return _userVO.viplv;
            }
        }

        /// <summary>
        /// 战力
        /// </summary>
        public int MilitaryPower
        {
            get
            {
                Debug.Log("什么时候第一次调用战斗力");
                // Logs a debug line on every read. Adds 10 per reforge counted by the equipment
                // set to the profile's own power; for example, 5000 with 3 reforges gives 5030.
                // Both the profile and the equipment set must be held.
                return _userVO.MilitaryPower+_userEquips.reforgeNum*10;
            }
        }

        /// <summary>
        /// 技能
        /// </summary>
        public int[] Skills
        {
            get
            {
                return _userVO.skills;
            }
        }

        /// <summary>
        /// 神将进阶
        /// </summary>
        public int Likewise
        {
            get
            {
                return _userVO.likewise;
            }
        }

        /// <summary>
        /// 法宝进阶
        /// </summary>
        public int Eternal
        {
            get
            {
                return _userVO.eternal;
            }
        }

        /// <summary>
        /// 坐骑进阶
        /// </summary>
        public int Mount
        {
            get
            {
                return _userVO.mount;
            }
        }

        /// <summary>
        /// 装备合成
        /// </summary>
        public int Smelting
        {
            get
            {
                return _userVO.smelting;
            }
        }

        /// <summary>
        /// Static, so this one list is shared by all instances and survives Clear, which does not
        /// touch it.
        /// </summary>
        public static List<int> Totems = new List<int>();

        /// <summary>
        /// 技能点
        /// </summary>
        public int SkillPoint
        {
            get
            {
                return (int)_userVO.spoints;
            }
        }

        /// <summary>
        /// 公会技能点
        /// </summary>
        public int SkillPoint_ct
        {
            get
            {
                return _userVO.spoints_ct;
            }
        }

        /// <summary>
        /// 公会id，值为0时表示没有公会
        /// </summary>
        public long SocietyId
        {
            get
            {
                return _userVO.sociatyId;
            }
        }

        /// <summary>
        /// 当签索引，1代表未签到，0代表已经签到
        /// </summary>
        public bool canSign
        {
            get
            {
                // Returns true exactly when the stored sign value is 0.
                return _userVO.sign==0;
            }
        }

        /// <summary>
        /// 性别锁 0男，1女
        /// </summary>
        public int Sex
        {
            get
            {
                return _userVO.sex;
            }
        }

        /// <summary>
        /// 奉献值
        /// </summary>
        public int contribution
        {
            get 
            {
                return _userVO.contribution;
            }
        }

        /// <summary>
        /// 累计奉献值
        /// </summary>
        public int allContribute
        {
            get
            {
                return _userVO.totalContribution;
            }
        }

        /// <summary>
        /// 公会名称
        /// </summary>
        public string SocietyName
        {
            get
            {
                return _userVO.sociatyName;
            }
        }

        /// <summary>
        /// 声望
        /// </summary>
        public int Credit
        {
            get
            {
                return _userVO.credit;
            }
        }

        /// <summary>
        /// 队伍ID，为0表示没有队伍
        /// </summary>
        public long TeamId
        {
            get
            {
                return _userVO.teamId;
            }
        }

        /// <summary>
        /// 未读邮件数量
        /// </summary>
        public int MailNum
        {
            get
            {
                return _userVO.mailNum;
            }
        }

        /// <summary>
        /// 当前关数
        /// </summary>
        public int CurrentStage
        {
            get
            {
                return _userVO.currStage;
            }
        }

        /// <summary>
        /// 是否完成新手引导
        /// </summary>
        public int NewHand
        {
            get
            {
                return _userVO.newHand;
            }
        }

        /// <summary>
        /// VIP积分
        /// </summary>
        public int VipPoint
        {
            get
            {
                return _userVO.vipPoint;
            }
        }

        /// <summary>
        /// 入服时间
        /// </summary>
        public int JoinDays
        {
            get
            {
                // The seconds between server time and join time become a TimeSpan, and its whole
                // days plus one are returned, so the join day counts as day 1. Example: 90000
                // seconds is 1 day and 1 hour, giving 2; anything under 86400 gives 1.
                return new TimeSpan(0, 0, 0, TimeManager.NowServer - _userVO.joinTime).Days+1;
            }
        }

        /// <summary>
        /// 连续登录天数
        /// </summary>
        public int ContinueDays
        {
            get
            {
                return _userVO.continueDays;
            }
        }

        /// <summary>
        /// 当前称号
        /// </summary>
        public int CurrentTitle
        {
            get
            {
                return _userVO.currTitle;
            }
        }

        /// <summary>
        /// 总充值
        /// </summary>
        public int Recharge
        {
            get
            {
                return _userVO.recharge;
            }
        }

        /// <summary>
        /// 装备福利领取链表
        /// </summary>
        public int EquipupGift
        {
            get
            {
                return _userVO.EquipUpGift;
            }
        }

        /// <summary>
        /// 神将进阶福利
        /// </summary>
        public int LikewiseGift
        {
            get
            {
                return _userVO.likewiseGift;
            }
        }

        /// <summary>
        /// 法宝进阶福利
        /// </summary>
        public int EternalGift
        {
            get
            {
                return _userVO.eternalGift;
            }
        }

        /// <summary>
        /// 坐骑进阶福利
        /// </summary>
        public int MountGift
        {
            get
            {
                return _userVO.mountGift;
            }
        }

        /// <summary>
        /// 消费钻石福利
        /// </summary>
        public int DiamondGift
        {
            get
            {
                return _userVO.diamondGift;
            }
        }

        /// <summary>
        /// 龙纹强化福利
        /// </summary>
        public int DragonGift
        {
            get
            {
                return _userVO.dragonGift;
            }
        }

        /// <summary>
        /// 用户信息组合
        /// </summary>
        public AttrUserInfoVO AttrUserInfoVO
        {
            get
            {
                // Builds a new wrapper on each read. It refers to the same UserVO and Equips
                // objects, so changes made through it reach this model's state.
                return new AttrUserInfoVO()
                {
                    user = _userVO,
                    equip = _userEquips
                };
            }
        }

        public bool HasEquipments
        {
            get
            {
                // True if any of the ten slots is filled; requires a non-null equipment set.
                if (_userEquips.weapon != null || _userEquips.helmet != null || _userEquips.clothe != null || _userEquips.pant != null || _userEquips.shoe != null || _userEquips.belt != null || _userEquips.necklace != null || _userEquips.ring1 != null || _userEquips.ring2 != null || _userEquips.jade != null)
                    return true;
                return false;
            }
        }


        /// <summary>
        /// 是否拥有用户信息
        /// </summary>
        public bool HasUserInfo
        {
            get { return _userVO != null; }
        }

        /// <summary>
        /// 场景重新启动
        /// </summary>
        public void Clear()
        {
            // Dropping the profile makes the next SetUserVO count as a first login.
            // SetEquips(null) makes the equipment getters return null until new equipment arrives.
            // ArtifactValues and Totems are kept.
            _userVO = null;
            SetEquips(null);
        }
    }

    /// <summary>
    /// Six counters, all 0 until SetArtifactValues replaces the object.
    /// </summary>
    class ArtifactValues
    {
        public int eternalsch = 0;
        public int likewisesch = 0;
        public int mountsch = 0;
        public int tmpeternalsch = 0;
        public int tmplikewisesch = 0;
        public int tmpmountsch = 0;
    }
}
