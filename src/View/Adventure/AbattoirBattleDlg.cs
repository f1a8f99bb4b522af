/*
 * Shows a short-lived panel that lays out the participants of an abattoir or manor fight before
 * the fight continues. Init builds one member card per unit, putting camp 1 units in the top grid
 * and all others in the bottom grid, and SetUnit fills each card. Init also sets the title from
 * the match type. Two seconds later it runs the caller's callback and then closes the dialog, so
 * the caller's next step always follows the close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirBattleDlg")]
    public class AbattoirBattleDlg : DialogBase
    {
        public GameObject TopGrid;
        public GameObject BottomGrid;

        /// <summary>
        /// Units flagged as god heads get no card. A type other than the two handled cases leaves
        /// the prefab's title text unchanged.
        /// </summary>
        public void Init(UnitInfo[] UnitData, AbattoirMatchDialog.MathDlgType type, Action callback)
        {
            for (int i = 0; i < UnitData.Length; i++)
            {
                if (UnitData[i].IsGodHead)
                {
                    continue;
                }
                // Only camp 1 goes to the top grid; camp 0, 2 or any other value lands in the
                // bottom grid.
                GameObject parent = UnitData[i].camp == 1 ? TopGrid : BottomGrid;
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirMemberDetail", parent.transform);
                SetUnit(go, UnitData[i]);
            }

            switch (type)
            {
                case AbattoirMatchDialog.MathDlgType.Abattoir:
                    transform.Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
                    break;
                case AbattoirMatchDialog.MathDlgType.ManorFight:
                    transform.Find("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyManor", "ManorName");
                    break;
            }
            // The callback runs before close(), so code in the callback still sees the dialog
            // open.
            M6Main.Instance.DelayExecute(2f, () =>
            {
                callback();
                close();
            });
        }

        private void SetUnit(GameObject GO, UnitInfo data)
        {
            string sex;
            // Sex values 1, 2 and 3 pick their own icon; any other value falls back to the same
            // icon as 1.
            switch (data.sex)
            {
                case 1:
                    sex = "icon/man_74";
                    break;
                case 2:
                    sex = "icon/woman_74";
                    break;
                case 3:
                    sex = "icon/barbarian_74";
                    break;
                default:
                    sex = "icon/man_74";
                    break;
            }
            GO.transform.Find("HeadIcon/Head").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(sex);
            // An empty or null society name shows a localized placeholder; otherwise the name is
            // wrapped in square brackets, e.g. "Wolves" becomes "[Wolves]".
            GO.transform.Find("SocietyText").GetComponent<Text>().text = string.IsNullOrEmpty(data.sociatyName) ? LanguageSystem.Instance.getText("AbattoirBattleDlg", "zwgh") : string.Format("[{0}]", data.sociatyName);
            GO.transform.Find("NameText").GetComponent<Text>().text = data.name;
            GO.transform.Find("Vip/Num").GetComponent<ImgStrView>().SetValue(data.viplv);
            GO.transform.Find("LevelText").GetComponent<Text>().text = string.Format("{0}级", data.lv);
        }

        /// <summary>
        /// Overridden with an empty body, so DialogBase.Awake is not run for this dialog.
        /// </summary>
        protected override void Awake()
        {
        }

    }
}
