using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GalriVia
{
    /// <summary>
    /// 提供应该经常使用的方法
    /// </summary>
    public class NumberUtils
    {
        /// <summary>
        /// One shared Random is used so rapid calls do not repeat the same time-based seed; every
        /// use is locked because Random is not thread-safe.
        /// </summary>
        private static readonly Random random = new Random();

        #region public function zone

        /// <summary>
        /// 将一个字符串 转化成bool 如果string数据错误返回默认值
        /// </summary>
        /// <returns>Bool.</returns>
        /// <param name="text">Bool text.</param>
        public static bool GetBoolFromString(string text, bool defaultBool = false)
        {
            bool result;
            if (!bool.TryParse(text, out result))
            {
                result = defaultBool;
            }
            return result;
        }

        /// <summary>
        /// 将一个字符串 转化成int数据 如果string数据错误返回-1
        /// </summary>
        /// <returns>Int.</returns>
        /// <param name="text">Int text.</param>
        public static int GetIntFromString(string text, int defaultInt = -1)
        {
            int result;
            if (!int.TryParse(text, out result))
            {
                result = defaultInt;
            }
            return result;
        }

        /// <summary>
        /// 将一个字符串 转化成double数据 如果string数据错误返回-1
        /// </summary>
        /// <returns>返回浮点数.</returns>
        /// <param name="text">Double text.</param>
        public static double GetDoubleFromString(string text, double defaultDouble = -1)
        {
            double result;
            if (!double.TryParse(text, out result))
            {
                result = defaultDouble;
            }
            return result;
        }

        /// <summary>
        /// 将一个字符串 转化成long数据 如果string数据错误返回-1
        /// </summary>
        /// <returns>返回长整数.</returns>
        /// <param name="text">Long text.</param>
        public static long GetLongFromString(string text, long defaultLong = -1)
        {
            long result;
            if (!long.TryParse(text, out result))
            {
                result = defaultLong;
            }
            return result;
        }

        /// <summary>
        /// 通过传入的精准值以及要求的精确的位数，得到估算的值
        ///eg: 精准值是 198128777.20000002 2为精度
        ///EstimateValue 198128777.2
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="accurateValue">Accurate value.</param>
        /// <param name="digits">Digits.</param>
        public static double EstimateValue(double accurateValue, int digits = 2)
        {
            // Rounding goes through decimal so the binary fraction noise is dropped and midpoints
            // round away from zero; 2.345 at 2 digits gives 2.35. Values outside the decimal range
            // throw OverflowException.
            return (double)Math.Round((decimal)accurateValue, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 通过传入的精准值以及要求的精确的位数，得到估算的值 其实根据不同的精确位数，这个方法可以不用，但是想约定一致的方式
        ///eg: 精准值是 198128777.20000002 1为精度
        ///EstimateValue 198128777.2
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="accurateValue">Accurate value.</param>
        public static double EstimateValue1(double accurateValue)
        {
            return (double)Math.Round((decimal)accurateValue, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 通过传入的精准值以及要求的精确的位数，得到估算的值 其实根据不同的精确位数，这个方法可以不用，但是想约定一致的方式
        ///eg: 精准值是 198128777.20000002 1为精度
        ///EstimateValue 198128777.2
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="accurateValue">Accurate value.</param>
        public static decimal EstimateValue1(decimal accurateValue)
        {
            return Math.Round(accurateValue, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 根据最大值 随机返回整形数据 例如传入一个255  就是从[0,255)中随机返回一个值
        /// </summary>
        /// <returns>The int.</returns>
        /// <param name="maxValue">Max value.</param>
        public static int RandomInt(int maxValue)
        {
            lock (random)
            {
                return random.Next(maxValue);
            }
        }

        /// <summary>
        /// 根据传入的最小值、最大值自动返回该整形数据[minValue, maxValue)
        /// </summary>
        /// <returns>The int.</returns>
        /// <param name="minValue">Minimum.</param>
        /// <param name="maxValue">Max value.</param>
        public static int RandomInt(int minValue, int maxValue)
        {
            lock (random)
            {
                // Next throws when maxValue is below minValue; with equal bounds it returns
                // minValue.
                return random.Next(maxValue - minValue) + minValue;
            }
        }

        /// <summary>
        /// 获得一个随机的double数据
        /// </summary>
        /// <returns>The double.</returns>
        public static double RandomDouble()
        {
            lock (random)
            {
                return random.NextDouble();
            }
        }

        /// <summary>
        /// 将10进制的数据转化成16进制的数据 
        /// </summary>
        /// <returns>The decimal to hex.</returns>
        public static string ConvertDecimalToHex(int deci)
        {
            // Negative input comes back in two's complement; -1 gives ffffffff.
            return Convert.ToString(deci, 16);
        }

        /// <summary>
        /// 将16进制的字符串转化为10进制数据
        /// </summary>
        /// <returns>The hex to decimal.</returns>
        public static int ConvertHexToDecimal(string input)
        {
            return Convert.ToInt32(input, 16);
        }

        /// <summary>
        /// 判断是否是整数
        /// </summary>
        /// <returns>Whether the value is a whole number.</returns>
        /// <param name="value">参数值.</param>
        public static bool IsNumeric(string value)
        {
            return Regex.IsMatch(value, @"^[+-]?\d+$");
        }
        /// <summary>
        /// 将十进制数值转化为指定进制的字符串
        /// </summary>
        /// <param name="number">十进制数值</param> 
        /// <param name="toBase">目标进制</param> 
        /// <returns>指定进制的字符串.</returns>
        public static string ToString(long number, int toBase)
        {
            string pstrSet = "0123456789abcdefghijklmnopqrstuvwxyz";
            // Bases up to 36 are allowed by the digit set; a base of 1 or less is not checked
            // here.
            if (toBase > pstrSet.Length)
            {
                throw new IndexOutOfRangeException();
            }
            long lngAns;
            List<char> chrList = new List<char>();
            // A do-while so that zero still yields "0".
            do
            {
                lngAns = number % toBase;
                // A negative number gives a negative remainder, and indexing the digit set with it
                // throws.
                chrList.Add(pstrSet[(int)lngAns]);
                number /= toBase;
            } while (number != 0);
            chrList.Reverse();
            return new string(chrList.ToArray());
        }
        #endregion
    }
}
