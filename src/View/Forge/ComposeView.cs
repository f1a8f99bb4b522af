/*
 * Drives the gem-compose panel, which has three states held in ComposeGO: index 0 chooses a gem,
 * index 1 shows the recipe, and index 2 is reached when the gem cannot be composed further.
 * Picking a gem leads to SetChooseEndView. It looks up the recipe for that gem's item id and falls
 * back to the max view when there is none. It also fills in the chance, the material count against
 * the requirement and the gold cost against the player's gold. ComposeClick sends the recipe's sid
 * to the server. It plays a success or failure effect and, once the effect ends, redraws the
 * recipe view for the same gem.
 */
using UnityEngine;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Config;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Props;
using System;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;


namespace Galletor.Hunter.View.Forge
{
    public class ComposeView : MonoBehaviour
    {
        #region UI
        public GameObject[] ComposeGO;
        public ItemIconView ChooseItemIV;
        private System.Action<PackageInfoVO> callback;
        public ItemIconView AdvanceBeforeIV;
        public ItemIconView AdvanceAfterIV;
        public Text ProbabilityText;
        public Text MaterialText;
        public Text PriceText;
        public Button ComposeBtn;
        private ComposeVO chooseGemInfo;
        private PackageInfoVO chooseGem;
        private bool isShowEffect = false;
		public ItemIconView ItemMaxIV;
        #endregion

