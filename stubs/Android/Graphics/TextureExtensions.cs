// Stand-in for the members the author's MonoGame fork added to Texture2D (and so to RenderTarget2D) for Android:
// FromBitmap, GetDataUnmanaged and SetDataUnmanaged, written as C# 14 extension members over MonoGame 3.8.3's
// GetData/SetData. Pixels are SurfaceFormat.Color, 4 bytes in R, G, B, A order, the same as an Android ARGB_8888
// bitmap's memory, so they pass unchanged. Call them on the game thread (the GL context's).
using System;
using System.Runtime.InteropServices;
using Android.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    public static class TextureFork
    {
        extension(Texture2D texture)
        {
            /// <summary>
            /// Fills the whole texture (made as large as the bitmap) with the bitmap's pixels.
            /// </summary>
            public void FromBitmap(Bitmap bitmap)
            {
                texture.SetData(bitmap.Pixels);
            }

            /// <summary>
            /// Reads the pixels of rect (4 bytes each, row after row) into the memory at data.
            /// </summary>
            public void GetDataUnmanaged(Rectangle rect, IntPtr data)
            {
                int length = rect.Width * rect.Height * 4;
                byte[] pixels = new byte[length];
                texture.GetData(0, rect, pixels, 0, length);
                Marshal.Copy(pixels, 0, data, length);
            }

            /// <summary>
            /// Writes length bytes from data + startIndex into the pixels of rect (4 bytes each, row after row).
            /// </summary>
            public void SetDataUnmanaged(Rectangle rect, IntPtr data, int startIndex, int length)
            {
                byte[] pixels = new byte[length];
                Marshal.Copy(data + startIndex, pixels, 0, length);
                texture.SetData(0, rect, pixels, 0, length);
            }
        }
    }
}
