// Stand-in for Android.Provider (Mono.Android): the MediaStore names and content URIs that the ContentResolver
// stand-in serves, Settings (the secure Android ID, kept in <storage>/.android_id) and DocumentsContract.
using System;
using System.IO;
using System.Security.Cryptography;
using Android.Content;

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        /// <summary>
        /// The columns of a media row.
        /// </summary>
        public interface IMediaColumns
        {
            const string DisplayName = "_display_name";
            const string MimeType = "mime_type";
            const string RelativePath = "relative_path";
        }

        public static class Images
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Audio
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }

    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// A secure setting's value. The device's Android ID is 16 hex digits made at random once and kept in
            /// &lt;storage&gt;/.android_id; other settings are unset (null).
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                string path = Path.Combine(Android.App.AndroidHost.StoragePath, ".android_id");
                lock (typeof(Secure))
                {
                    if (!File.Exists(path))
                    {
                        Directory.CreateDirectory(Android.App.AndroidHost.StoragePath);
                        File.WriteAllText(path, Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant());
                    }
                    return File.ReadAllText(path).Trim();
                }
            }
        }
    }

    /// <summary>
    /// Document URIs (content://&lt;provider&gt;/document/&lt;id&gt;) of the documents providers.
    /// </summary>
    public static class DocumentsContract
    {
        public static bool IsDocumentUri(Context context, Android.Net.Uri uri)
        {
            return uri != null && uri.Scheme == "content" && uri.PathSegments.Count == 2 && uri.PathSegments[0] == "document";
        }

        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            if (!IsDocumentUri(null, documentUri))
            {
                throw new ArgumentException("Invalid URI: " + documentUri);
            }
            return documentUri.PathSegments[1];
        }
    }
}
