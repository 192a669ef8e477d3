/*
 * Reads and writes simple values in the private "RayPreferences" store: bools as bools and
 * everything else as strings.
 */
using Android.Content;

namespace Ray.Helpers
{
    /// <summary>
    /// The app's preferences. A key never saved gives "" for a string and false for a bool.
    /// </summary>
    public class SharedPreferencesHelper
    {
        private readonly ISharedPreferences preferences;

        public SharedPreferencesHelper(Context context)
        {
            preferences = context.GetSharedPreferences("RayPreferences", FileCreationMode.Private);
        }

        /// <summary>
        /// Any T but bool is read as a string, so T must then be string; another type fails the
        /// cast with InvalidCastException.
        /// </summary>
        public T GetKey<T>(string key)
        {
            if (typeof(T) == typeof(bool))
            {
                return (T)(object)preferences.GetBoolean(key, false);
            }

            return (T)(object)preferences.GetString(key, string.Empty);
        }

        /// <summary>
        /// A non-bool value is saved through ToString, so 5 is stored as "5"; Apply writes the
        /// change in the background.
        /// </summary>
        public void SaveKey(string key, object value)
        {
            var editor = preferences.Edit();
            if (value is bool flag)
            {
                editor.PutBoolean(key, flag);
            }
            else
            {
                editor.PutString(key, value?.ToString());
            }
            editor.Apply();
        }
    }
}
