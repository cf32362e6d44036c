// Part of the Android graphics stand-in (see Bitmap.cs): the pixel work behind BitmapFactory, Bitmap and
// ImageDecoder, done on 4-byte RGBA pixels, premultiplied as Android keeps them. Decoding goes to StbImageSharp.
using System;
using System.Runtime.InteropServices;

namespace Android.Graphics
{
    /// <summary>
    /// Decode, premultiply, crop, subsample, scale, transform and orient RGBA pixel arrays.
    /// </summary>
    internal static class PixelWork
    {
        #region Decode and alpha

        /// <summary>
        /// Decodes a JPEG, PNG, BMP, GIF (first frame), TGA or PSD image to premultiplied RGBA.
        /// </summary>
        public static byte[] Decode(byte[] encoded, out int width, out int height)
        {
            var image = StbImageSharp.ImageResult.FromMemory(encoded, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            byte[] pixels = image.Data;
            Premultiply(pixels);
            return pixels;
        }

        /// <summary>
        /// Width and height from the image's header, without decoding the pixels; false when it is no image.
        /// </summary>
        public static bool ReadSize(System.IO.Stream stream, out int width, out int height)
        {
            var info = StbImageSharp.ImageInfo.FromStream(stream);
            width = info.HasValue ? info.Value.Width : -1;
            height = info.HasValue ? info.Value.Height : -1;
            return info.HasValue;
        }

        public static void Premultiply(byte[] pixels)
        {
            for (int i = 0; i < pixels.Length; i += 4)
            {
                int a = pixels[i + 3];
                if (a != 255)
                {
                    pixels[i] = (byte)((pixels[i] * a + 127) / 255);
                    pixels[i + 1] = (byte)((pixels[i + 1] * a + 127) / 255);
                    pixels[i + 2] = (byte)((pixels[i + 2] * a + 127) / 255);
                }
            }
        }

        public static byte[] Unpremultiplied(byte[] pixels)
        {
            byte[] result = (byte[])pixels.Clone();
            for (int i = 0; i < result.Length; i += 4)
            {
                int a = result[i + 3];
                if (a != 255 && a != 0)
                {
                    result[i] = (byte)Math.Min(255, (result[i] * 255 + a / 2) / a);
                    result[i + 1] = (byte)Math.Min(255, (result[i + 1] * 255 + a / 2) / a);
                    result[i + 2] = (byte)Math.Min(255, (result[i + 2] * 255 + a / 2) / a);
                }
            }
            return result;
        }

        #endregion

        #region Geometry

        public static byte[] Crop(byte[] src, int srcWidth, int x, int y, int width, int height)
        {
            byte[] result = new byte[width * height * 4];
            for (int row = 0; row < height; row++)
            {
                Buffer.BlockCopy(src, ((y + row) * srcWidth + x) * 4, result, row * width * 4, width * 4);
            }
            return result;
        }

        /// <summary>
        /// Each sample x sample block averaged into one pixel; the result is width / sample by height / sample (at least 1).
        /// </summary>
        public static byte[] SubSample(byte[] src, int width, int height, int sample, out int newWidth, out int newHeight)
        {
            newWidth = Math.Max(1, width / sample);
            newHeight = Math.Max(1, height / sample);
            byte[] result = new byte[newWidth * newHeight * 4];
            for (int y = 0; y < newHeight; y++)
            {
                int y0 = y * sample;
                int y1 = Math.Min(height, y0 + sample);
                for (int x = 0; x < newWidth; x++)
                {
                    int x0 = x * sample;
                    int x1 = Math.Min(width, x0 + sample);
                    int r = 0, g = 0, b = 0, a = 0;
                    for (int sy = y0; sy < y1; sy++)
                    {
                        int i = (sy * width + x0) * 4;
                        for (int sx = x0; sx < x1; sx++, i += 4)
                        {
                            r += src[i];
                            g += src[i + 1];
                            b += src[i + 2];
                            a += src[i + 3];
                        }
                    }
                    int count = (y1 - y0) * (x1 - x0);
                    int o = (y * newWidth + x) * 4;
                    result[o] = (byte)((r + count / 2) / count);
                    result[o + 1] = (byte)((g + count / 2) / count);
                    result[o + 2] = (byte)((b + count / 2) / count);
                    result[o + 3] = (byte)((a + count / 2) / count);
                }
            }
            return result;
        }

        /// <summary>
        /// Scaled to newWidth x newHeight. With filter, reductions to half or less first halve with a box filter,
        /// so every source pixel counts, then the rest is bilinear; without, nearest pixel.
        /// </summary>
        public static byte[] Scale(byte[] src, int width, int height, int newWidth, int newHeight, bool filter)
        {
            while (filter && width >= newWidth * 2 && height >= newHeight * 2)
            {
                src = SubSample(src, width, height, 2, out width, out height);
            }
            Matrix inverse = new Matrix();
            inverse.PostScale((float)width / newWidth, (float)height / newHeight);
            return Transform(src, width, height, newWidth, newHeight, inverse, 0f, 0f, filter);
        }

        /// <summary>
        /// A newWidth x newHeight image whose pixel (x, y) shows the source point that inverse maps
        /// (x + 0.5 + left, y + 0.5 + top) to; points outside the source stay transparent.
        /// </summary>
        public static byte[] Transform(byte[] src, int width, int height, int newWidth, int newHeight, Matrix inverse, float left, float top, bool filter)
        {
            const float Edge = 0.01f;
            byte[] result = new byte[newWidth * newHeight * 4];
            for (int y = 0; y < newHeight; y++)
            {
                // The map is affine, so along a row the source point moves by the same step each pixel.
                float u0, v0, u1, v1;
                inverse.Map(0.5f + left, y + 0.5f + top, out u0, out v0);
                inverse.Map(1.5f + left, y + 0.5f + top, out u1, out v1);
                double stepU = (double)u1 - u0;
                double stepV = (double)v1 - v0;
                for (int x = 0; x < newWidth; x++)
                {
                    float u = (float)(u0 + stepU * x);
                    float v = (float)(v0 + stepV * x);
                    if (u < -Edge || v < -Edge || u > width + Edge || v > height + Edge)
                        continue;
                    int o = (y * newWidth + x) * 4;
                    if (!filter)
                    {
                        int sx = Math.Clamp((int)Math.Floor(u), 0, width - 1);
                        int sy = Math.Clamp((int)Math.Floor(v), 0, height - 1);
                        Buffer.BlockCopy(src, (sy * width + sx) * 4, result, o, 4);
                        continue;
                    }
                    float fx = u - 0.5f;
                    float fy = v - 0.5f;
                    int x0 = (int)Math.Floor(fx);
                    int y0 = (int)Math.Floor(fy);
                    float ax = fx - x0;
                    float ay = fy - y0;
                    int x1 = Math.Clamp(x0 + 1, 0, width - 1);
                    int y1 = Math.Clamp(y0 + 1, 0, height - 1);
                    x0 = Math.Clamp(x0, 0, width - 1);
                    y0 = Math.Clamp(y0, 0, height - 1);
                    int i00 = (y0 * width + x0) * 4;
                    int i10 = (y0 * width + x1) * 4;
                    int i01 = (y1 * width + x0) * 4;
                    int i11 = (y1 * width + x1) * 4;
                    for (int c = 0; c < 4; c++)
                    {
                        float top0 = src[i00 + c] + (src[i10 + c] - src[i00 + c]) * ax;
                        float bottom0 = src[i01 + c] + (src[i11 + c] - src[i01 + c]) * ax;
                        result[o + c] = (byte)(top0 + (bottom0 - top0) * ay + 0.5f);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Turns or flips the pixels as the Exif orientation (1-8) says, so the picture stands upright;
        /// 5 to 8 swap width and height.
        /// </summary>
        public static byte[] Orient(byte[] src, int width, int height, int orientation, out int newWidth, out int newHeight)
        {
            bool swap = orientation >= 5 && orientation <= 8;
            newWidth = swap ? height : width;
            newHeight = swap ? width : height;
            if (orientation < 2 || orientation > 8)
                return src;

            // The source pixel of result pixel (x, y) is (ax * x + bx * y + cx, ay * x + by * y + cy).
            int ax = 0, bx = 0, cx = 0, ay = 0, by = 0, cy = 0;
            switch (orientation)
            {
                case 2: ax = -1; cx = width - 1; by = 1; break;                  // mirrored
                case 3: ax = -1; cx = width - 1; by = -1; cy = height - 1; break; // turned 180
                case 4: ax = 1; by = -1; cy = height - 1; break;                  // upside-down mirror
                case 5: bx = 1; ay = 1; break;                                    // transposed
                case 6: bx = 1; ay = -1; cy = height - 1; break;                  // turn 90 clockwise
                case 7: bx = -1; cx = width - 1; ay = -1; cy = height - 1; break; // transversed
                default: bx = -1; cx = width - 1; ay = 1; break;                  // 8: turn 270 clockwise
            }
            int stepX = ay * width + ax;
            byte[] result = new byte[src.Length];
            Span<uint> from = MemoryMarshal.Cast<byte, uint>(src.AsSpan());
            Span<uint> to = MemoryMarshal.Cast<byte, uint>(result.AsSpan());
            for (int y = 0; y < newHeight; y++)
            {
                int i = (by * y + cy) * width + bx * y + cx;
                int o = y * newWidth;
                for (int x = 0; x < newWidth; x++, i += stepX)
                {
                    to[o + x] = from[i];
                }
            }
            return result;
        }

        #endregion
    }
}
