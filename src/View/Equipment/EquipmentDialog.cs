/*
 * Lists the equipment a player can put on a given body part, with the currently equipped piece
 * shown in its own slot above the list. CreateEquip builds the dialog, fills it for the part and
 * stores the selection callback. Each EquipmentDialogItem row sends OnItemSelect up its parent
 * chain, so the click reaches this dialog. The dialog then passes the chosen equipment to the
 * callback and closes.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Equipment;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Equipment
{
    [RequirePrefab("GUI/Equipment/EquipmentDialog")]
    public class EquipmentDialog : DialogBase
    {
        #region UI

        [SerializeField]
        public Text Txt_TopName;
        [SerializeField]
        public Button Btn_Close;
        [SerializeField]
        public Transform Tf_Grid;
        [SerializeField]
        public GameObject GO_EquipNow;
        #endregion
        
        const string _equipmentItemPrefabPath = "GUI/Equipment/EquipmentDialogItem";
        private EquipmentDialogType _dialogType;
        
        private EquipmentModel _equipmentModel = Singleton<EquipmentModel>.Instance;
        System.Action<EquipmentVO> _onSelect;

        protected override void OnStart()
        {
            base.OnStart();
            Btn_Close.onClick.AddListener(this.close);
        }

        public static EquipmentDialog Create()
        {
            MonoView.CreateViewRequest<EquipmentDialog> _mgr = MonoView.Create<EquipmentDialog>();
            return _mgr.View;
        }

        /// <summary>
        /// Fills the dialog before storing onSelect. A dialog made through Create has no callback,
        /// so it should not receive item selections.
        /// </summary>
        public static EquipmentDialog CreateEquip(EquipmentPart part, System.Action<EquipmentVO> onSelect)
        {
            MonoView.CreateViewRequest<EquipmentDialog> _mgr = MonoView.Create<EquipmentDialog>();
            EquipmentDialog _result = _mgr.View;
            _result.createEquip(part);
            _result._onSelect = onSelect;
            return _result;
        }

        void createEquip(EquipmentPart part)
        {
            _dialogType = EquipmentDialogType.Equip;
            // The part's enum name is the key into EquipmentPartEntity.Entitys. Its display name
            // is filled into the localized title template.
            Txt_TopName.text =Singleton<LanguageSystem>.Instance.getReplaceTxt("EquipmentDialog","TopName", EquipmentPartEntity.Entitys[part.ToString()].Name);

            // The scroll view is the grandparent of the grid, so this depends on the prefab's
            // hierarchy.
            RectTransform _scrollView = Tf_Grid.parent.parent.GetComponent<RectTransform>();
            Vector3 _pos = _scrollView.localPosition;

            EquipmentVO _curEquip = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
            if (_curEquip == null)
            {
                // With nothing equipped, the current-equipment slot is hidden, and the scroll
                // view's local y and its height delta are both set to zero.
                GO_EquipNow.SetActive(false);
                _scrollView.localPosition = new Vector3(_pos.x, 0, _pos.z);
                _scrollView.sizeDelta = new Vector2(_scrollView.sizeDelta.x, 0);
            }
            else
            {
                GO_EquipNow.SetActive(true);

                EquipmentDialogItem _itemScript = GO_EquipNow.transform.Find("EquipmentDialogItem").gameObject.GetComponent<EquipmentDialogItem>();
                _itemScript.SetData(_dialogType, _curEquip);
            }

            List<EquipmentVO> _list = _equipmentModel.GetEquipmentsByType(part, true);
            EquipmentVO _commendEquip = _equipmentModel.CommendEquipmentsByPart(part);

            // Each row also gets the recommended item, so SetCommend can show its badge on the
            // matching entry.
            for (int i = 0; i < _list.Count; i++)
            {
                GameObject _item = DisplayUtils.CreateUiToParent(_equipmentItemPrefabPath, Tf_Grid);
                EquipmentDialogItem _itemScript = _item.GetComponent<EquipmentDialogItem>();
                _itemScript.SetData(_dialogType, _list[i]);
                _itemScript.SetCommend(_commendEquip);
            }
        }

        

        /// <summary>
        /// Reached only through SendMessageUpwards from an EquipmentDialogItem, which is why it can
        /// stay private.
        /// </summary>
        private void OnItemSelect(EquipmentVO vo)
        {
            _onSelect(vo);
            this.close();
        }
    }
}
