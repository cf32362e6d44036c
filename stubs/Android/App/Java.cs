// Stand-in for the Java classes that Mono.Android binds and the app uses: java.lang.Object (the base of every
// Android class) and java.io.File (a path on the stand-in's disk).
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of the Android stand-in's classes, as java.lang.Object is the base of Android's.
    /// </summary>
    public class Object : IDisposable
    {
        #region Dispose
        /// <summary>
        /// Releases what the object holds (on Android, the Java peer).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        /// <summary>
        /// A Java object read as a string (a list item, a CharSequence) gives its text.
        /// </summary>
        public static explicit operator string(Object value)
        {
            return value == null ? null : value.ToString();
        }
    }
}

namespace Java.IO
{
    /// <summary>
    /// A path on the disk, as java.io.File: it names a file or folder that may or may not exist.
    /// </summary>
    public class File : Java.Lang.Object
    {
        private readonly string path;

        public File(string pathname)
        {
            path = pathname;
        }

        public File(File parent, string child)
        {
            path = global::System.IO.Path.Combine(parent.path, child);
        }

        /// <summary>
        /// The path as given, made absolute against the working folder.
        /// </summary>
        public string AbsolutePath
        {
            get { return global::System.IO.Path.GetFullPath(path); }
        }

        public bool Exists()
        {
            return global::System.IO.File.Exists(AbsolutePath) || global::System.IO.Directory.Exists(AbsolutePath);
        }

        /// <summary>
        /// Creates the folder and its missing parents; false when it already existed or could not be made.
        /// </summary>
        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            try
            {
                global::System.IO.Directory.CreateDirectory(AbsolutePath);
                return true;
            }
            catch (global::System.IO.IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public override string ToString()
        {
            return path;
        }
    }
}
