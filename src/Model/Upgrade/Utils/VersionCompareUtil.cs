/*
 * Turns dotted version strings into single integers so they can be compared as numbers.
 * getIntFromVerison weights up to four segments by 1000000, 10000, 100 and 1. compare returns true
 * when the first argument's value is at least the second's.
 */
using Galletor.Hunter.Framework.Common;
using UnityEngine;

namespace Galletor.Hunter.Model.Upgrade.Utils
{
    public class VersionCompareUtil
    {
        public VersionCompareUtil()
        {
        }
        /// <summary>
        /// 比较版本号大小
        /// 若compared>=comparer，则返回true；否则返回false
        /// </summary>
        /// <param name="compared">需比较的版本号</param>
        /// <param name="comparer">比较的版本号</param>
        /// <returns>返回比较结果</returns>
        public static bool compare(string compared, string comparer)
        {
            bool flag = true;
            int comparerInt = getIntFromVerison(compared);
            int comparedInt = getIntFromVerison(comparer);
            if (comparerInt < comparedInt)
            {
                flag = false;
            }
            return flag;
        }

        public static int getIntFromVerison(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }
            int result = 0;
            string[] arr = value.Split('.');
            int length = arr.Length;
            for (int i = 0; i < length; i++)
            {
                int radix = 0;
                if (i == 0)
                {
                    radix = 1000000;
                }
                else if (i == 1)
                {
                    radix = 10000;
                }
                else if (i == 2)
                {
                    radix = 100;
                }
                else if (i == 3)
                {
                    radix = 1;
                }
                result += System.Convert.ToInt32(arr[i]) * radix;
            }
            return result;
        }
    }
}
