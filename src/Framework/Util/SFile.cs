/*
 * Reads, writes and deletes small text or byte files in one of two stores chosen by
 * SaveContentToPrefs: PlayerPrefs keys, or files under temporaryCachePath. With the constant
 * settings here the file store is used, every path is temporaryCachePath + "/gamedata/" + name,
 * and names keep their slashes, which the byte writer turns into subfolders. Reads log failures
 * and return a default instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Util
{
    class SFile
    {
        /// <summary>
        /// An empty name is ignored and any exception is logged, not thrown. In the file store the
        /// text is UTF-8 encoded, and the byte overload maps the name, so the mapping is applied
        /// once per write.
        /// </summary>
        public static void file_write_contents(string fileName, string data)
        {
            if (string.IsNullOrEmpty(fileName))
                return;

            try
            {
                if (SaveContentToPrefs)
                {
                    fileName = UpdateFileName(fileName);
                    SavePlayerPref(fileName, data);
                }
                else
                {
                    byte[] b = UTF8Encoding.UTF8.GetBytes(data);
                    file_write_contents(fileName, b);
                }
            }
            catch (Exception ex)
            {
                MLogger.LogError(string.Format("Write file failed -> {0} {1}", fileName, ex));
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName"></param>
        public static void deleteFile(string fileName)
        {
            // A missing key or file is not an error; nothing happens.
            if (string.IsNullOrEmpty(fileName))
                return;
            fileName = UpdateFileName(fileName);
            if (SaveContentToPrefs)
            {
                if (PlayerPrefs.HasKey(fileName))
                {
                    PlayerPrefs.DeleteKey(fileName);
                }
            }
            else
            {
                string filePath = TempDictionary + "/" + AddDictionary + fileName;
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }
        /// <summary>
        /// 返回是否存在文件
        /// </summary>
        /// <param name="fileName"></param>

        public static bool check_file_exsit(string fileName)
        {
            // Uses the same name mapping and location as the writers, so it answers for names
            // passed to file_write_contents.
            fileName = UpdateFileName(fileName);

            if (SaveContentToPrefs)
            {
                return PlayerPrefs.HasKey(fileName); 
            }
            string filePath = TempDictionary + "/" + AddDictionary + fileName;

            return File.Exists(filePath);
        }

        /// <summary>
        /// Returns defaultstr when the name is empty, when the file or key is missing, or when
        /// reading fails; in the PlayerPrefs store an empty stored string also counts as missing.
        /// </summary>
        public static string file_get_contents(string fileName, string defaultstr = null)
        {
            string result = defaultstr;
            if (string.IsNullOrEmpty(fileName))
                return result;

            fileName = UpdateFileName(fileName);

            if (SaveContentToPrefs)
            {
                result = GetPlayerPref(fileName);
                if (string.IsNullOrEmpty(result))
                {
                    result = defaultstr;
                }
            }
            else
            {
                string filePath = TempDictionary + "/" + AddDictionary + fileName;

                try
                {
                    // FileMode.Open throws when the file is absent, and the catch then logs and
                    // falls back to defaultstr. StreamReader decodes UTF-8 by default, which
                    // matches the writer.
                    FileStream fs = new FileStream(filePath, FileMode.Open);
                    StreamReader sr = new StreamReader(fs);
                    result = sr.ReadToEnd();
                    sr.Close();
                    fs.Close();
                    fs.Dispose();
                    sr.Dispose();
                }
                catch (Exception exp)
                {
                    MLogger.Log("file not found " + TempDictionary + "/" + AddDictionary + fileName + " " + exp);
                    result = defaultstr;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads from the file store only, whatever SaveContentToPrefs says, and returns null for
        /// an empty name or any read failure.
        /// </summary>
        public static byte[] file_get_contents_byte(string fileName)
        {
            byte[] result = null;
            if (string.IsNullOrEmpty(fileName))
                return result;

            fileName = UpdateFileName(fileName);

            MLogger.Log("read " + TempDictionary + "/" + AddDictionary + fileName);
            string filePath = TempDictionary + "/" + AddDictionary + fileName;

            try
            {
                result = File.ReadAllBytes(filePath);
            }
            catch (Exception exp)
            {
                MLogger.Log("file not found " + TempDictionary + "/" + AddDictionary + fileName + " " + exp);
                result = null;
            }
            return result;
        }

        static string AddDictionary
        {
            get
            {
                if (HaveDictionary)
                    return "gamedata/";
                return string.Empty;
            }
        }
        /// <summary>
        /// Keeps the name as it is when HaveDictionary holds; otherwise slashes become underscores,
        /// so "cfg/ver.txt" would be stored as "cfg_ver.txt" in a flat folder.
        /// </summary>
        static string UpdateFileName(string fileName)
        {
            if (HaveDictionary)
                return fileName;

            if (!string.IsNullOrEmpty(fileName))
            {
                return fileName.Replace("/", "_");
            }
            return fileName;
        }
        internal static bool HaveDictionary
        {
            get { return true; }
        }
        public static bool SaveContentToPrefs
        {
            get { return false; }
        }
        public static string TempDictionary
        {
            get
            {
                return Application.temporaryCachePath;
            }
        }
        /// <summary>
        /// Deletes any old value before setting the new one, and PlayerPrefs.Save writes it to disk
        /// at once.
        /// </summary>
        internal static void SavePlayerPref(string label, string content)
        {
            if (PlayerPrefs.HasKey(label))
            {
                PlayerPrefs.DeleteKey(label);
            }

            PlayerPrefs.SetString(label, content);

            PlayerPrefs.Save();
        }
        /// <summary>
        /// Returns null for an absent key, which file_get_contents turns into its default.
        /// </summary>
        internal static string GetPlayerPref(string label)
        {
            if (PlayerPrefs.HasKey(label))
            {
                return PlayerPrefs.GetString(label);
            }
            return null;
        }

        /// <summary>
        /// Creates the parent folders before writing: "cfg/ver.txt" first creates
        /// temporaryCachePath/gamedata/cfg/, while a plain name only ensures gamedata/.
        /// FileMode.Create replaces the contents of an existing file.
        /// </summary>
        internal static void file_write_contents(string fileName, byte[] data)
        {
            fileName = UpdateFileName(fileName);

            MLogger.Log("write " + TempDictionary + "/" + AddDictionary + fileName);
            string filePath = TempDictionary + "/" + AddDictionary + fileName;
            int index = fileName.LastIndexOf("/");
            if (index >= 0)
            {
                var folderpath = fileName.Substring(0, index + 1);
                
            
                    if (!Directory.Exists(TempDictionary + "/" + AddDictionary + folderpath))
                    {
                        Directory.CreateDirectory(TempDictionary + "/" + AddDictionary + folderpath);
                    }
               
               
            }
            else {
                if (!Directory.Exists(TempDictionary + "/" + AddDictionary))
                {
                    Directory.CreateDirectory(TempDictionary + "/" + AddDictionary);
                }
            }

            FileStream fs = new FileStream(filePath, FileMode.Create);
            fs.Write(data, 0, data.Length);
            fs.Close();
            fs.Dispose();
        }

        #region
        /// <summary>
        /// 删除以该前缀的文件
        /// </summary>
        /// <param name="prefix"></param>
        public static void DeleteFilesWithNameStart(string prefix)
        {
            // Only files directly in the storage folder are checked; subfolders are left alone.
            string path = TempDictionary + "/" + AddDictionary;
            if (!Directory.Exists(path))
            {
                return;
            }

            string[] files = Directory.GetFiles(path);
            foreach (var file in files)
            {
                // GetFiles returns full paths that begin with the folder path, so finding the
                // prefix right after it means the name starts with the prefix. With folder
                // "/c/gamedata/" (12 characters) and prefix "LOCAL", "/c/gamedata/LOCAL_A" matches
                // at index 12.
                if (file.IndexOf(prefix) == path.Length)
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Deletes only the files directly inside the given subfolder of the storage folder; nested
        /// folders and the folder itself remain, and a missing folder is logged as an error.
        /// </summary>
        public static void DeleteAllFilesInDictionary(string path)
        {
            path = TempDictionary + "/" + AddDictionary+path;
            if (!Directory.Exists(path))
            {
                Debug.LogError("不存在");
                return;
            }

            string[] files = Directory.GetFiles(path);
            foreach (var file in files)
            {
                
                File.Delete(file);
               
            }
        }
        /// <summary>
        /// Counts only the files directly in the subfolder, and gives 0 when it does not exist.
        /// </summary>
        public static int GetFileNumInDic(string path)
        {
            path = TempDictionary + "/" + AddDictionary + path;
            if (!Directory.Exists(path))
            {
                return 0;
            }
            string[] files = Directory.GetFiles(path);
            return files.Length;
        }
        public static string GetPath() {
            return TempDictionary + "/" + AddDictionary;
        }
        #endregion
    }
}
