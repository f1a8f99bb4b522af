/*
 * One row in the equipment dialog. It shows an item's required level, name with upgrade level,
 * power, quality frame and icon. SetData stores the dialog type and the item, then redraws.
 * SetCommend must come after SetData, since it compares against the stored item. Clicking the
 * select button sends the item up the hierarchy as OnItemSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Equipment
{
    public class EquipmentDialogItem : MonoBehaviour
    {
        #region UI

        [SerializeField]
        public Image Img_Equipment;
        [SerializeField]
        public Text Txt_Level;
        [SerializeField]
        public Text Txt_Name;
        [SerializeField]
        public Text Txt_Power;
        [SerializeField]
        public GameObject Go_Recommend;
        [SerializeField]
        public ItemQualityFrame IQF_Frame;
        [SerializeField]
        public Button Btn_Select;

        [SerializeField]
        public Text LevelText;
        [SerializeField]
        public Image LevelDiamond;


        private GameObject _equipIcon;
        private GameObject _chooseIcon;
        #endregion
        public EquipmentVO _data;
        private EquipmentDialogType _type;

        public void SetData(EquipmentDialogType type, EquipmentVO data)
        {
            this._type = type;
            _data = data;
            UpdateView();
        }

        public void SetCommend(EquipmentVO vo)
        {
            // Shows the badge only when both items have the same UserItemId.
            Go_Recommend.SetActive(vo.UserItemId == _data.UserItemId);
        }

        public void UpdateView()
        {
            Txt_Level.text = string.Format("{0}级", _data.RequireLevel);
            Txt_Name.text = _data.Name;

            // The name gets a " +N" suffix only for level 1 and above. LevelText always shows
            // "+N", even "+0".
            if (_data.Level > 0)
            {
                Txt_Name.text += string.Format(" +{0}", _data.Level);
            }

            Txt_Power.text = _data.Power.ToString();

            LevelDiamond.gameObject.SetActive(false);
            LevelText.gameObject.SetActive(false);
            LevelText.gameObject.SetActive(true);
            LevelText.text = string.Format("+{0}", _data.Level);

            IQF_Frame.Quality = _data.Quality;
            Img_Equipment.overrideSprite = Resources.Load<Sprite>("icon/" + _data.Icon);
            // Only Equip is handled: the equip icon shows and the choose icon hides. Any other
            // type leaves both as they were.
            switch (_type)
            {
                case EquipmentDialogType.Equip:
                    _equipIcon.SetActive(true);
                    _chooseIcon.SetActive(false);
                    break;
            }
        }

        void Awake()
        {
            // Both icons are looked up here, before any SetData, so UpdateView can switch them.
            // Both get the same sprite.
            _equipIcon = Btn_Select.transform.Find("EquipIcon").gameObject;
            _chooseIcon = Btn_Select.transform.Find("ChooseIcon").gameObject;
            var path=ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhuangbei-blue");

            _equipIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            _chooseIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            Btn_Select.onClick.AddListener(() =>
            {
                // The message goes to this object and every parent up the chain. The stored _data
                // is read at click time, so it is whatever the last SetData set.
                SendMessageUpwards("OnItemSelect", _data);
            });
        }
    }
}
