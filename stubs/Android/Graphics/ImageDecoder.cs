// Stand-in for android.graphics.ImageDecoder (API 28+) and android.graphics.ColorSpace as Xamarin.Android binds them,
// and for android.util.Size, the type of ImageInfo.Size. As on Android, the decoder turns the picture upright from its
// Exif orientation (so ImageInfo.Size is the upright size), lets the header listener choose a target size, and scales
// to it. Decoding goes to StbImageSharp, which reads no ICC profile, so every image comes out as sRGB.
// Only the members PlatformSpec calls.
using System;
using System.IO;

namespace Android.Util
{
    /// <summary>
    /// A width and a height.
    /// </summary>
    public sealed class Size
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }
}

namespace Android.Graphics
{
    /// <summary>
    /// A colour space. Get gives one shared instance per named space, so instances compare by reference.
    /// </summary>
    public sealed class ColorSpace
    {
        public enum Named
        {
            Srgb
        }

        private static readonly ColorSpace srgb = new ColorSpace();

        private ColorSpace()
        {
        }

        /// <summary>
        /// The shared instance of the named space.
        /// </summary>
        public static ColorSpace Get(Named name)
        {
            return srgb;
        }
    }

    /// <summary>
    /// Decodes a Source to a Bitmap, asking an IOnHeaderDecodedListener for the settings once the header is read.
    /// </summary>
    public sealed class ImageDecoder
    {
        #region Nested types

        /// <summary>
        /// Where the encoded image is read from: a content Uri through a ContentResolver, or a file.
        /// </summary>
        public sealed class Source : IDisposable
        {
            private readonly Android.Content.ContentResolver resolver;
            private readonly Android.Net.Uri uri;
            private readonly string path;

            internal Source(Android.Content.ContentResolver resolver, Android.Net.Uri uri, string path)
            {
                this.resolver = resolver;
                this.uri = uri;
                this.path = path;
            }

            internal byte[] ReadAll()
            {
                if (path != null)
                    return File.ReadAllBytes(path);
                using (Stream stream = resolver.OpenInputStream(uri))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }

            /// <summary>
            /// Nothing to release: the data is read (and its stream closed) inside DecodeBitmap.
            /// </summary>
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// What the header says: the upright size and the colour space.
        /// </summary>
        public sealed class ImageInfo
        {
            internal ImageInfo(Android.Util.Size size, ColorSpace colorSpace)
            {
                Size = size;
                ColorSpace = colorSpace;
            }

            public Android.Util.Size Size { get; }
            public ColorSpace ColorSpace { get; }
        }

        /// <summary>
        /// Called after the header is read and before the pixels are decoded, to set the decoder up.
        /// </summary>
        public interface IOnHeaderDecodedListener
        {
            void OnHeaderDecoded(ImageDecoder decoder, ImageInfo info, Source source);
        }

        #endregion

        #region Settings

        private int targetWidth;
        private int targetHeight;

        private ImageDecoder()
        {
        }

        /// <summary>
        /// Asks for a bitmap that can be changed. Every bitmap here can.
        /// </summary>
        public bool MutableRequired { get; set; }

        /// <summary>
        /// Scale the upright picture to width x height.
        /// </summary>
        public void SetTargetSize(int width, int height)
        {
            targetWidth = width;
            targetHeight = height;
        }

        /// <summary>
        /// The colour space to decode to. Everything is decoded as sRGB here, the only space there is.
        /// </summary>
        public void SetTargetColorSpace(ColorSpace colorSpace)
        {
        }

        #endregion

        #region Sources and decoding

        public static Source CreateSource(Android.Content.ContentResolver cr, Android.Net.Uri uri)
        {
            return new Source(cr, uri, null);
        }

        public static Source CreateSource(Java.IO.File file)
        {
            return new Source(null, null, file.AbsolutePath);
        }

        /// <summary>
        /// Reads the header, lets listener choose, decodes, turns the picture upright from its Exif orientation
        /// and scales it to the target size if one was set. Throws an IOException when the data is no image.
        /// </summary>
        public static Bitmap DecodeBitmap(Source src, IOnHeaderDecodedListener listener)
        {
            byte[] encoded = src.ReadAll();
            int width, height;
            bool known;
            using (var header = new MemoryStream(encoded, false))
            {
                known = PixelWork.ReadSize(header, out width, out height);
            }
            if (!known)
                throw new IOException("Failed to create image decoder: the input is no image");

            int orientation = Android.Media.ExifInterface.ReadOrientation(encoded);
            bool swap = orientation >= 5 && orientation <= 8;
            var info = new ImageInfo(new Android.Util.Size(swap ? height : width, swap ? width : height), ColorSpace.Get(ColorSpace.Named.Srgb));

            var decoder = new ImageDecoder();
            if (listener != null)
                listener.OnHeaderDecoded(decoder, info, src);

            byte[] pixels = PixelWork.Decode(encoded, out width, out height);
            pixels = PixelWork.Orient(pixels, width, height, orientation, out width, out height);
            if (decoder.targetWidth > 0 && (decoder.targetWidth != width || decoder.targetHeight != height))
            {
                pixels = PixelWork.Scale(pixels, width, height, decoder.targetWidth, decoder.targetHeight, true);
                width = decoder.targetWidth;
                height = decoder.targetHeight;
            }
            return new Bitmap(width, height, pixels);
        }

        #endregion
    }
}
