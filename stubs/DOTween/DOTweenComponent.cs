// Stand-in for DOTween (DG.Tweening.Core.DOTweenComponent): the hidden MonoBehaviour whose Update steps the tweens.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
