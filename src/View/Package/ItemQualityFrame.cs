/*
 * Shows an item-quality frame on this object's Image. Setting Quality to a new value swaps the
 * frame sprite and reconfigures the UV effect on the same object.
 */
namespace Galletor.Hunter.View.Package
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(UIUVEffectItem))]
    public class ItemQualityFrame : MonoBehaviour
    {

        [SetProperty("Quality"),SerializeField]
        private int _quality;

        public int Quality
        {
            get
            {
                return _quality;
            }
            set
            {
                // Assigning the current value returns early, so the sprite and effect are not
                // reloaded.
                if (_quality == value)
                {
                    return;
                }
                _quality = value;
                updateView();
            }
        }

        private void updateView()
        {
            UIUVEffectItem effect = this.transform.GetComponent<UIUVEffectItem>();
            Image equipitem_quality = this.transform.GetComponent<Image>();
            // The override is cleared so that the sprite set for qualities 1–4 shows through;
            // quality 5 sets overrideSprite instead.
            equipitem_quality.overrideSprite = null;
            // Any previous effect is destroyed before a new one is configured, so changing quality
            // never stacks effects.
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            // Qualities outside 1–5 end with the override cleared, the effect destroyed and the
            // sprite left unchanged. RequireComponent keeps a UIUVEffectItem present for the
            // SetConfig calls in cases 3–5.
            switch (_quality)
            {
                case 1: //绿色
                    equipitem_quality.sprite = Resources.Load<Sprite>("icon/Green");
                    break;
                case 2: //蓝色
                    equipitem_quality.sprite = Resources.Load<Sprite>("icon/Blue");
                    break;
                case 3: //紫色
                    equipitem_quality.sprite = Resources.Load<Sprite>("icon/Purple");
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 4: //橙色
                    equipitem_quality.sprite = Resources.Load<Sprite>("icon/Yellow");
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 16, true, false);
                    break;
                case 5:
                    (equipitem_quality.GetComponent<Image>()).overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1, 1, 1f), 25, 14, true, false);
                    break;
            }
        }
    }
}
