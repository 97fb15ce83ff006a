/*
 * Supplies a per-install device id, the installed app version and package name, and opens a store
 * page for an app. The id and version are computed on first read and cached in fields, so later
 * reads return the same value.
 */
using System;
using TwitterFollowers.Shared.Services;
using TwitterFollowers.Android.Services;
using Xamarin.Forms;
using XApp = Xamarin.Forms.Forms;
using Android.Content;
using Android.Net;
using Android.Content.PM;
using Uri = Android.Net.Uri;

[assembly: Dependency(typeof(TotalFollowers.App.Droid.Services.DeviceInfoService))]
namespace TotalFollowers.App.Droid.Services
{
    public class DeviceInfoService : IDeviceInfoService
    {
        public DeviceInfoService()
        {
        }

        string _deviceId;
        public string DeviceId
        {
            get
            {
                // The settings service is asked for the stored id, with a new GUID in 32-hex-digit
                // form (no hyphens) as the default value.
                return _deviceId ?? (_deviceId = new SettingsService().GetSetting(AppSetting.DeviceId, Guid.NewGuid().ToString("n")));
            }
        }

        string _appVersion;
        public string AppVersion
        {
            get { return _appVersion ?? (_appVersion = XApp.Context.ApplicationContext.PackageManager.GetPackageInfo(PackageName, 0).VersionName); }
        }

        public string PackageName
        {
            get { return XApp.Context.PackageName; }
        }

        /// <summary>
        /// An empty or null package name falls back to this app's own package.
        /// </summary>
        public void GotoApp(string packageName = null)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                packageName = PackageName;
            }

            // The market scheme targets an installed store app.
            var intent = new Intent (Intent.ActionView, Uri.Parse ("market://details?id=" + packageName));
            intent.AddFlags (ActivityFlags.NoHistory | ActivityFlags.ClearWhenTaskReset | ActivityFlags.MultipleTask);
            try
            {
                XApp.Context.StartActivity(intent);
            }catch
            {
                // Any failure to start the market intent retries with the web store page for the
                // same package.
                XApp.Context.StartActivity (new Intent (Intent.ActionView, Uri.Parse ("https://play.google.com/store/apps/details?id=" + packageName)));
            }
        }
    }
}
