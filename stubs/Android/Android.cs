/*
 * Stand-in for the Android host (what Mono.Android gives an app): activities, contexts, intents,
 * the package manager, URIs, bundles, display metrics and shared preferences. Only the members
 * the app calls are here. The device has no other apps: starting an activity prints one line
 * naming the intent's action and URI. The package name and version come from the app's
 * AndroidManifest.xml beside the app, and shared preferences are JSON files under the folder
 * that DEVICE_DATA names (default: device-data).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>What the system calls to create the activity.</summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        MultipleTask = 0x8000000,
        NoHistory = 0x40000000,
        ClearWhenTaskReset = 0x80000
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public class Context
    {
        static XDocument manifest;
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>The app's AndroidManifest.xml, as the package installer read it.</summary>
        public static XDocument Manifest => manifest ?? (manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")));

        public string PackageName => (string)Manifest.Root.Attribute("package");
        public Context ApplicationContext => this;
        public PackageManager PackageManager => new PackageManager();
        public Resources Resources => new Resources();

        /// <summary>
        /// Only prints the intent's action and URI. Android would start a matching activity, and
        /// throws ActivityNotFoundException when none handles the intent.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine($"[device] start {intent.Action} {intent.Data}");
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // The mode is ignored, and each call reloads the file into a new object, whereas
            // Android keeps one shared preferences instance per name.
            return new SharedPreferences(Path.Combine(DataFolder, "shared_prefs", name + ".json"));
        }

        /// <summary>The app's data folder on the device.</summary>
        internal static string DataFolder => Environment.GetEnvironmentVariable("DEVICE_DATA") ?? "device-data";

        internal static string ManifestValue(string attribute) => (string)Manifest.Root.Attribute(AndroidNs + attribute);

        /// <summary>The activity class the manifest marks as the launcher.</summary>
        public static string LauncherActivity => Manifest.Descendants("activity")
            .First(a => a.Descendants("category").Any(c => (string)c.Attribute(AndroidNs + "name") == "android.intent.category.LAUNCHER"))
            .Attribute(AndroidNs + "name").Value;
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, string> values;

        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var value) ? value : defValue;

        /// <summary>
        /// The editor is the preferences object itself, so PutString is visible to GetString at
        /// once, before Commit. On Android, an editor's changes appear only after commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            values[key] = value;
            return this;
        }

        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
            return true;
        }
    }

    public class Resources
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // The package name is not looked up: any name gets this app's versionName. Android
            // throws NameNotFoundException for a package that is not installed.
            return new PackageInfo { PackageName = packageName, VersionName = Context.ManifestValue("versionName") };
        }
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px,
        Dip
    }

    public class DisplayMetrics
    {
        /// <summary>
        /// Fixed at 1, so dip and px come out equal, whereas Android reports the device's real
        /// density.
        /// </summary>
        public float Density { get; set; } = 1f;
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            return unit == ComplexUnitType.Dip ? value * metrics.Density : value;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public int ByteCount { get; private set; }

        public static Drawable CreateFromStream(Stream stream, string srcName)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            // Nothing is decoded: any non-empty stream gives a drawable that holds only its byte
            // count. Android returns null for data it cannot decode as an image.
            return bytes.Length == 0 ? null : new Drawable { ByteCount = (int)bytes.Length };
        }
    }
}

namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
