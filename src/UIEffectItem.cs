/*
 * Attaches a particle prefab instance under this object and shows it on Start unless IsStartShow
 * is off; Show and ShowEx create the instance once, reuse it afterwards and rescale its particles
 * to the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;

public class UIEffectItem : MonoBehaviour
{
    public GameObject Prefab_Effect;
    private GameObject _effect;
    public bool IsStartShow = true;

    public void Show()
    {
        if (Prefab_Effect == null) return;
        if (_effect == null)
            _effect = GameObject.Instantiate(Prefab_Effect);
        if (_effect != null)
        {
            DisplayUtils.SetParentTo(_effect.transform, transform);
            _effect.SetActive(true);
            FitScale();
        }
    }
    /// <summary>
    /// The parameter matters only when no effect exists yet; once an instance is created it is
    /// reused whatever prefab is passed.
    /// </summary>
    public void ShowEx(GameObject Prefab_Effect)
    {
        if (Prefab_Effect == null) return;
        if (_effect == null)
            _effect = GameObject.Instantiate(Prefab_Effect);
        if (_effect != null)
        {
            DisplayUtils.SetParentTo(_effect.transform, transform);
            _effect.SetActive(true);
            FitScale();
        }
    }

    private void FitScale()
    {
        var count = _effect.transform.childCount;
        while (count-- > 0)
        {
            var particle = _effect.transform.GetChild(count).GetComponent<ParticleSystem>();
            if (particle)
            {
                // The factor is (width / 640) * 960 / height, which is 1 at 640x960; at 1280x720
                // it is 2 * 960 / 720 ≈ 2.67. Only direct children are checked, starting from the
                // last.
                particle.startSize *= (Screen.width / 640.0f * 960 / Screen.height);
            }
        }
    }
    public void Hide()
    {
        if (_effect)
            _effect.SetActive(false);
    }
    public void DestoryEffect()
    {
        if (_effect)
        {
            Destroy(_effect);
        }
    }
    private void Start()
    {
        if (!IsStartShow)
            return;
        Show();
    }
}
