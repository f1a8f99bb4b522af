/*
 * Keeps the app's version record and data-version record in Unity PlayerPrefs as JSON strings, and
 * caches both in memory. getLocalVersion must run first: it loads the stored VersionVO, or writes
 * a new one holding only the given app version when none is stored or the stored appversion
 * differs. updateVersion and updateDateVersion change fields on the cached objects and rewrite the
 * whole JSON under the same key; each does nothing until its object has been loaded. VersionVO
 * builds its own JSON text, reading data, asset and dasset from a nested httpVersionVO that is
 * created on the first write.
 */
using UnityEngine;
using System;
using Galletor.Framework.Log;
using System.Reflection;

namespace Galletor.Hunter.Model.Upgrade.VO
{
    /// <summary>
    /// 本地版本信息
    /// </summary>
    public class LocalVersionVO
    {
        /// <summary>
        /// Null until getLocalVersion runs; updateVersion and the version property depend on it.
        /// </summary>
        private VersionVO _verison;
        /// <summary>
        /// Loaded lazily by DateVersion; updateDateVersion does nothing while it is null.
        /// </summary>
        private DataVersionVO _dateVersion;

        /// <summary>
        /// These are PlayerPrefs keys. loadFromJson upper-cases a key before looking it up, which
        /// leaves these already upper-case names unchanged, while the writers use them as written.
        /// </summary>
        private string _versionPath = "VERSION_VERSION";
        private string _dataVersionPath = "VERSION_DATAVERSION";
        private string _assetVersionPath = "VERSION_ASSETVERSION";

        /// <summary>
        /// 创建本地VersionVO
        /// </summary>
        public LocalVersionVO()
        {
        }

        /// <summary>
        /// 本地版本信息
        /// </summary>
        public void getLocalVersion(string version,Action callAction)
        {
            // The stored record is read at most once per instance. Later calls keep the cached
            // object and only invoke the callback.
            if (_verison == null)
            {
                _verison = loadFromJson<VersionVO>(_versionPath);

                if (_verison != null)
                {
                    Debug.Log("读取了缓存的版本文件！");

                    // A different app version discards the stored record. The new record starts
                    // with no http block, so its data, asset and dasset read back as the built-in
                    // default string.
                    if (!_verison.appversion.Equals(version))
                    {
                        _verison = null;

                        createVersion(version);
                        checkDateVersion();
                        checkAssetVersion();

                    }
                }
                else
                {
                    //如果本地没有缓存版本文件，则创建版本文件
                    createVersion(version);
                }
            }


            // The callback runs synchronously on every path, after any write above has been saved.
            callAction.Invoke();

        }

        /// <summary>
        /// 数据版本日期号
        /// </summary>
        public DataVersionVO DateVersion
        {
            get
            {
                if (_dateVersion == null)
                {
                    _dateVersion = loadFromJson<DataVersionVO>(_dataVersionPath);

                    if (_dateVersion == null)//如果读取不到，则清除历史文件，设置新的版本文件
                    {
                        Debug.Log("DateVersion == null");

                        // The fresh record is saved at once, so the next load finds it.
                        _dateVersion = new DataVersionVO();
                        PlayerPrefs.SetString(_dataVersionPath, _dateVersion.ToJsonString);
                        PlayerPrefs.Save();
                    }
                }

                // Logs the JSON text on every read of this property, not only on the first load.
                Debug.Log(_dateVersion.ToJsonString);

                return _dateVersion;
            }
        }

