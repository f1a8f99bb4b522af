/*
 * Shows a server notice in a dialog. Init requests the notice as JSON, then fills the title, date
 * and content and optionally adds a banner image. SetText builds the content Text at runtime and
 * records its measured height in TextHeight. SetTextPos uses that height to size RectForm, so
 * SetText has to run before SetTextPos, as it does in the response callback. The banner is cached
 * on disk under a name built from the title. A cached file is loaded directly; otherwise
 * LoadSingle downloads the image, SaveNoticeImg replaces the cache and LoadImgFromFile shows it.
 */
namespace Galletor.Hunter.View.Dialog
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Framework.Dialog;
    using Galletor.Framework.Log;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.Config;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Framework.Net;
    using Galletor.Hunter.Framework.Util;
    using Galletor.Hunter.Model.Email;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Util;
    using Galletor.Hunter.Framework;
    using Galletor.Hunter.Platform;

    [RequirePrefab("GUI/Notice/NoticeDialog")]
    public class NoticeViewDialog : DialogBase
    {
        public Text TitleText;
        public Text EndText;
        public GameObject RectForm;
        public Button CloseBtn;
        Text _contentText;
        string _titleString;
        float TextHeight;

        protected override void Awake()
        {
            // The title sprite comes from a path resolved by ResourceManager and is assigned to
            // the BG/Title image under this dialog.
            string src = ResourceManager.GetPath(false, true, "Notice/zi_youxigonggao");
            CachedTransform.Find("BG/Title").GetComponent<Image>().sprite = Resources.Load<Sprite>(src);
        }

        public void Init() 
        {
            // A failed request closes the dialog at once and nothing is filled in.
            HTTP.json(SppRootConfig.SPPURLROOT + "?act=Index.showNotice", null, (GameResponse ret) =>
            {
                if(ret.IsError)
                {
                    close();
                    return;
                }
                // When "notice" comes back as an array rather than an object, the callback stops
                // and the dialog keeps its prefab contents.
                if(ret.data["notice"].IsArray)
                    return;
                _titleString = ret.data["notice"]["title"].GetType<string>();
                TitleText.text = _titleString;
                // The server sends line breaks as the two characters backslash and n, so they are
                // turned into real newlines before display.
                EndText.text = ret.data["notice"]["date"].GetType<string>().Replace("\\n", "\n");
                SetText(ret.data["notice"]["content"].GetType<string>().Replace("\\n", "\n")); 
                // With an empty or missing image URL no image is added, and the text is placed at
                // the top of the form.
                string newImgUrl = ret.data["notice"]["imgurl"].GetType<string>();
                if (!string.IsNullOrEmpty(newImgUrl))
                {
                    LoadImg(newImgUrl);
                }
                else 
                {
                    SetTextPos(false);
                }
            });

            // The close button is wired when Init runs, before the response arrives.
            CloseBtn.onClick.AddListener(close);
        }

        /// <summary>
        /// Builds the cache file name from the title: invalid file-name characters and both slashes
        /// become '_', and "." or ".." become "_" or "__". For example, "Sale 1/2" gives
        /// "NoticeImg/Sale 1_2", and a null title gives "NoticeImg/".
        /// </summary>
        string NoticeImgPath()
        {
            string name = _titleString ?? string.Empty;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            name = name.Replace('/', '_').Replace('\\', '_');
            if (name == "." || name == "..")
                name = name.Replace('.', '_');
            return "NoticeImg/" + name;
        }

        void LoadImg(string url)
        {
            // The cache is keyed only on the title, so a new image URL under an unchanged title
            // still loads the old file.
            if (SFile.check_file_exsit(NoticeImgPath()))
            {
                LoadImgFromFile();
            }
            else
            {
                StartCoroutine(LoadSingle(url));
            }
        }

        void LoadImgFromFile()
        {
            if (!SFile.check_file_exsit(NoticeImgPath()))
                return; 
            RawImage rawImage = new GameObject("NoticeImg").AddComponent<RawImage>();
            // The 368x130 size is only initial, because LoadImage resizes the texture to the
            // decoded image; the displayed rect is fixed at 368x130 below.
            Texture2D texture = new Texture2D(368, 130, TextureFormat.ARGB32, false);
            texture.LoadImage(SFile.file_get_contents_byte(NoticeImgPath()));
            rawImage.texture = texture;
            RectTransform texturerect = rawImage.GetComponent<RectTransform>();
            texturerect.sizeDelta = new Vector2(368, 130);
            // Anchors and pivot at top-centre pin the image to the top edge of RectForm.
            Vector2 key = new Vector2(0.5f, 1);
            texturerect.anchorMin = key;
            texturerect.anchorMax = key;
            texturerect.pivot = key;
            DisplayUtils.SetParentTo(rawImage.transform, RectForm.transform);
            SetTextPos(true);
        }

        void SetTextPos(bool hasImg)
        {
            if (hasImg)
            {
                // The text is moved 140 units down, below the 130-tall image. The form grows to
                // 140 plus the text height, so a TextHeight of 200 gives 340.
                _contentText.transform.localPosition = new Vector3(0, -140);
                Vector2 formrectsize = RectForm.GetComponent<RectTransform>().sizeDelta;
                RectForm.GetComponent<RectTransform>().sizeDelta = new Vector2(formrectsize.x, 140 + TextHeight);
            }
            else 
            {
                _contentText.transform.localPosition = Vector3.zero;
                Vector2 formrectsize = RectForm.GetComponent<RectTransform>().sizeDelta;
                RectForm.GetComponent<RectTransform>().sizeDelta = new Vector2(formrectsize.x, TextHeight);
            }
        }

        IEnumerator LoadSingle(string url)
        {
            // Polls once per frame until the download finishes. On error it only logs; otherwise
            // the bytes are cached and shown, and the request is disposed in both cases.
            WWW www = new WWW(url);
            while (!www.isDone){
                yield return null;
            }

            if (www.error != null && www.isDone)
            {
                MLogger.LogError(www.error);
            }
            else
            {
                SaveNoticeImg(www);
            }
            www.Dispose();
        }

        void SaveNoticeImg(WWW wwwItem)
        {
            // The whole NoticeImg folder is cleared first, so only the newest notice image stays
            // on disk.
            SFile.DeleteAllFilesInDictionary("NoticeImg/");
            SFile.file_write_contents(NoticeImgPath(), wwwItem.bytes);
            LoadImgFromFile();
        }
        
        void SetText(string content)
        {
            // The content Text copies its font, size and line spacing from EndText and is drawn
            // white with a black outline.
            Text Content = new GameObject("content").AddComponent<Text>();
            Outline Outline = Content.gameObject.AddComponent<Outline>();
            Content.text = content;
            Content.font = EndText.font;
            Content.fontSize = EndText.fontSize;
            Content.lineSpacing = EndText.lineSpacing;
            Content.color = Color.white;
            Outline.effectColor = Color.black;
            // Width is fixed at 368 with a tall 1000 box so that preferredHeight reports the
            // wrapped height. The rect then shrinks to it; a measured 230 gives 368x230.
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(368, 1000);
            TextHeight = Content.preferredHeight;
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(368, TextHeight);
            // Kept in _contentText so SetTextPos can reposition it later.
            _contentText = Content;
            RectTransform texturerect = _contentText.GetComponent<RectTransform>();
            Vector2 key = new Vector2(0.5f, 1);
            texturerect.anchorMin = key;
            texturerect.anchorMax = key;
            texturerect.pivot = key;
            DisplayUtils.SetParentTo(Content.transform, RectForm.transform);
        }
    }
}
