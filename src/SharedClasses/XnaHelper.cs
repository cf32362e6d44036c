using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SharedClasses
{
    /// <summary>
    /// Texture helpers shared by the screens: creating textures and render targets, loading
    /// pictures through the platform layer, copying a picture, and drawing a panel's rounded
    /// background.
    /// </summary>
    public static class XnaHelper
    {
        #region Create

        /// <summary>
        /// A plain texture (Color format, no mipmaps) to fill with SetData.
        /// </summary>
        public static Texture2D CreateTexture2d(GraphicsDevice graphicsDevice, int width, int height)
        {
            return new Texture2D(graphicsDevice, width, height, false, SurfaceFormat.Color);
        }

        /// <summary>
        /// A render target that keeps its contents when another target is set and this one is set
        /// again, so a picture drawn into it stays.
        /// </summary>
        public static RenderTarget2D CreateRenderTarget(GraphicsDevice graphicsDevice, int width, int height)
        {
            return CreateRenderTarget(graphicsDevice, width, height, RenderTargetUsage.PreserveContents);
        }

        /// <summary>
        /// A render target (Color format, no mipmaps, no depth buffer) with the given usage;
        /// DiscardContents for targets redrawn whole each time they are set.
        /// </summary>
        public static RenderTarget2D CreateRenderTarget(GraphicsDevice graphicsDevice, int width, int height, RenderTargetUsage usage)
        {
            return new RenderTarget2D(graphicsDevice, width, height, false, SurfaceFormat.Color, DepthFormat.None, 0, usage);
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads a picture file into a texture. isAsset: the path is in the app's assets (the
        /// Content folder) rather than a file on storage (PlatformSpec.ReadFile). isRenderTarget:
        /// the texture is a render target, so it can be drawn into later. isFlatten: passed on to
        /// PlatformSpec.LoadTexture2DFromStream, which does the decoding.
        /// </summary>
        public static void LoadTexture(out Texture2D text2d, string path, bool isAsset = true, bool isRenderTarget = false, bool isFlatten = false)
        {
            using (Stream stream = PlatformSpec.ReadFile(path, isAsset))
            {
                text2d = PlatformSpec.LoadTexture2DFromStream(stream, isRenderTarget, isFlatten);
            }
        }

        /// <summary>
        /// LoadTexture with three more flags. What they select is not shown by the callers (both
        /// pass false, true, false), and PlatformSpec.LoadTexture2DFromStream, which decodes the
        /// picture on this platform, takes no options beyond isRenderTarget and isFlatten, so these
        /// three select nothing here.
        /// </summary>
        public static void LoadTexture(out Texture2D text2d, string path, bool isAsset, bool isRenderTarget, bool isFlatten, bool flag4, bool flag5, bool flag6)
        {
            LoadTexture(out text2d, path, isAsset, isRenderTarget, isFlatten);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Makes clone a new texture with the same size and pixels as source: a render target
        /// (for a picture that will be drawn into) or, with isRenderTarget false, a plain texture.
        /// Whatever clone held before is not disposed.
        /// </summary>
        public static void FastClone(Texture2D source, ref Texture2D clone, bool isRenderTarget = true)
        {
            Color[] pixels = new Color[source.Width * source.Height];
            source.GetData(pixels);

            if (isRenderTarget)
                clone = CreateRenderTarget(source.GraphicsDevice, source.Width, source.Height);
            else
                clone = CreateTexture2d(source.GraphicsDevice, source.Width, source.Height);

            clone.SetData(pixels);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws a panel's background into rt, which the caller has set as the render target: the
        /// target is cleared to transparent and a rounded rectangle of width x height (cut to the
        /// target's size) is filled with itemsBgColor inside a border of borderThickness pixels in
        /// borderColor. cornerRadius is a fraction of half the shorter side: 0 gives square corners,
        /// 1 a fully round end. The edges are anti-aliased. effect, when given, is applied to the
        /// drawing.
        /// </summary>
        public static void DrawItemsBg(ref RenderTarget2D rt, float width, float height, float cornerRadius, float borderThickness, Color itemsBgColor, Color borderColor, Effect effect = null)
        {
            GraphicsDevice graphicsDevice = rt.GraphicsDevice;
            graphicsDevice.Clear(Color.Transparent);

            int w = Math.Min((int)width, rt.Width);
            int h = Math.Min((int)height, rt.Height);

            float radius = cornerRadius * Math.Min(w, h) / 2f;
            float halfWidth = w / 2f;
            float halfHeight = h / 2f;

            Color[] pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Signed distance from the pixel centre to the rounded rectangle's edge:
                    // negative inside. Coverage is how much of the pixel lies inside an edge.
                    float qx = Math.Abs(x + 0.5f - halfWidth) - (halfWidth - radius);
                    float qy = Math.Abs(y + 0.5f - halfHeight) - (halfHeight - radius);
                    float outside = new Vector2(Math.Max(qx, 0), Math.Max(qy, 0)).Length();
                    float distance = outside + Math.Min(Math.Max(qx, qy), 0) - radius;

                    float outerCoverage = MathHelper.Clamp(0.5f - distance, 0, 1);
                    float innerCoverage = MathHelper.Clamp(0.5f - (distance + borderThickness), 0, 1);

                    // The colours are premultiplied, so scaling them by coverage and adding gives
                    // the blend of fill and border.
                    Color fill = itemsBgColor * innerCoverage;
                    Color border = borderColor * (outerCoverage - innerCoverage);
                    pixels[y * w + x] = new Color(fill.R + border.R, fill.G + border.G, fill.B + border.B, fill.A + border.A);
                }
            }

            using (Texture2D text2d = CreateTexture2d(graphicsDevice, w, h))
            {
                text2d.SetData(pixels);

                SpriteBatch sBatch = LoaddedEffects.SBatch;
                sBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, null, null, null, effect);
                sBatch.Draw(text2d, Vector2.Zero, Color.White);
                sBatch.End();
            }
        }

        #endregion
    }
}
