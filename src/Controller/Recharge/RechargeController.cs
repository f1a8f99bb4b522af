/*
 * Fills the recharge screen. Init requests the recharge list and stores the diamond amounts that
 * the reply lists under diamonds, along with the month-recharge flag. It then fills the next-VIP
 * text, the VIP progress slider and the grid of offers before showing the view. VIP thresholds
 * come from the static VIP table by level and are compared with the user's VipPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Framework.Resource;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Recharge;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Controller.Recharge
{
    public class RechargeController : BasicSceneController<RechargeView>
    {
        #region 静态定义变量
        public enum RechargeType
        {
            MONTHCARD28 = 0,
            MONTHCARD88 = 2,
            GROWTH = 3,
        }
        private static readonly RechargeController mInstance = new RechargeController();
        public static RechargeController Instance
        {
            get { return mInstance; }
        }
        #endregion

        int[] doubleDiamonds;
        private bool ismonthRecharge;
        public RechargeController()
        {
        }
        public void Init()
        {
            //获得充值列表
            HTTP.JsonAct("?act=Recharge.showRechargeList", null, ret =>
            {
                // The diamonds array must be stored before SetRecharge runs, because SetRecharge
                // checks each offer's amount against it.
                doubleDiamonds = ret.data["diamonds"].GetType<int[]>();
                ismonthRecharge = (int)ret.data["isMonthRecharge"] == 1;
                SetNextInfo();
                SetSlider();
                SetRecharge();
                // The HUD is switched and the view shown only inside the reply callback, after all
                // three parts have been filled.
                HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.Shop | HUDViewTopsButtonState.BornPiecesbag | HUDViewTopsButtonState.Setting);
                View.Show();

            },isHub: true);
        }
        /// <summary>
        /// 设置下一级VIP信息
        /// </summary>
        private void SetNextInfo()
        {
	        VIPVo vipVoChongzhi = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv + 1);
	        // No entry for the next level means the player is at the top level, so the next-level
	        // panel is hidden.
	        if (vipVoChongzhi == null)
	        {
		        View.CachedTransform.Find("MainPanel/VipInfo").gameObject.SetActive(false);
	        }
	        else
	        {
		        // Remaining points to the next level: a threshold of 500 with 320 points shows
		        // 180.
		        int curDiamond = vipVoChongzhi.recharge - Singleton<UserModel>.Instance.VipPoint;
		        View.diamondNumText.text = curDiamond.ToString();
		        View.diamondText1.text = Singleton<LanguageSystem>.Instance.getText("Vip", "next recharge1");
		        View.diamondText2.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("Vip", "next recharge2", Singleton<UserModel>.Instance.Viplv + 1);
	        }
        }
        /// <summary>
        /// 设置当前进度条
        /// </summary>
        private void SetSlider()
        {
	        VIPVo vipVoCurr = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv);
	        VIPVo vipVoNext = Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<UserModel>.Instance.Viplv + 1);
	        if (vipVoNext == null)
	        {
		        // At the top level the bar is full and shows the current threshold twice, e.g.
		        // 500/500.
		        View.VipSlider.value = 1;
		        View.VipSlider.transform.Find("Text").GetComponent<Text>().text =
			        vipVoCurr.recharge + "/" + vipVoCurr.recharge;
	        }
	        else
	        {
		        // The float cast avoids integer division, which would give 0 below the threshold:
		        // 320/500 gives 0.64.
		        float showVip = (float)Singleton<UserModel>.Instance.VipPoint / vipVoNext.recharge;
		        View.VipSlider.value = showVip;
		        View.VipSlider.transform.Find("Text").GetComponent<Text>().text = Singleton<UserModel>.Instance.VipPoint + "/" + vipVoNext.recharge;
	        }
        }
        /// <summary>
        /// 设置充值
        /// </summary>
        private void SetRecharge()
        {
	        DisplayUtils.DestoryAllChildren(View.Grid.transform);
	        List<RechargeVO> rechargeList = Singleton<StaticHttpData>.Instance.GetAllRechargeList();
	        for (int i = 0; i < rechargeList.Count; i++)
	        {
		        // Only list entries of type 1 become offer cells; the grid is cleared first so
		        // repeated calls do not stack cells.
		        if (rechargeList[i].type != 1) continue;
		        GameObject scrollView = DisplayUtils.CreateUiToParent("GUI/Recharge/RechargeDetail", View.Grid.transform);
		        // The flag tells whether this offer's diamond amount appears in the reply's
		        // diamonds array.
		        scrollView.GetComponent<RechargeDetail>().Init(rechargeList[i], doubleDiamonds.Contains(rechargeList[i].diamond));
	        }
	        // On the ANDROID_DEFAULT platform, the hwsdk values of all entries, not only type 1,
	        // are joined with commas (no trailing comma) and logged at debug level.
	        if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_DEFAULT.ToString()))
	        {
		        string list = string.Empty;
		        for (int i = 0; i < rechargeList.Count; i++)
		        {
			        list += rechargeList[i].hwsdk;
			        if (i != rechargeList.Count - 1)
			        {
				        list += ",";
			        }
		        }
		        MLogger.Debug("Get Hw List = {0}", list);
	        }
        }
    }
}
