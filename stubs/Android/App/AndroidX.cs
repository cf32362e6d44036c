// Stand-in for the AndroidX.Core support library (Xamarin.AndroidX.Core): permission checks and requests (the
// stand-in system grants every permission) and FileProvider (content URIs for the app's files, which the
// ContentResolver stand-in maps back to the files).
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// Asks for the permissions. The system grants them all and, as on Android, answers later on the UI
        /// thread through OnRequestPermissionsResult.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Permission[] grantResults = permissions.Select(p => Permission.Granted).ToArray();
            AndroidHost.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, grantResults));
        }

        /// <summary>
        /// Whether to explain a permission before asking: only after the user refused it, which never happens here.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return false;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Every permission is granted on the stand-in system.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Permission.Granted;
        }
    }

    /// <summary>
    /// Shares the app's files as content://&lt;authority&gt;/root/&lt;absolute path&gt; URIs.
    /// </summary>
    public class FileProvider : Java.Lang.Object
    {
        private const string RootPath = "/root";
        private static readonly HashSet<string> authorities = new HashSet<string>();

        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            lock (authorities)
            {
                authorities.Add(authority);
            }
            return Android.Net.Uri.Parse("content://" + authority + RootPath + Android.Net.Uri.EncodePath(file.AbsolutePath));
        }

        /// <summary>
        /// The file a URI of a file provider names, or null when it is not one.
        /// </summary>
        internal static string GetPathForUri(Android.Net.Uri uri)
        {
            lock (authorities)
            {
                if (!authorities.Contains(uri.Authority))
                {
                    return null;
                }
            }
            string path = uri.Path;
            return path != null && path.StartsWith(RootPath + "/") ? path.Substring(RootPath.Length) : null;
        }
    }
}
