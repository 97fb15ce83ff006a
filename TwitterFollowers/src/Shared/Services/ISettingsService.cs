/*
 * Declares generic settings storage that reads and writes typed values, keyed by either an
 * AppSetting or a plain string.
 */
using TwitterFollowers.DTO.Responses;

namespace TwitterFollowers.Shared.Services
{
    public interface ISettingsService
    {
        void AddOrUpdateSetting<T>(AppSetting setting, T value);
        T GetSetting<T>(AppSetting setting, T defaultValue = default(T));
        void AddOrUpdateSetting<T>(string key, T value);
        T GetSetting<T>(string key, T defaultValue = default(T));
    }
}
