using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// A horizontal slider: a rounded track with CenterText and the value written in its middle,
    /// and a round thumb. A press on the track captures the touch and the thumb glides to the
    /// finger (at most MaxDuralation seconds), then follows it; Value runs from the minimum at the
    /// left to the maximum at the right.
    /// </summary>
    public class UISliderView : UIViewBase
    {
        #region Variable Region

        float MinValue, MaxValue;
        /// <summary>Where the thumb is, 0 at the left end to 1 at the right end.</summary>
        float Position;
        float TargetPosition;
        Texture2D Text2dItemsBg;
        Texture2D Text2dThumb;
        int TCollectionIndex = -1;

        #endregion

        #region Property Region

        /// <summary>Value keeps its fraction; otherwise it is rounded to a whole number.</summary>
        public bool FloatingPoint;
        /// <summary>Value follows the thumb while it glides; otherwise it jumps to the finger at once.</summary>
        public bool IsCalcValueInAnimation;
        /// <summary>The track shows the hue circle from left to right instead of ItemsBgColor.</summary>
        public bool IsHuePaint;
        public string CenterText = "";
        public Color CenterTextColor = Color.Black;
        public Color ThumbColor = Color.White;
        /// <summary>The thumb's diameter as a part of the slider's height.</summary>
        public float ThumbScaleB = 1;
        /// <summary>Seconds the thumb takes to glide across the whole track.</summary>
        public float MaxDuralation = 0.2f;
        /// <summary>The one mode there is: the thumb sized by the slider's height (ThumbScaleB).</summary>
        public ThumbPosModes ThumbPosMode;
        /// <summary>The one mode there is: the thumb drawn as a round shape.</summary>
        public ThumbRenderModes ThumbRenderMode;

        /// <summary>The thumb's glide; IsAnimation while it moves.</summary>
        public FloatAnimation TAnimation { get; private set; }
        public bool IsTouchCaptured { get; private set; }

        public float Value
        {
            get
            {
                float value = MinValue + (MaxValue - MinValue) * (IsCalcValueInAnimation ? Position : TargetPosition);
                return FloatingPoint ? value : (float)Math.Round(value);
            }
        }

        public event EventHandler TouchCaptureStarted;
        public event EventHandler TouchCaptureFinished;

        #endregion

        /// <summary>rect is in unscaled units; value starts between minValue and maxValue.</summary>
        public UISliderView(Game game, Rectanglef rect, float minValue, float maxValue, float value)
            : base(game, rect)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Position = TargetPosition = maxValue > minValue ? MathHelper.Clamp((value - minValue) / (maxValue - minValue), 0, 1) : 0;
            TAnimation = new FloatAnimation();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            ReSize(Rectf, false);
        }

        /// <summary>Places the slider at a new rectangle (in unscaled units unless isScaled) and redraws its parts.</summary>
        public void ReSize(Rectanglef rectf, bool isScaled)
        {
            Rectf = ItemsRectf = isScaled ? rectf : rectf.Scale(PlatformSpec.Scale);
            if (Text2dItemsBg != null)
                Text2dItemsBg.Dispose();
            if (Text2dThumb != null)
                Text2dThumb.Dispose();

            Text2dItemsBg = CreateItemsBg(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, CornerRadius, BorderThickness, IsHuePaint ? Color.White : ItemsBgColor, BorderColor);
            if (IsHuePaint)
            {
                // The white shape is kept as a mask and each column coloured with its hue.
                Color[] data = new Color[Text2dItemsBg.Width * Text2dItemsBg.Height];
                Text2dItemsBg.GetData(data);
                for (int i = 0; i < data.Length; i++)
                    data[i] = new Color(Hue((i % Text2dItemsBg.Width) / (float)Text2dItemsBg.Width)) * (data[i].A / 255f);
                Text2dItemsBg.SetData(data);
            }
            int d = (int)(ThumbDiameter);
            Text2dThumb = CreateItemsBg(GraphicsDevice, d, d, 1, BorderThickness, ThumbColor, BorderColor);
        }

        /// <summary>Puts the thumb at value at once.</summary>
        public void SetValue(float value)
        {
            TAnimation.Stop();
            Position = TargetPosition = MaxValue > MinValue ? MathHelper.Clamp((value - MinValue) / (MaxValue - MinValue), 0, 1) : 0;
        }

        static Vector3 Hue(float h)
        {
            Vector3 c = new Vector3(Math.Abs(h * 6 - 3) - 1, 2 - Math.Abs(h * 6 - 2), 2 - Math.Abs(h * 6 - 4));
            return Vector3.Clamp(c, Vector3.Zero, Vector3.One);
        }

        float ThumbDiameter { get { return Math.Max(1, Rectf.Height * ThumbScaleB); } }

        /// <summary>The thumb's centre runs between half a thumb from either end.</summary>
        float PositionAt(float x)
        {
            float r = ThumbDiameter / 2;
            return MathHelper.Clamp((x - Rectf.X - r) / Math.Max(1, Rectf.Width - 2 * r), 0, 1);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (TAnimation.IsAnimation)
                Position = TAnimation.Update(gameTime);

            if (IsDisposing || !Enabled)
                return;
            if (TCollectionIndex == LoaddedEffects.TCollectionIndex)
                return;
            TCollectionIndex = LoaddedEffects.TCollectionIndex;

            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count == 0)
            {
                if (IsTouchCaptured)
                    Release();
                return;
            }

            TouchLocation touch = tCollection[0];
            if (touch.State == TouchLocationState.Pressed && ItemsRectf.Contains(touch.Position))
            {
                IsTouchCaptured = true;
                TargetPosition = PositionAt(touch.Position.X);
                TAnimation.Init(Position, TargetPosition, Circular.EaseOut, Math.Max(0.01f, MaxDuralation * Math.Abs(TargetPosition - Position)), false, false, 0);
                if (TouchCaptureStarted != null)
                    TouchCaptureStarted(this, EventArgs.Empty);
            }
            else if (IsTouchCaptured && touch.State == TouchLocationState.Moved)
            {
                TargetPosition = PositionAt(touch.Position.X);
                if (!TAnimation.IsAnimation)
                    Position = TargetPosition;
                else
                    TAnimation.Init(Position, TargetPosition, Circular.EaseOut, Math.Max(0.01f, MaxDuralation * Math.Abs(TargetPosition - Position)), false, false, 0);
            }
            else if (IsTouchCaptured && touch.State == TouchLocationState.Released)
            {
                Release();
            }
        }

        void Release()
        {
            IsTouchCaptured = false;
            if (TouchCaptureFinished != null)
                TouchCaptureFinished(this, EventArgs.Empty);
        }

        public override void Draw(GameTime gameTime)
        {
            // A disabled slider is not drawn, as the other controls (ParticleComp keeps its settings sliders so).
            if (!Visible || !Enabled || Opacity <= 0 || Text2dItemsBg == null)
                return;

            BeginDraw();
            if (BgColor.A > 0)
                SBatch.Draw(Text2dPoint, ToRectangle(Rectf), BgColor * Opacity);
            SBatch.Draw(Text2dItemsBg, new Vector2(Rectf.X, Rectf.Y), Color.White * Opacity);

            float value = Value;
            string text = (CenterText + " " + (FloatingPoint && Math.Abs(MaxValue - MinValue) <= 10 ? value.ToString("0.00") : value.ToString("0"))).Trim();

            float r = ThumbDiameter / 2;
            Vector2 center = new Vector2(Rectf.X + r + Position * (Rectf.Width - 2 * r), Rectf.Y + Rectf.Height / 2);
            SBatch.Draw(Text2dThumb, center - new Vector2(Text2dThumb.Width, Text2dThumb.Height) / 2, Color.White * Opacity);
            // The text over the thumb, so that it reads at any position.
            DrawText(SBatch, text, Rectf, Rectf.Height * 0.5f, 0, CenterTextColor * Opacity);
            SBatch.End();

            base.Draw(gameTime);
        }

        public override void Unload()
        {
            if (Text2dItemsBg != null)
                Text2dItemsBg.Dispose();
            if (Text2dThumb != null)
                Text2dThumb.Dispose();
            Text2dItemsBg = Text2dThumb = null;
            TAnimation.Unload();
            base.Unload();
        }
    }
}
