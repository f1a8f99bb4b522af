/*
 * Registers as a pointer-down and pointer-up handler with the EventSystem, so presses and releases
 * on this object are routed to these two methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
   public class UnitSkillTips:MonoBehaviour,IPointerUpHandler,IPointerDownHandler
    {

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
