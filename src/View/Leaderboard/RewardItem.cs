/*
 * Shows one ranking reward tier, read from the static PVP table by the index passed to SetData,
 * with the rank span and three reward amounts in orange.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Leaderboard
{
public class RewardItem : MonoBehaviour {
	public Text ranking;
	public Text diamond;
	public Text gold;
	public Text exp;
	void Start () {
	
	}
	
	void Update () {
	
	}
	public void SetData(int i)
	{
		// ranking holds a first and a last rank separated by ';', e.g. "4;10" shows the range 4~10
		// and "1;1" a single rank; fewer than two parts throws.
		string[] final=StaticHttpData.Instance.GetPvp (i).ranking.Split (';');
		if(final[0]==final[1])//确定排名数字
		{
			ranking.text="<color=#ff7700>第"+final[0]+"名</color>";
		}
		else
		{
			ranking.text="<color=#ff7700>第"+final[0]+"~"+final[1]+"名</color>";
		}

		diamond.text="<color=#ff7700>"+StaticHttpData.Instance.GetPvp (i).diamonds.ToString()+"</color> ";
		gold.text="<color=#ff7700>"+StaticHttpData.Instance.GetPvp (i).prestige.ToString()+"</color> ";
		exp.text="<color=#ff7700>"+StaticHttpData.Instance.GetPvp (i).gold.ToString()+"</color> ";
	}
}
}
