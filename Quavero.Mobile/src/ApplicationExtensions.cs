using Quavero.Mobile.Enums;
using Quavero.Mobile.Services;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Quavero.Mobile
{
    public static class ApplicationExtensions
    {
        #region Settings
        
        /// <summary>
        /// The enum overloads use the member's name as the key, so renaming a member orphans its
        /// stored value.
        /// </summary>
        public static T GetSetting<T>(this IApp app, AppSettings setting, T defaultValue = default(T))
        {
            return app.GetSetting<T>(setting.ToString(), defaultValue);
        }
        
        public static void SetSetting<T>(this IApp app, AppSettings setting, T value)
        {
            app.SetSetting(setting.ToString(), value);
        }

        public static void RemoveSetting(this IApp app, AppSettings setting)
        {
            app.RemoveSetting(setting.ToString());
        }
        
        public static T GetSetting<T>(this IApp app, string key, T defaultValue = default(T))
        {
            // Values are stored as JSON text. A missing or empty entry returns defaultValue
            // without deserialising.
            var setting = Preferences.Get(key, null);
            
            if (setting.IsNullOrEmpty())
            {
                return defaultValue;
            }

            return JsonConvert.DeserializeObject<T>(setting);
        }
        
        public static void SetSetting<T>(this IApp app, string key, T value)
        {
            // Null is stored as an empty string, which GetSetting then reads back as defaultValue.
            var serializedObject = value == null ? string.Empty : JsonConvert.SerializeObject(value);
            
            Preferences.Set(key, serializedObject);
        }

        public static void RemoveSetting(this IApp app, string key)
        {
            Preferences.Remove(key);
        }
        #endregion
    }
}
