using System;
using System.Globalization;

namespace Assets.Scrips.GarraRen
{
    /// <summary>
    /// Times as they appear in file names such as the logs' (no '_' in them).
    /// </summary>
    public static class TimeUtil
    {
        private const string TimeFormat = "yyyy-MM-dd-HH-mm-ss";

        public static string GetTimeFormat(DateTime time)
        {
            return time.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads back a time written by GetTimeFormat; DateTime.MinValue when the text is not one.
        /// </summary>
        public static DateTime GetTimeFromString(string text)
        {
            return DateTime.TryParseExact(text, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None,
                out DateTime time)
                ? time
                : DateTime.MinValue;
        }
    }
}
