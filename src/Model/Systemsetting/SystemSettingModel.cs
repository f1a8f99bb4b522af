/*
 * Keeps client settings. Last account, password and server id, and the music, sound and effect
 * switches, are read from PlayerPrefs on each get and written on each set. The auto-smelt switches
 * and TaskPanelOpen are plain fields kept only in memory. Every persisted setter saves to disk at
 * once through SaveString or SaveInt. Only the effect-image switch raises an event, and only when
 * its value actually changes.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.Systemsetting
{
    /// <summary>
    /// 系统设置：上次登录的账号/服务器和声音、特效开关保存在本地；自动熔炼开关由服务器下发
    /// </summary>
    public class SystemSettingModel : Singleton<SystemSettingModel>, IModel
    {
        /// <summary>
        /// PlayerPrefs keys; renaming one loses the value saved under the old key.
        /// </summary>
        private const string KEY_ID = "SETTING_LAST_ID";
        private const string KEY_PWD = "SETTING_LAST_PWD";
        private const string KEY_SERVER = "SETTING_LAST_SERVER";
        private const string KEY_MUSIC = "SETTING_MUSIC";
        private const string KEY_EFFECT = "SETTING_EFFECT";
        private const string KEY_EFFECT_IMG = "SETTING_EFFECT_IMG";

        /// <summary>
        /// 特效显示开关改变
        /// </summary>
        public event Action EffectChange;

        /// <summary>
        /// 自动熔炼及各品质（白、绿、蓝、紫）
        /// </summary>
        public bool autoSmeltSwitch;
        public bool autoSmeltWhiteSwith;
        public bool autoSmeltGreenSwith;
        public bool autoSmeltBlueSwith;
        public bool autoSmeltPurpleSwith;

        /// <summary>
        /// 战斗任务信息框是否展开（玩家主动关闭后为false）
        /// </summary>
        public bool TaskPanelOpen = true;

        /// <summary>
        /// 上次输入的账号
        /// </summary>
        public string lastId
        {
            get { return PlayerPrefs.GetString(KEY_ID, string.Empty); }
            set { SaveString(KEY_ID, value); }
        }

        /// <summary>
        /// 上次输入的密码
        /// </summary>
        public string lastPwd
        {
            get { return PlayerPrefs.GetString(KEY_PWD, string.Empty); }
            set { SaveString(KEY_PWD, value); }
        }

        /// <summary>
        /// 上次登录的服务器id
        /// </summary>
        public int lastServer
        {
            // Reads 0 when never saved; LoginModel's FindServer treats 0 as no server.
            get { return PlayerPrefs.GetInt(KEY_SERVER, 0); }
            set { SaveInt(KEY_SERVER, value); }
        }

        /// <summary>
        /// 背景音乐
        /// </summary>
        public bool musicSwitch
        {
            // The switches default to on: a missing key reads as 1. They are stored as 1 or 0.
            get { return PlayerPrefs.GetInt(KEY_MUSIC, 1) == 1; }
            set { SaveInt(KEY_MUSIC, value ? 1 : 0); }
        }

        /// <summary>
        /// 音效
        /// </summary>
        public bool effectSwitch
        {
            get { return PlayerPrefs.GetInt(KEY_EFFECT, 1) == 1; }
            set { SaveInt(KEY_EFFECT, value ? 1 : 0); }
        }

        /// <summary>
        /// 界面特效
        /// </summary>
        public bool effectImgSwitch
        {
            get { return PlayerPrefs.GetInt(KEY_EFFECT_IMG, 1) == 1; }
            set
            {
                // Read before saving, so the comparison uses the old stored value. For example,
                // setting true when it is already true saves but raises no event.
                bool changed = value != effectImgSwitch;
                SaveInt(KEY_EFFECT_IMG, value ? 1 : 0);
                if (changed && EffectChange != null)
                {
                    EffectChange();
                }
            }
        }

        private static void SaveString(string key, string value)
        {
            // A null value is saved as an empty string, which the getters also return when the key
            // is unset.
            PlayerPrefs.SetString(key, value ?? string.Empty);
            // Flushes to disk on every set, not only when the app quits.
            PlayerPrefs.Save();
        }

        private static void SaveInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }
    }
}
