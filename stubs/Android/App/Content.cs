// Stand-in for Android.Content (Mono.Android): Context and its services, Intent, ClipData, the ContentResolver
// with the media store and file-provider content it serves (files under the host's storage folder, real reads
// and writes), and SharedPreferences kept in JSON files under <storage>/.prefs/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;

namespace Android.Content
{
    #region Context
    /// <summary>
    /// What an app component can reach of the system: its package, resources, assets, content, preferences and
    /// the system services.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";

        private static readonly Android.App.ActivityManager activityManager = new Android.App.ActivityManager();
        private static readonly ClipboardManager clipboardManager = new ClipboardManager();
        private static readonly Android.Net.ConnectivityManager connectivityManager = new Android.Net.ConnectivityManager();
        private static readonly Android.Views.InputMethods.InputMethodManager inputMethodManager = new Android.Views.InputMethods.InputMethodManager();
        private static readonly ContentResolver contentResolver = new ContentResolver();
        private static readonly PackageManager packageManager = new PackageManager();
        private static readonly AssetManager assetManager = new AssetManager();
        private static readonly Dictionary<string, FileSharedPreferences> preferences = new Dictionary<string, FileSharedPreferences>();

        private Resources resources;

        /// <summary>
        /// The application's own context.
        /// </summary>
        public Context ApplicationContext
        {
            get { return Android.App.Application.Context; }
        }

        public string PackageName
        {
            get { return Android.App.AndroidHost.PackageName; }
        }

        public ContentResolver ContentResolver
        {
            get { return contentResolver; }
        }

        public PackageManager PackageManager
        {
            get { return packageManager; }
        }

        /// <summary>
        /// The app's assets: the files below the program's folder (Content/...).
        /// </summary>
        public AssetManager Assets
        {
            get { return assetManager; }
        }

        /// <summary>
        /// The resources, with the screen's DisplayMetrics as the host's settings were when first asked.
        /// </summary>
        public Resources Resources
        {
            get
            {
                if (resources == null)
                {
                    resources = new Resources(Android.App.AndroidHost.CreateDisplayMetrics());
                }
                return resources;
            }
        }

