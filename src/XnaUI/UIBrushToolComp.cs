using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// What the painting tools share: the finger paints a soft round brush into a mask the size of
    /// the picture (Wipe rubs it out), and the tool's edit, rendered over the whole picture by
    /// RenderEffect, shows only where the mask is painted (LoaddedEffects.Mask). A row of mode
    /// buttons (Paint, Wipe) and a brush size slider come first; the tool adds its own controls
    /// after base.AddControls(). OK keeps what is shown.
    /// </summary>
    public abstract class UIBrushToolComp : UIToolComp
    {
        #region Variable Region

        /// <summary>Where the edit shows: white (premultiplied) where painted.</summary>
        protected RenderTarget2D Rt2dMask;
        /// <summary>The tool's edit of the whole picture.</summary>
        protected RenderTarget2D Rt2dEffect;
        /// <summary>The picture the edit is laid on: the source, or what Bake made of it.</summary>
        protected Texture2D Text2dWork;
        /// <summary>The index of the chosen mode in ModeNames.</summary>
        protected int Mode;

        Texture2D Text2dBrush;
        UIButtonView[] BtnModes;
        UISliderView SliderBrushSize;
        UISliderView[] EffectSliders = new UISliderView[0];
        float[] EffectValues = new float[0];
        bool IsEffectDirty = true;
        /// <summary>Where the finger is while it paints, in picture pixels.</summary>
        protected Vector2? LastPoint;

        /// <summary>Takes the stamp away from the mask.</summary>
        readonly BlendState WipeBlend = new BlendState
        {
            ColorSourceBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaDestinationBlend = Blend.One,
            ColorBlendFunction = BlendFunction.ReverseSubtract,
            AlphaBlendFunction = BlendFunction.ReverseSubtract
        };

        #endregion

        protected UIBrushToolComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
            Text2dWork = source;
        }

        #region Controls

        /// <summary>The mode buttons' string keys; a mode named "Wipe" rubs the mask out.</summary>
        protected virtual string[] ModeNames { get { return new string[] { "Paint", "Wipe" }; } }

        /// <summary>Brush radius in picture pixels: the slider gives it in layout units on screen.</summary>
        protected float BrushRadius { get { return SliderBrushSize.Value * PlatformSpec.Scale / ViewScale; } }

        protected override void AddControls()
        {
            string[] names = ModeNames;
            string[] texts = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
                texts[i] = Strings.GetString(names[i]);
            BtnModes = AddButtons(texts);
            for (int i = 0; i < BtnModes.Length; i++)
            {
                int mode = i;
                BtnModes[i].Clicked += (s, e) => SetMode(mode);
            }
            SetMode(Mode);
            SliderBrushSize = AddSlider(Strings.GetString("Brush Size"), 5, 60, 20);
        }

        /// <summary>The chosen mode's button shows its text in the thumb colour.</summary>
        protected void SetMode(int mode)
        {
            Mode = mode;
            for (int i = 0; i < BtnModes.Length; i++)
                BtnModes[i].TextColor = i == mode ? PlatformSpec.UIThumbColorDark : PlatformSpec.UITextColor;
        }

        /// <summary>A slider of the edit: moving it renders the edit again.</summary>
        protected UISliderView AddEffectSlider(string text, float min, float max, float value)
        {
            UISliderView slider = AddSlider(text, min, max, value);
            Array.Resize(ref EffectSliders, EffectSliders.Length + 1);
            Array.Resize(ref EffectValues, EffectValues.Length + 1);
            EffectSliders[EffectSliders.Length - 1] = slider;
            EffectValues[EffectValues.Length - 1] = float.NaN;
            return slider;
        }

        /// <summary>The edit is rendered again before the next draw.</summary>
        protected void InvalidateEffect()
        {
            IsEffectDirty = true;
        }

        #endregion

        #region Content

        protected override void LoadContent()
        {
            base.LoadContent();
            Rt2dMask = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Rt2dEffect = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            ClearMask();

            // A soft round stamp: opaque in the inner half of its radius, fading out to the edge.
            int size = 64;
            Color[] data = new Color[size * size];
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    float r = new Vector2(x + 0.5f - size / 2f, y + 0.5f - size / 2f).Length() / (size / 2f);
                    data[y * size + x] = Color.White * MathHelper.Clamp((1 - r) * 2, 0, 1);
                }
            }
            Text2dBrush = XnaHelper.CreateTexture2d(GraphicsDevice, size, size);
            Text2dBrush.SetData(data);
        }

        /// <summary>Renders the tool's edit of the whole picture from into target.</summary>
        protected abstract void RenderEffect(RenderTarget2D target, Texture2D from);

        /// <summary>Renders the edit again when it is out of date or one of its sliders has moved.</summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (Rt2dEffect == null || IsDisposing)
                return;
            for (int i = 0; i < EffectSliders.Length; i++)
            {
                if (EffectSliders[i].Value != EffectValues[i])
                {
                    EffectValues[i] = EffectSliders[i].Value;
                    IsEffectDirty = true;
                }
            }
            if (IsEffectDirty)
            {
                IsEffectDirty = false;
                RenderEffect(Rt2dEffect, Text2dWork);
            }
        }

        protected void ClearMask()
        {
            GraphicsDevice.SetRenderTarget(Rt2dMask);
            GraphicsDevice.Clear(Color.Transparent);
            GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>Lays the edit, as far as it is painted, onto the work picture for good and clears the mask.</summary>
        protected void Bake()
        {
            RenderTarget2D work = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            GraphicsDevice.SetRenderTarget(work);
            GraphicsDevice.Clear(Color.Transparent);
            DrawLayers(Matrix.Identity, Color.White, RasterizerState.CullNone);
            GraphicsDevice.SetRenderTarget(null);
            if (Text2dWork != Text2DSource)
                Text2dWork.Dispose();
            Text2dWork = work;
            ClearMask();
            IsEffectDirty = true;
        }

        #endregion

        #region Touch

        /// <summary>The finger paints (or wipes) a line of stamps from where it was to where it is.</summary>
        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Released)
            {
                LastPoint = null;
                return;
            }
            Vector2 from = LastPoint ?? image;
            LastPoint = image;

            float radius = BrushRadius;
            float step = Math.Max(1, radius / 4);
            int count = (int)(Vector2.Distance(from, image) / step) + 1;
            float scale = radius * 2 / Text2dBrush.Width;
            Vector2 origin = new Vector2(Text2dBrush.Width, Text2dBrush.Height) / 2;

            GraphicsDevice.SetRenderTarget(Rt2dMask);
            SBatch.Begin(SpriteSortMode.Deferred, ModeNames[Mode] == "Wipe" ? WipeBlend : BlendState.AlphaBlend);
            for (int i = 0; i < count; i++)
                SBatch.Draw(Text2dBrush, Vector2.Lerp(from, image, count == 1 ? 1 : i / (float)(count - 1)), null, Color.White, 0, origin, scale, SpriteEffects.None, 0);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        #endregion

        #region Draw

        protected override void DrawContent(Matrix matrix)
        {
            DrawLayers(matrix, Tint, null);
        }

        /// <summary>The work picture, then the edit through the mask; rasterizer null cuts to the picture's area.</summary>
        void DrawLayers(Matrix matrix, Color tint, RasterizerState rasterizer)
        {
            Effect mask = LoaddedEffects.Mask;
            mask.Parameters["inputTexture"].SetValue(Rt2dMask);
            for (int i = 0; i < 2; i++)
            {
                Effect effect = i == 0 ? null : mask;
                if (rasterizer == null)
                    Begin(matrix, effect);
                else
                    SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, SamplerState.LinearClamp, null, rasterizer, effect, matrix);
                SBatch.Draw(i == 0 ? Text2dWork : Rt2dEffect, Vector2.Zero, tint);
                SBatch.End();
            }
        }

        /// <summary>The brush's size under the finger while it paints.</summary>
        protected override void DrawOverlay()
        {
            if (LastPoint == null)
                return;
            float scale = BrushRadius * 2 * ViewScale / Text2dBrush.Width;
            SBatch.Draw(Text2dBrush, ToScreen(LastPoint.Value), null, PlatformSpec.ScaleFrameColor * 0.3f, 0,
                new Vector2(Text2dBrush.Width, Text2dBrush.Height) / 2, scale, SpriteEffects.None, 0);
        }

        #endregion

        #region Clean and Unload

        /// <summary>The tutorial starts again from the unpainted picture.</summary>
        public override void Clean()
        {
            base.Clean();
            if (Text2dWork != Text2DSource)
                Text2dWork.Dispose();
            Text2dWork = Text2DSource;
            ClearMask();
            IsEffectDirty = true;
        }

        public override void Unload()
        {
            if (Text2dWork != Text2DSource)
                Text2dWork.Dispose();
            Text2dWork = null;
            Rt2dMask.Dispose();
            Rt2dEffect.Dispose();
            Text2dBrush.Dispose();
            WipeBlend.Dispose();
            base.Unload();
        }

        #endregion
    }
}
