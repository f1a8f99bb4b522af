/*
 * Fetches the VIP scene list from the server and rebuilds one VipSenceItem row per scene under
 * SenceGrid. It then sets up the mop-up button and a remaining-count label by comparing the
 * mop-ups already used with the allowance for the user's VIP level. Show starts the flow, and the
 * button's confirm dialog calls MopUpExcute. MopUpExcute posts the mop-up request, shows the
 * awards, applies any package change, and redraws the grid and button from the reply exactly as
 * Show does. Each redraw removes code-added listeners before adding one, so repeated mop-ups do
 * not stack click handlers.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using LitJson;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.CombatUI;


namespace Galletor.Hunter.View.Adventure
{
    public class VipSenceView : MonoBehaviour
    {

        /// <summary>
        /// Container whose children are rebuilt on every refresh; existing rows are destroyed
        /// before new ones are created.
        /// </summary>
        public GameObject SenceGrid;

        public void Show()
        {
            // Requests the current VIP scene state with no form. The reply's data carries
            // senceCount, with one entry per scene holding sid, count and histroycount, and
            // vipsceneMopupNum, the number of mop-ups already used.
            HTTP.JsonAct("?act=Fight.showVipSence", null,
                (ret) =>
                {
                    List<JsonData> list = ret.data["senceCount"].asList();
                    // Clearing first keeps the grid from duplicating rows when Show is called
                    // again.
                    DisplayUtils.DestoryAllChildren(SenceGrid.transform);
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The sid from the reply selects the static scene config, while count and
                        // histroycount come from the reply, so SetData combines config with live
                        // progress.
                        VipSenceVO vipsencecount = StaticHttpData.Instance.GetVipSenceBySid((int)list[i]["sid"]);
                        GameObject item = DisplayUtils.CreateUiToParent("GUI/Adventure/VipSenceItem", SenceGrid.transform);
                        VipSenceDetail vipSenceDetail = item.GetComponent<VipSenceDetail>();
                        vipSenceDetail.SetData(vipsencecount, (int)list[i]["count"], (int)list[i]["histroycount"]);
                    }


                    // Remaining mop-ups are the VIP level's vipscene_quick_num minus the used
                    // count. For example, an allowance of 3 with 1 used leaves 2, which enables
                    // the button and shows 2 of 3.
                    int mopTime = (int)ret.data["vipsceneMopupNum"];
                    int mopTimeAll =StaticHttpData.Instance.GetVipByVipLevel(UserModel.Instance.Viplv).vipscene_quick_num;
                    
                    string color;
                    // A remainder of zero or below takes the else branch, which greys out and
                    // disables the button.
                    if (mopTimeAll - mopTime > 0)
                    {
                        color = "#57F10B";
                        // A null material restores the default look after an earlier refresh
                        // applied the grey material.
                        transform.Find("MopUpBtn").GetComponent<Image>().material = null;
                        transform.Find("MopUpBtn").transform.Find("Image").GetComponent<Image>().material = null;
                        transform.Find("MopUpBtn").GetComponent<Button>().interactable = true;

                        // Removing listeners first keeps a single click handler even though this
                        // block runs on every refresh.
                        transform.Find("MopUpBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                        transform.Find("MopUpBtn").GetComponent<Button>().onClick.AddListener(delegate ()
                        {
                            // The confirm text is filled with the remaining count captured at this
                            // refresh; confirming runs MopUpExcute.
                            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.
                                getReplaceTxt("VipSenceDetail", "sfqrsd", mopTimeAll - mopTime),
                                LanguageSystem.Instance.getText("VipSenceDetail", "sdbs"), MopUpExcute);
                        });


                    }
                    else
                    {
                        color = "#E41401";
                        // The same grey material goes on the button and its child image so both
                        // read as disabled.
                        Material grayShader = Resources.Load<Material>("Materials/Grey Material");
                        transform.Find("MopUpBtn").GetComponent<Image>().material = grayShader;
                        transform.Find("MopUpBtn").transform.Find("Image").GetComponent<Image>().material = grayShader;
                        transform.Find("MopUpBtn").GetComponent<Button>().interactable = false;
                    }
                    // The label receives the branch's color followed by the remaining and total
                    // counts, for example color, 2, 3.
                    transform.Find("MopTime").GetComponent<Text>().text =
                       LanguageSystem.Instance.getReplaceTxt("VipSenceDetail", "MopTime", color, mopTimeAll - mopTime, mopTimeAll);


                }, true, false);
        }

        private void MopUpExcute()
        {
            // An empty form is posted; the request carries no parameters of its own.
            WWWForm wf = new WWWForm();
            HTTP.JsonAct("?act=Fight.vipSenceMopup", wf,
                                (ret) =>
                                {
				// Awards from the reply are shown before the view is rebuilt.
				DialogSystem.Instance.ShowVipGetItemDialog(ret.data["award"],
                                       LanguageSystem.Instance.getText("VipSenceDetail", "cg"),
                                       LanguageSystem.Instance.getText("VipSenceDetail", "hdzx"));

                                    // The package change is applied only when the reply includes
                                    // one, keeping the local inventory in step with the server.
                                    if (ret.data["packageChange"] != null)
                                    {
                                        PackageChangeVO packagechange = ret.data["packageChange"].GetType<PackageChangeVO>();
                                        PackageModel.Instance.ModifyPackage(packagechange);
                                    }



                                    // From here the reply is rendered the same way Show renders
                                    // it, so a change to one copy needs the same change in the
                                    // other.
                                    DisplayUtils.DestoryAllChildren(SenceGrid.transform);
                                    List<JsonData> list = ret.data["senceCount"].asList();
                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        VipSenceVO vipsencecount = StaticHttpData.Instance.GetVipSenceBySid((int)list[i]["sid"]);
                                        GameObject item = DisplayUtils.CreateUiToParent("GUI/Adventure/VipSenceItem", SenceGrid.transform);
                                        VipSenceDetail vipSenceDetail = item.GetComponent<VipSenceDetail>();
                                        vipSenceDetail.SetData(vipsencecount, (int)list[i]["count"], (int)list[i]["histroycount"]);
                                    }

                                    int mopTime = (int)ret.data["vipsceneMopupNum"];
                                    int mopTimeAll = StaticHttpData.Instance.GetVipByVipLevel(UserModel.Instance.Viplv).vipscene_quick_num;
                                    
                                    string color;
                                    if (mopTimeAll - mopTime > 0)
                                    {
                                        color = "#57F10B";
                                        transform.Find("MopUpBtn").GetComponent<Image>().material = null;
                                        transform.Find("MopUpBtn").transform.Find("Image").GetComponent<Image>().material = null;
                                        transform.Find("MopUpBtn").GetComponent<Button>().interactable = true;

                                        // The new handler again opens a confirm dialog that calls
                                        // this method, letting the user mop up repeatedly until
                                        // the remainder reaches zero.
                                        transform.Find("MopUpBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                                        transform.Find("MopUpBtn").GetComponent<Button>().onClick.AddListener(delegate ()
                                        {
                                            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.
                                                getReplaceTxt("VipSenceDetail", "sfqrsd", mopTimeAll - mopTime),
                                                LanguageSystem.Instance.getText("VipSenceDetail", "sdbs"), MopUpExcute);
                                        });


                                    }
                                    else
                                    {
                                        color = "#E41401";
                                        Material grayShader = Resources.Load<Material>("Materials/Grey Material");
                                        transform.Find("MopUpBtn").GetComponent<Image>().material = grayShader;
                                        transform.Find("MopUpBtn").transform.Find("Image").GetComponent<Image>().material = grayShader;
                                        transform.Find("MopUpBtn").GetComponent<Button>().interactable = false;
                                    }
                                    transform.Find("MopTime").GetComponent<Text>().text =
                                       LanguageSystem.Instance.getReplaceTxt("VipSenceDetail", "MopTime", color, mopTimeAll - mopTime, mopTimeAll);
				}, true, false);
        }
    }
}
