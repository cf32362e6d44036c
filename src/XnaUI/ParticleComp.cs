/*
 * Builds and runs a two-stage editing panel for painting a particle effect over a source texture,
 * made of an image view and child controls that are each added to Game.Components as separate
 * components. LoadContent lays every child out in unscaled units, wires their events, then scales
 * this component's own rectangles and starts the opening slide-in. In the first stage the cancel
 * button, the brush picker and the next button are shown. Next swaps them for the previous button,
 * the mode switch and, outside demo mode, the OK button; Previous swaps them back. Each frame,
 * Update copies changed slider values into the image view and reads the shared touch snapshot from
 * LoaddedEffects. OK and Cancel end in ComponentCloseAnimation, whose final self-animation calls
 * Unload once it completes.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;


using SharedClasses;
#endregion
namespace XnaUI
{
    /// <summary>
    /// Child controls draw and update themselves because they are registered in Game.Components.
    /// This class only creates, positions, animates and unloads them. It also computes
    /// MatrixComponentAnimation, which is public so other code can read it.
    /// </summary>
    public class ParticleComp : DrawableGameComponent
    {
        /// <summary>
        /// Fetched from the game's service container in LoadContent, so a SpriteBatch must already
        /// be registered there by then.
        /// </summary>
        private SpriteBatch SBatch;
        private UIButtonView BtnNext, BtnPrevious;
        private UISwitchView SwitchFuncButtons;
        private UISliderView SliderParticleScale, SliderHardness, SliderBrushSize, SliderBrushAlpha;
        private UISwitchButtonView SwitchBrushButtons;
        private UIImageParticleMaskView ImageParticleMaskView;
        public UIButtonView CancelButton { get; private set; }
        public UIButtonView OkButton { get; private set; }
        /// <summary>
        /// Text2dPoint is a 1x1 texture created in LoadContent and disposed in Unload. Text2DSource
        /// is the image handed to the constructor and passed on to the image view.
        /// </summary>
        private Texture2D Text2dPoint, Text2DSource;
        /// <summary>
        /// Duration in seconds of the opening and settings slide-in animations. Delay starts at 0
        /// and is shared by most animation calls.
        /// </summary>
        private float Duralation = 1;
        private float Delay;
        private float SliderMinBrushSize = 0.15f;
        /// <summary>
        /// Index into Particles of the effect now shown in the image view. It starts at 0, so
        /// Particles needs at least one entry before LoadContent, or the
        /// Particles[LastSelectedIndex] lookup there throws.
        /// </summary>
        private int LastSelectedIndex = 0;
        /// <summary>
        /// Cached hardness, brush size and brush alpha. Update compares each one with its slider
        /// every frame and only pushes a value to the image view when it differs.
        /// </summary>
        private float HardnessValue;
        private float BrushSizeValue = 0.8f;
        /// <summary>
        /// Stored as an int although its slider runs from 1 to 100 in floating point. The cast
        /// truncates, so 57.8 becomes 57.
        /// </summary>
        private int BrushAlphaValue = 1;
        private Vector2 Center;
        /// <summary>
        /// Entry names used both for the image view's particle effect and for the thumb path
        /// Content/LiveBrushes/&lt;name&gt;/Thumb.png. Must be set before LoadContent.
        /// </summary>
        public string[] Particles;
        /// <summary>
        /// TCollection is the latest touch snapshot copied from LoaddedEffects. TCollectionIndex is
        /// the snapshot counter last seen; -1 means none has been read yet.
        /// </summary>
        private TouchCollection TCollection;
        private int TCollectionIndex = -1;
        public bool IsDemoFinished;
        public bool IsDemo;
        /// <summary>
        /// Becomes true on the first SetMatrixAnimation call with isDispose set and never goes
        /// back. After that, further animation requests are ignored and Update stops after the
        /// animation step.
        /// </summary>
        public bool IsDisposing { get; private set; }
        private bool _IsDontTouch = false;
        /// <summary>
        /// When true, touches on the image no longer pull the panel out of Settings mode in Update.
        /// </summary>
        public bool IsDontTouch
        { get { return _IsDontTouch; } set { _IsDontTouch = value; } }
        /// <summary>
        /// When true, Previous saves the image view's result and clears its particles before
        /// returning to the first stage.
        /// </summary>
        public bool IsSaveResultAfterBack;
        /// <summary>
        /// Range and start value for the particle-size slider, read once in LoadContent.
        /// ParticleScaleValue is then kept in step with the slider.
        /// </summary>
        public float ParticleMaxScale;
        public float ParticleMinScale;
        public float ParticleScaleValue;
        public bool IsSaveParticleTouchUp;
        /// <summary>
        /// Holds layout units until the end of LoadContent or ReSize, and screen units after that,
        /// once it has been multiplied by PlatformSpec.Scale.
        /// </summary>
        public Rectanglef Rectf { get; private set; }
        /// <summary>
        /// Rectf inset by Padding. It is the area all child controls are laid out in.
        /// </summary>
        public Rectanglef ItemsRectf { get; private set; }
        /// <summary>
        /// Must be set before LoadContent, because the inset is applied there and again in ReSize.
        /// </summary>
        public Margin Padding;
        public bool IsDisposeSourceAfterUnload;
        /// <summary>
        /// Besides rounding the buttons, it shifts the cancel/previous button left by half a button
        /// width times this value. With 0 the button sits flush with the left edge, and with 1 it
        /// hangs half outside.
        /// </summary>
        public float CornerRadius = PlatformSpec.ItemsCornerRadius;
        private XNAAnimation.Vector2Animation TransformAnimation;
        private XNAAnimation.FloatAnimation ScaleAnimation;
        /// <summary>
        /// Decide what happens when this component's own translation animation ends. IsHide turns
        /// it off, and IsDispose unloads it.
        /// </summary>
        private bool IsHide, IsDispose;
        public Matrix MatrixComponentAnimation;
        /// <summary>
        /// Set by SetMatrixAnimation and cleared by ComponentAnimation once the translation has
        /// finished. Update only advances the animation while it is set.
        /// </summary>
        public bool IsComponentAnimation;
        public bool IsSettingsVisible { get; private set; }


        /// <summary>
        /// Only stores the target rectangle and the source texture. All children are created later
        /// in LoadContent, so the public setup fields can still be assigned after construction.
        /// </summary>
        public ParticleComp(Game game, Rectanglef rect, ref Texture2D text2DSource) : base(game)
        {
            Rectf = rect;
            Text2DSource = text2DSource;
        }

        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// Undoes the scaling applied at the end of LoadContent or ReSize. For example, with Scale
        /// 2 a stored width of 800 comes back as 400. Before LoadContent, Rectf is still unscaled
        /// and this divides it anyway.
        /// </summary>
        public Rectanglef GetRectf()
        {
            return new Rectanglef(Rectf.X / PlatformSpec.Scale, Rectf.Y / PlatformSpec.Scale, Rectf.Width / PlatformSpec.Scale, Rectf.Height / PlatformSpec.Scale);
        }
        /// <summary>
        /// Every rectangle built here uses layout units. Only Rectf and ItemsRectf are scaled, at
        /// the very end, after each child has received its layout.
        /// </summary>
        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
            // The int -1 has all 32 bits set, so the single pixel gets 255 in every channel, which
            // is opaque white.
            Text2dPoint.SetData(new int[1] { -1 });

            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width
                - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            // Buttons are square, with the panel height as both width and height.
            float buttonWidth = PlatformSpec.PanelHeight;
            float margin = PlatformSpec.ItemsMargin;
            // Shared width of the particle-size slider and the three settings sliders.
            float bottomW = PlatformSpec.GetScaledSizeIfDemo(160);
            float sliderHeight = PlatformSpec.SliderHeight;
            // buttonRowY is the top of the bottom button row. It leaves room under the row for one slider
            // and two margins, where the particle-size slider sits. The image view fills the space
            // from the top down to buttonRowY minus one margin.
            float buttonRowY = ItemsRectf.Y + (ItemsRectf.Height - ((PlatformSpec.PanelHeight + sliderHeight + (margin * 2))));


            // Centred horizontally, one margin below the bottom button row, in the space the
            // buttonRowY calculation reserves for it.
            Rectanglef sliderRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomW / 2,
                buttonRowY + buttonWidth + margin, bottomW, sliderHeight);
            // Its range and start come from the public ParticleMinScale, ParticleMaxScale and
            // ParticleScaleValue fields. Update polls its Value, since no change event is
            // subscribed.
            SliderParticleScale = new UISliderView(Game, sliderRect, ParticleMinScale, ParticleMaxScale, ParticleScaleValue)
            {
                FloatingPoint = true,
                IsCalcValueInAnimation = true,
                CenterText = Strings.GetString("ParticleSize"),
                CornerRadius = 1,
                ThumbScaleB = 0.95f,
                MaxDuralation = 0.2f,
                BorderThickness = 1 * PlatformSpec.Scale,
                ThumbPosMode = ThumbPosModes.R2dHeight,
                ThumbRenderMode = ThumbRenderModes.Shader,
                IsHuePaint = false,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor,
                CenterTextColor = PlatformSpec.UISliderTextColor,
            };

            SliderParticleScale.Initialize();
            Game.Components.Add(SliderParticleScale);


            // Full width, from the top of the items area down to one margin above the button row.
            Rectanglef imgRect = new Rectanglef(ItemsRectf.X, ItemsRectf.Y, ItemsRectf.Width,
                   buttonRowY - ItemsRectf.Y - margin);
            // Starts with the first selected particle, the current scale and touch-up flag, and
            // the cached hardness and brush size, so the image view and the sliders agree from the
            // first frame.
            ImageParticleMaskView = new UIImageParticleMaskView(Game, imgRect,
                ref Text2DSource, Particles[LastSelectedIndex], ParticleScaleValue, IsSaveParticleTouchUp, HardnessValue, BrushSizeValue)
            {
                IsDisposeSourceAfterUnload = IsDisposeSourceAfterUnload,
                IsPaintViewVisible = false,
                IsShowBrushSizeValue = true,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Blue,
                ControlBgColor = Color.Transparent,
                MinScale = 1,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 0.5f,
                IsShowBrushCursor = true,
                IsShowBrushSize = false,
                IsShowPreview = false,
                IsShowPreviewOnTouch = false,
                PaintViewMaxSize = PlatformSpec.PaintViewMaxSize,
                BrushAlpha = BrushAlphaValue,
            };
            Game.Components.Add(ImageParticleMaskView);
            ImageParticleMaskView.Initialize();

            // Shared by Cancel and Previous, which sit in the same spot and are swapped by
            // NextAnimation and BackAnimation.
            Rectanglef backButtonRect = new Rectanglef(ItemsRectf.X + (-buttonWidth / 2) * CornerRadius,
              buttonRowY, buttonWidth, buttonWidth);
            CancelButton = new UIButtonView(Game, backButtonRect, SwitchModes.IconOnly, "Content/ComponentIcons/Cancel.png", null,
                ButtonContentModes.IconContent, "")
            {
                IsBackButton = true,
                CornerRadius = CornerRadius,
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.15f,
                IconCenterIsCornerRadius = true,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            // Starts disabled and hidden. ComponentOpenAnimation then starts its slide-in from
            // below the screen.
            CancelButton.Initialize();
            CancelButton.Enabled = false;
            CancelButton.Visible = false;
            Game.Components.Add(CancelButton);
            CancelButton.Clicked += CancelButton_Clicked;

            // Previous belongs to the second stage, so it is created hidden and disabled until
            // NextAnimation brings it in.
            BtnPrevious = new UIButtonView(Game, backButtonRect, SwitchModes.IconOnly, "Content/ComponentIcons/Previous.png", null,
                ButtonContentModes.IconContent, "")
            {
                IsBackButton = true,
                BlockMultiTouchDuralation = 0.5f,
                CornerRadius = CornerRadius,
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.15f,
                IconCenterIsCornerRadius = true,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = PlatformSpec.UIBackButtonColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            BtnPrevious.Initialize();
            Game.Components.Add(BtnPrevious);
            BtnPrevious.Clicked += BtnPrevious_Clicked;
            BtnPrevious.Visible = false;
            BtnPrevious.Enabled = false;

            // Right-aligned in the button row, and shared by OK and Next in the same way the left
            // rectangle is shared.
            Rectanglef okButtonRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width - buttonWidth,
               buttonRowY, buttonWidth, buttonWidth);
            OkButton = new UIButtonView(Game, okButtonRect, SwitchModes.IconOnly, "Content/ComponentIcons/Ok.png", null,
                ButtonContentModes.IconContent, "")
            {
                CornerRadius = CornerRadius,
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.25f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = Color.White,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            OkButton.Initialize();
            OkButton.Enabled = false;
            OkButton.Visible = false;
            Game.Components.Add(OkButton);
            OkButton.Clicked += OkButton_Clicked;
            OkButton.Visible = false;
            OkButton.Enabled = false;

            // Next is the only one of the right-hand pair left enabled and visible at load,
            // because the panel opens in the first stage.
            BtnNext = new UIButtonView(Game, okButtonRect, SwitchModes.IconOnly, "Content/ComponentIcons/Next.png", null,
                ButtonContentModes.IconContent, "")
            {
                BlockMultiTouchDuralation = 0.5f,
                CornerRadius = CornerRadius,
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.25f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = Color.White,
                ItemsBgColor = PlatformSpec.UINextButtonColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            BtnNext.Initialize();
            Game.Components.Add(BtnNext);
            BtnNext.Clicked += BtnNext_Clicked;


            // The order matters. Index 0 is Move, 1 is Wipe (the eraser) and 2 is Settings, and
            // both the mode switch handler and the checks for index 2 depend on it.
            List<string> labelsText = new List<string>();
            labelsText.Add(Strings.GetString("Move"));
            labelsText.Add(Strings.GetString("Wipe"));
            labelsText.Add(Strings.GetString("Settings"));

            List<string> labelsIcon = new List<string>();
            labelsIcon.Add("Content/ComponentIcons/MultiTouch.png");
            labelsIcon.Add("Content/ComponentIcons/Wipe.png");
            labelsIcon.Add("Content/ComponentIcons/CompSettings.png");


            // Three buttons side by side, centred in the row between the left and right buttons.
            float bottomWidth = labelsText.Count * buttonWidth;
            Rectanglef switchButtonsRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomWidth / 2,
                buttonRowY, bottomWidth, buttonWidth);
            SwitchFuncButtons = new UISwitchView(Game, switchButtonsRect, labelsText, labelsIcon, 1)
            {
                BorderThickness = 1 * PlatformSpec.Scale,
                CornerRadius = 0.7f,
                ThumbScale = 0.97f,
                TextScaleHeightRatio = 0.18f,
                RoundCornerMode = RoundCornerModes.One,
                SwitchMode = SwitchModes.TextAndIcon,
                TextColor = PlatformSpec.UITextColor,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            SwitchFuncButtons.Initialize();
            Game.Components.Add(SwitchFuncButtons);
            SwitchFuncButtons.ItemSelected += SwitchFuncButtons_ItemSelected;
            // The mode switch belongs to the second stage and stays hidden until NextAnimation.
            SwitchFuncButtons.Visible = false;
            SwitchFuncButtons.Enabled = false;

            // One empty label per particle, so the brush picker shows icons only, while the item
            // count still matches Particles.
            List<string> labels = new List<string>();
            for (int i = 0; i < Particles.Length; i++)
            {
                labels.Add("");
            }
            // The brush thumbs are laid out one button wide each, with a margin between them. When
            // they do not fit between the left and right buttons, the row is clamped to the free
            // width freeWidth. The thumbs then shrink to freeWidth / count and are centred vertically in the
            // button row. For example, with 6 particles, freeWidth = 300 and a button width of 60, each
            // thumb becomes 50.
            float switchThumbButtonsWidth = labels.Count * buttonWidth + (labels.Count - 1) * margin;
            // Free width between the left and right buttons, minus one margin on each side.
            float freeWidth = okButtonRect.X - (backButtonRect.X + backButtonRect.Width + margin * 2);
            float switchThumbButtonsX = ItemsRectf.X + ItemsRectf.Width / 2 - switchThumbButtonsWidth / 2;
            float switchThumbButtonsY = buttonRowY;
            float thumbLength = buttonWidth;
            if (switchThumbButtonsWidth > freeWidth)
            {
                switchThumbButtonsWidth = freeWidth;
                thumbLength = freeWidth / labels.Count;
                switchThumbButtonsX = backButtonRect.X + backButtonRect.Width + margin;
                switchThumbButtonsY = buttonRowY + ((buttonWidth - thumbLength) / 2);
            }

            Rectanglef switchThumbButtonsRect = new Rectanglef(switchThumbButtonsX, switchThumbButtonsY,
                switchThumbButtonsWidth, thumbLength);
            List<string> lstThumbIcon = new List<string>();
            for (int i = 0; i < Particles.Length; i++)
            {
                lstThumbIcon.Add("Content/LiveBrushes/" + Particles[i]+ "/Thumb.png");
            }
            // Starts on LastSelectedIndex, the same particle the image view was built with.
            SwitchBrushButtons = new UISwitchButtonView(Game, switchThumbButtonsRect, labels, lstThumbIcon, LastSelectedIndex)
            {
                BorderThickness = 2 * PlatformSpec.Scale,
                CornerRadius = 1,
                ThumbScale = 1.08f,
                MaxIconScale = 0.85f,
                TextScaleHeightRatio = 0.1f,
                RoundCornerMode = RoundCornerModes.One,
                SwitchMode = SwitchModes.TextAndIcon,
                BorderMode = BorderModes.Single,
                UnselectItemAfterMouseCaptureFinished = false,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIThumbColorDark,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColorDark,
                TextColor = PlatformSpec.UITextColor,
            };
            SwitchBrushButtons.Initialize();
            Game.Components.Add(SwitchBrushButtons);
            SwitchBrushButtons.ItemSelected += SwitchBrushButtons_ItemSelected;

            // margin grows after each slider, so the three settings sliders stack upward above the
            // button row. With a margin of 10 and a slider height of 40, their tops land at row-50
            // (opacity), row-100 (hardness) and row-150 (brush size).
            margin = PlatformSpec.ItemsMargin;
            Rectanglef sliderBrushAlphaRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomW / 2,
                buttonRowY - sliderHeight - margin, bottomW, sliderHeight);
            SliderBrushAlpha = new UISliderView(Game, sliderBrushAlphaRect, 1, 100, BrushAlphaValue)
            {
                FloatingPoint = true,
                IsCalcValueInAnimation = true,
                CenterText = Strings.GetString("Opacity"),
                CornerRadius = 1,
                ThumbScaleB = 0.95f,
                MaxDuralation = 0.2f,
                BorderThickness = 1 * PlatformSpec.Scale,
                ThumbPosMode = ThumbPosModes.R2dHeight,
                ThumbRenderMode = ThumbRenderModes.Shader,
                IsHuePaint = false,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor,
                CenterTextColor = PlatformSpec.UISliderTextColor,
            };
            SliderBrushAlpha.Initialize();
            Game.Components.Add(SliderBrushAlpha);
            // All three settings sliders share these handlers, which show the brush-size preview
            // in the image view while a slider is being dragged.
            SliderBrushAlpha.TouchCaptureStarted += Slider_TouchCaptureStarted;
            SliderBrushAlpha.TouchCaptureFinished += Slider_TouchCaptureFinished;

            margin += PlatformSpec.ItemsMargin + sliderHeight;
            Rectanglef sliderHardnessRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomW / 2,
                buttonRowY - sliderHeight - margin, bottomW, sliderHeight);
            // Hardness runs from 0 to 1. Its changes go through UpdateBrush together with the
            // current brush size.
            SliderHardness = new UISliderView(Game, sliderHardnessRect, 0, 1, HardnessValue)
            {
                FloatingPoint = true,
                IsCalcValueInAnimation = true,
                CenterText = Strings.GetString("Hardness"),
                CornerRadius = 1,
                ThumbScaleB = 0.95f,
                MaxDuralation = 0.2f,
                BorderThickness = 1 * PlatformSpec.Scale,
                ThumbPosMode = ThumbPosModes.R2dHeight,
                ThumbRenderMode = ThumbRenderModes.Shader,
                IsHuePaint = false,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor,
                CenterTextColor = PlatformSpec.UISliderTextColor,
            };
            SliderHardness.Initialize();
            Game.Components.Add(SliderHardness);
            SliderHardness.TouchCaptureStarted += Slider_TouchCaptureStarted;
            SliderHardness.TouchCaptureFinished += Slider_TouchCaptureFinished;

            margin += PlatformSpec.ItemsMargin + sliderHeight;
            Rectanglef sliderBrushSizeRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomW / 2,
                buttonRowY - sliderHeight - margin, bottomW, sliderHeight);
            // The lower bound SliderMinBrushSize keeps the brush from shrinking to zero size.
            SliderBrushSize = new UISliderView(Game, sliderBrushSizeRect, SliderMinBrushSize, 1, BrushSizeValue)
            {
                FloatingPoint = true,
                IsCalcValueInAnimation = true,
                CenterText = Strings.GetString("Brush Size"),
                CornerRadius = 1,
                ThumbScaleB = 0.95f,
                MaxDuralation = 0.2f,
                BorderThickness = 1 * PlatformSpec.Scale,
                ThumbPosMode = ThumbPosModes.R2dHeight,
                ThumbRenderMode = ThumbRenderModes.Shader,
                IsHuePaint = false,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor,
                CenterTextColor = PlatformSpec.UISliderTextColor,
            };
            SliderBrushSize.Initialize();
            Game.Components.Add(SliderBrushSize);
            SliderBrushSize.TouchCaptureStarted += Slider_TouchCaptureStarted;
            SliderBrushSize.TouchCaptureFinished += Slider_TouchCaptureFinished;

            // Scaling is done only now, because every child rectangle above was built in layout
            // units from the unscaled values. From here on, Center and both rectangles are in
            // screen units.
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
            Center = new Vector2(ItemsRectf.X + ItemsRectf.Width / 2, ItemsRectf.Y + ItemsRectf.Height / 2);

            // Starts the slide-in of the first-stage controls. The three settings sliders are then
            // left disabled, since the panel does not open in Settings mode.
            ComponentOpenAnimation();
            SliderBrushSize.Enabled = false;
            SliderHardness.Enabled = false;
            SliderBrushAlpha.Enabled = false;

            base.LoadContent();
        }
        /// <summary>
        /// Lays the controls out again for a new rectangle. Cancel, OK and the mode switch are
        /// placed at the top of the new items area, and the settings sliders are stacked above it
        /// at the mode switch's width. Previous, Next, the brush picker, the particle-size slider
        /// and the image view keep their current rectangles. As in LoadContent, Rectf and
        /// ItemsRectf are scaled only at the end.
        /// </summary>
        public void ReSize(Rectanglef rectf)
        {
            ItemsRectf = new Rectanglef(Padding.Left + rectf.X, Padding.Top + rectf.Y,
                rectf.Width - (Padding.Left + Padding.Right), rectf.Height - (Padding.Top + Padding.Bottom));

            float buttonWidth = PlatformSpec.PanelHeight;

            Rectanglef backButtonRect = new Rectanglef(ItemsRectf.X + (-buttonWidth / 2) * CornerRadius,
              ItemsRectf.Y, buttonWidth, buttonWidth);
            CancelButton.ReSize(backButtonRect);

            Rectanglef okButtonRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width - buttonWidth,
             ItemsRectf.Y, buttonWidth, buttonWidth);
            OkButton.ReSize(okButtonRect);

            float bottomWidth = SwitchFuncButtons.LstTextItems.Count * buttonWidth;
            Rectanglef switchButtonsRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomWidth / 2,
                ItemsRectf.Y, bottomWidth, buttonWidth);
            SwitchFuncButtons.ReSize(switchButtonsRect);

            float sliderHeight = PlatformSpec.SliderHeight;
            float margin = PlatformSpec.ItemsMargin;
            Rectanglef sliderBrushAlphaRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomWidth / 2,
                ItemsRectf.Y - sliderHeight - margin, bottomWidth, sliderHeight);
            SliderBrushAlpha.ReSize(sliderBrushAlphaRect,false);
            margin += PlatformSpec.ItemsMargin + sliderHeight;
            Rectanglef sliderHardnessRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomWidth / 2,
                ItemsRectf.Y - sliderHeight - margin, bottomWidth, sliderHeight);
            SliderHardness.ReSize(sliderHardnessRect,false);
            margin += PlatformSpec.ItemsMargin + sliderHeight;
            Rectanglef sliderBrushSizeRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - bottomWidth / 2,
                ItemsRectf.Y - sliderHeight - margin, bottomWidth, sliderHeight);
            SliderBrushSize.ReSize(sliderBrushSizeRect,false);

            Rectf = rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
            Center = new Vector2(ItemsRectf.X + ItemsRectf.Width / 2, ItemsRectf.Y + ItemsRectf.Height / 2);
        }

        /// <summary>
        /// Starts this component's own scale and translation animations, which share one duration
        /// and delay. It also enables and shows the component, so Update keeps driving the
        /// animation even when it ends in a hide. Once a call with isDispose has gone through,
        /// every later call returns at once, so a closing panel cannot be re-opened.
        /// </summary>
        public void SetMatrixAnimation(XNAAnimation.AnimationFunction sAnimFunc, XNAAnimation.AnimationFunction tAnimFunc,
            float sFrom, float sTo, Vector2 tFrom, Vector2 tTo, float duralation, float delay,
            bool isHide = false, bool isDispose = false)
        {
            if (IsDisposing) return;
            if (isDispose) IsDisposing = true;
            Enabled = true;
            Visible = true;
            TransformAnimation = new XNAAnimation.Vector2Animation();
            ScaleAnimation = new XNAAnimation.FloatAnimation();
            IsHide = isHide;
            IsDispose = isDispose;
            IsComponentAnimation = true;
            ScaleAnimation.Init(sFrom, sTo, sAnimFunc, duralation, false, false, delay);
            TransformAnimation.Init(tFrom, tTo, tAnimFunc, duralation, false, false, delay);
        }
        /// <summary>
        /// Runs only while IsComponentAnimation is set, and completion follows the translation
        /// animation alone. The matrix scales about the top centre of Rectf and then adds the
        /// animated offset. For example, with Rectf at X 0, Y 100 and width 400 and a scale of 0.8,
        /// the point (200,100) stays put and (0,100) moves to (40,100).
        /// </summary>
        private void ComponentAnimation(GameTime gameTime)
        {
            if (TransformAnimation.IsAnimation)
            {
                float scale = 0;
                if (ScaleAnimation.IsAnimation)
                    scale = ScaleAnimation.Update(gameTime);

                // A scale of 0 also stands for a finished scale animation. In that case only the
                // translation is applied, which is the same as scale 1.
                if (scale != 0)
                {
                    var pos = TransformAnimation.Update(gameTime);
                    MatrixComponentAnimation = Matrix.CreateTranslation(new Vector3(-(Rectf.X + Rectf.Width / 2),
                   -Rectf.Y, 0)) * Matrix.CreateScale(new Vector3(scale, scale, 1)) * Matrix.CreateTranslation(new Vector3(
                            Rectf.X + Rectf.Width / 2,
                          Rectf.Y, 0)) * Matrix.CreateTranslation(new Vector3(pos.X, pos.Y, 0));
                }
                else
                    MatrixComponentAnimation = Matrix.CreateTranslation(new Vector3(TransformAnimation.Update(gameTime), 1));
            }
            else
            {
                // At the end, hiding comes before unloading. Unload removes the component from
                // Game.Components and disposes it, so nothing may touch this instance afterwards.
                IsComponentAnimation = false;
                if (IsHide)
                {
                    Enabled = false;
                    Visible = false;
                }

                if (IsDispose)
                {
                    Unload();
                }
            }
        }
        /// <summary>
        /// Each control starts pushed down by the screen height minus its own top, which puts it
        /// just below the visible screen. It then rises to its place while scaling from 0 to 1 with
        /// an elastic ease-out.
        /// </summary>
        private void ComponentOpenAnimation()
        {
            SwitchBrushButtons.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
              new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                                      new Vector2(0, PlatformSpec.RealResolution.Height - SwitchBrushButtons.Rectf.Y), Vector2.Zero, Duralation, Delay);
            BtnNext.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
           new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                                   new Vector2(0, PlatformSpec.RealResolution.Height - BtnNext.Rectf.Y), Vector2.Zero, Duralation, Delay);

            CancelButton.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
          new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                                   new Vector2(0, PlatformSpec.RealResolution.Height - CancelButton.Rectf.Y), Vector2.Zero, Duralation, Delay);
        }
        /// <summary>
        /// Whether the mode switch is visible decides which stage is on screen. In the second
        /// stage, its controls slide down while shrinking to 0.8 and are flagged to hide and
        /// dispose, and the first-stage controls, already hidden, are unloaded at once. The first
        /// stage is handled the other way round. In both cases the image view fades out and the
        /// panel itself slides down with dispose set, so ComponentAnimation ends in Unload after
        /// 0.4 s.
        /// </summary>
        public void ComponentCloseAnimation()
        {
            float dur = 0.4f;
            if (SwitchFuncButtons.Visible)
            {
                SwitchFuncButtons.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                     new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                     new Vector2(0, PlatformSpec.RealResolution.Height - SwitchFuncButtons.Rectf.Y), dur, Delay, true, true);



                // In demo mode the OK button was never brought in by NextAnimation, so it is
                // unloaded directly instead of animated.
                if (!IsDemo)
                {
                    OkButton.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                        new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                        new Vector2(0, PlatformSpec.RealResolution.Height - OkButton.Rectf.Y), dur, Delay, true, true);
                }
                else
                {
                    OkButton.Unload();
                }

                BtnPrevious.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnPrevious.Rectf.Y), dur, Delay, true, true);

                // The settings sliders are on screen only in Settings mode, so only then do they
                // get a disposing slide-out. Otherwise they are unloaded at once.
                if (SwitchFuncButtons.SelectedIndex == 2)
                {
                    SettingCloseAnimation(true);
                }
                else
                {
                    SliderBrushSize.Unload();
                    SliderHardness.Unload();
                    SliderBrushAlpha.Unload();
                }

                SwitchBrushButtons.Unload();
                SliderParticleScale.Unload();
                BtnNext.Unload();
                CancelButton.Unload();
            }
            else
            {
                SwitchBrushButtons.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - SwitchBrushButtons.Rectf.Y), dur, Delay, true, true);
                SliderParticleScale.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - SliderParticleScale.Rectf.Y), dur, Delay, true, true);
                BtnNext.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnNext.Rectf.Y), dur, Delay, true, true);
                CancelButton.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - CancelButton.Rectf.Y), dur, Delay, true, true);
                SwitchFuncButtons.Unload();
                OkButton.Unload();
                BtnPrevious.Unload();
                SliderBrushSize.Unload();
                SliderHardness.Unload();
                SliderBrushAlpha.Unload();
            }
            ImageParticleMaskView.FadeCloseAnimation();

            SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.8f, Vector2.Zero,
                                    new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), dur, Delay, true, true);
        }
        /// <summary>
        /// Slides the three settings sliders up from below the screen with the opening duration. No
        /// hide or dispose flags are passed.
        /// </summary>
        private void SettingOpenAnimation()
        {
            SliderBrushSize.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
           new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                                   new Vector2(0, PlatformSpec.RealResolution.Height - SliderBrushSize.Rectf.Y), Vector2.Zero, Duralation, Delay);
            SliderHardness.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
           new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                                   new Vector2(0, PlatformSpec.RealResolution.Height - SliderHardness.Rectf.Y), Vector2.Zero, Duralation, Delay);
            SliderBrushAlpha.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
         new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                                 new Vector2(0, PlatformSpec.RealResolution.Height - SliderBrushAlpha.Rectf.Y), Vector2.Zero, Duralation, Delay);
          
        }
        /// <summary>
        /// The sliders shrink to 0.6 and slide off, ending hidden. isDispose is true only when
        /// called from ComponentCloseAnimation, so leaving Settings mode keeps them for reuse.
        /// </summary>
        private void SettingCloseAnimation(bool isDispose = false)
        {
            float dur = 0.4f;
            SliderBrushSize.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                        new Vector2(0, PlatformSpec.RealResolution.Height - SliderBrushSize.Rectf.Y), dur, Delay, true, isDispose);
            SliderHardness.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                        new Vector2(0, PlatformSpec.RealResolution.Height - SliderHardness.Rectf.Y), dur, Delay, true, isDispose);
            SliderBrushAlpha.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                 new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                         new Vector2(0, PlatformSpec.RealResolution.Height - SliderBrushAlpha.Rectf.Y), dur, Delay, true, isDispose);
        }
        /// <summary>
        /// The first-stage controls leave at once (delay 0), and the second-stage controls arrive
        /// after 0.3 s. With a 0.4 s duration the two movements overlap by 0.1 s. Nothing is
        /// disposed, so BackAnimation can bring the first stage back.
        /// </summary>
        private void NextAnimation()
        {
            float dur = 0.4f;
            float delay = 0.3f;
            CancelButton.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - CancelButton.Rectf.Y), dur, 0, true, false);
            SwitchBrushButtons.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
              new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
              new Vector2(0, PlatformSpec.RealResolution.Height - SwitchBrushButtons.Rectf.Y), dur, 0, true, false);
            BtnNext.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnNext.Rectf.Y), dur, 0, true, false);
            BtnPrevious.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnPrevious.Rectf.Y), Vector2.Zero, dur, delay, false, false);
            SwitchFuncButtons.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                    new Vector2(0, PlatformSpec.RealResolution.Height - SwitchFuncButtons.Rectf.Y), Vector2.Zero, dur, delay, false, false);
            if (!IsDemo)
            {
                OkButton.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                        new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                        new Vector2(0, PlatformSpec.RealResolution.Height - OkButton.Rectf.Y), Vector2.Zero, dur, delay, false, false);
            }
        }
        /// <summary>
        /// Mirror of NextAnimation. The second-stage controls are hidden without disposing, and the
        /// first-stage controls return after the same 0.3 s delay.
        /// </summary>
        private void BackAnimation()
        {
            float dur = 0.4f;
            float delay = 0.3f;
            BtnPrevious.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnPrevious.Rectf.Y), dur, 0, true, false);
            SwitchFuncButtons.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - SwitchFuncButtons.Rectf.Y), dur, 0, true, false);
            if (!IsDemo)
            {
                OkButton.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                       new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseIn), 1, 0.6f, Vector2.Zero,
                       new Vector2(0, PlatformSpec.RealResolution.Height - OkButton.Rectf.Y), dur, 0, true, false);
            }

            CancelButton.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                  new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                  new Vector2(0, PlatformSpec.RealResolution.Height - CancelButton.Rectf.Y), Vector2.Zero, dur, delay, false, false);
            SwitchBrushButtons.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                    new Vector2(0, PlatformSpec.RealResolution.Height - SwitchBrushButtons.Rectf.Y), Vector2.Zero, dur, delay, false, false);
            BtnNext.SetMatrixAnimation(new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut),
                    new XNAAnimation.AnimationFunction(XNAAnimation.Elastic.EaseOut), 0, 1,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnNext.Rectf.Y), Vector2.Zero, dur, delay, false, false);
        }

        /// <summary>
        /// The component's own animation is advanced before the IsDisposing check. That way a
        /// closing panel still plays its slide-out and reaches Unload, while the child polling
        /// below, which reads controls ComponentCloseAnimation has unloaded, is skipped.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (IsComponentAnimation)
            {
                ComponentAnimation(gameTime);
            }

            if (IsDisposing) return;


            // Sliders are polled rather than observed. A value can change while the thumb is
            // dragged or while the slider's own TAnimation is still gliding it, and only a
            // difference from the cached value triggers a push to the image view.
            if (SliderParticleScale.IsTouchCaptured || SliderParticleScale.TAnimation.IsAnimation)
            {
                if (ParticleScaleValue != SliderParticleScale.Value)
                {
                    SliderParticleScaleChanged();
                }
            }

            if (SliderBrushSize.IsTouchCaptured || SliderBrushSize.TAnimation.IsAnimation)
            {
                if (BrushSizeValue != SliderBrushSize.Value)
                {
                    SliderBrushSizeChanged();
                }
            }
            if (SliderBrushAlpha.IsTouchCaptured || SliderBrushAlpha.TAnimation.IsAnimation)
            {
                // An int is compared with a float here. Any fractional slider value, such as 57.3,
                // differs from the cached 57, so the alpha is set again on every frame while the
                // slider is captured or animating.
                if (BrushAlphaValue != SliderBrushAlpha.Value)
                {
                    SliderBrushAlphaChanged();
                }
            }
            if (SliderHardness.IsTouchCaptured || SliderHardness.TAnimation.IsAnimation)
            {
                if (HardnessValue != SliderHardness.Value)
                {
                    SliderHardnessChanged();
                }
            }

            // LoaddedEffects publishes a new touch snapshot with a new counter value. If the
            // counter is unchanged, the frame's touch handling is skipped, so each snapshot is
            // processed once.
            if (TCollectionIndex != LoaddedEffects.TCollectionIndex)
                TCollectionIndex = LoaddedEffects.TCollectionIndex;
            else return;

            TCollection = LoaddedEffects.TCollection;

            // Runs only when no settings slider is being dragged (the brush-size preview is off),
            // touches are allowed, and at least one touch exists.
            if (!ImageParticleMaskView.IsShowBrushSize && !IsDontTouch && TCollection.Count > 0)
            {
                if (ImageParticleMaskView.PaintMode == PaintModes.Settings)
                {
                    // SliderBrushSize is the topmost settings slider. A first touch above it lands
                    // on the image, so the mode switch is moved to Wipe (index 1).
                    if (TCollection[0].Position.Y < SliderBrushSize.Rectf.Y - PlatformSpec.ItemsMargin)
                    {
                        SwitchFuncButtons.SetSelectedIndex(1);
                    }
                }
            }
        }

        /// <summary>
        /// Turning the preview off again also re-enables the touch check in Update that leaves
        /// Settings mode.
        /// </summary>
        private void Slider_TouchCaptureFinished(object sender, EventArgs e)
        {
            ImageParticleMaskView.IsShowBrushSize = false;
        }

        private void Slider_TouchCaptureStarted(object sender, EventArgs e)
        {
            ImageParticleMaskView.IsShowBrushSize = true;
        }

        /// <summary>
        /// Caches the value first, so the next Update comparison sees no change and the scale is
        /// not pushed again.
        /// </summary>
        private void SliderParticleScaleChanged()
        {
            ParticleScaleValue = SliderParticleScale.Value;
            ImageParticleMaskView.UpdateParticleScale(ParticleScaleValue);
        }
        /// <summary>
        /// Hardness and brush size share UpdateBrush, so a change to either sends both current
        /// values.
        /// </summary>
        private void SliderBrushSizeChanged()
        {
            BrushSizeValue = SliderBrushSize.Value;
            ImageParticleMaskView.UpdateBrush(HardnessValue, BrushSizeValue);
        }
        private void SliderBrushAlphaChanged()
        {
            // Truncates the slider value to the int range 1 to 100 before it is cached and sent.
            BrushAlphaValue = (int)SliderBrushAlpha.Value;
            ImageParticleMaskView.SetBrushAlpha(BrushAlphaValue);
        }
        private void SliderHardnessChanged()
        {
            HardnessValue = SliderHardness.Value;
            ImageParticleMaskView.UpdateBrush(HardnessValue, BrushSizeValue);
        }
        /// <summary>
        /// Reselecting the current particle does nothing. Otherwise the index, which matches
        /// Particles because the picker was built with one item per entry, picks the new effect.
        /// </summary>
        private void SwitchBrushButtons_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            var index = e.Index;
            if (index != LastSelectedIndex)
            {
                LastSelectedIndex = index;
                ImageParticleMaskView.ChangeParticleEffect(Particles[index]);
            }
        }

        /// <summary>
        /// Settings is closed only when moving away from index 2. Choosing Settings again while it
        /// is already selected runs SettingOpenAnimation once more.
        /// </summary>
        private void SwitchFuncButtons_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            if (e.Index != 2 && e.LastIndex == 2)
            {
                SettingCloseAnimation();
            }
            switch (e.Index)
            {
                case 0://Move
                    ImageParticleMaskView.PaintMode = PaintModes.Move;
                    break;
                case 1://Eraser
                    ImageParticleMaskView.PaintMode = PaintModes.Eraser;
                    break;
                case 2://Settings
                    ImageParticleMaskView.PaintMode = PaintModes.Settings;
                    SettingOpenAnimation();
                    break;
            }
        }

        /// <summary>
        /// Replays the current mode through the switch handler so the image view's PaintMode
        /// matches the switch again after Previous set it to Paint. LastIndex is left at its
        /// default, so no settings close is triggered, and a selected Settings mode slides its
        /// sliders back in.
        /// </summary>
        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            NextAnimation();
            SwitchFuncButtons_ItemSelected(this, new ItemSelectedEventArgs() { Index = SwitchFuncButtons.SelectedIndex });
        }

        /// <summary>
        /// Leaves Settings mode first by selecting Wipe. It then optionally saves, switches the
        /// image view to Paint, clears the mask to white and animates back to the first stage. A
        /// system back key event flagged IsForceExit goes on to fire Cancel, which closes the whole
        /// panel.
        /// </summary>
        private void BtnPrevious_Clicked(object sender, EventArgs e)
        {
            if (SwitchFuncButtons.SelectedIndex == 2)
            {
                SwitchFuncButtons.SetSelectedIndex(1);
            }
            if (IsSaveResultAfterBack)
            {
                ImageParticleMaskView.SaveResult();
                ImageParticleMaskView.ClearParticles();
            }
            ImageParticleMaskView.PaintMode = PaintModes.Paint;
            ImageParticleMaskView.ClearMask(Color.White);
            BackAnimation();

            bool forceExit = false;
            SystemBackKeyPressed backKeyPressed = e as SystemBackKeyPressed;
            if (backKeyPressed != null)
            {
                forceExit = backKeyPressed.IsForceExit;
            }
            if (forceExit)
            {
                CancelButton.FireButtonClicked(false);
            }
        }
        /// <summary>
        /// Resets the work without closing. It clears the result and particles, marks a demo as
        /// finished, and moves the brush picker to index 0. The handler is then called directly so
        /// the image view loads the first effect, unless that effect is already current.
        /// </summary>
        public void Clean()
        {
            if (IsDemo)
            {
                IsDemoFinished = true;
            }


            ImageParticleMaskView.ClearResult();
            ImageParticleMaskView.ClearParticles();


            int lastindex = SwitchBrushButtons.SelectedIndex;
            int newIndex = 0;
            SwitchBrushButtons.SetSelectedIndex(newIndex);
            SwitchBrushButtons_ItemSelected(this, new ItemSelectedEventArgs() { Index = newIndex, LastIndex = lastindex });
        }
        /// <summary>
        /// Clears the result and unsubscribes before closing, so a second tap during the close
        /// animation cannot start the close sequence again.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            ImageParticleMaskView.ClearResult();
            CancelButton.Clicked -= CancelButton_Clicked;
            ComponentCloseAnimation();
        }

        /// <summary>
        /// Same order as Cancel, except that the image view's result is saved instead of cleared.
        /// </summary>
        private void OkButton_Clicked(object sender, EventArgs e)
        {
            ImageParticleMaskView.SaveResult();
            OkButton.Clicked -= OkButton_Clicked;
            ComponentCloseAnimation();
        }
        /// <summary>
        /// Draws nothing of its own, because every visible part is a separate component in
        /// Game.Components.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }
        /// <summary>
        /// Called from ComponentAnimation when a disposing animation finishes. Removing the
        /// component from Game.Components stops its Update and Draw calls. It then stops its own
        /// animations, frees the point texture and disposes the component. Child controls are not
        /// touched here, because ComponentCloseAnimation has already unloaded them or set them to
        /// unload themselves.
        /// </summary>
        public void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);

            if (TransformAnimation != null)
                TransformAnimation.Unload();
            if (ScaleAnimation != null)
                ScaleAnimation.Unload();

            Text2dPoint.Dispose();
            Text2dPoint = null;

            Dispose();
        }

        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
        }
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
        }
    }
}
