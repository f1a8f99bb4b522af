/*
 * Uses xUnit to check that VersionCompareUtil.compare is true when the first dotted version is at
 * least the second, and how getIntFromVerison packs the parts into one integer.
 */
using Galletor.Hunter.Model.Upgrade.Utils;
using Xunit;

namespace Hunter.Tests
{
    public class VersionCompareUtilTests
    {
        [Fact]
        public void ComparedIsAtLeastComparer()
        {
            Assert.True(VersionCompareUtil.compare("1.2.3", "1.2.3"));
            Assert.True(VersionCompareUtil.compare("1.2.4", "1.2.3"));
            Assert.False(VersionCompareUtil.compare("1.2.3", "1.2.4"));
            Assert.True(VersionCompareUtil.compare("2.0", "1.99.99.99"));
            // The third part (0 against 1) settles the comparison before the extra fourth part
            // counts, so the result is false.
            Assert.False(VersionCompareUtil.compare("1.0.0.1", "1.0.1"));
            Assert.True(VersionCompareUtil.compare("1.0", "1.0.0.0"));
            Assert.True(VersionCompareUtil.compare("0.0.1", null));
            Assert.False(VersionCompareUtil.compare("", "0.0.0.1"));
            // Each part takes two decimal digits: 1*1000000 + 2*10000 + 3*100 + 4 = 1020304.
            Assert.Equal(1020304, VersionCompareUtil.getIntFromVerison("1.2.3.4"));
        }
    }
}
