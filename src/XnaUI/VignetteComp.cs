using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The vignette tool: the photo darkened towards its edges around a centre that a finger sets.
    /// Amount is how dark the edges get; Size is the radius, as a share of half the photo's
    /// diagonal, at which the dark is full (it starts at a third of that).
    /// </summary>
    public class VignetteComp : UIToolComp
    {
        /// <summary>Premultiplied black, clear in the middle and opaque towards and past the edge.</summary>
        Texture2D Text2dVignette;
        Vector2 Center;
        UISliderView SliderAmount;
        UISliderView SliderSize;

        public VignetteComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
            Center = new Vector2(source.Width, source.Height) / 2;
        }

        protected override void AddControls()
        {
            SliderAmount = AddSlider(Strings.GetString("Amount"), 0, 100, 70, false);
            SliderSize = AddSlider(Strings.GetString("Size"), 20, 150, 100, false);

            const int size = 256;
            Color[] data = new Color[size * size];
            for (int i = 0; i < data.Length; i++)
            {
                float r = new Vector2(i % size + 0.5f - size / 2f, i / size + 0.5f - size / 2f).Length() / (size / 2f);
                float t = MathHelper.Clamp((r - 0.33f) / 0.67f, 0, 1);
                data[i] = new Color(0, 0, 0, t * t * (3 - 2 * t));
            }
            Text2dVignette = XnaHelper.CreateTexture2d(GraphicsDevice, size, size);
            Text2dVignette.SetData(data);
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            Center = Vector2.Clamp(image, Vector2.Zero, ContentSize);
        }

        /// <summary>The photo, the vignette's circle around Center, and full dark beyond the circle.</summary>
        protected override void DrawContent(Matrix matrix)
        {
            Vector2 size = ContentSize;
            float radius = SliderSize.Value / 100f * size.Length() / 2;
            Color dark = Tint * (SliderAmount.Value / 100f);
            int left = (int)(Center.X - radius), top = (int)(Center.Y - radius), right = (int)Math.Ceiling(Center.X + radius), bottom = (int)Math.Ceiling(Center.Y + radius);
            int w = (int)Math.Ceiling(size.X), h = (int)Math.Ceiling(size.Y);

            // On screen the circle may reach past the photo: cut it to the photo (the result is cut by its own size).
            Vector2 from = Vector2.Transform(Vector2.Zero, matrix), to = Vector2.Transform(size, matrix);
            GraphicsDevice.ScissorRectangle = Rectangle.Intersect(GraphicsDevice.ScissorRectangle, new Rectangle((int)from.X, (int)from.Y, (int)(to.X - from.X), (int)(to.Y - from.Y)));
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.Draw(Text2dVignette, new Rectangle(left, top, right - left, bottom - top), dark);
            dark = new Color(0, 0, 0, (int)dark.A);
            DrawDark(new Rectangle(0, 0, left, h), dark);
            DrawDark(new Rectangle(right, 0, w - right, h), dark);
            DrawDark(new Rectangle(left, 0, right - left, top), dark);
            DrawDark(new Rectangle(left, bottom, right - left, h - bottom), dark);
            SBatch.End();
        }

        void DrawDark(Rectangle rect, Color dark)
        {
            if (rect.Width > 0 && rect.Height > 0)
                SBatch.Draw(Text2dPoint, rect, dark);
        }

        protected override void DrawOverlay()
        {
            DrawHandle(ToScreen(Center), Color.White);
        }

        /// <summary>For the tutorial: the centre back in the middle.</summary>
        public override void Clean()
        {
            base.Clean();
            Center = ContentSize / 2;
        }

        public override void Unload()
        {
            if (Text2dVignette != null)
                Text2dVignette.Dispose();
            Text2dVignette = null;
            base.Unload();
        }
    }
}
