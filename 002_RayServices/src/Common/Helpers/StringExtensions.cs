using System;
using System.ComponentModel;
using System.Linq;

namespace Ray.Common.Helpers
{
    public static class StringExtensions
    {
        public static string FirstCharToUpper(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// A news slug holds its categories from the widest, e.g. "deportes/futbol": this gives
        /// "deportes".
        /// </summary>
        public static string GetParsedFirstCategoryName(this string slug)
        {
            return slug.Split('/').First();
        }

        /// <summary>
        /// The narrowest category of a slug, e.g. "futbol" for "deportes/futbol".
        /// </summary>
        public static string GetParsedLastCategoryName(this string slug)
        {
            return slug.Split('/').Last();
        }

        /// <summary>
        /// The member's [Description], or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute?.Description ?? value.ToString();
        }
    }
}
