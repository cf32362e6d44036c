// Stand-in for android.media (ExifInterface, the Orientation values, MediaScannerConnection) as Xamarin.Android binds
// it. ExifInterface reads the orientation tag from a JPEG's Exif block for real; the media scanner has nothing to index,
// since the stand-in's MediaStore reads the storage folder itself. Only the members PlatformSpec calls.
using System;
using System.IO;

namespace Android.Media
{
    /// <summary>
    /// Values of the Exif orientation tag used by PlatformSpec.
    /// </summary>
    public enum Orientation
    {
        Normal = 1,
        Rotate180 = 3,
        Rotate90 = 6,
        Rotate270 = 8
    }

    /// <summary>
    /// Reads a JPEG file's Exif attributes. Of them this stand-in reads the orientation (TIFF tag 0x0112 in IFD0).
    /// </summary>
    public class ExifInterface
    {
        public const string TagOrientation = "Orientation";

        private readonly int orientation;

        /// <summary>
        /// Reads the file's Exif block; throws when the file can't be read (a file without Exif is fine).
        /// </summary>
        public ExifInterface(string filename)
        {
            orientation = ReadOrientation(File.ReadAllBytes(filename));
        }

        /// <summary>
        /// The attribute's value, or defaultValue when the file lacks it.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue)
        {
            if (tag == TagOrientation && orientation != 0)
                return orientation;
            return defaultValue;
        }

        #region Exif parsing

        /// <summary>
        /// The orientation tag (1-8) of a JPEG's APP1 Exif block, or 0 when there is none.
        /// </summary>
        internal static int ReadOrientation(byte[] data)
        {
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
                return 0;
            int pos = 2;
            while (pos + 4 <= data.Length)
            {
                if (data[pos] != 0xFF)
                    return 0;
                byte marker = data[pos + 1];
                if (marker == 0xFF)
                {
                    // Fill byte before a marker.
                    pos++;
                    continue;
                }
                if (marker == 0xDA || marker == 0xD9)
                    return 0; // The image data starts: no more headers.
                int length = (data[pos + 2] << 8) | data[pos + 3];
                int start = pos + 4;
                int end = Math.Min(data.Length, pos + 2 + length);
                if (marker == 0xE1 && end - start >= 14 &&
                    data[start] == 'E' && data[start + 1] == 'x' && data[start + 2] == 'i' && data[start + 3] == 'f' &&
                    data[start + 4] == 0 && data[start + 5] == 0)
                {
                    return ReadTiffOrientation(data, start + 6, end);
                }
                pos += 2 + length;
            }
            return 0;
        }

        private static int ReadTiffOrientation(byte[] data, int tiff, int end)
        {
            bool littleEndian;
            if (data[tiff] == 'I' && data[tiff + 1] == 'I')
                littleEndian = true;
            else if (data[tiff] == 'M' && data[tiff + 1] == 'M')
                littleEndian = false;
            else
                return 0;

            long ifd = tiff + (long)ReadUInt32(data, tiff + 4, littleEndian);
            if (ifd + 2 > end)
                return 0;
            int count = ReadUInt16(data, (int)ifd, littleEndian);
            for (int i = 0; i < count; i++)
            {
                int entry = (int)ifd + 2 + i * 12;
                if (entry + 12 > end)
                    return 0;
                if (ReadUInt16(data, entry, littleEndian) == 0x0112)
                {
                    // A SHORT: its value sits in the first two bytes of the value field.
                    return ReadUInt16(data, entry + 8, littleEndian);
                }
            }
            return 0;
        }

        private static int ReadUInt16(byte[] data, int at, bool littleEndian)
        {
            return littleEndian ? data[at] | (data[at + 1] << 8) : (data[at] << 8) | data[at + 1];
        }

        private static uint ReadUInt32(byte[] data, int at, bool littleEndian)
        {
            return littleEndian
                ? (uint)(data[at] | (data[at + 1] << 8) | (data[at + 2] << 16) | (data[at + 3] << 24))
                : (uint)((data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3]);
        }

        #endregion
    }

    /// <summary>
    /// Asks the media scanner to add files to the gallery's index.
    /// </summary>
    public class MediaScannerConnection
    {
        /// <summary>
        /// Told when a file has been scanned.
        /// </summary>
        public interface IOnScanCompletedListener
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        /// <summary>
        /// The stand-in's MediaStore and gallery read the storage folder directly, so there is no index to add the
        /// files to: each path counts as scanned at once, and callback (if any) is told so with the file's Uri.
        /// </summary>
        public static void ScanFile(Android.Content.Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            if (callback == null)
                return;
            foreach (string path in paths)
            {
                callback.OnScanCompleted(path, Android.Net.Uri.Parse("file://" + path));
            }
        }
    }
}
