/*
 * Turns loose text such as "on" or "no" into a boolean, either as a nullable result or falling
 * back to a default the caller gives.
 */
using System;
using System.Linq;
using Forward.Toolkit.Extensions;

namespace Forward.Toolkit
{
    /// <summary>
    /// 特殊类型转换
    /// </summary>
    public static class SpecializedConverter
    {
        #region Bool


        private static readonly string[] _strTrue = {"1", "on", "true", "yes"};
        private static readonly string[] _strFalse = {"0", "off", "false", "no", "none"};

        /// <summary>
        /// 字符串到Bool值
        /// </summary>
        public static bool StringToBoolean(string strValue, bool defaultValue)
        {
            // Blank or unknown text, e.g. "maybe", yields defaultValue.
            return StringToBoolean(strValue) ?? defaultValue;
        }

        /// <summary>
        /// 字符串到Bool值
        /// </summary>
        public static bool? StringToBoolean(string strValue)
        {
            if(string.IsNullOrWhiteSpace(strValue))
                return null;

            // Matching ignores case under the current culture but does not trim, so "YES" is true
            // while " yes" gives null.
            if(_strTrue.Contains(strValue, StringComparer.CurrentCultureIgnoreCase)) return true;
            if(_strFalse.Contains(strValue, StringComparer.CurrentCultureIgnoreCase)) return false;

            return null;
        }

        #endregion

    }
}
