using System;

namespace GalriVia
{
    /// <summary>
    /// 时间戳
    /// </summary>
    public class DateTimeBLL
    {
        /// <summary>
        /// 当前Unix时间戳（秒）
        /// </summary>
        public static int CurrentSecondStamp()
        {
            // Cast without a check: seconds beyond int.MaxValue (2147483647) wrap to a negative
            // number.
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// 当前Unix时间戳（毫秒）
        /// </summary>
        public static long CurrentMillisStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// 时间戳转日期文本，与日志文件名相同：yyyyMMdd
        /// </summary>
        public static string Format2Date(int stamp)
        {
            // Converted to local time, so one stamp can give different dates in different time
            // zones.
            return DateTimeOffset.FromUnixTimeSeconds(stamp).LocalDateTime.ToString("yyyyMMdd");
        }

        /// <summary>
        /// 所在周第一天（周一）零点的时间戳
        /// </summary>
        public static int WeekStartStampByDate(DateTime date)
        {
            // Days back to Monday: Sunday (0) gives 6, Monday (1) gives 0, Saturday (6) gives 5.
            DateTime start = date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
            // date's Kind sets the offset. Local and Unspecified use the local zone, and Utc uses
            // zero.
            return (int)new DateTimeOffset(start).ToUnixTimeSeconds();
        }
    }
}
