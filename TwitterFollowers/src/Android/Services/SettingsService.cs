/*
 * Keeps app settings in Android shared preferences, each value as JSON text. A default handed out
 * for a missing setting is stored, so a generated value such as the per-install device id stays
 * the same on the next start.
 */
using Android.Content;
using Newtonsoft.Json;
using TwitterFollowers.Android.Services;
using TwitterFollowers.Shared.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(SettingsService))]
namespace TwitterFollowers.Android.Services
{
    public class SettingsService : ISettingsService
    {
        ISharedPreferences Preferences
        {
            get { return Forms.Context.GetSharedPreferences("settings", FileCreationMode.Private); }
        }

        public void AddOrUpdateSetting<T>(AppSetting setting, T value)
        {
            AddOrUpdateSetting(setting.ToString(), value);
        }

        public T GetSetting<T>(AppSetting setting, T defaultValue = default(T))
        {
            return GetSetting(setting.ToString(), defaultValue);
        }

        public void AddOrUpdateSetting<T>(string key, T value)
        {
            Preferences.Edit().PutString(key, JsonConvert.SerializeObject(value)).Commit();
        }

        public T GetSetting<T>(string key, T defaultValue = default(T))
        {
            var json = Preferences.GetString(key, null);
            if (json != null)
                return JsonConvert.DeserializeObject<T>(json);

            if (defaultValue != null)
                AddOrUpdateSetting(key, defaultValue);
            return defaultValue;
        }
    }
}
