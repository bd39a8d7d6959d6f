using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// Converts table cells. Empty or unreadable text gives 0, or the enum's first value.
    /// </summary>
    public class StringHelper
    {
        public static int ConvertToInt(string str)
        {
            int value;
            int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static float ConvertToFloat(string str)
        {
            float value;
            float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// Names are matched case-sensitively, since Tools has both none and None.
        /// </summary>
        public static T ConvertToEnum<T>(string str) where T : struct
        {
            T value;
            if (str == null || !Enum.TryParse<T>(str.Trim(), out value))
                return default(T);
            return value;
        }
    }
}
