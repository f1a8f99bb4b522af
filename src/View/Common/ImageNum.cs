/*
 * Displays a number or string as a row of image digits that DisplayUtils.CreateStrGameObj builds
 * from unitPrefab, placed at this object's origin with a left, middle or right pivot. A numeric
 * update with the same digit count can count through the values in between for one second by
 * switching the active digit image in each slot. Any other change destroys the row and builds it
 * again.
 */
using DG.Tweening;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Common
{
    public class ImgStrView : MonoBehaviour
    {
        public enum PivotType
        {
            Left,    //左对齐
            Middle,  //中间对齐
            Right    //右对齐
        }

        public GameObject unitPrefab;

        /// <summary>
        /// Returns the last number given to SetValue(long); SetValue(string) leaves it unchanged.
        /// </summary>
        public string value { get { return _intValue.ToString(); } }

        private RectTransform _numTran;
        private long _intValue = 0;
        private long _effectValue = 0;
        private PivotType _type = PivotType.Left;

        public Vector3 localScale = Vector3.one;

        public void SetValue(long ivalue, bool effect = true, PivotType type = PivotType.Left)
        {
            _type = type;
            // Killing the tweens targeted at this stops an earlier count from writing over the
            // digits.
            DOTween.Kill(this);
            // Counting needs an existing row with the same digit count, as for 123 to 456; 99 to
            // 100 rebuilds the row instead.
            if (effect && _numTran != null && ivalue.ToString().Length == _intValue.ToString().Length)
            {
                _effectValue = _intValue;
                DOTween.To(() => _effectValue, x => { _effectValue = x;SetEqualLengthIntValue(_effectValue.ToString()); }, ivalue, 1).SetTarget(this);
            }
            else
            {
                SetValue(ivalue.ToString(),_type);
            }
            _intValue = ivalue;
        }
        private void SetEqualLengthIntValue(string valueStr)
        {
            if (_numTran == null)
                return;

            var chars = valueStr.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                // Each slot is found by its position name ("0", "1", ...) and each digit image by
                // its character, so the built row must follow that naming.
                var num = _numTran.Find(string.Format("{0}", i));
                DisplayUtils.ActiveAllChild(num);
                num.Find(chars[i].ToString()).gameObject.SetActive(true);
            }
        }
        public void SetValue(string strValue, PivotType type = PivotType.Left)
        {
            if (_numTran != null)
                Destroy(_numTran.gameObject);
            _type = type;
            createImg(strValue);
        }

        public void SetLocalScale(Vector3 value)
        {
            localScale = value;
            if (_numTran != null)
                _numTran.localScale = localScale;
        }
        private void createImg(string value)
        {
            if (unitPrefab == null || string.IsNullOrEmpty(value))
                return;
            var numGo = DisplayUtils.CreateStrGameObj(unitPrefab, value);
            _numTran = numGo.transform as RectTransform;
            _numTran.SetParent(transform);
            // The pivot sets which edge stays at the origin: Left grows rightward, Right grows
            // leftward and Middle stays centred.
            if (_type == PivotType.Left)
            {
                _numTran.pivot = new Vector2(0f, 0.5f);
            }
            else if (_type == PivotType.Middle)
            {
                _numTran.pivot = new Vector2(0.5f, 0.5f);
            }
            else if (_type == PivotType.Right)
            {
                _numTran.pivot = new Vector2(1f, 0.5f);
            }
            _numTran.localPosition = Vector3.zero;
            _numTran.localScale = localScale;
        }

        private void Start()
        {
        }
    }
}
