using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// What every editing tool shares: the picture fitted in the area above the controls, with
    /// two-finger pan and zoom between MinScale and MaxScale; the Cancel and OK buttons on the
    /// bottom row (built in the constructor, so FunctionsMenuComp can subscribe before Initialize)
    /// and the tool's own controls stacked from there up; one-finger touches on the picture handed
    /// to the tool in picture coordinates. OK renders DrawContent into the picture the tool was
    /// given (or, when the result's size differs, into a new one given out by
    /// OnImageSizeChanged) and closes; Cancel only closes. In demo mode OK leaves the picture.
    /// </summary>
    public abstract class UIToolComp : DrawableGameComponent
    {
        #region Variable Region

        protected SpriteBatch SBatch;
        protected Texture2D Text2dPoint;
        /// <summary>The picture the tool edits.</summary>
        protected Texture2D Text2DSource;

        /// <summary>The picture's area on screen, in pixels.</summary>
        protected Rectanglef ImageRectf;
        /// <summary>Content to screen: ContentSize fitted in ImageRectf, zoomed and panned.</summary>
        protected Matrix View = Matrix.Identity;
        /// <summary>Screen pixels per content pixel.</summary>
        protected float ViewScale = 1;
        /// <summary>The picture's colour while it fades in; plain white when rendering the result.</summary>
        protected Color Tint { get { return IsRenderingResult ? Color.White : Color.White * FadeValue; } }

        /// <summary>Top of the next control row, in unscaled units.</summary>
        float ControlsTop;
        float Zoom = 1;
        Vector2 Pan;
        float PinchDistance;
        Vector2 PinchMid;
        /// <summary>The finger's gesture: 0 none, 1 on the picture, 2 elsewhere.</summary>
        int Capture;
        bool IsRenderingResult;
        int TCollectionIndex = -1;
        float FadeValue = 1;
        FloatAnimation FadeAnimation;
        Texture2D Text2dHandle;
        readonly List<UIViewBase> Controls = new List<UIViewBase>();
        readonly RasterizerState Scissor = new RasterizerState { CullMode = CullMode.None, ScissorTestEnable = true };

        #endregion

        #region Property Region

        public Rectanglef Rectf { get; private set; }
        public bool IsDisposing { get; private set; }

        /// <summary>Tutorial mode: the tool works on a demo picture and OK leaves it.</summary>
        public bool IsDemo;
        /// <summary>Unload disposes the picture (the tutorial's demo picture).</summary>
        public bool IsDisposeSourceAfterUnload;
        public bool IsInitWithFadeAnimation;
        public float FadeAnimDuralation = 0.5f;
        /// <summary>Behind the picture.</summary>
        public Color BgColor = Color.Transparent;
        /// <summary>Behind the controls.</summary>
        public Color ControlBgColor = Color.Transparent;
        /// <summary>Zoom range, as multiples of the fitting scale.</summary>
        public float MinScale = 1;
        public float MaxScale = 1;
        public float CornerRadius = PlatformSpec.ItemsCornerRadius;

        public UIButtonView OkButton { get; private set; }
        public UIButtonView CancelButton { get; private set; }

        #endregion

        /// <summary>rect is in unscaled units; source is the picture to edit.</summary>
        protected UIToolComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game)
        {
            Rectf = rect;
            Text2DSource = source;

            float size = PlatformSpec.PanelHeight;
            float y = rect.Y + rect.Height - size - PlatformSpec.ItemsMargin;
            ControlsTop = y;
            CancelButton = ToolButton(new Rectanglef(rect.X - size / 2 * CornerRadius, y, size, size), "Content/ComponentIcons/Cancel.png", null);
            CancelButton.IsBackButton = true;
            CancelButton.IconCenterIsCornerRadius = true;
            OkButton = ToolButton(new Rectanglef(rect.X + rect.Width - size, y, size, size), "Content/ComponentIcons/Check.png", null);
            OkButton.Clicked += OkButton_Clicked;
            CancelButton.Clicked += CancelButton_Clicked;
        }

        UIButtonView ToolButton(Rectanglef rect, string icon, string text)
        {
            return new UIButtonView(Game, rect, SwitchModes.OneTime, icon, null, ButtonContentModes.IconContent, text)
            {
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.4f,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
        }

        #region Content Load Method Region

        /// <summary>
        /// Shows the buttons, lets the tool add its controls (AddControls), gives the picture the
        /// rest of the rectangle and starts the open animation.
        /// </summary>
        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
            Text2dPoint.SetData(new int[] { -1 });
            int handle = (int)(PlatformSpec.PanelHeight * 0.45f * PlatformSpec.Scale);
            Text2dHandle = UIViewBase.CreateItemsBg(GraphicsDevice, handle, handle, 1, 2 * PlatformSpec.Scale, Color.White, Color.Black * 0.6f);

            CancelButton.CornerRadius = OkButton.CornerRadius = CornerRadius;
            AddControl(CancelButton);
            AddControl(OkButton);
            AddControls();

            float margin = PlatformSpec.ItemsMargin;
            ImageRectf = new Rectanglef(Rectf.X + margin, Rectf.Y + margin, Rectf.Width - margin * 2, ControlsTop - margin * 2 - Rectf.Y).Scale(PlatformSpec.Scale);
            Rectf = Rectf.Scale(PlatformSpec.Scale);

            foreach (UIViewBase control in Controls)
                control.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - control.Rectf.Y), Vector2.Zero, 1f, 0);
            FadeAnimation = new FloatAnimation();
            if (IsInitWithFadeAnimation)
            {
                FadeValue = 0;
                FadeAnimation.Init(0, 1, Linear.EaseNone, FadeAnimDuralation, false, false, 0);
            }
            UpdateView();
            base.LoadContent();
        }

        /// <summary>The tool adds its controls here with AddSlider and AddButtons.</summary>
        protected virtual void AddControls()
        {
        }

        protected void AddControl(UIViewBase control)
        {
            control.Initialize();
            Game.Components.Add(control);
            Controls.Add(control);
        }

        /// <summary>
        /// The next control row: the first is the bottom row between Cancel and OK, the next ones
        /// full width above it. Unscaled units.
        /// </summary>
        protected Rectanglef NextRow(float height)
        {
            float margin = PlatformSpec.ItemsMargin;
            float button = PlatformSpec.PanelHeight;
            if (Controls.Count == 2)
                return new Rectanglef(Rectf.X + button + margin * 2, ControlsTop + (button - height) / 2, Rectf.Width - (button + margin * 2) * 2, height);
            ControlsTop -= height + margin;
            return new Rectanglef(Rectf.X + margin, ControlsTop, Rectf.Width - margin * 2, height);
        }

        /// <summary>Adds a slider row; the tool reads its Value.</summary>
        protected UISliderView AddSlider(string text, float min, float max, float value, bool floatingPoint = true)
        {
            UISliderView slider = new UISliderView(Game, NextRow(PlatformSpec.SliderHeight), min, max, value)
            {
                FloatingPoint = floatingPoint,
                IsCalcValueInAnimation = true,
                CenterText = text,
                CornerRadius = 1,
                ThumbScaleB = 0.95f,
                MaxDuralation = 0.2f,
                BorderThickness = 1 * PlatformSpec.Scale,
                BgColor = ControlBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor,
                CenterTextColor = PlatformSpec.UISliderTextColor,
            };
            AddControl(slider);
            return slider;
        }

        /// <summary>Adds a row of text buttons sharing the row's width.</summary>
        protected UIButtonView[] AddButtons(params string[] texts)
        {
            Rectanglef row = NextRow(PlatformSpec.PanelHeight);
            float margin = PlatformSpec.ItemsMargin;
            float w = (row.Width - margin * (texts.Length - 1)) / texts.Length;
            UIButtonView[] buttons = new UIButtonView[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                buttons[i] = ToolButton(new Rectanglef(row.X + i * (w + margin), row.Y, w, row.Height), null, texts[i]);
                buttons[i].CornerRadius = CornerRadius;
            }
            foreach (UIButtonView button in buttons)
                AddControl(button);
            return buttons;
        }

        #endregion

        #region View

        /// <summary>The size of what DrawContent draws, in content pixels; the picture's size unless the tool changes it.</summary>
        protected virtual Vector2 ContentSize { get { return new Vector2(Text2DSource.Width, Text2DSource.Height); } }

        /// <summary>The part of the content OK keeps; all of it unless the tool crops.</summary>
        protected virtual Rectangle ResultRect { get { return new Rectangle(0, 0, (int)Math.Round(ContentSize.X), (int)Math.Round(ContentSize.Y)); } }

        void UpdateView()
        {
            Vector2 size = ContentSize;
            ViewScale = Math.Min(ImageRectf.Width / size.X, ImageRectf.Height / size.Y) * Zoom;
            Vector2 max = Vector2.Max(Vector2.Zero, (size * ViewScale - new Vector2(ImageRectf.Width, ImageRectf.Height)) / 2);
            Pan = Vector2.Clamp(Pan, -max, max);
            View = Matrix.CreateTranslation(-size.X / 2, -size.Y / 2, 0) * Matrix.CreateScale(ViewScale, ViewScale, 1) *
                Matrix.CreateTranslation(ImageRectf.X + ImageRectf.Width / 2 + Pan.X, ImageRectf.Y + ImageRectf.Height / 2 + Pan.Y, 0);
        }

        /// <summary>A screen point in content pixels.</summary>
        protected Vector2 ToImage(Vector2 screen)
        {
            return Vector2.Transform(screen, Matrix.Invert(View));
        }

        /// <summary>A content point on screen.</summary>
        protected Vector2 ToScreen(Vector2 image)
        {
            return Vector2.Transform(image, View);
        }

        #endregion

        #region Update Method Region

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (FadeAnimation.IsAnimation)
                FadeValue = FadeAnimation.Update(gameTime);
            if (IsDisposing || !Enabled)
                return;

            UpdateView();
            if (TCollectionIndex == LoaddedEffects.TCollectionIndex)
                return;
            TCollectionIndex = LoaddedEffects.TCollectionIndex;

            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count >= 2 && tCollection[0].State != TouchLocationState.Released && tCollection[1].State != TouchLocationState.Released)
            {
                Pinch(tCollection[0].Position, tCollection[1].Position);
                return;
            }
            PinchDistance = 0;
            if (tCollection.Count == 0)
            {
                Capture = 0;
                return;
            }

            // A gesture belongs to the picture when it starts there; a recorded tutorial gesture
            // may start with its Moved or Released frame.
            TouchLocation touch = tCollection[0];
            if (touch.State == TouchLocationState.Pressed || Capture == 0)
                Capture = ImageRectf.Contains(touch.Position) ? 1 : 2;
            if (Capture == 1)
                OnTouch(touch.State, ToImage(touch.Position));
            if (touch.State == TouchLocationState.Released)
                Capture = 0;
        }

        /// <summary>Two fingers zoom about their middle and pan with it; the one-finger touch is dropped.</summary>
        void Pinch(Vector2 a, Vector2 b)
        {
            Capture = 2;
            float distance = Vector2.Distance(a, b);
            Vector2 mid = (a + b) / 2;
            if (PinchDistance > 0 && distance > 0)
            {
                Vector2 image = ToImage(PinchMid);
                Zoom = MathHelper.Clamp(Zoom * distance / PinchDistance, MinScale, Math.Max(MinScale, MaxScale));
                UpdateView();
                Pan += mid - ToScreen(image);
                UpdateView();
            }
            PinchDistance = distance;
            PinchMid = mid;
        }

        /// <summary>A one-finger touch that started on the picture, in content pixels.</summary>
        protected virtual void OnTouch(TouchLocationState state, Vector2 image)
        {
        }

        /// <summary>Clean() for the tutorial: the view back to its fit; tools also undo their edit.</summary>
        public virtual void Clean()
        {
            Zoom = 1;
            Pan = Vector2.Zero;
        }

        #endregion

        #region Draw Method Region

        /// <summary>Begins the batch with a content-to-target matrix and the tool's effect, cut to the picture's area on screen.</summary>
        protected void Begin(Matrix matrix, Effect effect)
        {
            SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, SamplerState.LinearClamp, null, IsRenderingResult ? RasterizerState.CullNone : Scissor, effect, matrix);
        }

        /// <summary>Draws the content (the edited picture) with matrix; the default draws the picture plainly.</summary>
        protected virtual void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>Draws on top of the picture in screen pixels (the batch is begun): lines and handles.</summary>
        protected virtual void DrawOverlay()
        {
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Visible || IsDisposing)
                return;

            SBatch.Begin();
            SBatch.Draw(Text2dPoint, UIViewBase.ToRectangle(Rectf), ControlBgColor);
            SBatch.Draw(Text2dPoint, UIViewBase.ToRectangle(ImageRectf), BgColor);
            SBatch.End();

            Rectangle scissor = GraphicsDevice.ScissorRectangle;
            GraphicsDevice.ScissorRectangle = UIViewBase.ToRectangle(ImageRectf);
            DrawContent(View);
            GraphicsDevice.ScissorRectangle = scissor;

            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState);
            DrawOverlay();
            SBatch.End();
            base.Draw(gameTime);
        }

        protected void DrawLine(Vector2 a, Vector2 b, Color color, float thickness)
        {
            Vector2 d = b - a;
            SBatch.Draw(Text2dPoint, a, null, color, (float)Math.Atan2(d.Y, d.X), new Vector2(0, 0.5f), new Vector2(d.Length(), thickness), SpriteEffects.None, 0);
        }

        /// <summary>A round handle centred on a screen point.</summary>
        protected void DrawHandle(Vector2 screen, Color color)
        {
            SBatch.Draw(Text2dHandle, screen - new Vector2(Text2dHandle.Width, Text2dHandle.Height) / 2, color);
        }

        /// <summary>The index of the handle (content points) within reach of a finger at image, or -1.</summary>
        protected int HitHandle(Vector2 image, params Vector2[] handles)
        {
            int found = -1;
            float best = Text2dHandle.Width * 1.5f / ViewScale;
            for (int i = 0; i < handles.Length; i++)
            {
                float d = Vector2.Distance(image, handles[i]);
                if (d < best)
                {
                    best = d;
                    found = i;
                }
            }
            return found;
        }

        /// <summary>Draws from, whole, into target (cleared) with the effect; for edits built in passes.</summary>
        protected void RenderTo(RenderTarget2D target, Texture2D from, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(target);
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp, null, RasterizerState.CullNone, effect);
            SBatch.Draw(from, new Rectangle(0, 0, target.Width, target.Height), Color.White);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        #endregion

        #region OK and Cancel

        /// <summary>Draws the result for OK; DrawContent unless the result is drawn otherwise than the preview.</summary>
        protected virtual void DrawResult(Matrix matrix)
        {
            DrawContent(matrix);
        }

        /// <summary>Whether OK may close the tool now; false keeps it open.</summary>
        protected virtual bool CanApply()
        {
            return true;
        }

        /// <summary>Raises the tool's static ImageSizeChanged; only tools that change the size override it.</summary>
        protected virtual void OnImageSizeChanged(ImageSizeChangedEventArgs e)
        {
        }

        void OkButton_Clicked(object sender, EventArgs e)
        {
            if (!CanApply())
                return;
            if (!IsDemo)
                ApplyResult();
            Close();
        }

        void CancelButton_Clicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Renders ResultRect of the content; a result of the picture's size is copied into the
        /// picture, any other becomes the new picture through OnImageSizeChanged.
        /// </summary>
        void ApplyResult()
        {
            Rectangle r = ResultRect;
            RenderTarget2D result = XnaHelper.CreateRenderTarget(GraphicsDevice, Math.Max(1, r.Width), Math.Max(1, r.Height));
            GraphicsDevice.SetRenderTarget(result);
            GraphicsDevice.Clear(Color.Transparent);
            IsRenderingResult = true;
            DrawResult(Matrix.CreateTranslation(-r.X, -r.Y, 0));
            IsRenderingResult = false;
            GraphicsDevice.SetRenderTarget(null);

            if (result.Width == Text2DSource.Width && result.Height == Text2DSource.Height)
            {
                Color[] pixels = new Color[result.Width * result.Height];
                result.GetData(pixels);
                Text2DSource.SetData(pixels);
                result.Dispose();
            }
            else
            {
                Texture2D old = Text2DSource;
                OnImageSizeChanged(new ImageSizeChangedEventArgs() { Text2dResult = result });
                Text2DSource = result;
                old.Dispose();
            }
        }

        /// <summary>The controls slide out and unload; the tool leaves at once.</summary>
        protected void Close()
        {
            if (IsDisposing)
                return;
            IsDisposing = true;
            foreach (UIViewBase control in Controls)
                control.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - control.Rectf.Y), 0.4f, 0, true, true);
            Unload();
        }

        /// <summary>Removes the tool; the tool frees its own textures first and then calls this.</summary>
        public virtual void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);
            if (FadeAnimation != null)
                FadeAnimation.Unload();
            if (IsDisposeSourceAfterUnload && Text2DSource != null)
                Text2DSource.Dispose();
            Text2DSource = null;
            Text2dPoint.Dispose();
            Text2dHandle.Dispose();
            Scissor.Dispose();
            Dispose();
        }

        #endregion
    }
}
