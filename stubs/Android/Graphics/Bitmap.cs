// Stand-in for android.graphics.Bitmap as Xamarin.Android binds it (Android.Graphics.Bitmap): an ARGB_8888 bitmap
// held in managed memory. As on Android, the pixels are premultiplied by alpha and lie in memory in R, G, B, A byte
// order, which is also MonoGame's SurfaceFormat.Color, so CopyPixelsToBuffer hands a texture its bytes unchanged.
// Encoding goes to StbImageWriteSharp. Only the members PlatformSpec calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Java.Nio;

namespace Android.Graphics
{
    /// <summary>
    /// An ARGB_8888 bitmap: Width x Height pixels of 4 bytes (R, G, B, A, premultiplied).
    /// </summary>
    public class Bitmap : IDisposable
    {
        #region Nested types

        /// <summary>
        /// Pixel configuration. This stand-in keeps every bitmap in ARGB_8888.
        /// </summary>
        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config("ARGB_8888");

            private readonly string name;

            private Config(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return name;
            }
        }

        /// <summary>
        /// Encoded formats Compress can write.
        /// </summary>
        public enum CompressFormat
        {
            Jpeg,
            Png
        }

        #endregion

        #region Fields and creation

        private readonly int width;
        private readonly int height;
        private byte[] pixels;

        internal Bitmap(int width, int height, byte[] pixels)
        {
            this.width = width;
            this.height = height;
            this.pixels = pixels;
        }

        public int Width { get { return width; } }
        public int Height { get { return height; } }

        /// <summary>
        /// The premultiplied RGBA bytes, row after row from the top; null once recycled.
        /// </summary>
        internal byte[] Pixels
        {
            get
            {
                if (pixels == null)
                    throw new InvalidOperationException("Can't use a recycled bitmap");
                return pixels;
            }
        }

        /// <summary>
        /// A new bitmap with every pixel transparent black.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("width and height must be > 0");
            return new Bitmap(width, height, new byte[width * height * 4]);
        }

        /// <summary>
        /// The part (x, y, width, height) of source drawn through matrix. The result is as large as the
        /// transformed part's bounding box (rounded) and the part is drawn so that the box starts at (0, 0);
        /// with filter the pixels are sampled bilinearly. So PostRotate(90) gives the part turned clockwise.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
                throw new ArgumentException("The part must lie inside the source bitmap");
            byte[] part = PixelWork.Crop(source.Pixels, source.Width, x, y, width, height);
            if (m == null || m.IsIdentity)
                return new Bitmap(width, height, part);

            // Bounding box of the transformed part.
            float[] xs = new float[4];
            float[] ys = new float[4];
            m.Map(0, 0, out xs[0], out ys[0]);
            m.Map(width, 0, out xs[1], out ys[1]);
            m.Map(0, height, out xs[2], out ys[2]);
            m.Map(width, height, out xs[3], out ys[3]);
            float left = Math.Min(Math.Min(xs[0], xs[1]), Math.Min(xs[2], xs[3]));
            float top = Math.Min(Math.Min(ys[0], ys[1]), Math.Min(ys[2], ys[3]));
            float right = Math.Max(Math.Max(xs[0], xs[1]), Math.Max(xs[2], xs[3]));
            float bottom = Math.Max(Math.Max(ys[0], ys[1]), Math.Max(ys[2], ys[3]));
            int newWidth = Math.Max(1, (int)Math.Round(right - left));
            int newHeight = Math.Max(1, (int)Math.Round(bottom - top));

            Matrix inverse = m.Inverted();
            byte[] result = PixelWork.Transform(part, width, height, newWidth, newHeight, inverse, left, top, filter);
            return new Bitmap(newWidth, newHeight, result);
        }

        /// <summary>
        /// source scaled to dstWidth x dstHeight; with filter bilinearly (after halving box filters for big reductions).
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap source, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new ArgumentException("width and height must be > 0");
            return new Bitmap(dstWidth, dstHeight, PixelWork.Scale(source.Pixels, source.Width, source.Height, dstWidth, dstHeight, filter));
        }

        #endregion

        #region Config and copies

        public Config GetConfig()
        {
            return Config.Argb8888;
        }

        /// <summary>
        /// A copy of the pixels in the given config (always ARGB_8888 here).
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable)
        {
            return new Bitmap(width, height, (byte[])Pixels.Clone());
        }

        /// <summary>
        /// Writes the raw pixels (premultiplied RGBA, 4 bytes each) into buffer at its position, which moves on.
        /// </summary>
        public void CopyPixelsToBuffer(ByteBuffer dst)
        {
            dst.PutBytes(Pixels);
        }

        /// <summary>
        /// Replaces the pixels with the raw bytes at the buffer's position (premultiplied RGBA); the position moves on.
        /// </summary>
        public void CopyPixelsFromBuffer(ByteBuffer src)
        {
            src.GetBytes(Pixels);
        }

        #endregion

        #region Encoding

        /// <summary>
        /// Encodes the bitmap to stream: JPEG at quality (1-100; alpha is dropped, so a transparent
        /// pixel comes out as its premultiplied colour, as Android's encoder does) or PNG with straight alpha.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var writer = new StbImageWriteSharp.ImageWriter();
            if (format == CompressFormat.Jpeg)
            {
                writer.WriteJpg(Pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, Math.Clamp(quality, 1, 100));
            }
            else
            {
                writer.WritePng(PixelWork.Unpremultiplied(Pixels), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            }
            stream.Flush();
            return true;
        }

        /// <summary>
        /// Compress on a thread-pool thread.
        /// </summary>
        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
        {
            return Task.Run(() => Compress(format, quality, stream));
        }

        #endregion

        #region Release

        /// <summary>
        /// Frees the pixels; the bitmap can't be used after this.
        /// </summary>
        public void Recycle()
        {
            pixels = null;
        }

        /// <summary>
        /// Releases the bitmap (Xamarin's Dispose drops the native peer); it can't be used after this.
        /// </summary>
        public void Dispose()
        {
            pixels = null;
        }

        #endregion
    }
}