        void Awake()
        {
            Transform _root = transform;
            _root.Find("ChooseCompoundGemView/IntroduceTxt").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "compose choose tips");
            _root.Find("CompoundGemMaxView/IntroText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "compose max tips");
            _root.Find("CompoundGemView/Info/UseInfo/probability").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "compose probability");
            _root.Find("CompoundGemView/Info/UseInfo/material").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "material");
            _root.Find("CompoundGemView/Info/UseInfo/price").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "price");
            string path = ResourceManager.GetPath(false, true, "Forge/hecheng");
            _root.Find("CompoundGemView/UseBtn/streng").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void InitChooseView()
        {
            SetGOActive(0);
            ChooseItemIV.InitAddIcon(delegate
            {
                // The gem list dialog calls back into ChooseItemEnd, which leaves any callback set
                // by ChooseGemItemEnd unchanged.
                DialogSystem.Instance.ShowGemListDialog(null, true, ChooseItemEnd, true);
            });
        }

        /// <summary>
        /// 选择装备结束
        /// </summary>
        /// <param name="item">宝石信息</param>
        public void ChooseItemEnd(PackageInfoVO item)
        {
            SetChooseEndView(item);
        }

        public void ChooseGemItemEnd(PackageInfoVO item, System.Action<PackageInfoVO> _callback)
        {
            // The stored callback is later invoked after every compose request, whatever the
            // result.
            callback = _callback;
            SetChooseEndView(item);
        }

        /// <summary>
        /// 设置选择结束界面
        /// </summary>
        /// <param name="item">宝石信息</param>
        public void SetChooseEndView(PackageInfoVO item)
        {
            SetGOActive(1);
            //装备信息MODEL  通过ID获取这个装备的合成信息
            ComposeVO composeInfo = StaticHttpData.Instance.GetComposeByFirstItem(item.itemId.ToString());
            // A gem with no recipe is treated as fully composed and shown in the max view instead.
            if (composeInfo == null)
            {
                SetMaxView(item);
                return;
            }
            chooseGemInfo = composeInfo;
            chooseGem = item;
            AdvanceBeforeIV.Init(item, (info, obj) =>
            {
            }, false);
            //后加了一个数据  是用来做展示的  因为拿不到后面的宝石信息 所以自己手动创建了
            PackageInfoVO newInfo = new PackageInfoVO();
            newInfo.itemId = int.Parse(composeInfo.com_item_id);
            newInfo.num = 1;
            newInfo.level = 1;
            AdvanceAfterIV.Init(newInfo, (info, obj) =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(info);
            }, false);
            AdvanceBeforeIV.transform.Find("NameText").GetComponent<Text>().text = item.ItemVO.name;
            AdvanceAfterIV.transform.Find("NameText").GetComponent<Text>().text = newInfo.ItemVO.name;

            ProbabilityText.text = composeInfo.chance + "%";
            // The required count is the text after the first underscore. An item1_id of "X_3"
            // needs 3.
            int needNum = int.Parse(composeInfo.item1_id.Split('_')[1]);
            int Num = PackageModel.Instance.GetItemNumById(item.itemId);
            // The first colour is used when the player has enough, the second when short. Gold is
            // checked the same way.
            string color = Num >= needNum ? "#57F10B" : "#E41401";
            MaterialText.text = string.Format("{0}<color={1}>（{2}/{3}）</color>", item.ItemVO.name, color, Num, needNum);
            color = UserModel.Instance.Gold >= composeInfo.gold ? "#57F10B" : "#E41401";
            PriceText.text = string.Format("<color={0}>{1}</color>", color, composeInfo.gold);
            // Old listeners are removed, since this view is redrawn after every compose attempt.
            ComposeBtn.onClick.RemoveAllListeners();
            ComposeBtn.onClick.AddListener(ComposeClick);
        }
        //合成装备
        private void ComposeClick()
        {
            WWWForm form = new WWWForm();

            form.AddField("sid", chooseGemInfo.sid);
            HTTP.JsonAct("?act=Equip.compose", form, (GameResponse ret) =>
            {
                bool flag = ret.data["flag"].GetType<bool>();
                if (flag)
                {
                    AudioManager.Instance.PlayStWin();
                    // The redraw waits until the effect has finished.
                    CreateEffect("VFX/u_hcc", transform.parent.gameObject, delegate
                    {
                        SetChooseEndView(chooseGem);
                    });
                }
                else
                {
                    AudioManager.Instance.PlayStLose();
                    CreateEffect("VFX/u_hcs", transform.parent.gameObject, delegate
                    {
                        SetChooseEndView(chooseGem);
                    });
                }
                // The package is updated as soon as the response arrives, before the effect ends.
                // The redraw after the effect therefore shows the new material count.
                if (ret.Data.Contains("packageChange"))
                {
                    var change = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(change);
                }
                if (callback != null)
                {
                    callback(chooseGem);
                    Debug.Log("看看有没有效果吧");
                }
            }, true, false);
        }

        //最大的时候的表现
        private void SetMaxView(PackageInfoVO item)
        {
            SetGOActive(2);
            // Tapping the maxed gem reopens the gem list, so another gem can be picked.
            ItemMaxIV.Init(item, (info, obj) =>
            {
                DialogSystem.Instance.ShowGemListDialog(null, true, ChooseItemEnd, true);
            }, false);
            ItemMaxIV.transform.Find("NameText").GetComponent<Text>().text = item.ItemVO.name;
        }

        /// <summary>
        /// 设置当前状态
        /// </summary>
        /// <param name="num"></param>
        private void SetGOActive(int num)
        {
            // Hides every state object, then shows only the chosen one. num must be a valid index
            // into ComposeGO.
            foreach (GameObject go in ComposeGO)
            {
                go.SetActive(false);
            }
            ComposeGO[num].SetActive(true);
        }



        //创建一个特效 现有特效播完调用Call
        private void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            isShowEffect = true;
            var _prfab = Resources.Load(VFXPath);
            GameObject _ui = GameObject.Instantiate(_prfab) as GameObject;
            if (parent != null)
            {
                _ui.transform.SetParent(parent.transform);
            }
            _ui.transform.localScale = Vector3.one;
            _ui.transform.localPosition = Vector3.zero;
            _ui.transform.localEulerAngles = Vector3.zero;
            // The effect prefab must have a ParticleSystem at its root. Its duration sets how long
            // to wait before destroying the effect and calling CallBack.
            float time = _ui.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(time, () =>
            {
                Destroy(_ui);
                isShowEffect = false;
                if (CallBack != null)
                {
                    CallBack();
                }
            });
        }
    }
}
