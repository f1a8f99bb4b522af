/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Galletor.Hunter.Model.VO
{
    public class SppVo
    {
        public SppVo()
        {
        }
    }
}
