// Stand-in for Android's system classes that the app reads (Mono.Android's Android.OS, Android.Util,
// Android.Runtime and the Android.Manifest / Android.Resource constants). Build describes this machine as the
// device, Environment maps external storage to the host's storage folder (AndroidHost.StoragePath), and
// DisplayMetrics comes from the host's screen settings.
using System;
using System.Runtime.InteropServices;

namespace Android
{
    /// <summary>
    /// Names of the manifest permissions the app asks for.
    /// </summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
        }
    }

    /// <summary>
    /// Ids of the system resources (android.R).
    /// </summary>
    public static class Resource
    {
        public static class Color
        {
            /// <summary>android.R.color.transparent</summary>
            public const int Transparent = 17170445;
        }
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// Marks a parameter or return value whose int the binding turned into an enum; no effect.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Util
{
    /// <summary>
    /// The screen's size in pixels and its density (1 = 160 dpi).
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
    }
}

namespace Android.OS
{
    /// <summary>
    /// Saved instance state handed to OnCreate; the stand-in never restores an activity, so it is always null.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    /// <summary>
    /// An object that can travel in an Intent's extras (Uri, Intent, ComponentName).
    /// </summary>
    public interface IParcelable
    {
    }

    /// <summary>
    /// A token naming a window (View.WindowToken).
    /// </summary>
    public interface IBinder
    {
    }

    /// <summary>
    /// Android API levels.
    /// </summary>
    public enum BuildVersionCodes
    {
        Q = 29
    }

    /// <summary>
    /// What the device is. The stand-in device runs Android 10 (API 29) on this machine.
    /// </summary>
    public static class Build
    {
        public static readonly string Manufacturer = "generic";
        public static readonly string Brand = "generic";
        public static readonly string Model = RuntimeInformation.OSDescription;
        public static readonly string Board = "generic";
        public static readonly string Hardware = RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();

        public static class VERSION
        {
            public static readonly BuildVersionCodes SdkInt = BuildVersionCodes.Q;
            public static readonly string Release = "10";
        }
    }

    /// <summary>
    /// The storage folders. External storage is the host's storage folder (AndroidHost.StoragePath).
    /// </summary>
    public static class Environment
    {
        public static readonly string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory
        {
            get { return new Java.IO.File(Android.App.AndroidHost.StoragePath); }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(ExternalStorageDirectory, type);
        }
    }
}
