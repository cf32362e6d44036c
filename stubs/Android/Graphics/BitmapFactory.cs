// Stand-in for android.graphics.BitmapFactory as Xamarin.Android binds it (Android.Graphics.BitmapFactory and its
// Options): decodes image files and streams with StbImageSharp into premultiplied ARGB_8888 bitmaps. As on Android,
// it leaves the Exif orientation alone and answers null when the data is no image. Only the members PlatformSpec calls.
using System.IO;

namespace Android.Graphics
{
    public static class BitmapFactory
    {
        /// <summary>
        /// How to decode, and what the decode found.
        /// </summary>
        public class Options
        {
            /// <summary>
            /// Only read the size into OutWidth/OutHeight; the decode returns null.
            /// </summary>
            public bool InJustDecodeBounds { get; set; }

            /// <summary>
            /// Keep one pixel in every InSampleSize x InSampleSize block (averaged); rounded down to a power of 2.
            /// </summary>
            public int InSampleSize { get; set; }

            /// <summary>
            /// The config asked for. Every bitmap here is ARGB_8888.
            /// </summary>
            public Bitmap.Config InPreferredConfig { get; set; } = Bitmap.Config.Argb8888;

            // The flags below change nothing here: bitmaps are always mutable, never density-scaled, never dithered,
            // and kept in managed memory (so purging and sharing the input do not arise).
            public bool InMutable { get; set; }
            public bool InScaled { get; set; } = true;
            public bool InDither { get; set; }
            public bool InPurgeable { get; set; }
            public bool InInputShareable { get; set; }

            /// <summary>
            /// The size of the image (with InJustDecodeBounds) or of the decoded bitmap; -1 when it could not be read.
            /// </summary>
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        /// <summary>
        /// Decodes the file at pathName; null when it can't be opened or is no image.
        /// </summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            try
            {
                using (var stream = File.OpenRead(pathName))
                {
                    return DecodeStream(stream, null, opts);
                }
            }
            catch (IOException)
            {
                SetOutSize(opts, -1, -1);
                return null;
            }
            catch (System.UnauthorizedAccessException)
            {
                SetOutSize(opts, -1, -1);
                return null;
            }
        }

        /// <summary>
        /// Decodes the stream from its present position; null when it holds no image. outPadding is for nine-patch
        /// images, which are not read here.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            if (opts != null && opts.InJustDecodeBounds)
            {
                int width, height;
                PixelWork.ReadSize(stream, out width, out height);
                SetOutSize(opts, width, height);
                return null;
            }

            byte[] encoded;
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                encoded = memory.ToArray();
            }

            byte[] pixels;
            int w, h;
            try
            {
                pixels = PixelWork.Decode(encoded, out w, out h);
            }
            catch (System.Exception)
            {
                // StbImageSharp throws on data that is no image it knows.
                SetOutSize(opts, -1, -1);
                return null;
            }

            int sample = 1;
            if (opts != null)
            {
                while (sample * 2 <= opts.InSampleSize)
                {
                    sample *= 2;
                }
            }
            if (sample > 1)
            {
                pixels = PixelWork.SubSample(pixels, w, h, sample, out w, out h);
            }
            SetOutSize(opts, w, h);
            return new Bitmap(w, h, pixels);
        }

        private static void SetOutSize(Options opts, int width, int height)
        {
            if (opts != null)
            {
                opts.OutWidth = width;
                opts.OutHeight = height;
            }
        }
    }
}
