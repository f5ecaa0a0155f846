/*
 * Supplies random integers from one shared Random instance, either as a single value in a range or
 * as a list drawn from 0 to max minus 1.
 */
using System.Collections.Generic;

namespace GalriVia
{
    /// <summary>
    /// 抽彩类
    /// </summary>
    public class Lottery
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// 生成无重复随机数组
        /// </summary>
        public static List<int> GenerateRandomArray(int max, int length)
        {
            var result = new List<int>();
            var pool = new List<int>();

            // Values are drawn without replacement from a pool that refills once empty, so no
            // value repeats within each run of max draws; with max 3 and length 5, the first three
            // are 0, 1 and 2 in some order.
            for (var i = 0; i < length; i++)
            {
                if (pool.Count == 0)
                {
                    for (var j = 0; j < max; j++)
                    {
                        pool.Add(j);
                    }
                }

                var index = random.Next(pool.Count);

                result.Add(pool[index]);
                pool.RemoveAt(index);
            }

            return result;
        }

        /// <summary>
        /// 获取一个Int随机数
        /// </summary>
        public static int GetRandomInt(int min, int max)
        {
            // The lower bound is inclusive and the upper exclusive: min 5 and max 10 give Next(5),
            // a value from 0 to 4, then plus 5, a value from 5 to 9.
            return random.Next(max - min) + min;
        }
    }
}
