using System;

namespace Core
{
    public class Utility
    {
        private const float ZERO = 0.000001f;
        private static readonly string[] s_digits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        public static bool IsZero(float value)
        {
            return Math.Abs(value) < ZERO;
        }

        /// <summary>
        /// A calendar number in Chinese numerals, e.g. 3 is 三, 10 is 十, 21 is 二十一.
        /// </summary>
        public static string GetCalenderStr(int index)
        {
            if (index < 10)
            {
                return s_digits[index];
            }
            int tens = index / 10;
            int ones = index % 10;
            return (tens == 1 ? "" : s_digits[tens]) + "十" + (ones == 0 ? "" : s_digits[ones]);
        }
    }
}
