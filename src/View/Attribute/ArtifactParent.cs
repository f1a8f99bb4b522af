/*
 * Shows one model at a time under this transform and animates switches with DOTween. A null
 * current model means either that nothing is shown yet or that the previous model is still sliding
 * out. ShowArtifact only repositions the model when the name matches; otherwise it slides the old
 * model out and creates the new one when that slide finishes.
 */
using UnityEngine;
using DG.Tweening;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    /// <summary>
    /// 3D 相机下显示神器（武器、翅膀、坐骑）模型，切换时旧模型滑出、新模型滑入
    /// </summary>
    public class ArtifactParent : MonoBehaviour
    {
        //模型所在层（UI 3D 相机）
        private const int ModelLayer = 9;
        private const float SlideX = 16f;
        private const float SlideTime = 0.25f;

        /// <summary>
        /// Null before the first model and throughout each slide-out.
        /// </summary>
        private GameObject _curArtifact = null;

        /// <summary>
        /// 显示名为 wname 的模型；moveTo 为切换方向（1 向左，2 向右，0 不滑动）
        /// </summary>
        public void ShowArtifact(string wname, Vector3 position, Quaternion rotation, int moveTo)
        {
            if (_curArtifact == null)
            {
                CreateArtifact(wname, position, rotation, 0);
                return;
            }
            if (wname == _curArtifact.name)
            {
                _curArtifact.transform.localPosition = position;
                _curArtifact.transform.localRotation = rotation;
                return;
            }
            GameObject old = _curArtifact;
            _curArtifact = null;
            // If another ShowArtifact call arrives during the slide-out, it sees null and creates
            // its model at once without sliding. This callback then finds _curArtifact set and
            // only destroys the old model.
            old.transform.DOLocalMoveX(moveTo == 1 ? -SlideX : SlideX, SlideTime).OnComplete(() =>
            {
                Destroy(old);
                if (_curArtifact == null)
                {
                    CreateArtifact(wname, position, rotation, moveTo);
                }
            });
        }

        private void CreateArtifact(string wname, Vector3 position, Quaternion rotation, int moveTo)
        {
            GameObject prefab = Resources.Load<GameObject>("VFX/" + wname);
            // If the prefab cannot be loaded, an empty object with the same name stands in, so
            // name comparisons still work.
            GameObject m = prefab != null ? Instantiate(prefab) : new GameObject();
            m.name = wname;
            m.transform.SetParent(transform, false);
            m.transform.localPosition = position;
            m.transform.localRotation = rotation;
            m.AddComponent<RoleRotate>();
            DisplayUtils.SetGameObjectLayer(m, ModelLayer);
            _curArtifact = m;
            if (moveTo != 0)
            {
                // The new model enters from the opposite side. With moveTo 1 the old model leaves
                // toward x -16 and the new one slides from x 16 to position.x. With moveTo 0 on a
                // switch, the old model leaves toward +16 and the new one appears without sliding.
                m.transform.localPosition = new Vector3(moveTo == 1 ? SlideX : -SlideX, position.y, position.z);
                m.transform.DOLocalMoveX(position.x, SlideTime);
            }
        }
    }
}
