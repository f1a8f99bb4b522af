/*
 * Holds one bag entry: two ids, level as text, count.
 */
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Package
{
    public class PackageInfo
    {
        public int userItemId;
        public int itemId;
        public string level;
        public int num;
    }
}