        /// <summary>
        /// The system service of that name, or null when the device has none.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ActivityService:
                    return activityManager;
                case ClipboardService:
                    return clipboardManager;
                case ConnectivityService:
                    return connectivityManager;
                case InputMethodService:
                    return inputMethodManager;
                // Any other name gives null here, including services that Android does provide,
                // such as "window", "audio" or "vibrator".
                default:
                    return null;
            }
        }

        /// <summary>
        /// The preferences file of that name (one instance per file), kept in &lt;storage&gt;/.prefs/&lt;name&gt;.json.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            string path = FileSharedPreferences.PathFor(name);
            lock (preferences)
            {
                FileSharedPreferences prefs;
                if (!preferences.TryGetValue(path, out prefs))
                {
                    prefs = new FileSharedPreferences(path);
                    preferences[path] = prefs;
                }
                return prefs;
            }
        }
    }

    public enum FileCreationMode
    {
        Private = 0
    }
    #endregion

    #region Intent
    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        ExcludeFromRecents = 0x800000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000
    }

    /// <summary>
    /// A request to another app component: an action, data, a MIME type, categories, flags and extras.
    /// </summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraExcludeComponents = "android.intent.extra.EXCLUDE_COMPONENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly List<string> categories = new List<string>();
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        #region Properties
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ClipData ClipData { get; set; }

        public ICollection<string> Categories
        {
            get { return categories; }
        }
        #endregion

        #region Builders
        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!categories.Contains(category))
            {
                categories.Add(category);
            }
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
        #endregion

        #region Extras
        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable[] value)
        {
            extras[name] = value;
            return this;
        }

        public IParcelable GetParcelableExtra(string name)
        {
            object value;
            extras.TryGetValue(name, out value);
            return value as IParcelable;
        }
        #endregion

        /// <summary>
        /// Wraps the target in a chooser ("open with" / "share via") intent.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            Intent chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        /// <summary>
        /// One line: "action=... data=... type=... extras={name=value, ...}".
        /// </summary>
        public override string ToString()
        {
            // Android's own Intent.toString gives a different format, "Intent { act=... dat=...
            // }", and shows only that extras exist. Here each extra's value is printed, with
            // nested intents and arrays written out in full.
            return "action=" + Action + " data=" + Data + " type=" + Type + " extras={" +
                string.Join(", ", extras.Select(e => e.Key + "=" + ExtraToString(e.Value))) + "}";
        }

        /// <summary>
        /// An extra's value on one line (line breaks written as \n).
        /// </summary>
        private static string ExtraToString(object value)
        {
            return ExtraValueToString(value).Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string ExtraValueToString(object value)
        {
            if (value is Intent)
            {
                return "{" + value + "}";
            }
            if (value is System.Collections.IEnumerable && !(value is string))
            {
                return "[" + string.Join(", ", ((System.Collections.IEnumerable)value).Cast<object>().Select(ExtraToString)) + "]";
            }
            return value == null ? "null" : value.ToString();
        }
    }

    /// <summary>
    /// The app component an intent names.
    /// </summary>
    public sealed class ComponentName : Java.Lang.Object, IParcelable
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; private set; }
        public string ClassName { get; private set; }

        public override string ToString()
        {
            return "ComponentInfo{" + PackageName + "/" + ClassName + "}";
        }
    }

    /// <summary>
    /// Arguments of a dialog button's click.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }
    #endregion

    #region Clip
    /// <summary>
    /// Clipped data: items holding a text or a URI (also how ACTION_SEND carries its stream).
    /// </summary>
    public class ClipData : Java.Lang.Object
    {
        private readonly string label;
        private readonly List<Item> items = new List<Item>();

        private ClipData(string label, Item item)
        {
            this.label = label;
            items.Add(item);
        }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, new Item(text));
        }

        public static ClipData NewRawUri(string label, Android.Net.Uri uri)
        {
            return new ClipData(label, new Item(uri));
        }

        public Item GetItemAt(int index)
        {
            return items[index];
        }

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public Item(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            public string Text { get; private set; }
            public Android.Net.Uri Uri { get; private set; }
        }
    }

    /// <summary>
    /// The device's clipboard; it holds the last clip set.
    /// </summary>
    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }
    #endregion

    #region Content
    /// <summary>
    /// Column values for a new content row.
    /// </summary>
    public sealed class ContentValues : Java.Lang.Object
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void Put(string key, string value)
        {
            values[key] = value;
        }

        public string GetAsString(string key)
        {
            string value;
            values.TryGetValue(key, out value);
            return value;
        }
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
        {
            return Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
        }

        /// <summary>
        /// The row id at the end of the URI's path, or -1.
        /// </summary>
        public static long ParseId(Android.Net.Uri contentUri)
        {
            long id;
            // A last segment that is not a number also gives -1 here. Android's ParseId gives -1
            // only when there is no last segment, and throws NumberFormatException for one that is
            // not a number.
            return long.TryParse(contentUri.LastPathSegment, out id) ? id : -1;
        }
    }

    /// <summary>
    /// Opens content by URI. It serves file:// URIs, the media store (content://media/external/...: rows of
    /// files with their names, MIME types and paths) and the app's FileProvider (content://&lt;authority&gt;/root/...).
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        private const string MediaAuthority = "media";
        private static readonly string[] mediaColumns = { "_id", "_data", "_display_name", "mime_type", "relative_path" };

        private sealed class MediaRow
        {
            public long Id;
            public string Data;
            public string DisplayName;
            public string MimeType;
            public string RelativePath;
        }

        private static readonly List<MediaRow> mediaRows = new List<MediaRow>();
        private static long nextMediaId = 1;

        #region Media store
        /// <summary>
        /// Adds a media row for a new file under &lt;storage&gt;/&lt;RelativePath&gt;/&lt;DisplayName&gt; (the extension of the
        /// MIME type is added when the name has none) and returns its content URI. The file is made when opened for
        /// writing.
        /// </summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            if (url.Authority != MediaAuthority)
            {
                // Android throws IllegalArgumentException "Unknown URL" when no provider serves
                // the URI. This stub throws NotSupportedException instead, and accepts only the
                // media authority.
                throw new NotSupportedException("Unknown URL " + url);
            }
            string displayName = values.GetAsString(Android.Provider.MediaStore.IMediaColumns.DisplayName);
            string mimeType = values.GetAsString(Android.Provider.MediaStore.IMediaColumns.MimeType);
            string relativePath = values.GetAsString(Android.Provider.MediaStore.IMediaColumns.RelativePath) ?? Android.OS.Environment.DirectoryPictures;
            if (Path.GetExtension(displayName) == "")
            {
                displayName += ExtensionOf(mimeType);
            }
            string folder = Path.Combine(Android.App.AndroidHost.StoragePath, relativePath);
            Directory.CreateDirectory(folder);
            return AddMediaRow(url, Path.Combine(folder, displayName), displayName, mimeType, relativePath);
        }

        /// <summary>
        /// The media store's row for a file that is already on disk (as the gallery indexes photos); the same file
        /// keeps its row.
        /// </summary>
        internal static Android.Net.Uri AddMediaFile(string path)
        {
            string fullPath = Path.GetFullPath(path);
            Android.Net.Uri table = Android.Provider.MediaStore.Images.Media.ExternalContentUri;
            lock (mediaRows)
            {
                MediaRow row = mediaRows.FirstOrDefault(r => r.Data == fullPath);
                if (row != null)
                {
                    return ContentUris.WithAppendedId(table, row.Id);
                }
            }
            string storage = Path.GetFullPath(Android.App.AndroidHost.StoragePath);
            string folder = Path.GetDirectoryName(fullPath);
            string relativePath = folder.StartsWith(storage) ? Path.GetRelativePath(storage, folder) : null;
            return AddMediaRow(table, fullPath, Path.GetFileName(fullPath), MimeTypeOf(fullPath), relativePath);
        }

        private static Android.Net.Uri AddMediaRow(Android.Net.Uri table, string data, string displayName, string mimeType, string relativePath)
        {
            lock (mediaRows)
            {
                MediaRow row = new MediaRow { Id = nextMediaId++, Data = data, DisplayName = displayName, MimeType = mimeType, RelativePath = relativePath };
                mediaRows.Add(row);
                return ContentUris.WithAppendedId(table, row.Id);
            }
        }

        private static MediaRow FindMediaRow(long id)
        {
            lock (mediaRows)
            {
                return mediaRows.FirstOrDefault(r => r.Id == id);
            }
        }

        /// <summary>
        /// The MIME type that a file's extension names.
        /// </summary>
        internal static string MimeTypeOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".bmp":
                    return "image/bmp";
                case ".gif":
                    return "image/gif";
                case ".webp":
                    return "image/webp";
                default:
                    return "application/octet-stream";
            }
        }

        private static string ExtensionOf(string mimeType)
        {
            switch (mimeType)
            {
                case "image/jpeg":
                    return ".jpg";
                case "image/png":
                    return ".png";
                default:
                    return "";
            }
        }
        #endregion

        #region Streams
        /// <summary>
        /// The file a URI names, or FileNotFoundException when no provider serves it.
        /// </summary>
        internal static string GetFilePath(Android.Net.Uri uri)
        {
            if (uri.Scheme == "file")
            {
                return uri.Path;
            }
            if (uri.Scheme == "content")
            {
                if (uri.Authority == MediaAuthority)
                {
                    MediaRow row = FindMediaRow(ContentUris.ParseId(uri));
                    if (row != null)
                    {
                        return row.Data;
                    }
                }
                else
                {
                    string path = AndroidX.Core.Content.FileProvider.GetPathForUri(uri);
                    if (path != null)
                    {
                        return path;
                    }
                }
            }
            throw new FileNotFoundException("No content provider: " + uri);
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return new FileStream(GetFilePath(uri), FileMode.Open, FileAccess.Read);
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string path = GetFilePath(uri);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }
        #endregion

        #region Query
        /// <summary>
        /// Media store rows: the row the URI names, or in the table URI the row chosen by "_id=?". Columns: _id,
        /// _data (the file's path), _display_name, mime_type, relative_path. Null for content no provider serves.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri.Scheme != "content" || uri.Authority != MediaAuthority)
            {
                return null;
            }
            long id = ContentUris.ParseId(uri);
            // Only the exact selection "_id=?" with one argument is understood. Any other
            // selection, and the sort order, is ignored here, whereas Android's media store
            // applies them as SQL. An unmatched id yields an empty cursor, not null.
            if (id < 0 && selection == "_id=?" && selectionArgs != null && selectionArgs.Length == 1)
            {
                long.TryParse(selectionArgs[0], out id);
            }
            string[] columns = projection ?? mediaColumns;
            List<string[]> rows = new List<string[]>();
            MediaRow row = FindMediaRow(id);
            if (row != null)
            {
                rows.Add(columns.Select(c => MediaValue(row, c)).ToArray());
            }
            return new RowCursor(columns, rows);
        }

        private static string MediaValue(MediaRow row, string column)
        {
            switch (column)
            {
                case "_id":
                    return row.Id.ToString();
                case "_data":
                    return row.Data;
                case "_display_name":
                    return row.DisplayName;
                case "mime_type":
                    return row.MimeType;
                case "relative_path":
                    return row.RelativePath;
                default:
                    throw new ArgumentException("Invalid column " + column);
            }
        }

        private sealed class RowCursor : Java.Lang.Object, ICursor
        {
            private readonly string[] columns;
            private readonly List<string[]> rows;
            private int position = -1;

            public RowCursor(string[] columns, List<string[]> rows)
            {
                this.columns = columns;
                this.rows = rows;
            }

            public bool MoveToFirst()
            {
                position = 0;
                return rows.Count > 0;
            }

            public int GetColumnIndexOrThrow(string columnName)
            {
                int index = Array.IndexOf(columns, columnName);
                if (index < 0)
                {
                    throw new ArgumentException("column '" + columnName + "' does not exist");
                }
                return index;
            }

            public string GetString(int columnIndex)
            {
                return rows[position][columnIndex];
            }

            public void Close()
            {
            }
        }
        #endregion
    }
    #endregion

    #region Preferences
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
    }

    /// <summary>
    /// A preferences file: a JSON object of key to value, read when first opened and written on each commit.
    /// </summary>
    internal sealed class FileSharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string path;
        private readonly JsonObject values;

        public FileSharedPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? (JsonObject)JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
        }

        /// <summary>
        /// &lt;storage&gt;/.prefs/&lt;name&gt;.json; characters other than letters, digits, '.', '_' and '-' are written as
        /// %XX of their UTF-8 bytes.
        /// </summary>
        public static string PathFor(string name)
        {
            StringBuilder fileName = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.' || c == '_' || c == '-')
                {
                    fileName.Append(c);
                }
                else
                {
                    fileName.Append('%').Append(b.ToString("X2"));
                }
            }
            return Path.Combine(Android.App.AndroidHost.StoragePath, ".prefs", fileName + ".json");
        }

        private T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                JsonNode node;
                T value;
                // A key that holds a value of another type gives defValue here. For example,
                // GetInt on a key stored by PutString returns the default. Android's
                // SharedPreferences throws ClassCastException in that case.
                if (values.TryGetPropertyValue(key, out node) && node is JsonValue && ((JsonValue)node).TryGetValue(out value))
                {
                    return value;
                }
                return defValue;
            }
        }

        public string GetString(string key, string defValue)
        {
            return Get(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Get(key, defValue);
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Get(key, defValue);
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly FileSharedPreferences owner;
            private readonly List<KeyValuePair<string, Func<JsonNode>>> changes = new List<KeyValuePair<string, Func<JsonNode>>>();

            public Editor(FileSharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes.Add(new KeyValuePair<string, Func<JsonNode>>(key, () => JsonValue.Create(value)));
                return this;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                changes.Add(new KeyValuePair<string, Func<JsonNode>>(key, () => JsonValue.Create(value)));
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                changes.Add(new KeyValuePair<string, Func<JsonNode>>(key, () => JsonValue.Create(value)));
                return this;
            }

            /// <summary>
            /// Applies the changes and writes the file before returning.
            /// </summary>
            public bool Commit()
            {
                lock (owner.values)
                {
                    foreach (KeyValuePair<string, Func<JsonNode>> change in changes)
                    {
                        owner.values[change.Key] = change.Value();
                    }
                    changes.Clear();
                    Directory.CreateDirectory(Path.GetDirectoryName(owner.path));
                    File.WriteAllText(owner.path, owner.values.ToJsonString());
                }
                // True is returned whenever the write completes, and a failed write throws an
                // IOException out of Commit. Android's Commit reports a failed write by returning
                // false.
                return true;
            }
        }
    }
    #endregion
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: the screen's metrics. The app has no other resources here.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        public Resources(Android.Util.DisplayMetrics metrics)
        {
            DisplayMetrics = metrics;
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; private set; }

        /// <summary>
        /// The id of a named resource, 0 when there is none (there are no system dimensions such as
        /// status_bar_height: the stand-in screen has no system bars).
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // Every name gives 0 here, even ones that Android resolves, so callers always take
            // their "not found" branch.
            return 0;
        }

        public int GetDimensionPixelSize(int id)
        {
            // Every id throws here, because this stub holds no dimensions at all. Android throws
            // Resources.NotFoundException only for an id it does not have.
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message)
                : base(message)
            {
            }
        }
    }

    /// <summary>
    /// The app's assets: files below the program's folder, named by relative paths such as "Content/AndroidFonts".
    /// </summary>
    public class AssetManager : Java.Lang.Object
    {
        private static string FullPath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, path);
        }

        public Stream Open(string fileName)
        {
            return new FileStream(FullPath(fileName), FileMode.Open, FileAccess.Read);
        }

        public AssetFileDescriptor OpenFd(string fileName)
        {
            return new AssetFileDescriptor(Open(fileName));
        }

        /// <summary>
        /// The names of the files and folders in an asset folder; empty when there is no such folder.
        /// </summary>
        public string[] List(string path)
        {
            string folder = FullPath(path);
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }

    /// <summary>
    /// An open asset.
    /// </summary>
    public class AssetFileDescriptor : Java.Lang.Object
    {
        private readonly Stream stream;

        internal AssetFileDescriptor(Stream stream)
        {
            this.stream = stream;
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum LaunchMode
    {
        SingleTask = 2
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x10000
    }

    /// <summary>
    /// The installed packages and the activities that answer intents. Installed: this app. Answering: the
    /// stand-in system's gallery (ACTION_PICK, ACTION_GET_CONTENT) and camera (ACTION_IMAGE_CAPTURE).
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Android.App.AndroidHost.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo(packageName);
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            List<ResolveInfo> activities = new List<ResolveInfo>();
            // Intents are matched on their action alone. Their data, type, categories and flags
            // are not checked, unlike Android's intent resolution. The single ResolveInfo returned
            // carries no activity details.
            if (Android.App.AndroidHost.AnswersForResult(intent.Action))
            {
                activities.Add(new ResolveInfo());
            }
            return activities;
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }
    }

    /// <summary>
    /// An activity that answers an intent.
    /// </summary>
    public class ResolveInfo : Java.Lang.Object
    {
    }

    /// <summary>
    /// The installed app's package: its label (the main activity's Label) and version (the program's assembly
    /// version).
    /// </summary>
    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo(string packageName)
        {
            Version version = typeof(PackageInfo).Assembly.GetName().Version;
            PackageName = packageName;
            VersionName = version.ToString(3);
            VersionCode = version.Major;
            LongVersionCode = version.Major;
            ApplicationInfo = new ApplicationInfo();
        }

        public string PackageName { get; private set; }
        public string VersionName { get; private set; }
        public int VersionCode { get; private set; }
        public long LongVersionCode { get; private set; }
        public ApplicationInfo ApplicationInfo { get; private set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string LoadLabel(PackageManager pm)
        {
            return Android.App.AndroidHost.AppLabel;
        }
    }
}

namespace Android.Database
{
    /// <summary>
    /// Rows returned by a content query.
    /// </summary>
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        void Close();
    }
}
