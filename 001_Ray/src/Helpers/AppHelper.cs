/*
 * Static UI and text utilities: a category color lookup against the application's cached category
 * list, dp/px conversions from display density, total device memory, and accent stripping used to
 * turn a string into a lowercase share slug.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Util;
using Ray.Common;
using Ray.Models.Models.Theme;

namespace Ray.Helpers
{
    public static class AppHelper
    {
        /// <summary>
        /// Fallback returned when the category list is null or no name in it matches.
        /// </summary>
        private static string DefaultColor = "#52D6B8";

        public static string GetCategoryColor(string category)
        {
            var categoryColor = DefaultColor;
            // Names compare case-insensitively via ToLower, and Any runs first so FirstOrDefault
            // below finds a match; with a non-empty list, a null category throws.
            if (RayApplication.CategoriesColor != null && RayApplication.CategoriesColor.Any(x => x.Name.ToLower() == category.ToLower()))
            {
                categoryColor = RayApplication.CategoriesColor.FirstOrDefault(x => x.Name.ToLower() == category.ToLower()).Color;
            }

            return categoryColor;
        }

        public static int ConvertDip2Pixels(Context context, int dip)
        {
            // ApplyDimension scales by density and the cast truncates: 10 dip at density 2.5 gives
            // 25, and 3 dip at density 1.5 gives 4.
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dip, context.Resources.DisplayMetrics);
        }

        public static float ConvertPixel2Dp(Context context, int pix)
        {
            // Converts px to dp, e.g. 25 px at density 2.5 gives 10.
            return pix / context.Resources.DisplayMetrics.Density;
        }

        public static float GetDeviceMemory(Context context)
        {
            long totalMemory = 0;

            try
            {
                ActivityManager mgr = context.GetSystemService(Context.ActivityService) as ActivityManager;
                ActivityManager.MemoryInfo info = new ActivityManager.MemoryInfo();

                // Any exception here, including a null manager from the as-cast, makes the method
                // return 0; otherwise the byte count comes back as a float.
                mgr.GetMemoryInfo(info);

                totalMemory = info.TotalMem;

            }
            catch
            {
                totalMemory = 0;
            }

            return totalMemory;
        }

        public static string RemoveDiacritics(string text)
        {
            // FormD splits an accented letter into a base letter plus a combining mark, e.g. "ó"
            // into "o" and U+0301; the loop drops the marks and FormC recomposes the rest, so
            // "Canción" becomes "Cancion".
            string normalizedString = text.Normalize(NormalizationForm.FormD);

            StringBuilder stringBuilder = new StringBuilder();

            foreach (char c in normalizedString)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string BuildUrlForSharing(string url)
        {
            var removedAccentUrl = RemoveDiacritics(url);
            // After accent removal, every character outside the class (spaces and punctuation such
            // as "!") is stripped and the result lowercased: "Año Nuevo!" becomes "anonuevo".
            return Regex.Replace(removedAccentUrl, @"[^0-9a-zA-Z-_]+", "").ToLower();
        }
    }
}
