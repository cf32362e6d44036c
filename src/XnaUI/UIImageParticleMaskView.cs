using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using ProjectMercury.Emitters;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// The particle tool's picture: the photo fitted in the view with pan and zoom. In Paint mode a finger emits
    /// the chosen particles (Content/LiveBrushes/&lt;name&gt;/Particle.png), which move and settle on the photo; in
    /// Eraser mode it wipes them through a mask; in Move mode it pans, and two fingers zoom. SaveResult draws the
    /// particles that show into the picture; ClearResult gives the picture back as it was.
    /// </summary>
    public class UIImageParticleMaskView : UIViewBase
    {
        #region Variable Region

        Texture2D Text2dSource;
        /// <summary>The picture's pixels before the first SaveResult, for ClearResult.</summary>
        Color[] BackupPixels;
        /// <summary>The particles and the mask (white keeps, black wipes), both the picture's size times PaintScale.</summary>
        RenderTarget2D R2dParticles, R2dMask;
        float PaintScale;
        /// <summary>A round dab, white, soft towards its edge by the hardness.</summary>
        Texture2D Text2dBrush;

        readonly Dictionary<string, Emitter> Emitters = new Dictionary<string, Emitter>();
        Emitter ActiveEmitter;
        string ParticleName;
        /// <summary>Each touch's particles are drawn into the picture when it lifts.</summary>
        bool IsSaveParticleTouchUp;
        float ParticleScale;
        float Hardness;
        float BrushSize;

        /// <summary>Picture to screen: fitted in Rectf, zoomed and panned.</summary>
        Matrix ImageMatrix;
        float FitScale;
        float Zoom = 1;
        Vector2 Pan;
        float PinchDistance;
        Vector2 LastScreen, LastImage;

        int TCollectionIndex = -1;
        bool IsTouchCaptured;
        FloatAnimation FadeAnimation = new FloatAnimation();
        float FadeValue = 1;
        bool IsFadeClosing;
        readonly RasterizerState Scissor = new RasterizerState { CullMode = CullMode.None, ScissorTestEnable = true };

        #endregion

        #region Property Region

        public PaintModes PaintMode = PaintModes.Paint;
        /// <summary>Unload disposes the picture too (the tutorial's demo picture).</summary>
        public bool IsDisposeSourceAfterUnload;
        public bool IsInitWithFadeAnimation;
        public float FadeAnimDuralation = 0.5f;
        /// <summary>Behind the whole view; BgColor is behind the picture.</summary>
        public Color ControlBgColor = Color.Transparent;
        /// <summary>Zoom range, as multiples of the fitting scale.</summary>
        public float MinScale = 1;
        public float MaxScale = 1;
        /// <summary>The longest side of the particle and mask layers, in pixels.</summary>
        public float PaintViewMaxSize = 1000;
        /// <summary>The opacity, in percent (1 to 100), that the particles keep where they are wiped.</summary>
        public int BrushAlpha = 1;
        /// <summary>Shows the wipe brush, its size on screen, in the middle of the view (while a brush slider is held); touches are ignored meanwhile.</summary>
        public bool IsShowBrushSize;
        /// <summary>With IsShowBrushSize, the brush size in percent under it.</summary>
        public bool IsShowBrushSizeValue;
        /// <summary>Shows the brush under the finger while wiping.</summary>
        public bool IsShowBrushCursor;
        /// <summary>Shows the mask over the picture in BgColor.</summary>
        public bool IsPaintViewVisible;
        /// <summary>Shows the picture without the particles; IsShowPreviewOnTouch does so while a finger is on the view.</summary>
        public bool IsShowPreview;
        public bool IsShowPreviewOnTouch;

        #endregion

        /// <summary>
        /// rect is in unscaled units; particleName is the first effect, particleScale its particles' size in picture
        /// pixels; hardness (0 to 1) and brushSize (1 is a quarter of the view's shorter side) shape the wipe.
        /// </summary>
        public UIImageParticleMaskView(Game game, Rectanglef rect, ref Texture2D text2dSource, string particleName,
            float particleScale, bool isSaveParticleTouchUp, float hardness, float brushSize)
            : base(game, rect)
        {
            Text2dSource = text2dSource;
            ParticleName = particleName;
            ParticleScale = particleScale;
            IsSaveParticleTouchUp = isSaveParticleTouchUp;
            Hardness = hardness;
            BrushSize = brushSize;
        }

        #region Content Load Method Region

        protected override void LoadContent()
        {
            base.LoadContent();
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = Rectf;

            PaintScale = Math.Min(1, PaintViewMaxSize / Math.Max(Text2dSource.Width, Text2dSource.Height));
            int w = Math.Max(1, (int)(Text2dSource.Width * PaintScale));
            int h = Math.Max(1, (int)(Text2dSource.Height * PaintScale));
            R2dParticles = XnaHelper.CreateRenderTarget(GraphicsDevice, w, h, RenderTargetUsage.DiscardContents);
            R2dMask = XnaHelper.CreateRenderTarget(GraphicsDevice, w, h);
            ClearMask(Color.White);
            UpdateBrush(Hardness, BrushSize);
            ChangeParticleEffect(ParticleName);

            FitScale = Math.Min(Rectf.Width / Text2dSource.Width, Rectf.Height / Text2dSource.Height);
            UpdateView();
            if (IsInitWithFadeAnimation)
            {
                FadeValue = 0;
                FadeAnimation.Init(0, 1, Linear.EaseNone, FadeAnimDuralation, false, false, 0);
            }
        }

        #endregion

        #region Particles, Brush and Mask

        /// <summary>Emits the particles of Content/LiveBrushes/name from now on; those already out stay as they are.</summary>
        public void ChangeParticleEffect(string name)
        {
            if (!Emitters.TryGetValue(name, out ActiveEmitter))
            {
                ActiveEmitter = new Emitter();
                XnaHelper.LoadTexture(out ActiveEmitter.ParticleTexture, "Content/LiveBrushes/" + name + "/Particle.png");
                Emitters.Add(name, ActiveEmitter);
            }
            ActiveEmitter.ReleaseScale = ParticleScale;
        }

        /// <summary>The size, in picture pixels, of the particles emitted from now on.</summary>
        public void UpdateParticleScale(float scale)
        {
            ParticleScale = scale;
            ActiveEmitter.ReleaseScale = scale;
        }

        /// <summary>Makes the wipe brush: hard inside hardness of its radius, fading to nothing at its edge.</summary>
        public void UpdateBrush(float hardness, float brushSize)
        {
            Hardness = hardness;
            BrushSize = brushSize;
            const int size = 64;
            Color[] data = new Color[size * size];
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    float d = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(size / 2f)) / (size / 2f);
                    float a = MathHelper.Clamp((1 - d) / Math.Max(0.01f, 1 - hardness), 0, 1);
                    data[y * size + x] = new Color(a, a, a, a);
                }
            if (Text2dBrush == null)
                Text2dBrush = XnaHelper.CreateTexture2d(GraphicsDevice, size, size);
            Text2dBrush.SetData(data);
        }

        public void SetBrushAlpha(int alpha)
        {
            BrushAlpha = alpha;
        }

        /// <summary>The brush's diameter on screen, in pixels.</summary>
        float BrushDiameter
        {
            get { return BrushSize * Math.Min(Rectf.Width, Rectf.Height) / 4; }
        }

        /// <summary>Fills the mask: white shows every particle again.</summary>
        public void ClearMask(Color color)
        {
            GraphicsDevice.SetRenderTarget(R2dMask);
            GraphicsDevice.Clear(color);
            GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Wipes the mask from one picture point to another with dabs a quarter of the brush apart; each dab draws
        /// the mask towards BrushAlpha.
        /// </summary>
        void Wipe(Vector2 from, Vector2 to)
        {
            float diameter = BrushDiameter / (FitScale * Zoom) * PaintScale;
            from *= PaintScale;
            to *= PaintScale;
            int steps = Math.Max(1, (int)(Vector2.Distance(from, to) / Math.Max(1, diameter / 4)));
            GraphicsDevice.SetRenderTarget(R2dMask);
            SBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            float keep = BrushAlpha / 100f;
            for (int i = 1; i <= steps; i++)
                SBatch.Draw(Text2dBrush, Vector2.Lerp(from, to, i / (float)steps), null, new Color(keep, keep, keep, 1f), 0,
                    new Vector2(Text2dBrush.Width / 2f), diameter / Text2dBrush.Width, SpriteEffects.None, 0);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        bool HasParticles
        {
            get
            {
                foreach (Emitter emitter in Emitters.Values)
                    if (emitter.ActiveParticlesCount > 0)
                        return true;
                return false;
            }
        }

        /// <summary>Draws every particle, moved by matrix, into target (cleared).</summary>
        void RenderParticles(RenderTarget2D target, Matrix matrix)
        {
            GraphicsDevice.SetRenderTarget(target);
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp, null, null, null, matrix);
            foreach (Emitter emitter in Emitters.Values)
                emitter.Draw(SBatch);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>Removes every particle.</summary>
        public void ClearParticles()
        {
            foreach (Emitter emitter in Emitters.Values)
                emitter.Clear();
        }

        /// <summary>
        /// Draws the particles, at the picture's full size and through the mask, into the picture. The picture as it
        /// was before the first save is kept for ClearResult.
        /// </summary>
        public void SaveResult()
        {
            if (!HasParticles)
                return;
            int w = Text2dSource.Width, h = Text2dSource.Height;
            Color[] pixels = new Color[w * h];
            if (BackupPixels == null)
            {
                BackupPixels = new Color[w * h];
                Text2dSource.GetData(BackupPixels);
            }
            RenderTarget2D particles = XnaHelper.CreateRenderTarget(GraphicsDevice, w, h, RenderTargetUsage.DiscardContents);
            RenderTarget2D result = XnaHelper.CreateRenderTarget(GraphicsDevice, w, h, RenderTargetUsage.DiscardContents);
            RenderParticles(particles, Matrix.Identity);
            GraphicsDevice.SetRenderTarget(result);
            SBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            SBatch.Draw(Text2dSource, Vector2.Zero, Color.White);
            SBatch.End();
            DrawMasked(particles, Matrix.Identity, 1, Color.White, RasterizerState.CullNone);
            GraphicsDevice.SetRenderTarget(null);
            result.GetData(pixels);
            Text2dSource.SetData(pixels);
            particles.Dispose();
            result.Dispose();
        }

        /// <summary>Gives the picture back as it was before the first SaveResult.</summary>
        public void ClearResult()
        {
            if (BackupPixels == null)
                return;
            Text2dSource.SetData(BackupPixels);
            BackupPixels = null;
        }

        /// <summary>Draws a particle layer through the mask, the mask stretched over it.</summary>
        void DrawMasked(Texture2D layer, Matrix matrix, float scale, Color color, RasterizerState rasterizer)
        {
            Effect mask = LoaddedEffects.Mask;
            mask.Parameters["inputTexture"].SetValue(R2dMask);
            SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, SamplerState.LinearClamp, null, rasterizer, mask, matrix);
            SBatch.Draw(layer, Vector2.Zero, null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            SBatch.End();
        }

        #endregion

        #region Update Method Region

        void UpdateView()
        {
            float scale = FitScale * Zoom;
            Vector2 size = new Vector2(Text2dSource.Width, Text2dSource.Height);
            Pan = Vector2.Clamp(Pan, -size * scale / 2, size * scale / 2);
            ImageMatrix = Matrix.CreateTranslation(-size.X / 2, -size.Y / 2, 0) * Matrix.CreateScale(scale, scale, 1) *
                Matrix.CreateTranslation(Rectf.X + Rectf.Width / 2 + Pan.X, Rectf.Y + Rectf.Height / 2 + Pan.Y, 0);
        }

        Vector2 ToImage(Vector2 screen)
        {
            return Vector2.Transform(screen, Matrix.Invert(ImageMatrix));
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (FadeAnimation.IsAnimation)
            {
                FadeValue = FadeAnimation.Update(gameTime);
                if (IsFadeClosing && !FadeAnimation.IsAnimation)
                {
                    Unload();
                    return;
                }
            }
            foreach (Emitter emitter in Emitters.Values)
                emitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            if (IsFadeClosing || !Enabled || TCollectionIndex == LoaddedEffects.TCollectionIndex)
                return;
            TCollectionIndex = LoaddedEffects.TCollectionIndex;
            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count == 0 || IsShowBrushSize)
            {
                IsTouchCaptured = false;
                return;
            }

            TouchLocation touch = tCollection[0];
            Vector2 image = ToImage(touch.Position);
            if (touch.State == TouchLocationState.Pressed)
            {
                IsTouchCaptured = ItemsRectf.Contains(touch.Position);
                LastScreen = touch.Position;
                LastImage = image;
                PinchDistance = 0;
            }
            if (!IsTouchCaptured)
                return;

            switch (PaintMode)
            {
                case PaintModes.Paint:
                    if (touch.State != TouchLocationState.Released)
                        ActiveEmitter.Trigger(image);
                    else if (IsSaveParticleTouchUp)
                    {
                        SaveResult();
                        ClearParticles();
                    }
                    break;
                case PaintModes.Eraser:
                    Wipe(LastImage, image);
                    break;
                case PaintModes.Move:
                    Move(tCollection);
                    break;
            }
            if (PaintMode != PaintModes.Move)
                LastScreen = touch.Position;
            LastImage = image;
            if (touch.State == TouchLocationState.Released)
                IsTouchCaptured = false;
        }

        /// <summary>One finger pans; two zoom about their middle, between MinScale and MaxScale, and pan with it.</summary>
        void Move(TouchCollection tCollection)
        {
            Vector2 a = tCollection[0].Position;
            if (tCollection.Count < 2)
            {
                if (PinchDistance == 0)
                    Pan += a - LastScreen;
                PinchDistance = 0;
            }
            else
            {
                Vector2 mid = (a + tCollection[1].Position) / 2;
                float distance = Vector2.Distance(a, tCollection[1].Position);
                if (PinchDistance > 0 && distance > 0)
                {
                    Vector2 image = ToImage(LastScreen);
                    Zoom = MathHelper.Clamp(Zoom * distance / PinchDistance, MinScale, Math.Max(MinScale, MaxScale));
                    UpdateView();
                    Pan += mid - Vector2.Transform(image, ImageMatrix);
                }
                PinchDistance = distance;
                // The middle stands for the finger from here on.
                a = mid;
            }
            UpdateView();
            LastScreen = a;
        }

        #endregion

        #region Draw Method Region

        public override void Draw(GameTime gameTime)
        {
            float opacity = Opacity * FadeValue;
            if (!Visible || opacity <= 0)
                return;
            bool isParticles = HasParticles && !IsShowPreview && !(IsShowPreviewOnTouch && IsTouchCaptured);
            if (isParticles)
                RenderParticles(R2dParticles, Matrix.CreateScale(PaintScale));

            Rectangle scissor = GraphicsDevice.ScissorRectangle;
            GraphicsDevice.ScissorRectangle = ToRectangle(Rectf);
            SBatch.Begin();
            SBatch.Draw(Text2dPoint, ToRectangle(Rectf), ControlBgColor * opacity);
            SBatch.End();
            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp, null, Scissor, null, ImageMatrix);
            SBatch.Draw(Text2dPoint, new Rectangle(0, 0, Text2dSource.Width, Text2dSource.Height), BgColor * opacity);
            SBatch.Draw(Text2dSource, Vector2.Zero, Color.White * opacity);
            if (IsPaintViewVisible)
                SBatch.Draw(R2dMask, Vector2.Zero, null, BgColor * 0.5f * opacity, 0, Vector2.Zero, 1 / PaintScale, SpriteEffects.None, 0);
            SBatch.End();
            if (isParticles)
                DrawMasked(R2dParticles, ImageMatrix, 1 / PaintScale, Color.White * opacity, Scissor);
            GraphicsDevice.ScissorRectangle = scissor;

            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState);
            Vector2 origin = new Vector2(Text2dBrush.Width / 2f);
            float brushScale = BrushDiameter / Text2dBrush.Width;
            if (IsShowBrushSize)
            {
                Vector2 center = new Vector2(Rectf.X + Rectf.Width / 2, Rectf.Y + Rectf.Height / 2);
                SBatch.Draw(Text2dBrush, center, null, Color.White * 0.8f * opacity, 0, origin, brushScale, SpriteEffects.None, 0);
                if (IsShowBrushSizeValue)
                    DrawText(SBatch, ((int)Math.Round(BrushSize * 100)).ToString(), new Rectanglef(center.X - BrushDiameter, center.Y + BrushDiameter / 2,
                        BrushDiameter * 2, PlatformSpec.PanelHeight * PlatformSpec.Scale / 2), PlatformSpec.PanelHeight * PlatformSpec.Scale / 3, 0, Color.White * opacity);
            }
            else if (IsShowBrushCursor && IsTouchCaptured && PaintMode == PaintModes.Eraser)
                SBatch.Draw(Text2dBrush, LastScreen, null, Color.White * 0.4f * opacity, 0, origin, brushScale, SpriteEffects.None, 0);
            SBatch.End();
            base.Draw(gameTime);
        }

        #endregion

        #region Dispose Method Region

        /// <summary>Fades the view out over FadeAnimDuralation and then unloads it.</summary>
        public void FadeCloseAnimation()
        {
            IsFadeClosing = true;
            FadeAnimation.Init(FadeValue, 0, Linear.EaseNone, FadeAnimDuralation, false, false, 0);
        }

        public override void Unload()
        {
            foreach (Emitter emitter in Emitters.Values)
                emitter.ParticleTexture.Dispose();
            Emitters.Clear();
            R2dParticles.Dispose();
            R2dMask.Dispose();
            Text2dBrush.Dispose();
            Scissor.Dispose();
            FadeAnimation.Unload();
            if (IsDisposeSourceAfterUnload)
                Text2dSource.Dispose();
            Text2dSource = null;
            BackupPixels = null;
            base.Unload();
        }

        #endregion
    }
}
