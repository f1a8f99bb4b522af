/*
 * Server package delta, split into added, deleted and updated item records.
 */
namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// 服务器返回的背包变化(packageChange): 删除、修改、新增的物品
    /// </summary>
    public class PackageChangeVO
    {
        public PackageInfoVO[] addItems;
        public PackageInfoVO[] delItems;
        public PackageInfoVO[] updateItems;
    }
}
