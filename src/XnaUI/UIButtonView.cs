using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// What the small controls (button, text, line, image, rate panel) share: the rectangle, which
    /// holds unscaled units until LoadContent and device pixels after it, the frame colours, and the
    /// slide-and-fade animation that SetMatrixAnimation starts.
    /// </summary>
    public abstract class UIViewBase : DrawableGameComponent
    {
        #region Variable Region

        protected SpriteBatch SBatch;
        protected Texture2D Text2dPoint;

        XNAAnimation.Vector2Animation TransformAnimation;
        XNAAnimation.FloatAnimation ScaleAnimation;
        bool IsHide, IsDispose;

        /// <summary>
        /// Opacity of the control while it animates: the animated scale, clamped to 0..1, so a
        /// control that grows from 0 also fades in. It is 1 when no animation runs.
        /// </summary>
        protected float Opacity = 1;

        #endregion

        #region Property Region

        public Rectanglef Rectf { get; protected set; }
        public Rectanglef ItemsRectf { get; protected set; }

        public float BorderThickness = 1;
        public float CornerRadius;
        public Color BgColor = Color.Transparent;
        public Color ItemsBgColor = Color.White;
        public Color BorderColor = Color.Transparent;

        public Matrix MatrixComponentAnimation = Matrix.Identity;
        public bool IsComponentAnimation;

        /// <summary>Set once a dispose animation has started; later animations are ignored.</summary>
        public bool IsDisposing { get; private set; }

        #endregion

        protected UIViewBase(Game game, Rectanglef rect)
            : base(game)
        {
            Rectf = rect;
        }

        /// <summary>
        /// Returns Rectf in unscaled units, undoing the Scale applied in LoadContent.
        /// </summary>
        public Rectanglef GetRectf()
        {
            return new Rectanglef(Rectf.X / PlatformSpec.Scale, Rectf.Y / PlatformSpec.Scale,
                Rectf.Width / PlatformSpec.Scale, Rectf.Height / PlatformSpec.Scale);
        }

        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
            Text2dPoint.SetData(new int[] { -1 });

            base.LoadContent();
        }

        #region Component Animation

        /// <summary>
        /// Scales the control from sFrom to sTo about the top centre of Rectf and slides it from
        /// tFrom to tTo, both over duralation seconds after delay. The control is enabled and shown
        /// for the animation; when it ends, isHide hides it and isDispose unloads it. After a call
        /// with isDispose every later call is ignored, so a close cannot be cancelled.
        /// </summary>
        public void SetMatrixAnimation(AnimationFunction sAnimFunc, AnimationFunction tAnimFunc,
            float sFrom, float sTo, Vector2 tFrom, Vector2 tTo, float duralation, float delay,
            bool isHide = false, bool isDispose = false)
        {
            if (IsDisposing)
                return;
            if (isDispose)
                IsDisposing = true;

            Enabled = true;
            Visible = true;

            if (TransformAnimation != null)
                TransformAnimation.Unload();
            if (ScaleAnimation != null)
                ScaleAnimation.Unload();

            TransformAnimation = new XNAAnimation.Vector2Animation();
            ScaleAnimation = new XNAAnimation.FloatAnimation();

            IsHide = isHide;
            IsDispose = isDispose;
            IsComponentAnimation = true;

            ScaleAnimation.Init(sFrom, sTo, sAnimFunc, duralation, false, false, delay);
            TransformAnimation.Init(tFrom, tTo, tAnimFunc, duralation, false, false, delay);

            // The first frame is drawn from the start values, even before the next Update.
            SetAnimationMatrix(sFrom, tFrom);
        }

        void SetAnimationMatrix(float scale, Vector2 translate)
        {
            // A zero scale only translates; the control is then fully transparent anyway.
            if (scale != 0)
            {
                MatrixComponentAnimation =
                    Matrix.CreateTranslation(new Vector3(-(Rectf.X + Rectf.Width / 2), -Rectf.Y, 0)) *
                    Matrix.CreateScale(new Vector3(scale, scale, 1)) *
                    Matrix.CreateTranslation(new Vector3(Rectf.X + Rectf.Width / 2, Rectf.Y, 0)) *
                    Matrix.CreateTranslation(new Vector3(translate.X, translate.Y, 0));
            }
            else
            {
                MatrixComponentAnimation = Matrix.CreateTranslation(new Vector3(translate.X, translate.Y, 0));
            }
            Opacity = MathHelper.Clamp(scale, 0, 1);
        }

        void ComponentAnimation(GameTime gameTime)
        {
            if (TransformAnimation.IsAnimation)
            {
                float scale = 0;
                if (ScaleAnimation.IsAnimation)
                    scale = ScaleAnimation.Update(gameTime);

                SetAnimationMatrix(scale, TransformAnimation.Update(gameTime));
            }
            else
            {
                IsComponentAnimation = false;
                MatrixComponentAnimation = Matrix.Identity;
                Opacity = 1;

                if (IsHide)
                {
                    Enabled = false;
                    Visible = false;
                }

                if (IsDispose)
                    Unload();
            }
        }

        #endregion

        /// <summary>
        /// Advances the component animation. It runs even while disposing, so a close animation can
        /// finish and reach Unload.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (IsComponentAnimation)
                ComponentAnimation(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// Begins the batch with the animation matrix while the control animates.
        /// </summary>
        protected void BeginDraw()
        {
            if (IsComponentAnimation)
                SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp, null, null, null, MatrixComponentAnimation);
            else
                SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp);
        }

        /// <summary>
        /// Removes the control from the game and frees what it made. Subclasses free their own
        /// textures first and then call this.
        /// </summary>
        public virtual void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);

            if (TransformAnimation != null)
                TransformAnimation.Unload();
            if (ScaleAnimation != null)
                ScaleAnimation.Unload();
            TransformAnimation = null;
            ScaleAnimation = null;

            if (Text2dPoint != null)
                Text2dPoint.Dispose();
            Text2dPoint = null;

            Dispose();
        }

        #region Drawing Helpers

        /// <summary>
        /// Makes a width x height texture holding a rounded rectangle filled with fill and framed by
        /// borderThickness pixels of border, anti-aliased, transparent outside. cornerRadius is a
        /// ratio: 1 rounds the shorter side fully (a square becomes a circle), 0 gives square corners.
        /// </summary>
        internal static Texture2D CreateItemsBg(GraphicsDevice graphicsDevice, int width, int height,
            float cornerRadius, float borderThickness, Color fill, Color border)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            float hw = width / 2f;
            float hh = height / 2f;
            float r = MathHelper.Clamp(cornerRadius, 0, 1) * Math.Min(hw, hh);

            Color[] data = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Signed distance to the rounded outline: negative inside, positive outside.
                    float px = Math.Abs(x + 0.5f - hw) - (hw - r);
                    float py = Math.Abs(y + 0.5f - hh) - (hh - r);
                    float outside = new Vector2(Math.Max(px, 0), Math.Max(py, 0)).Length();
                    float sd = outside + Math.Min(Math.Max(px, py), 0) - r;

                    float coverage = MathHelper.Clamp(0.5f - sd, 0, 1);
                    if (coverage <= 0)
                        continue;

                    float b = borderThickness > 0 ? MathHelper.Clamp(sd + borderThickness + 0.5f, 0, 1) : 0;
                    data[y * width + x] = Color.Lerp(fill, border, b) * coverage;
                }
            }

            Texture2D text2d = XnaHelper.CreateTexture2d(graphicsDevice, width, height);
            text2d.SetData(data);
            return text2d;
        }

        /// <summary>
        /// Draws one line of text height pixels tall in area, shrunk to fit the area's width, centred
        /// vertically. align: -1 left, 0 centre, 1 right.
        /// </summary>
        internal static void DrawText(SpriteBatch sBatch, string text, Rectanglef area, float height, int align, Color color)
        {
            if (string.IsNullOrEmpty(text) || height <= 0 || area.Width <= 0 || color.A == 0)
                return;

            SpriteFont font = LoaddedEffects.GetFont(height);
            Vector2 size = font.MeasureString(text);
            float scale = height / font.LineSpacing;
            if (size.X * scale > area.Width)
                scale = area.Width / size.X;

            float w = size.X * scale;
            float x = align < 0 ? area.X : (align > 0 ? area.X + area.Width - w : area.X + (area.Width - w) / 2);
            float y = area.Y + (area.Height - font.LineSpacing * scale) / 2;

            sBatch.DrawString(font, text, new Vector2(x, y), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The pixel rectangle covering rectf.
        /// </summary>
        internal static Rectangle ToRectangle(Rectanglef rectf)
        {
            return new Rectangle((int)rectf.X, (int)rectf.Y, (int)Math.Ceiling(rectf.Width), (int)Math.Ceiling(rectf.Height));
        }

        /// <summary>
        /// The rectangle of a texture fitted inside maxWidth x maxHeight, keeping its aspect, centred
        /// on center.
        /// </summary>
        internal static Rectangle FitRect(Texture2D text2d, Vector2 center, float maxWidth, float maxHeight)
        {
            float scale = Math.Min(maxWidth / text2d.Width, maxHeight / text2d.Height);
            float w = text2d.Width * scale;
            float h = text2d.Height * scale;
            return new Rectangle((int)Math.Round(center.X - w / 2), (int)Math.Round(center.Y - h / 2), (int)Math.Round(w), (int)Math.Round(h));
        }

        #endregion
    }

    /// <summary>
    /// A button drawn as a rounded frame with an icon and a text laid out by ButtonContentMode. A touch
    /// pressed and released inside it raises Clicked. A back button also answers the system Back key
    /// by raising Clicked with the SystemBackKeyPressed it was given.
    /// </summary>
    public class UIButtonView : UIViewBase
    {
        #region Variable Region

        string IconPath;
        string RightIconPath;
        Texture2D Text2dIcon;
        Texture2D Text2dRightIcon;
        Texture2D Text2dItemsBg;
        Texture2D Text2dThumbBg;

        Rectangle IconRect;
        Rectangle RightIconRect;
        Rectanglef TextRectf;
        float TextHeight;

        int TCollectionIndex = -1;
        bool IsPressed;
        float BlockTimer;

        /// <summary>UIText turns this off: a text shows like a button but takes no touches.</summary>
        protected bool IsTouchEnabled = true;

        #endregion

        #region Property Region

        public SwitchModes SwitchMode;
        public ButtonContentModes ButtonContentMode;
        public string Text;

        /// <summary>Where the text sits in its area.</summary>
        public TextAlignments TextAlignment = TextAlignments.Center;

        /// <summary>Text height as a part of the button height.</summary>
        public float TextScaleHeightRatio = 0.5f;
        /// <summary>The icon's largest size as parts of its box.</summary>
        public float MaxIconWidthRatio = 0.6f;
        public float MaxIconHeightRatio = 0.6f;
        /// <summary>The right icon's largest height as a part of the button height.</summary>
        public float MaxRightIconHeightRatio = 0.4f;
        /// <summary>Width, in unscaled units, of the box at the right end that holds the right icon.</summary>
        public float RightIconMargin;
        /// <summary>
        /// For an icon-only button pushed partly past the left screen edge by CornerRadius (the tool
        /// screens' Cancel and Previous buttons), centres the icon in the part that stays visible.
        /// </summary>
        public bool IconCenterIsCornerRadius;

        public Color TextColor = Color.White;
        /// <summary>The colour that shows a press, on what SwitchMode names.</summary>
        public Color ThumbColor = Color.Transparent;

        /// <summary>The system Back key clicks this button while it is shown and enabled.</summary>
        public bool IsBackButton;
        /// <summary>Seconds after a click during which further clicks are ignored.</summary>
        public float BlockMultiTouchDuralation;

        /// <summary>True from a press inside the button until that touch is released.</summary>
        public bool IsTouchCaptured { get; private set; }

        public event EventHandler Clicked;

        #endregion

        #region Constructor Region

        public UIButtonView(Game game, Rectanglef rect, SwitchModes switchMode, string iconPath, string rightIconPath)
            : this(game, rect, switchMode, iconPath, rightIconPath, ButtonContentModes.IconContent, "")
        {
        }

        /// <summary>
        /// rect is in unscaled units; iconPath and rightIconPath are Content/... image paths or
        /// null.
        /// </summary>
        public UIButtonView(Game game, Rectanglef rect, SwitchModes switchMode, string iconPath, string rightIconPath,
            ButtonContentModes buttonContentMode, string text)
            : base(game, rect)
        {
            SwitchMode = switchMode;
            IconPath = iconPath;
            RightIconPath = rightIconPath;
            ButtonContentMode = buttonContentMode;
            Text = text;
        }

        #endregion

        #region Content Load Method Region

        protected override void LoadContent()
        {
            base.LoadContent();

            if (!string.IsNullOrEmpty(IconPath))
                XnaHelper.LoadTexture(out Text2dIcon, IconPath);
            if (!string.IsNullOrEmpty(RightIconPath))
                XnaHelper.LoadTexture(out Text2dRightIcon, RightIconPath);

            if (IsBackButton)
                PlatformSpec.BackPressed += PlatformSpec_BackPressed;

            Rectf = Rectf.Scale(PlatformSpec.Scale);
            LoadLayout();
        }

        /// <summary>
        /// Places the button at a new unscaled rectangle and lays it out again.
        /// </summary>
        public void ReSize(Rectanglef rectf)
        {
            Rectf = rectf.Scale(PlatformSpec.Scale);
            LoadLayout();
        }

        /// <summary>
        /// Builds the frame textures and places icon, right icon and text, all in pixels.
        /// </summary>
        void LoadLayout()
        {
            ItemsRectf = Rectf;

            if (Text2dItemsBg != null)
                Text2dItemsBg.Dispose();
            if (Text2dThumbBg != null)
                Text2dThumbBg.Dispose();
            Text2dItemsBg = CreateItemsBg(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, CornerRadius, BorderThickness, ItemsBgColor, BorderColor);
            Text2dThumbBg = CreateItemsBg(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, CornerRadius, BorderThickness, ThumbColor, BorderColor);

            float x = Rectf.X;
            float y = Rectf.Y;
            float w = Rectf.Width;
            float h = Rectf.Height;
            float margin = PlatformSpec.ItemsMargin * PlatformSpec.Scale;
            bool hasText = !string.IsNullOrEmpty(Text);

            TextHeight = h * TextScaleHeightRatio;

            // The right icon takes a box of RightIconMargin at the right end, out of the text's
            // area.
            float rightBox = 0;
            if (Text2dRightIcon != null)
            {
                rightBox = RightIconMargin * PlatformSpec.Scale;
                RightIconRect = FitRect(Text2dRightIcon, new Vector2(x + w - rightBox / 2, y + h / 2), rightBox, h * MaxRightIconHeightRatio);
            }

            switch (ButtonContentMode)
            {
                case ButtonContentModes.IconOnLeft:
                case ButtonContentModes.Horizontal:
                    // The icon sits in a square box at the left end, the text in the rest.
                    if (Text2dIcon != null)
                    {
                        IconRect = FitRect(Text2dIcon, new Vector2(x + h / 2, y + h / 2), h * MaxIconWidthRatio, h * MaxIconHeightRatio);
                        TextRectf = new Rectanglef(x + h, y, w - h - rightBox - margin, h);
                    }
                    else
                    {
                        TextRectf = new Rectanglef(x + margin, y, w - rightBox - margin * 2, h);
                    }
                    break;

                case ButtonContentModes.HorizontalReversed:
                    // The icon sits in a square box at the right end, the text before it.
                    if (Text2dIcon != null)
                    {
                        IconRect = FitRect(Text2dIcon, new Vector2(x + w - rightBox - h / 2, y + h / 2), h * MaxIconWidthRatio, h * MaxIconHeightRatio);
                        TextRectf = new Rectanglef(x + margin, y, w - h - rightBox - margin, h);
                    }
                    else
                    {
                        TextRectf = new Rectanglef(x + margin, y, w - rightBox - margin * 2, h);
                    }
                    break;

                case ButtonContentModes.IconContent:
                    if (Text2dIcon != null)
                    {
                        float cx = x + w / 2;
                        if (IconCenterIsCornerRadius)
                            cx += CornerRadius * w / 4;
                        IconRect = FitRect(Text2dIcon, new Vector2(cx, y + h / 2), w * MaxIconWidthRatio, h * MaxIconHeightRatio);
                    }
                    TextRectf = new Rectanglef(x + margin, y, w - margin * 2, h);
                    break;

                default:
                    // IconWithText: the icon above, the text in a row along the bottom.
                    float textRow = hasText ? TextHeight : 0;
                    if (Text2dIcon != null)
                    {
                        float iconBoxH = h - textRow;
                        IconRect = FitRect(Text2dIcon, new Vector2(x + w / 2, y + iconBoxH / 2), w * MaxIconWidthRatio, iconBoxH * MaxIconHeightRatio);
                    }
                    TextRectf = new Rectanglef(x + margin, y + h - textRow - margin / 2, w - margin * 2, textRow);
                    break;
            }
        }

        #endregion

        #region Update Method Region

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (IsDisposing || !Enabled || !IsTouchEnabled)
                return;

            if (BlockTimer > 0)
                BlockTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Each touch snapshot is handled once.
            if (TCollectionIndex != LoaddedEffects.TCollectionIndex)
                TCollectionIndex = LoaddedEffects.TCollectionIndex;
            else
                return;

            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count == 0)
            {
                IsTouchCaptured = false;
                IsPressed = false;
                return;
            }

            TouchLocation touch = tCollection[0];
            bool isInside = ItemsRectf.Contains(touch.Position);

            switch (touch.State)
            {
                case TouchLocationState.Pressed:
                    // Only a touch that starts inside is followed.
                    IsTouchCaptured = isInside;
                    IsPressed = isInside;
                    break;
                case TouchLocationState.Moved:
                    if (IsTouchCaptured)
                        IsPressed = isInside;
                    break;
                case TouchLocationState.Released:
                    bool isClick = IsTouchCaptured && isInside;
                    IsTouchCaptured = false;
                    IsPressed = false;
                    if (isClick && BlockTimer <= 0)
                        OnClicked(EventArgs.Empty);
                    break;
            }
        }

        #endregion

        #region Event Region

        /// <summary>
        /// Raises Clicked as the Back key does, with a SystemBackKeyPressed carrying isForceExit.
        /// </summary>
        public void FireButtonClicked(bool isForceExit)
        {
            OnClicked(new SystemBackKeyPressed() { IsForceExit = isForceExit });
        }

        void PlatformSpec_BackPressed(object sender, SystemBackKeyPressed e)
        {
            // Hidden, disabled or closing buttons leave Back to the button that is on screen.
            if (IsDisposing || !Enabled || !Visible || BlockTimer > 0)
                return;

            OnClicked(e);
        }

        void OnClicked(EventArgs e)
        {
            BlockTimer = BlockMultiTouchDuralation;

            if (Clicked != null)
                Clicked(this, e);
        }

        /// <summary>
        /// Lists the methods subscribed to Clicked, one a line; a debugging aid for GcControls.
        /// </summary>
        public string GetListeners()
        {
            string text = "";
            if (Clicked != null)
            {
                foreach (Delegate d in Clicked.GetInvocationList())
                    text += d.Method.DeclaringType + "." + d.Method.Name + Environment.NewLine;
            }
            return text;
        }

        #endregion

        #region Draw Method Region

        public override void Draw(GameTime gameTime)
        {
            if (!Enabled || Opacity <= 0)
                return;

            bool isThumb = IsPressed && SwitchMode != SwitchModes.None;
            bool isThumbBg = isThumb && (SwitchMode == SwitchModes.OneTime || SwitchMode == SwitchModes.Enable || SwitchMode == SwitchModes.Image);
            bool isThumbIcon = isThumb && (SwitchMode == SwitchModes.IconOnly || SwitchMode == SwitchModes.TextAndIcon);
            bool isThumbText = isThumb && (SwitchMode == SwitchModes.Text || SwitchMode == SwitchModes.TextAndIcon);

            BeginDraw();

            if (BgColor.A > 0)
                SBatch.Draw(Text2dPoint, ToRectangle(Rectf), BgColor * Opacity);

            SBatch.Draw(isThumbBg ? Text2dThumbBg : Text2dItemsBg, new Vector2(Rectf.X, Rectf.Y), Color.White * Opacity);

            if (Text2dIcon != null)
                SBatch.Draw(Text2dIcon, IconRect, (isThumbIcon ? ThumbColor : Color.White) * Opacity);
            if (Text2dRightIcon != null)
                SBatch.Draw(Text2dRightIcon, RightIconRect, (isThumbIcon ? ThumbColor : Color.White) * Opacity);

            int align = TextAlignment == TextAlignments.Left ? -1 : (TextAlignment == TextAlignments.Right ? 1 : 0);
            DrawText(SBatch, Text, TextRectf, TextHeight, align, (isThumbText ? ThumbColor : TextColor) * Opacity);

            SBatch.End();

            base.Draw(gameTime);
        }

        #endregion

        #region Dispose Method Region

        /// <summary>
        /// Removes the button, stops it answering Back, frees its textures and drops its listeners.
        /// </summary>
        public override void Unload()
        {
            PlatformSpec.BackPressed -= PlatformSpec_BackPressed;

            if (Text2dIcon != null)
                Text2dIcon.Dispose();
            if (Text2dRightIcon != null)
                Text2dRightIcon.Dispose();
            if (Text2dItemsBg != null)
                Text2dItemsBg.Dispose();
            if (Text2dThumbBg != null)
                Text2dThumbBg.Dispose();
            Text2dIcon = Text2dRightIcon = Text2dItemsBg = Text2dThumbBg = null;

            if (Clicked != null)
            {
                foreach (EventHandler d in Clicked.GetInvocationList())
                    Clicked -= d;
            }

            base.Unload();
        }

        #endregion
    }
}
