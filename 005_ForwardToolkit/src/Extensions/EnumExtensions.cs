using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Forward.Toolkit.Localization;

namespace Forward.Toolkit.Extensions
{
    /// <summary>提供对枚举类型的扩展操作的方法。</summary>
    public static class EnumExtensions
    {
        /// <summary>获取指定的枚举成员的显示名称的本地化键。</summary>
        /// <param name="value">要获取其显示名称的本地化键的枚举成员。</param>
        /// <param name="prefix">显示名称的前缀；如果不希望添加前缀，则此参数的值可以是 System.String.Empty；如果希望添加类型名作为前缀，则可以通过传入 null 来请求获取带类型名作为前缀的显示名称的本地化键。</param>
        /// <returns>指定的枚举成员的显示名称的本地化键。</returns>
        public static LocalizableString GetDisplayName(this Enum value, string prefix = null)
        {
            if (value == null)
            {
                if (string.IsNullOrWhiteSpace(prefix))
                {
                    return LocalizableString.Empty;
                }

                return LocalizableString.Create(prefix + ".<none>");
            }

            var type      = value.GetType();
            // A value that matches no declared member, such as a combined flags value, has no
            // name and no field: its text, such as "Red, Blue" or "5", stands in the key.
            var valueName = Enum.GetName(type, value) ?? value.ToString();
            var field     = type.GetField(valueName);
            var attribute = field?.GetCustomAttributes<DisplayAttribute>(true).FirstOrDefault();
            // A DisplayAttribute with a Name on the member replaces the member name in the key;
            // members without one keep their declared name.
            attribute.Do(x => { valueName = x.Name ?? valueName; });

            // Null and empty are treated differently: null prefixes the type name, empty gives no
            // prefix, and any other text is joined with a dot, such as "Color.Red".
            if (prefix == null)
            {
                prefix = type.Name;
                return LocalizableString.Create(prefix + "." + valueName);
            }
            else if (prefix.Length == 0)
            {
                return LocalizableString.Create(valueName);
            }
            else
            {
                return LocalizableString.Create(prefix + "." + valueName);
            }
        }
    }
}
