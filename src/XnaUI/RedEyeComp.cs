using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Red eye: a tap on an eye takes the red out of the pupil around the tap. Within PupilRadius
    /// (unscaled screen units, so zooming in makes it finer) every pixel whose red stands out from
    /// its green and blue gets the mean of those two as its red, fading out towards the edge.
    /// </summary>
    public class RedEyeComp : UIToolComp
    {
        /// <summary>The picture as mended so far, and its pixels.</summary>
        Texture2D Text2dWork;
        Color[] Pixels;

        const float PupilRadius = 24;

        public RedEyeComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            Pixels = new Color[Text2DSource.Width * Text2DSource.Height];
            Text2dWork = XnaHelper.CreateTexture2d(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Clean();
        }

        /// <summary>The picture back as it was.</summary>
        public override void Clean()
        {
            base.Clean();
            Text2DSource.GetData(Pixels);
            Text2dWork.SetData(Pixels);
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Released)
                RemoveRed(image, PupilRadius * PlatformSpec.Scale / ViewScale);
        }

        /// <summary>Takes the red out of the pupil of the given radius (picture pixels) around center.</summary>
        void RemoveRed(Vector2 center, float radius)
        {
            int w = Text2dWork.Width, h = Text2dWork.Height;
            Rectangle area = Rectangle.Intersect(new Rectangle((int)(center.X - radius), (int)(center.Y - radius), (int)(radius * 2) + 2, (int)(radius * 2) + 2), new Rectangle(0, 0, w, h));
            if (area.Width <= 0 || area.Height <= 0)
                return;
            Color[] data = new Color[area.Width * area.Height];
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    Color c = Pixels[y * w + x];
                    float d = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), center) / radius;
                    float gb = (c.G + c.B) / 2f;
                    // Red counts as eye red when it is well above both other channels.
                    if (d < 1 && c.R > 1.4f * Math.Max(c.G, c.B) && c.R > 40)
                    {
                        float k = MathHelper.Clamp((1 - d) * 4, 0, 1);
                        c.R = (byte)MathHelper.Lerp(c.R, gb, k);
                        Pixels[y * w + x] = c;
                    }
                    data[(y - area.Top) * area.Width + (x - area.Left)] = c;
                }
            }
            Text2dWork.SetData(0, area, data, 0, data.Length);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(Text2dWork, Vector2.Zero, Tint);
            SBatch.End();
        }

        public override void Unload()
        {
            Text2dWork.Dispose();
            Pixels = null;
            base.Unload();
        }
    }
}
