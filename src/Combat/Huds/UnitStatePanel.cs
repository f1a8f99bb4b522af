/*
 * Refreshes a panel of level, name, legion, portrait, VIP mark and two bars every frame from the
 * assigned Unit's properties, with no change tracking. Awake binds the children by fixed names and
 * clears the texts; Update then writes the level for every unit, fills name, portrait and legion
 * by whether the unit is a monster or a player, and feeds both bars through UnitStateBar.SetValue.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.Combat.Huds
{
	public class UnitStatePanel : MonoBehaviour
	{
        /// <summary>
        /// While null the panel stops refreshing and keeps its last content.
        /// </summary>
        public Unit Unit;

		private UnitStateBar mHpBar;
		private UnitStateBar mMpBar;
		private Text mNameLabel;
		private Text mLevelLabel;
		private Text mLegionLabel;
		private Image mPortraitImage;
		private Image mVipMark;
        /// <summary>
        /// VIP等级ISV
        /// </summary>
        private ImgStrView mNumISV;

        protected void Awake ()
		{
			mHpBar = transform.Find ("UnitStateBar - Hp").GetComponent<UnitStateBar> ();
			mMpBar = transform.Find ("UnitStateBar - Mp").GetComponent<UnitStateBar> ();
			mNameLabel = transform.Find ("Text - Name").GetComponent<Text> ();
			mNameLabel.text = string.Empty;
			mLevelLabel = transform.Find ("Text - Level").GetComponent<Text> ();
			mLevelLabel.text = string.Empty;
			mLegionLabel = transform.Find ("Text - Legion").GetComponent<Text> ();
			mLegionLabel.text = string.Empty;
			mPortraitImage = transform.Find ("Image - Portrait").GetComponent<Image> ();
            mVipMark = transform.Find ("Image - Vip").GetComponent<Image> ();
            mNumISV = mVipMark.GetComponentInChildren<ImgStrView>();
        }

		protected void Update ()
		{
            if (Unit == null) { return; }
            UnitPropertyCollection props = Unit.Properties;
            mLevelLabel.text =string.Format("{0}级",props.Level);
            if (props.IsMonster)
            {
                // Indexed by type2, so type2 must be 0..3; index 0 yields an empty colour value.
                string[] colors = new string[]{"","#ffffff","#3F90FF","#ff7800"};
                //0-中立，1-我方，2-敌方，3-世界BOSS
                mVipMark.gameObject.SetActive(false);
                mPortraitImage.overrideSprite = Resources.Load("icon/head/74X74/"+props.Icon,typeof(Sprite)) as Sprite;
                // For monsters the legion goes bracketed and coloured in front of the name in the
                // same label, e.g. legion X and name Y give [X]Y.
                mNameLabel.text = string.IsNullOrEmpty(props.LegionName) ? string.Empty : string.Format("<color={0}>[{1}]</color>", colors[props.type2],props.LegionName);
                mNameLabel.text += props.Name;

            }
            if(props.IsPlayer)
            {
                mNameLabel.text = props.Name;
                mNumISV.SetValue(props.VipLevel.ToString(),ImgStrView.PivotType.Left);
                string headPath = string.Empty;
                // Sex values outside 1..3 fall back to the same portrait as 1.
                switch ((int)props.Sex)
                {
                        //1男 2女 3男剑
                    case 1:
                        headPath = "icon/man_74";
                        break;
                    case 2:
                        headPath = "icon/woman_74";
                        break;
                    case 3:
                        headPath = "icon/barbarian_74";
                        break;
                    default:
                        headPath = "icon/man_74";
                        break;
                }
                mPortraitImage.overrideSprite = Resources.Load(headPath,typeof(Sprite)) as Sprite;
                mLegionLabel.text = string.IsNullOrEmpty(props.LegionName) ? string.Empty : string.Format("[{0}]", props.LegionName);

            }
            // Both bars take raw values through the health-style SetValue, redrawn every frame.
            // This panel does not assign the bars' Unit, so their own Update returns early and
            // does not restyle them.
            mHpBar.SetValue(props.Hp,props.MaxHp);
            mMpBar.SetValue(props.Mp,props.MaxMp);
			
		}
	}
}
