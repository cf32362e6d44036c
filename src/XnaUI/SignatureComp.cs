using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Signature: the finger writes on the photo with a pen of the chosen size and colour; Place
    /// cuts the writing out into a frame that moves, scales and turns on the photo. Clear starts
    /// again.
    /// </summary>
    public class SignatureComp : UIFrameToolComp
    {
        UISliderView SliderSize;
        UISliderView SliderColor;
        /// <summary>The writing, the photo's size, transparent elsewhere.</summary>
        RenderTarget2D Ink;
        /// <summary>A round pen tip.</summary>
        Texture2D Text2dPen;
        Vector2 LastPoint;
        /// <summary>The written area, in picture pixels (Min above Max while empty).</summary>
        Vector2 InkMin, InkMax;

        public SignatureComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            UIButtonView[] buttons = AddButtons(Strings.GetString("Clear"), Strings.GetString("SignaturePlace"));
            buttons[0].Clicked += (s, e) => Clean();
            buttons[1].Clicked += (s, e) => Place();
            SliderSize = AddSlider(Strings.GetString("PenSize"), 1, 20, 4, false);
            SliderColor = AddSlider("", 0, 1, 0.66f);
            SliderColor.IsHuePaint = true;
            SliderColor.ReSize(SliderColor.Rectf, true);

            Ink = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Text2dPen = UIViewBase.CreateItemsBg(GraphicsDevice, 64, 64, 1, 0, Color.White, Color.Transparent);
            Clean();
        }

        /// <summary>The pen's colour: the hue at the colour slider's thumb.</summary>
        Color PenColor
        {
            get
            {
                float h = SliderColor.Value * 6;
                return new Color(new Vector3(Math.Abs(h - 3) - 1, 2 - Math.Abs(h - 2), 2 - Math.Abs(h - 4)));
            }
        }

        /// <summary>While nothing is placed the finger writes; after Place it moves the frame.</summary>
        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (FrameTexture != null)
            {
                base.OnTouch(state, image);
                return;
            }
            if (state == TouchLocationState.Pressed)
                LastPoint = image;
            float width = SliderSize.Value * PlatformSpec.Scale / ViewScale;
            InkMin = Vector2.Min(InkMin, image - new Vector2(width));
            InkMax = Vector2.Max(InkMax, image + new Vector2(width));

            GraphicsDevice.SetRenderTarget(Ink);
            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState);
            float length = Vector2.Distance(LastPoint, image);
            for (float d = 0; d <= length; d += width / 4)
                SBatch.Draw(Text2dPen, Vector2.Lerp(LastPoint, image, length > 0 ? d / length : 0), null, PenColor, 0, new Vector2(32), width / 64, SpriteEffects.None, 0);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
            LastPoint = image;
        }

        /// <summary>Cuts the written area out of Ink into the frame, where it was written.</summary>
        void Place()
        {
            Rectangle area = Rectangle.Intersect(new Rectangle((int)InkMin.X, (int)InkMin.Y, (int)(InkMax.X - InkMin.X), (int)(InkMax.Y - InkMin.Y)), Ink.Bounds);
            if (FrameTexture != null || area.Width <= 0 || area.Height <= 0)
                return;
            Color[] pixels = new Color[area.Width * area.Height];
            Ink.GetData(0, area, pixels, 0, pixels.Length);
            Texture2D signature = XnaHelper.CreateTexture2d(GraphicsDevice, area.Width, area.Height);
            signature.SetData(pixels);
            FrameTexture = signature;
            FrameCenter = new Vector2(area.Center.X, area.Center.Y);
            FrameScale = 1;
            FrameRotation = 0;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            if (FrameTexture != null)
                DrawFrameTexture(Tint);
            else
                SBatch.Draw(Ink, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>Nothing written, nothing placed.</summary>
        public override void Clean()
        {
            base.Clean();
            if (FrameTexture != null)
                FrameTexture.Dispose();
            FrameTexture = null;
            GraphicsDevice.SetRenderTarget(Ink);
            GraphicsDevice.Clear(Color.Transparent);
            GraphicsDevice.SetRenderTarget(null);
            InkMin = new Vector2(float.MaxValue);
            InkMax = new Vector2(float.MinValue);
        }

        public override void Unload()
        {
            if (FrameTexture != null)
                FrameTexture.Dispose();
            Ink.Dispose();
            Text2dPen.Dispose();
            base.Unload();
        }
    }
}
