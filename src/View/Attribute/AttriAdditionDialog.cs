/*
 * Builds a dialog that lists attribute bonus tiers: three quality rows when the type is 1, or ten
 * forge rows for any other type, each with localized intro and award text. Init stores the type
 * and then calls three setters in a fixed order. SetText creates the rows under the grid, SetIcon
 * tints the header icon, and SetLevelText fills each row's counter by child index. SetLevelText
 * relies on the rows that SetText made, so it must run after it.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// The attribute binds this dialog to its prefab path, and the public fields below are assigned
	/// from that prefab.
	/// </summary>
	[RequirePrefab("GUI/Attribute/AttriAdditionDialog")]
	public class AttriAdditionDialog : DialogBase
	{
		/// <summary>
		/// Header label, set to the localized quality or forge title.
		/// </summary>
		public Text TopNameText;
		/// <summary>
		/// Icon holder that is expected to have "Quality" and "Forge" children carrying Image
		/// components.
		/// </summary>
		public GameObject ItemIcon;

		/// <summary>
		/// Mode chosen in Init, where 1 means quality and 2 means forge. SetText treats any value
		/// other than 1 as forge, while SetIcon changes nothing for values other than 1 and 2.
		/// </summary>
		private int _type;

		public AttriAdditionDialog ()
		{
			
		}


		/// <summary>
		/// Entry point. The ten levels are counts out of 10, one per row. In quality mode only the
		/// first three are read and the rest are ignored.
		/// </summary>
		public void Init( int type , int level1 , int level2 , int level3 , int level4 , int level5 ,
		                 int level6 , int level7 , int level8 , int level9 , int level10)
		{
			_type = type;
			SetText();
			SetIcon(level1, level2, level3, level4, level5, level6, level7, level8, level9, level10);
			SetLevelText(level1, level2, level3, level4, level5, level6, level7, level8, level9, level10);
		}

		void SetText()
		{
			GameObject grid = CachedTransform.Find("Panel/Scroll View/Grid").gameObject;
			// Clears the rows left by an earlier Init so that new rows are not appended after
			// them.
			DisplayUtils.DestoryAllChildren(grid.transform);
			if(_type == 1)
			{
				TopNameText.text = Singleton<LanguageSystem>.Instance.getText("attribute","attri quality");

				// Three rows whose keys are numbered from 1, so i = 0 gives "quality1" and
				// "quality award1".
				for(int i = 0; i < 3; i++)
				{
					GameObject obj = DisplayUtils.CreateUiToParent("GUI/Attribute/AttriAdditionDialogLv" , grid.transform);
					string key1 = string.Format("quality{0}", i + 1);
					Text text1 = obj.transform.Find("Intro").GetComponent<Text> ();
					text1.text = Singleton<LanguageSystem>.Instance.getText ("attribute", key1);
					string key2 = string.Format("quality award{0}", i + 1);
					Text text2 = obj.transform.Find("Award").GetComponent<Text> ();
					text2.text = Singleton<LanguageSystem>.Instance.getText ("attribute", key2);
				}
			}
			else
			{
				TopNameText.text = Singleton<LanguageSystem>.Instance.getText("attribute","attri forge");

				// Ten rows, with keys running from "forge1" and "forge award1" to "forge10" and
				// "forge award10".
				for(int i = 0; i < 10; i++)
				{
					GameObject obj = DisplayUtils.CreateUiToParent("GUI/Attribute/AttriAdditionDialogLv" , grid.transform);
					string key1 = string.Format("forge{0}", i + 1);
					Text text1 = obj.transform.Find("Intro").GetComponent<Text> ();
					text1.text = Singleton<LanguageSystem>.Instance.getText ("attribute", key1);
					string key2 = string.Format("forge award{0}", i + 1);
					Text text2 = obj.transform.Find("Award").GetComponent<Text> ();
					text2.text = Singleton<LanguageSystem>.Instance.getText ("attribute", key2);
				}
			}
		}

		/// <summary>
		/// Activates the icon for the current mode. It shows the icon in full colour when at least
		/// one level has reached exactly 10, and greys it otherwise.
		/// </summary>
		void SetIcon(int lv1, int lv2, int lv3, int lv4, int lv5, int lv6
		                                 , int lv7, int lv8, int lv9 ,int lv10)
		{
			//quality item
			if(_type == 1)
			{
				// Example: levels 4, 10, 0 match on the second value, so the icon gets no material
				// and is not greyed.
				if(lv1 == 10 || lv2 == 10 || lv3 == 10)
				{
					ItemIcon.transform.Find("Quality").gameObject.SetActive(true);
					ItemIcon.transform.Find("Quality").GetComponent<Image>().material = null;
				}
				else
				{
					ItemIcon.transform.Find("Quality").gameObject.SetActive(true);
					// Loaded from Resources each time the icon is greyed. Assigning null in the
					// other branch returns the Image to its default material.
					Material info = Resources.Load<Material>("Materials/Grey Material");
					ItemIcon.transform.Find("Quality").GetComponent<Image>().material = info;
				}
			}
			//forge item
			else if(_type == 2)
			{
				if(lv1 == 10 || lv2 == 10 || lv3 == 10 || lv4 == 10 || lv5 == 10
				        || lv6 == 10 || lv7 == 10 || lv8 == 10 || lv9 == 10 || lv10 == 10)
				{
					ItemIcon.transform.Find("Forge").gameObject.SetActive(true);
					ItemIcon.transform.Find("Forge").GetComponent<Image>().material = null;
				}else
				{
					ItemIcon.transform.Find("Forge").gameObject.SetActive(true);
					Material info = Resources.Load<Material>("Materials/Grey Material");
					ItemIcon.transform.Find("Forge").GetComponent<Image>().material = info;
				}
			}
		}

		/// <summary>
		/// Writes "(n/10)" into each row's Num label by child position, so row i gets level i+1.
		/// Example: lv1 = 7 gives "(7/10)", and because 7 &lt; 10 that row's Num turns a red tone
		/// and its Award turns grey. At 10 or more, the colours set by the prefab stay as they are.
		/// </summary>
		void SetLevelText(int lv1, int lv2, int lv3, int lv4, int lv5, int lv6
		                  , int lv7, int lv8, int lv9, int lv10)
		{
			GameObject grid = CachedTransform.Find("Panel/Scroll View/Grid").gameObject;
			//level1
			grid.transform.GetChild(0).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv1);
			if(lv1 < 10)
			{
				grid.transform.GetChild(0).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(0).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//level2
			grid.transform.GetChild(1).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv2);
			if(lv2 < 10)
			{
				grid.transform.GetChild(1).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(1).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//level3
			grid.transform.GetChild(2).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv3);
			if(lv3 < 10)
			{
				grid.transform.GetChild(2).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(2).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}

			// Quality mode has only three rows, so going on would ask GetChild for index 3, which
			// does not exist there.
			if(_type == 1)
			return;
			//forge4
			grid.transform.GetChild(3).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv4);
			if(lv4 < 10)
			{
				grid.transform.GetChild(3).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(3).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//forge5
			grid.transform.GetChild(4).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv5);
			if(lv5 < 10)
			{
				grid.transform.GetChild(4).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(4).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//forge6
			grid.transform.GetChild(5).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv6);
			if(lv6 < 10)
			{
				grid.transform.GetChild(5).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(5).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//forge7
			grid.transform.GetChild(6).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv7);
			if(lv7 < 10)
			{
				grid.transform.GetChild(6).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(6).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//forge8
			grid.transform.GetChild(7).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv8);
			if(lv8 < 10)
			{
				grid.transform.GetChild(7).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(7).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//forge9
			grid.transform.GetChild(8).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv9);
			if(lv9 < 10)
			{
				grid.transform.GetChild(8).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(8).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
			//forge10
			grid.transform.GetChild(9).transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)" , lv10);
			// Last forge row. Index 9 is the tenth child that SetText created.
			if(lv10 < 10)
			{
				grid.transform.GetChild(9).transform.Find("Num").GetComponent<Text>().color = new Color(0.9f , 0.08f , 0);
				grid.transform.GetChild(9).transform.Find("Award").GetComponent<Text>().color = Color.grey;
			}
		}

	}
}
