/*
 * Drives the equipment star-upgrade (advance) panel. The public SetAdvanceInfo stores the chosen
 * item and a callback, sets the auto-buy toggle, looks up the star config for the item, localizes
 * the labels and then calls the private SetAdvanceInfo(). That overload fills the top view, the
 * before/after stars, the power figures and the material and gold cost. The upgrade button is
 * wired to ClickAdvanceBtn, which checks gold and material before handing the toggle value and the
 * stored callback to ForgeController.OnBtnClick. ChooseItem, itemAd, materialNum and priceNum are
 * shared between the display pass and the click handler, so the public SetAdvanceInfo must run
 * before any click.
 */
using System;
using DG.Tweening;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.WeaponList;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Forge
{
	public class ShowUpstarView : MonoBehaviour
	{
		/// <summary>
		/// Shown only when the item sits at its maximum star with a non-zero star count; the
		/// upgrade controls are hidden in that case.
		/// </summary>
		public GameObject MaxStar;

		public Text BeforeStar;

		public Text AfterStar;

		/// <summary>
		/// Container whose children SetBeforeInfo fills in order, one child per attribute the item
		/// has.
		/// </summary>
		public GameObject kk;

		public GameObject TopView;

		public GameObject ChangeInfo;

		public GameObject UseInfo;

		public Button UseBtn;

		public Button OnButtonBth;

		/// <summary>
		/// Its isOn value is sent to ForgeController as 1 or 0; when on, ClickAdvanceBtn skips the
		/// local material-count check.
		/// </summary>
		public Toggle Toggle_AutoBuy;

		/// <summary>
		/// Item being upgraded; set by the public SetAdvanceInfo and read by the private overload
		/// and the click handler.
		/// </summary>
		private PackageInfoVO ChooseItem;

		public GameObject Strone;

		/// <summary>
		/// Required material count from itemAd; reset to 0 on each refresh, so without a config the
		/// click-time comparison is against 0.
		/// </summary>
		private int materialNum;

		private Action<PackageInfoVO> _callback;

		/// <summary>
		/// Gold cost from itemAd; stays 0 when no config is found, so the gold check in
		/// ClickAdvanceBtn passes.
		/// </summary>
		private int priceNum;

		/// <summary>
		/// Star-upgrade config for the current star, level and quality; null-checked before use in
		/// both the display pass and the click handler.
		/// </summary>
		private StarVo itemAd;

		/// <summary>
		/// Index 0 is empty and indexes 1–5 hold localized quality names; SetBeforeInfo indexes it
		/// directly by attribute quality, so those qualities must lie in 0–5.
		/// </summary>
		public string[] Quality;

		/// <summary>
		/// Five colors; SetIconInfo clamps the quality with Mathf.Min, so quality 7 gives min(7, 4)
		/// = 4 and shows red.
		/// </summary>
		public static Color[] QualityColor = new Color[5]
		{
			Color.green,
			Color.blue,
			Color.magenta,
			Color.Lerp(Color.red, Color.yellow, 0.5f),
			Color.red
		};

		/// <summary>
		/// Quality is built here, so it is ready before SetBeforeInfo reads it.
		/// </summary>
		private void Awake()
		{
			Quality = new string[6]
			{
				string.Empty,
				Singleton<LanguageSystem>.Instance.getText("PropsView", "quality_1"),
				Singleton<LanguageSystem>.Instance.getText("PropsView", "quality_2"),
				Singleton<LanguageSystem>.Instance.getText("PropsView", "quality_3"),
				Singleton<LanguageSystem>.Instance.getText("PropsView", "quality_4"),
				Singleton<LanguageSystem>.Instance.getText("PropsView", "quality_5")
			};

			// Replaces the sprite on the button's "advance" child with the one found through
			// ResourceManager's path.
			var strPath = ResourceManager.GetPath(false, true, "Forge/zi-jinjie-red");
			var img = transform.Find("UseBtn/advance").GetComponent<Image>();
			img.sprite = Resources.Load<Sprite>(strPath);
		}

		/// <summary>
		/// Fills an icon slot for an owned item. It expects the children Image, Level, Plus and
		/// Name, and optionally Diamond.
		/// </summary>
		private void SetIconInfo(GameObject IconGO, PackageInfoVO Info)
		{
			UnityEngine.Debug.Log("怎么会没加呢" + Info.level);
			Image iconImage = IconGO.transform.Find("Image").GetComponent<Image>();
			// An icon id of "0" falls back to the item_1 sprite.
			if (Info.ItemVO.icon == "0")
			{
				iconImage.overrideSprite = (Resources.Load("icon/item_1", typeof(Sprite)) as Sprite);
			}
			else
			{
				iconImage.overrideSprite = (Resources.Load("icon/" + Info.ItemVO.icon, typeof(Sprite)) as Sprite);
			}
			// Native size comes first, then the anchors are centered, so the sprite keeps its own
			// size and sits in the middle of the slot.
			iconImage.SetNativeSize();
			iconImage.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			iconImage.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			Text levelText = IconGO.transform.Find("Level").GetComponent<Text>();
			levelText.text = string.Format("{0}级", Info.ItemVO.level);
			// Diamond is hidden only if the child exists; it is shown again below for maxed items.
			if (IconGO.transform.Find("Diamond") != null)
			{
				IconGO.transform.Find("Diamond").gameObject.SetActive(value: false);
			}
			IconGO.transform.Find("Plus").gameObject.SetActive(value: true);
			// Integer division on the item id: 60012 / 10000 = 6 leaves the plus text blank, while
			// 50012 gives 5 and shows "+level".
			if (Info.itemId / 10000 == 6)
			{
				IconGO.transform.Find("Plus").GetComponent<Text>().text = string.Empty;
			}
			else
			{
				IconGO.transform.Find("Plus").GetComponent<Text>().text = string.Format("+{0}", Info.level);
			}
			IconGO.transform.Find("Name").GetComponent<Text>().text = Info.ItemVO.name;
			IconGO.transform.Find("Name").GetComponent<Text>().color = QualityColor[Mathf.Min(Info.ItemVO.quality, QualityColor.Length - 1)];
			// At or above the forge's maximum level, the plus text gives way to the Diamond
			// marker.
			if (Info.level >= ForgeController.Instance.nMaxLev)
			{
				IconGO.transform.Find("Plus").gameObject.SetActive(value: false);
				IconGO.transform.Find("Diamond").gameObject.SetActive(value: true);
			}
			// Reuses an existing effect component after clearing it, or adds one, so repeated
			// calls do not stack components.
			UIUVEffectItem effectItem = IconGO.GetComponent<UIUVEffectItem>();
			if (effectItem != null)
			{
				effectItem.DestoryEffect();
			}
			else
			{
				effectItem = IconGO.AddComponent<UIUVEffectItem>();
			}
			// Qualities 0–2 set only the frame sprite; 3–5 also configure an animated effect. Any
			// other value leaves the frame as it was and the effect cleared.
			switch (Info.ItemVO.quality)
			{
			case 0:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/0", typeof(Sprite)) as Sprite);
				break;
			case 1:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Green", typeof(Sprite)) as Sprite);
				break;
			case 2:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Blue", typeof(Sprite)) as Sprite);
				break;
			case 3:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Purple", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16);
				break;
			case 4:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16);
				break;
			case 5:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Red", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25);
				break;
			}
		}

		/// <summary>
		/// Same slot filling as SetIconInfo, but for a plain item; the Level child shows the
		/// required count as "x{num}", e.g. "x5".
		/// </summary>
		private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
		{
			Image iconImage = IconGO.transform.Find("Image").GetComponent<Image>();
			if (Info.icon == "0")
			{
				iconImage.overrideSprite = (Resources.Load("icon/item_1", typeof(Sprite)) as Sprite);
			}
			else
			{
				iconImage.overrideSprite = (Resources.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite);
			}
			iconImage.SetNativeSize();
			iconImage.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			iconImage.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			Text levelText = IconGO.transform.Find("Level").GetComponent<Text>();
			levelText.text = $"x{num}";
			UIUVEffectItem effectItem = IconGO.GetComponent<UIUVEffectItem>();
			if (effectItem != null)
			{
				effectItem.DestoryEffect();
			}
			else
			{
				effectItem = IconGO.AddComponent<UIUVEffectItem>();
			}
			switch (Info.quality)
			{
			case 0:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/0", typeof(Sprite)) as Sprite);
				break;
			case 1:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Green", typeof(Sprite)) as Sprite);
				break;
			case 2:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Blue", typeof(Sprite)) as Sprite);
				break;
			case 3:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Purple", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16);
				break;
			case 4:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16);
				break;
			case 5:
				IconGO.GetComponent<Image>().overrideSprite = (Resources.Load("icon/Red", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25);
				break;
			}
		}

		/// <summary>
		/// An i of 1 turns auto-buy on and any other value turns it off. The callback is kept for
		/// ClickAdvanceBtn to pass on.
		/// </summary>
		public void SetAdvanceInfo(PackageInfoVO Item, Action<PackageInfoVO> callback, int i)
		{
			_callback = callback;
			if (i == 1)
			{
				Toggle_AutoBuy.isOn = true;
			}
			else
			{
				Toggle_AutoBuy.isOn = false;
			}
			ChooseItem = Item;
			// The config lookup is keyed by current star, item level and item quality; the result
			// drives the chance, material and price shown below.
			itemAd = Singleton<StaticHttpData>.Instance.GetEquipStarByTypeAndLevel(ChooseItem.currentStar, ChooseItem.ItemVO.level, ChooseItem.ItemVO.quality);
			PackageInfoVO packageInfoVO = new PackageInfoVO();
			packageInfoVO.level = ChooseItem.level;
			ChangeInfo.transform.Find("BattleNum/TextBefore").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "fighting");
			ChangeInfo.transform.Find("BattleNum/AfterBattleNum/TextAfter").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "fighting");
			UseInfo.transform.Find("probability").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "advanced_probability");
			UseInfo.transform.Find("material").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "consumable_material");
			UseInfo.transform.Find("price").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "consumable_coin");
			UseBtn.gameObject.SetActive(value: true);
			UseBtn.transform.Find("advance").gameObject.SetActive(value: true);
			// Must follow the assignments of ChooseItem and itemAd, because the private overload
			// reads both.
			SetAdvanceInfo();
			// Assigns the click handler rather than adding one, so calling this again keeps a
			// single handler.
			EventTriggerListener.Get(UseBtn.gameObject).onClick = ClickAdvanceBtn;
			// While the equipment level-up guide flag is set, the guide pointer is removed once
			// the panel is filled.
			if (PackageController.Instance.equip_levelup_guide)
			{
				NewHandsController.Instance.DestoryPoint();
			}
		}

		/// <summary>
		/// Refreshes every visible value from ChooseItem and itemAd. It can be re-run for the same
		/// item because the effect component and the texts are reset each time.
		/// </summary>
		private void SetAdvanceInfo()
		{
			Image iconImage = base.transform.Find("TopView/WeaponBack/Image").GetComponent<Image>();
			if (ChooseItem.ItemVO.icon == "0")
			{
				iconImage.overrideSprite = (Resources.Load("icon/item_1", typeof(Sprite)) as Sprite);
			}
			else
			{
				iconImage.overrideSprite = (Resources.Load("icon/" + ChooseItem.ItemVO.icon, typeof(Sprite)) as Sprite);
			}
			// Same reuse-or-add pattern as the icon slots, here on the top view's weapon frame.
			UIUVEffectItem effectItem = base.transform.Find("TopView/WeaponBack").GetComponent<UIUVEffectItem>();
			if (effectItem != null)
			{
				effectItem.DestoryEffect();
			}
			else
			{
				effectItem = base.transform.Find("TopView/WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
			}
			switch (ChooseItem.ItemVO.quality)
			{
			case 0:
				base.transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = (Resources.Load("icon/0", typeof(Sprite)) as Sprite);
				break;
			case 1:
				base.transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = (Resources.Load("icon/Green", typeof(Sprite)) as Sprite);
				break;
			case 2:
				base.transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = (Resources.Load("icon/Blue", typeof(Sprite)) as Sprite);
				break;
			case 3:
				base.transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = (Resources.Load("icon/Purple", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16);
				break;
			case 4:
				base.transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = (Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16);
				break;
			case 5:
				base.transform.Find("TopView/WeaponBack").GetComponent<Image>().overrideSprite = (Resources.Load("icon/Red", typeof(Sprite)) as Sprite);
				effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25);
				break;
			}
			Text levelText = base.transform.Find("TopView/WeaponBack/Text").GetComponent<Text>();
			// The level text is green when the user's level is at least the item's level, and red
			// otherwise.
			levelText.color = ((Singleton<UserModel>.Instance.Level >= ChooseItem.ItemVO.level) ? new Color(0.34f, 0.95f, 0.04f, 1f) : new Color(0.9f, 0.08f, 0f, 1f));
			levelText.text = string.Format("{0}级", ChooseItem.ItemVO.level);
			EquipmentVO equipmentVO = new EquipmentVO(ChooseItem);
			base.transform.Find("TopView/WeaponBack/type").GetComponent<Text>().text = ChooseItem.ItemVO.name;
			UnityEngine.Debug.Log("装备的品质的问题在哪里" + ChooseItem.ItemVO.name);
			// Takes its color from WeaponItem's table, indexed by quality, rather than from this
			// class's clamped table.
			base.transform.Find("TopView/WeaponBack/type").GetComponent<Text>().color = WeaponItem.QualityColor[ChooseItem.ItemVO.quality];
			// The "+level" text is written only for items with a positive level; otherwise the
			// label keeps its previous text.
			if (ChooseItem.ItemVO.level > 0)
			{
				base.transform.Find("TopView/plus").GetComponent<Text>().text = string.Format("+{0}", ChooseItem.level);
				base.transform.Find("TopView/plus").GetComponent<Text>().color = WeaponItem.QualityColor[ChooseItem.ItemVO.quality];
			}
			Transform starList = base.transform.Find("TopView/starList");
			// Sets the star sprite on the first currentStar children of starList, e.g. currentStar
			// 3 updates children 0–2; starList needs at least that many children.
			for (int k = ChooseItem.currentStar, i = 0; i < k; i++)
			{
				starList.GetChild(i).GetComponent<Image>().overrideSprite = (Resources.Load("icon/icon_star", typeof(Sprite)) as Sprite);
			}
			// The before label shows the current star and the after label shows one more, e.g.
			// "2星" and "3星".
			BeforeStar.text = ChooseItem.currentStar + "星";
			AfterStar.text = ChooseItem.currentStar + 1 + "星";
			// At zero stars there is no current bonus, so the before-bonus text is hidden.
			if (ChooseItem.currentStar == 0)
			{
				ChangeInfo.transform.Find("plusNum/TextBefore").gameObject.SetActive(value: false);
			}
			else
			{
				ChangeInfo.transform.Find("plusNum/TextBefore").gameObject.SetActive(value: true);
			}
			// Three layouts: maxed (non-zero) hides the upgrade controls and all "after" values;
			// zero stars shows the after values without a before bonus; any other star shows both.
			if (ChooseItem.currentStar == ChooseItem.maxStar && ChooseItem.currentStar != 0)
			{
				UnityEngine.Debug.Log("ChooseItem.itemid=" + ChooseItem.itemId + ",ChooseItem.currentStar=" + ChooseItem.currentStar + ",ChooseItem.maxStar=" + ChooseItem.maxStar);
				MaxStar.SetActive(value: true);
				UseInfo.SetActive(value: false);
				UseBtn.gameObject.SetActive(value: false);
				AfterStar.gameObject.SetActive(value: false);
				ChangeInfo.transform.Find("plusNum/AfterplusNum").gameObject.SetActive(value: false);
				ChangeInfo.transform.Find("BattleNum/AfterBattleNum").gameObject.SetActive(value: false);
				// Power is scaled by the percentage bonus and truncated: Power 1234 with 10% gives
				// 1234 × 1.1 = 1357.4, shown as 1357.
				ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = ((int)(equipmentVO.Power * (1.0 + ChooseItem.currentPercentage * 0.01))).ToString();
				ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = ChooseItem.currentPercentage + "%";
			}
			else if (ChooseItem.currentStar == 0)
			{
				MaxStar.SetActive(value: false);
				UseInfo.SetActive(value: true);
				UseBtn.gameObject.SetActive(value: true);
				AfterStar.gameObject.SetActive(value: true);
				ChangeInfo.transform.Find("plusNum/AfterplusNum").gameObject.SetActive(value: true);
				ChangeInfo.transform.Find("BattleNum/AfterBattleNum").gameObject.SetActive(value: true);
				ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = ((int)(equipmentVO.Power * (1.0 + ChooseItem.currentPercentage * 0.01))).ToString();
				// The after values use nextPercentage, the bonus the next star would give.
				ChangeInfo.transform.Find("BattleNum/AfterBattleNum/battleAfter").GetComponent<Text>().text = ((int)(equipmentVO.Power * (1.0 + ChooseItem.nextPercentage * 0.01))).ToString();
				ChangeInfo.transform.Find("plusNum/AfterplusNum/plusAfter").GetComponent<Text>().text = ChooseItem.nextPercentage + "%";
			}
			else
			{
				MaxStar.SetActive(value: false);
				UseInfo.SetActive(value: true);
				UseBtn.gameObject.SetActive(value: true);
				AfterStar.gameObject.SetActive(value: true);
				ChangeInfo.transform.Find("plusNum/AfterplusNum").gameObject.SetActive(value: true);
				ChangeInfo.transform.Find("BattleNum/AfterBattleNum").gameObject.SetActive(value: true);
				ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = ((int)(equipmentVO.Power * (1.0 + ChooseItem.currentPercentage * 0.01))).ToString();
				ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = ChooseItem.currentPercentage + "%";
				ChangeInfo.transform.Find("BattleNum/AfterBattleNum/battleAfter").GetComponent<Text>().text = ((int)(equipmentVO.Power * (1.0 + ChooseItem.nextPercentage * 0.01))).ToString();
				ChangeInfo.transform.Find("plusNum/AfterplusNum/plusAfter").GetComponent<Text>().text = ChooseItem.nextPercentage + "%";
			}
			// Reset before the config check so a missing config leaves no cost from a previously
			// shown item.
			materialNum = 0;
			priceNum = 0;
			if (itemAd != null)
			{
				int chance = itemAd.chance;
				UseInfo.transform.Find("probability/probabilityText").GetComponent<Text>().text = chance + "%";
				materialNum = itemAd.num;
				SetStroneInfo(Strone, Singleton<StaticHttpData>.Instance.GetItem(itemAd.items), itemAd.num);
				// The owned count is compared with the required count: 3/5 is shown in red and 5/5
				// in green.
				int ownedNum = Singleton<PackageModel>.Instance.GetItemNumById(itemAd.items, true);
				string materialColor = (ownedNum < materialNum) ? "#E41401" : "#57F10B";
				UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = $"{Singleton<StaticHttpData>.Instance.GetItem(itemAd.items).name}\t<color={materialColor}>{ownedNum}/{materialNum}</color>";
				priceNum = itemAd.gold;
				// The price is red when it is at least the current gold and orange otherwise, e.g.
				// a price of 500 with 500 gold shows red.
				string priceColor = (priceNum >= Singleton<UserModel>.Instance.Gold) ? "#E41401" : "#FF7800";
				UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", priceColor, priceNum);
			}
		}

		/// <summary>
		/// Writes each present attribute into the next child of kk, in the fixed order hp, attack,
		/// armor, hit, dodge, crit, uncrit. With only attack and crit present, they land in
		/// children 0 and 1 and those children are renamed "attack" and "crit". kk needs as many
		/// children as there are present attributes; children past that are left untouched.
		/// </summary>
		private void SetBeforeInfo(PackageInfoVO _chooseItem)
		{
			UnityEngine.Debug.Log("有进来附加属性吗");
			int slot = 0;
			if (_chooseItem.attribute != null)
			{
				if (_chooseItem.attribute.hp != null)
				{
					kk.transform.GetChild(slot).gameObject.SetActive(value: true);
					// Title format: the localized attribute name, then the bonus in full-width
					// parentheses, then the localized quality name from Quality.
					kk.transform.GetChild(slot).Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hp") + string.Format("（+{0}）", _chooseItem.attribute.hp.num) + Quality[_chooseItem.attribute.hp.quality];
					// Renaming the child to the attribute key makes it findable by name after the
					// reorder.
					kk.transform.GetChild(slot).name = "hp";
					slot++;
				}
				if (_chooseItem.attribute.attack != null)
				{
					kk.transform.GetChild(slot).gameObject.SetActive(value: true);
					kk.transform.GetChild(slot).Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "attack") + string.Format("（+{0}）", _chooseItem.attribute.attack.num) + Quality[_chooseItem.attribute.attack.quality];
					kk.transform.GetChild(slot).name = "attack";
					slot++;
				}
				if (_chooseItem.attribute.armor != null)
				{
					kk.transform.GetChild(slot).gameObject.SetActive(value: true);
					kk.transform.GetChild(slot).Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "armor") + string.Format("（+{0}）", _chooseItem.attribute.armor.num) + Quality[_chooseItem.attribute.armor.quality];
					kk.transform.GetChild(slot).name = "armor";
					slot++;
				}
				if (_chooseItem.attribute.hit != null)
				{
					kk.transform.GetChild(slot).gameObject.SetActive(value: true);
					kk.transform.GetChild(slot).transform.Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "hit") + string.Format("（+{0}）", _chooseItem.attribute.hit.num) + Quality[_chooseItem.attribute.hit.quality];
					kk.transform.GetChild(slot).name = "hit";
					slot++;
				}
				if (_chooseItem.attribute.dodge != null)
				{
					kk.transform.GetChild(slot).gameObject.SetActive(value: true);
					kk.transform.GetChild(slot).Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "dodge") + string.Format("（+{0}）", _chooseItem.attribute.dodge.num) + Quality[_chooseItem.attribute.dodge.quality];
					kk.transform.GetChild(slot).name = "dodge";
					slot++;
				}
				if (_chooseItem.attribute.crit != null)
				{
					kk.transform.GetChild(slot).gameObject.SetActive(value: true);
					kk.transform.GetChild(slot).Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "crit") + string.Format("（+{0}）", _chooseItem.attribute.crit.num) + Quality[_chooseItem.attribute.crit.quality];
					kk.transform.GetChild(slot).name = "crit";
					slot++;
				}
				if (_chooseItem.attribute.uncrit != null)
				{
					kk.transform.GetChild(slot).gameObject.SetActive(value: true);
					kk.transform.GetChild(slot).Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "uncrit") + string.Format("（+{0}）", _chooseItem.attribute.uncrit.num) + Quality[_chooseItem.attribute.uncrit.quality];
					kk.transform.GetChild(slot).name = "uncrit";
					slot++;
				}
			}
			else
			{
				UnityEngine.Debug.Log("反正做不出来我们就来看看吧" + _chooseItem.attribute);
				kk.gameObject.SetActive(value: false);
				slot = 0;
			}
		}

		/// <summary>
		/// Checks run in order: effect still playing, then gold, then material. Only when all pass
		/// is the request forwarded.
		/// </summary>
		private void ClickAdvanceBtn(GameObject o)
		{
			// Clicks are ignored while the forge effect is still playing.
			if (ForgeController.Instance.isShowEffect)
			{
				UnityEngine.Debug.Log("特效:" + ForgeController.Instance.isShowEffect);
				return;
			}
			// On a gold shortfall, an error sound plays and a confirm dialog opens; confirming it
			// opens the shop on its buy-gold tab.
			if (Singleton<UserModel>.Instance.Gold < priceNum)
			{
				AudioManager.Instance.PlayError();
				DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "dscj"), Singleton<LanguageSystem>.Instance.getText("ShowEquipView", "jbbz"),delegate
				{
					ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.BuyGold);
				});
				return;
			}
			int autoBuy = Toggle_AutoBuy.isOn ? 1 : 0;
			// The material check runs only with auto-buy off and a config present; with auto-buy
			// on, any shortage is left to the controller.
			if (autoBuy == 0 && itemAd != null)
			{
				int ownedNum = Singleton<PackageModel>.Instance.GetItemNumById(itemAd.items, true);
				if (ownedNum < materialNum)
				{
					AudioManager.Instance.PlayError();
					DialogSystem.Instance.ShowConfirmDialog("主宰，进阶宝石不够啊！", null, null);
					return;
				}
			}
			// The controller receives the auto-buy flag and the callback stored by the public
			// SetAdvanceInfo.
			ForgeController.Instance.OnBtnClick(autoBuy, _callback);
		}

		/// <summary>
		/// Returns true when the item's id equals the config's material id. It reads itemAd without
		/// a null check, so a config must already be loaded.
		/// </summary>
		private bool isAdvanceMarterial(PackageInfoVO info)
		{
			if (info.itemId == itemAd.items)
			{
				return true;
			}
			return false;
		}
	}
}
