/*
 * Holds small helpers: an enum parse that logs and returns default(T) on any exception, and
 * rounding to the nearest integer with halves going away from zero.
 */
using System;
using ElvaFen.Models.Log;

namespace ElvaFen.Models.Common
{
    public static class CoreUtils
    {
        /// <summary>
        /// 指定型への文字列パースを行います.
        /// </summary>
        public static T EnumParse<T>(string stringValue)
        {
            try
            {
                // A null or unknown name throws, and the exception is logged before default(T) is
                // returned.
                return (T)Enum.Parse(typeof(T), stringValue);
            }
            catch (Exception e)
            {
                DebugLog.Error(null, e);
                return default(T);
            }
        }

        /// <summary>
        /// 四捨五です.
        /// </summary>
        /// <param name="value">数値</param>
        /// <returns>四捨五結果</returns>
        public static int ToRound(float value)
        {
            int rounded = 0;
            if (value > 0.0f)
            {
                // The value is first truncated to one decimal with a 0.1 tolerance for float
                // error, then rounded. Example: 2.45 becomes 24.6, then 24, then 2.4, giving 2.
                // Likewise 2.5 gives 3, and −2.5 gives −3. Zero and NaN return 0.
                rounded = (int)Math.Floor(Math.Floor(value * 10 + 0.1f) / 10 + 0.5);
            }
            else if (value < 0.0f)
            {
                rounded = (int)Math.Ceiling(Math.Ceiling(value * 10 - 0.1f) / 10 - 0.5);
            }
            return rounded;
        }
    }
}
