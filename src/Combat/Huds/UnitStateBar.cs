/*
 * Drives a unit's floating health bar and an optional action-point bar. Awake finds the sliders,
 * fill areas, name text and title image by child path and empties both bars; assigning Unit then
 * styles the name and bar sprite by unit kind and camp. Each frame Update compares Hp, Mp and
 * title with the values last applied and, on a change, pushes new fractions through SetValue and
 * SetMpValue and restyles. Each bar pairs a front slider that jumps with a back slider that
 * DOTween eases over one second, so a loss shows as a trailing segment.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;
using DG.Tweening;

namespace Galletor.Hunter.Combat.Huds
{
	public class UnitStateBar : MonoBehaviour
	{
        private Unit _unit;
        /// <summary>
        /// Hp last drawn; Update redraws the health bar only when the unit's Hp differs from it.
        /// </summary>
        private float mValue = 0;
        private float mMpValue = 0;
        
        /// <summary>
        /// Title id last shown by SetTitle; Update compares its string form with the unit's title.
        /// </summary>
        private int mTitle = 0;

        /// <summary>
        /// 名字Text
        /// </summary>
		private Text mNameText = null;
        /// <summary>
        /// 稍微慢一些的血条，配合减血动画
        /// </summary>
        private Slider BackSlider = null;
        /// <summary>
        /// 血量文本
        /// </summary>
        private Text mValueText = null;
        /// <summary>
        /// 血条
        /// </summary>
		private Slider mSlider;
        /// <summary>
        /// 血条的扁平部分，通过active来控制显示
        /// </summary>
		private Transform mFillArea;
        /// <summary>
        /// 称号image
        /// </summary>
        private Image mTitleImage = null;
        #region 单位行动力
        private Slider mMpSlider;
        /// <summary>
        /// 稍微慢一些的行动力条，配合减少动画
        /// </summary>
        private Slider mMpBackSlider = null;
        /// <summary>
        /// 行动力条的扁平部分，通过active来控制显示
        /// </summary>
        private Transform mMpFillArea;
        #endregion
        /// <summary>
        /// Draws current/max as a 0..1 fraction, e.g. 30 of 120 gives 0.25 and "25%". A zero max
        /// hides the fill and zeroes everything at once, with no easing.
        /// </summary>
        public void SetValue(float current, float max)
		{
			if (max == 0f) {
				mFillArea.gameObject.SetActive (false);
				mSlider.value = 0f;
                if (mValueText != null) {
                        mValueText.text = "0%";
                }
                if (BackSlider != null) {
                    BackSlider.value = 0;
                }
			} else {
				// At zero, if there is a back slider, the fill is hidden only when its one-second
				// ease to 0 completes, so the drain stays visible.
				if (current == 0) {
                    if(BackSlider!=null)
                    BackSlider.DOValue(0, 1.0f).OnComplete(() =>
                    {
                        if (mFillArea!=null)
                        mFillArea.gameObject.SetActive(false);
                    });
				} else {
					// Positive health re-shows a fill that an earlier zero may have hidden.
					mFillArea.gameObject.SetActive (true);
                }
				mSlider.value = current / max;
                if (BackSlider!=null) {
                    BackSlider.DOValue(current / max, 1.0f);
                }
                if (mValueText != null) {
                        // The f0 format rounds to a whole percent, so 0.996 shows "100%".
                        mValueText.text = string.Format ("{0:f0}%", mSlider.value * 100);
                }
                
            }
        }
        /// <summary>
        /// Same scheme for the action-point bar, without text. It does nothing when Awake found no
        /// child bar, and a negative current is clamped to 0 before the fraction is taken.
        /// </summary>
        public void SetMpValue(float current, float max)
        {
            if (mMpSlider == null) { return; }
            if (max == 0f)
            {
                mMpFillArea.gameObject.SetActive(false);
                mMpSlider.value = 0f;
                if (mMpBackSlider != null)
                {
                    mMpBackSlider.value = 0;
                }
            }
            else
            {
                if (current <= 0)
                {
                    current = 0;
                    if (mMpBackSlider != null)
                        mMpBackSlider.DOValue(0, 1.0f).OnComplete(() =>
                        {
                            if (mMpFillArea != null)
                                mMpFillArea.gameObject.SetActive(false);
                        });
                }
                else
                {
                    mMpFillArea.gameObject.SetActive(true);
                }
                mMpSlider.value = current / max;
                if (mMpBackSlider != null)
                {
                    mMpBackSlider.DOValue(current / max, 1.0f);
                }
            }
        }

        /// <summary>
        /// The monster, player and god-head checks are independent ifs, so a unit with several
        /// flags is styled by each in turn and the last one wins. The title image is hidden first;
        /// only SetTitle, on the player path, shows it again.
        /// </summary>
        void SetBarInfo()
        {
            if(mTitleImage!=null)
            mTitleImage.gameObject.SetActive(false);
            if (Unit.Properties.IsMonster)
            {
                Sprite spr = Resources.Load<Sprite>("Sprites/Combat/EnergyHPBar");
                BackSlider.GetComponent<Image>().overrideSprite = spr;
                mFillArea.Find("Fill").GetComponent<Image>().overrideSprite = spr;
                mNameText.gameObject.SetActive(true);

                // The percentage text is bound only here, so only these bars show one.
                if (Unit.Properties.type2 == 3)
                {
                    mValueText = transform.Find("HpText").GetComponent<Text>();
                    mNameText.text = string.Format("<color=#E41401>{0}级 {1}【领主】</color>", Unit.Properties.Level, Unit.Properties.Name);

                }
                else if (mNameText != null)
				{

                    //普通怪物类型//0中立，1我方，2敌方，3世界怪
                    string colorStr = Unit.Properties.type2 == 1 ? "#ffffff" : "#3F90FF";
                    // The colour is white when type2 is 1 and blue otherwise.
                    mNameText.text = string.Format("<color={1}>{0}级 {2}</color>", Unit.Properties.Level,colorStr, Unit.Properties.Name);
				}
            }
            if (Unit.Properties.IsPlayer)
            {
                mNameText.gameObject.SetActive(true);
                Sprite spr;
                // Camp 1 gets a magenta legion line and the player sprite; any other camp gets
                // all-red text and the sprite monsters use.
                if (Unit.Properties.Camp == 1)
                {
                    mNameText.text = string.Format("<color=#E30BFD>{0}</color>\n{1}级 {2}", Unit.Properties.LegionName, Unit.Properties.Level, Unit.Properties.Name);
                    spr = Resources.Load<Sprite>("Sprites/Combat/PlayerHPBar");
                }
                else
                {
                    mNameText.text = string.Format("<color=#E41401>{0}\n{1}级 {2}</color>", Unit.Properties.LegionName, Unit.Properties.Level, Unit.Properties.Name);
                    spr = Resources.Load<Sprite>("Sprites/Combat/EnergyHPBar");
                }
                SetTitle();
                BackSlider.GetComponent<Image>().overrideSprite = spr;
                mFillArea.Find("Fill").GetComponent<Image>().overrideSprite = spr;
            }
            if (Unit.Properties.IsGodHead)
            {
                mNameText.gameObject.SetActive(true);
                Sprite spr;
                if ( Unit.Properties.Camp == 1)
                {
                    mNameText.text = string.Format("<color=#E30BFD>{0}</color>",Unit.Properties.Name);
                    spr = Resources.Load<Sprite>("Sprites/Combat/PlayerHPBar");
                }
                else
                {
                    mNameText.text = string.Format("<color=#E41401>{0}</color>", Unit.Properties.Name);
                    spr = Resources.Load<Sprite>("Sprites/Combat/EnergyHPBar");
                }
                BackSlider.GetComponent<Image>().overrideSprite = spr;
                mFillArea.Find("Fill").GetComponent<Image>().overrideSprite = spr;
            }
        }


        /// <summary>
        /// For a title other than empty or "0", parses it as an int id, so it must be numeric,
        /// looks the entry up in static data and loads its icon through ResourceManager's path.
        /// </summary>
        private void SetTitle()
        {
            if(!string.IsNullOrEmpty(Unit.Properties.title) && Unit.Properties.title!="0")
            {
                int titleId = int.Parse(Unit.Properties.title);
                // Storing the id, e.g. 12 for "12", lets Update's string comparison stop seeing a
                // change.
                mTitle =titleId;
               Model.VO.Common.TitleVo vo= Singleton<StaticHttpData>.Instance.getTitleById(titleId);
                mTitleImage.gameObject.SetActive(true);
                string icon_TitlePath = ResourceManager.GetPath(false, true, "Title/" + vo.title);
                mTitleImage.sprite = Resources.Load<Sprite>(icon_TitlePath);
            }
        }
		/// <summary>
		/// The root slider is set to a continuous 0..1 range, which SetValue's fractions rely on.
		/// Optional children stay null when absent; the action-point bar exists only under a child
		/// named UnitStateBar.
		/// </summary>
		protected void Awake ()
		{
			mSlider = GetComponent<Slider> ();
			mSlider.wholeNumbers = false;
			mSlider.maxValue = 1f;
			mSlider.minValue = 0f;
			mFillArea = transform.Find ("Fill Area");
            if (transform.Find("BackArea/Back")!=null)
            BackSlider = transform.Find("BackArea/Back").GetComponent<Slider>();
            if (transform.Find("NameText")!=null)
			mNameText = transform.Find ("NameText").GetComponent<Text> ();
            if (transform.Find("Title")!=null)
            mTitleImage = transform.Find("Title").GetComponent<Image>();
            
            if (transform.Find("UnitStateBar")!=null)
            {
                mMpSlider = transform.Find("UnitStateBar").GetComponent<Slider>();
                mMpSlider.wholeNumbers = false;
                mMpSlider.maxValue = 1f;
                mMpSlider.minValue = 0f;
                if (transform.Find("UnitStateBar/BackArea/Back")!=null)
                {
                    mMpBackSlider = transform.Find("UnitStateBar/BackArea/Back").GetComponent<Slider>();
                }
                mMpFillArea = transform.Find("UnitStateBar/Fill Area");
            }
           
			// Max 0 hides both fills until real values arrive.
			SetValue (0f, 0f);
            SetMpValue(0, 0);
        }

		protected void Update ()
		{
            if (Unit == null ) { return; }
            // mValue and mMpValue start at 0, so the first frame with a living unit triggers a
            // full draw.
            if (_unit.Properties.Hp != mValue||_unit.Properties.Mp!=mMpValue||mTitle.ToString()!=_unit.Properties.title)
            {
                if ( _unit.Properties.Hp != mValue) {


                    SetValue(_unit.Properties.Hp, _unit.Properties.MaxHp);
                    mValue = _unit.Properties.Hp;
                }
                if (_unit.Properties.Mp != mMpValue)
                {

                    SetMpValue(_unit.Properties.Mp, _unit.Properties.MaxMp);
                    mMpValue = _unit.Properties.Mp;
                }
                SetBarInfo();
            }
		}

        public Unit Unit
        {
            get
            {
                return _unit;
            }
            // Styling applies immediately; bar values wait for the next Update.
            set
            {
                _unit = value;
                SetBarInfo();
            }
        }

        /// <summary>
        /// A type2 3 unit keeps its bar. Otherwise the back slider's tweens are killed before
        /// destruction so no OnComplete touches the destroyed bar, and both the unit's HPbar link
        /// and this reference are cleared.
        /// </summary>
        public void destoryUnit()
        {
            if (Unit == null)
            {
                Destroy(gameObject);
            }
            else
            {
                //血条上改变头像为领主时不删除
                if (Unit.Properties.type2 != 3)
                {

                    BackSlider.DOKill();
                    Destroy(gameObject);
                    Unit.HPbar = null;
                    _unit = null;
                }
            }
        }
    }
}
