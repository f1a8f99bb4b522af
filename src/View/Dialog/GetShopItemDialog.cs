/*
 * Shows one purchased shop item. Init looks up its ItemVO by item_id through StaticHttpData and
 * writes the count. ShowItem then paints the icon, quality frame, effect and a quality-coloured
 * name onto the fixed ItemGO. The OK button only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Dialog/GetShopItemDialog")]
	public class GetShopItemDialog : DialogBase
	{

		/// <summary>
		/// Same quality-to-colour table as GetItemDialog; the Name text colour is read from it by
		/// quality index.
		/// </summary>
		public static Color[] QualityColor =
		{
			Color.white,
			Color.green,
			Color.blue,
			Color.magenta,
			Color.Lerp(Color.red, Color.yellow, 0.5f),
			Color.red
		};

		public GameObject ItemGO;

		public Text Number;

		public Button OKBtn;


		/// <summary>
		/// Public, but not assigned by Init; ShowItem reads the looked-up ItemVo instead.
		/// </summary>
		public ShopItemVo info;

		private ItemVO ItemVo;

		protected override void Awake()
		{
			string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
			CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

		/// <summary>
		/// count is shown as given, with no prefix. Listeners are reset so that repeated Init calls
		/// do not add handlers.
		/// </summary>
		public void Init( ShopItemVo item,int count )
		{
			ItemVo = Singleton<StaticHttpData>.Instance.GetItem(item.item_id);
			Number.text = count.ToString();
			ShowItem();
			OKBtn.onClick.RemoveAllListeners();
			OKBtn.onClick.AddListener(CloseView);
		}

		private void CloseView()
		{
			close();
		}

		private void ShowItem()
		{
			Image IconImage = ItemGO.transform.Find("Image").GetComponent<Image>();
			if (ItemVo.icon == "0")
			{
				IconImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
			}
			else
			{
				IconImage.overrideSprite = Resources.Load("icon/" + ItemVo.icon, typeof(Sprite)) as Sprite;
			}


			UIUVEffectItem effect = ItemGO.GetComponent<UIUVEffectItem>();
			// ItemGO is one persistent object, so the frame is reset to icon/0 and any effect is
			// destroyed before the new quality applies. Otherwise a previous item's frame or
			// effect could remain.
			ItemGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
			if (effect != null)
			{
				effect.DestoryEffect();
			}
			switch (ItemVo.quality)
			{
				case 1:
					ItemGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
					break;
				case 2:
					ItemGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
					break;
				case 3:
					ItemGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
					if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77F, 0.77F, 0.77F), 16, 14, true, false); break;
				case 4:
					ItemGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
					if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77F, 0.77F, 0.77F), 16, 14, true, false); break;
				case 5:
					ItemGO.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
					if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(0.58f, 0.58f, 0.58f), 25, 14, true, false); break;
			}
			ItemGO.transform.Find("Name").GetComponent<Text>().color = QualityColor[ItemVo.quality];
			ItemGO.transform.Find("Name").GetComponent<Text>().text = ItemVo.name;

		}


	}
}
