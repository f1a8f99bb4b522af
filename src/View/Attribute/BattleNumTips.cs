/*
 * Shows the sibling object named "Intro" while a pointer is held down on this element and hides it
 * on release, so it works as a press-and-hold tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.View.Attribute
{
    public class BattleNumTips : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        public BattleNumTips()
        {

        }
        public void OnPointerDown(PointerEventData eventData)
        {
            transform.parent.Find("Intro").gameObject.SetActive(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.parent.Find("Intro").gameObject.SetActive(false);
        }
    }
}
