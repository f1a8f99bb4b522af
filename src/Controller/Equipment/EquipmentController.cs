/*
 * Declares an equipment controller deriving from Singleton of itself, with no members.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Controller.Equipment
{
    public class EquipmentController : Singleton<EquipmentController>
    {
    }
}
