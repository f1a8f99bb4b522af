/*
 * Bobs a guide pointer up and down by 15 units around the local position captured when Show or
 * ShowRotation is called. MoveUp and MoveDown each take 0.5 s and start each other from their
 * completion callbacks, so the motion never stops.
 */
using UnityEngine;
using DG.Tweening;

namespace Galletor.Hunter.View.NewHand
{
    public class NewHandPoint : MonoBehaviour
    {
        bool show = false;

        /// <summary>
        /// Pos is the centre of the bob, so y swings between Pos.y - 15 and Pos.y + 15. The first
        /// MoveUp leg covers only the upper half of that range.
        /// </summary>
        private Vector3 Pos;
        private void MoveUp()
        {
            transform.DOLocalMoveY(Pos.y + 15, 0.5f).OnComplete(() =>
            {
                MoveDown();
            });
        }
        private void MoveDown()
        {
            transform.DOLocalMoveY(Pos.y - 15, 0.5f).OnComplete(() =>
            {
                MoveUp();
            });
        }

        public void ShowRotation()
        {
            Pos = transform.localPosition;
            transform.localRotation = new Quaternion(0, 0, 180, 0);
            MoveUp();
        }

        public void Show()
        {
            Pos = transform.localPosition;
            transform.localRotation = Quaternion.identity;
            MoveUp();
        }
    }
}
