// Stand-in for the Android host: the members of Android.Content, Android.OS, Android.Runtime,
// Android.Net and Android.Text that the app calls.
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.Content
{
    public class Context
    {
        public const string InputMethodService = "input_method";

        public Context ApplicationContext => this;
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public string PackageName => AppResources.Manifest("package");

        public string GetString(int resId) => AppResources.GetString(resId);
    }

    public interface IDialogInterface { }

    public class Intent
    {
        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent() { }

        /// <summary>
        /// packageContext is ignored here; Android takes the component's package name from it.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>The activity class that the intent starts, or null for an action.</summary>
        public Type Component { get; }
        public string Action { get; private set; }
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value : null;

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait }

    /// <summary>
    /// GetPackageInfo ignores its package name and flags and always reads this app's manifest,
    /// unlike Android, which throws NameNotFoundException for a package that isn't installed.
    /// </summary>
    public class PackageManager
    {
        /// <summary>The app's version, as its manifest gives it.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
            => new PackageInfo { VersionName = AppResources.Manifest("{http://schemas.android.com/apk/res/android}versionName") };
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private string _uri;

        public static Uri FromFile(Java.IO.File file) => new Uri { _uri = "file://" + file.AbsolutePath };

        public override string ToString() => _uri;
    }
}

namespace Android.Text
{
    public enum InputTypes { Null = 0 }
}
