/*
 * Loads UI text once, in the constructor, from a JSON resource into a section-to-key-to-text map.
 * It also builds a sensitive-word list from one of those entries. Lookups fall back to the key
 * itself, and formatting falls back to the raw text, so missing or broken entries still show
 * something. The sensitive-word helpers search case-insensitively, either to find a word or to
 * mask it with asterisks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Language
{
    /// <summary>
    /// 界面文字：读随游戏发布的语言文件 Resources/Language/language.json，
    /// 格式 {"分区":{"键":"文字"}}；文字里的 {0} {1} … 由 getReplaceTxt 的参数填入。
    /// 分区 "sensitive" 的 "words" 为敏感词（逗号分开），用于昵称和聊天
    /// </summary>
    public class LanguageSystem : Singleton<LanguageSystem>
    {
        public const string LanguagePath = "Language/language";

        private const string SensitiveSection = "sensitive";
        private const string SensitiveKey = "words";

        private readonly Dictionary<string, Dictionary<string, string>> mSections = new Dictionary<string, Dictionary<string, string>>();
        private readonly List<string> mSensitiveWords = new List<string>();

        public LanguageSystem()
        {
            TextAsset asset = Resources.Load<TextAsset>(LanguagePath);
            if (asset == null)
            {
                MLogger.LogError("Can't load language file at -> " + LanguagePath);
                // On load failure the maps stay empty, so every getText call returns its key and
                // logs a warning.
                return;
            }

            JsonData root = JsonMapper.ToObject(asset.text);
            if (root == null || !root.IsObject)
            {
                MLogger.LogError("Bad language file -> " + LanguagePath);
                return;
            }
            foreach (string section in root.Keys)
            {
                var texts = new Dictionary<string, string>();
                JsonData entries = root[section];
                if (entries != null && entries.IsObject)
                {
                    foreach (string key in entries.Keys)
                        texts[key] = entries[key] == null ? string.Empty : entries[key].ToString();
                }
                this.mSections[section] = texts;
            }

            // Splits on commas, trims each word and drops empty pieces; "a, b,," gives ["a", "b"].
            foreach (string word in this.getText(SensitiveSection, SensitiveKey).Split(','))
            {
                if (word.Trim().Length > 0)
                    this.mSensitiveWords.Add(word.Trim());
            }
        }

        /// <summary>分区 section 里键 key 的文字；没有时记警告并返回键本身</summary>
        public string getText(string section, string key)
        {
            Dictionary<string, string> texts;
            string text;
            if (section != null && key != null && this.mSections.TryGetValue(section, out texts) && texts.TryGetValue(key, out text))
                return text;

            MLogger.LogWarning("No text for [" + section + "] " + key);
            // Falls back to the key so the UI shows something; a null key gives an empty string.
            return key ?? string.Empty;
        }

        /// <summary>取文字并把 {0} {1} … 换成参数</summary>
        public string getReplaceTxt(string section, string key, params object[] args)
        {
            string text = this.getText(section, key);
            // Without arguments the text is returned as it is, and braces in it are not processed.
            if (args == null || args.Length == 0)
                return text;

            try
            {
                return string.Format(text, args);
            }
            catch (FormatException)
            {
                // Placeholders that don't match the arguments, such as {2} with two arguments,
                // return the unformatted text.
                MLogger.LogWarning("Bad placeholders in [" + section + "] " + key);
                return text;
            }
        }

        /// <summary>文字里的第一个敏感词，没有时为空串</summary>
        public string GetSensitiveString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            foreach (string word in this.mSensitiveWords)
            {
                // Words are tried in list order, so the first listed word that appears wins, not
                // the one earliest in the text.
                int index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                    return text.Substring(index, word.Length);
            }
            return string.Empty;
        }

        /// <summary>把敏感词换成同样多的 *</summary>
        public string FilterSensitive(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // The builder matches text in length, so match indexes from the original text line up
            // with result.
            var result = new StringBuilder(text);
            foreach (string word in this.mSensitiveWords)
            {
                // Every word is searched in the original text, not in the masked builder, so
                // overlapping words are all masked.
                int index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    for (int i = 0; i < word.Length; i++)
                        result[index + i] = '*';
                    // Continues after the current match; the word "ab" in "abab" masks to "****".
                    index = text.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
                }
            }
            return result.ToString();
        }
    }
}