        /// <summary>
        /// 更新版本文件
        /// </summary>
        public void updateVersion(string data = null,string asset = null,string dasset = null)
        {

            // Nothing is saved when getLocalVersion has not run yet.
            if (_verison == null)
            {
                return;
            }

            // A null or empty argument leaves its field unchanged, so one version can be updated
            // alone. For example, updateVersion(asset: "x") changes only the asset value.
            if (!string.IsNullOrEmpty(dasset))
                _verison.dassetversion = dasset;

            if (!string.IsNullOrEmpty(asset))
                _verison.assetversion = asset;

            if (!string.IsNullOrEmpty(data))
                _verison.dataversion = data;

            // The whole record, including the unchanged fields, is rewritten under the key.
            PlayerPrefs.DeleteKey(_versionPath);
            PlayerPrefs.SetString(_versionPath, _verison.ToJsonString);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 更新版本日期文件
        /// </summary>
        public void updateDateVersion(string key, string value)
        {
            if (_dateVersion == null)
            {
                return;
            }
            // key is matched by reflection against a public field name of DataVersionVO,
            // case-sensitively. The value is assigned as a string, so the named field must accept
            // one.
            Type type = typeof(DataVersionVO);
            FieldInfo field = type.GetField(key);
            if (field == null)
            {
                UnityEngine.Debug.LogWarning("miss key " + key);
            }
            else
            {
                field.SetValue(_dateVersion, value);
            }
            // The record is saved again even when the key was not found.
            PlayerPrefs.DeleteKey(_dataVersionPath);
            PlayerPrefs.SetString(_dataVersionPath, _dateVersion.ToJsonString);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 当前版本信息
        /// </summary>
        public VersionVO version
        {
            get
            {
                return _verison;
            }
        }

        /// <summary>
        /// 从本地加载数据
        /// </summary>
        private T loadFromJson<T>(string path)
        {
            // Returns default(T), which is null for these classes, when the key is absent, its
            // text is empty, or LitJson rejects it with a JsonException. Other exceptions reach
            // the caller.
            if (PlayerPrefs.HasKey(path.ToUpper()))
            {
                string bStr = PlayerPrefs.GetString(path.ToUpper());

                if (bStr == null || bStr.Length < 1)
                {
                    return default(T);
                }

                try
                {
                    return LitJson.JsonMapper.ToObject<T>(bStr);
                }
                catch (LitJson.JsonException e)
                {
                    MLogger.LogWarning("LocalVersionVO loadFromJson JsonException: " + e.Message);
                    return default(T);
                }
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// 创建本地version文件
        /// 只做创建，不负责更新
        /// </summary>
        private void createVersion(string version)
        {
            // appversion is the only field set; appurl and cdn stay empty, update stays false and
            // http stays null.
            _verison = new VersionVO();
            _verison.appversion = version;
            PlayerPrefs.DeleteKey(_versionPath);
            PlayerPrefs.SetString(_versionPath, _verison.ToJsonString);
            PlayerPrefs.Save();
        }

        private void checkDateVersion()
        {
        }

        private void checkAssetVersion()
        {
        }
    }

    /// <summary>
    /// 本地版本信息
    /// </summary>
    public class VersionVO
    {
        public string appversion = string.Empty;//应用程序版本

        public string appurl = string.Empty;//应用程序下载地址


        public bool update = false;//update==true 强制更新  ，update==false 不提示更新 当appversion发生变化时，如果remote.verison.update==false，则注册登陆完毕再弹出下载提示，当update==true 时候，直接提示下载安装
        //数据更新
        public httpVersionVO http;

        
        public string cdn = string.Empty;//cdn地址

        public VersionVO() { }


        /// <summary>
        /// version数据转化为jsonstring
        /// </summary>
        public string ToJsonString
        {
            get
            {
                // The JSON is built by concatenation. update is written as the quoted text of
                // bool.ToString ("True" or "False"). data, asset and dasset come from the getters
                // below, so a missing http block is written with the default string.
                return "{\"http\":{\"data\":\"" + data + "\",\"asset\":\"" + asset + "\" ,\"dasset\":\"" + dasset + "\"},\"appversion\": \"" + appversion + "\",\"appurl\":\"" + appurl + "\",\"update\":\"" + update + "\",\"cdn\":\"" + cdn + "\"}";
            }
        }

        /// <summary>
        /// 数据版本内容
        /// </summary>
        public string data
        {
            // Reads fall back to the fixed default string while http is null; the setters create
            // http on first assignment.
            get
            {
                if (http != null)
                {
                    return http.data;
                }
                return "19800101.01";
            }
        }

        /// <summary>
        /// 设置data数据更新号
        /// </summary>
        public string dataversion
        {
            set
            {
                // Creating http here means that setting one version leaves the other two at
                // string.Empty, not at the getter default.
                if (http == null)
                {
                    http = new httpVersionVO();
                }
                http.data = value;
            }
        }

        /// <summary>
        /// 资源版本内容
        /// </summary>
        public string asset
        {
            get
            {
                if (http != null)
                {
                    return http.asset;
                }
                return "19800101.01";
            }
        }
        /// <summary>
        /// 设置asset资源更新版本号
        /// </summary>
        public string assetversion
        {
            set
            {
                if (http == null)
                {
                    http = new httpVersionVO();
                }
                http.asset = value;
            }
        }

        /// <summary>
        /// d_asset 活动数据资源
        /// </summary>
        public string dasset
        {
            get
            {
                if (http != null)
                {
                    return http.dasset;
                }
                return "19800101.01";
            }
        }

        /// <summary>
        /// 活动资源数据
        /// </summary>
        public string dassetversion
        {
            set
            {
                if (http == null)
                {
                    http = new httpVersionVO();
                }
                http.dasset = value;
            }
        }

    }

    /// <summary>
    /// The field names match the keys that ToJsonString writes under "http".
    /// </summary>
    public class httpVersionVO
    {

        public string data = string.Empty;//数据地址
        public string asset = string.Empty;//远程补丁路径地址头
        public string dasset = string.Empty;//远程补丁路径地址头

    }



}
