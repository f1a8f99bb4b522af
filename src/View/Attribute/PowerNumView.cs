/*
 * Displays a power number and briefly shows how much it changed. SetPowerNum compares the new
 * value with the stored _power and updates the main number view. Unless showPlus is false, it then
 * shows PlusNumGO with a plus or reduce marker and the size of the change, and schedules M6Main to
 * hide it after plusNumShowTime. Awake loads the label sprite from a path given by
 * ResourceManager.
 */
#region using


using UnityEngine;

using Galletor.Hunter.Manager;
using Galletor.Hunter.View.Common;
#endregion


namespace Galletor.Hunter.View.Attribute
{
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.View.Common;

    /// <summary>
    /// 战力 加战力
    /// </summary>
    public class PowerNumView : MonoBehaviour
    {
        #region 成员变量
        #region Public

        public ImgStrView Isv_power;
        public GameObject PlusNumGO;
        public ImgStrView Isv_addPower;


        #endregion

        #region Private

        /// <summary>
        /// Last value passed to SetPowerNum, starting at 0, so the first call shows the whole power
        /// as a gain, e.g. 1500 gives 1500 with the plus marker.
        /// </summary>
        int _power;

        #endregion

        #endregion

        #region 方法

        #region Private

        void Awake()
        {
            var zhanliE = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            this.transform.Find("Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(zhanliE);
        }

        #endregion

        #region Public

        public void SetPowerNum(int power, float plusNumShowTime = 1, bool showEffect = true,bool showPlus=true)
        {
            // Going from 1200 to 1500 gives 300 and the Plus marker; from 1500 to 1200 gives -300,
            // the Reduce marker and 300 shown through Math.Abs.
            var plusNum = power - _power;

            Isv_power.SetValue(power, plusNum != 0 && showEffect, ImgStrView.PivotType.Left);
            _power = power;
            if (!showPlus)
            {

                return;
            }
            PlusNumGO.gameObject.SetActive(true);

            if (plusNum > 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);

            }
            else if (plusNum < 0)
            {
                PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
                PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);

            }


            Isv_addPower.SetValue(Math.Abs(plusNum), false, ImgStrView.PivotType.Left);

            M6Main.Instance.DelayExecute(plusNumShowTime, () =>
            {
                PlusNumGO.gameObject.SetActive(false);
            });
        }
        #endregion

        #endregion
    }
}
