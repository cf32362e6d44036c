using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// The functions menu: the five groups of editing functions in a switch, the functions of the
    /// chosen group in a slider, the chosen function's title, description and help picture, the
    /// tutorial buttons and the quick menu with every function at once. Choosing a function closes
    /// the menu and opens its tool; Close returns GotoMainMenu, and a tool's tutorial returns
    /// GotoFunctionMenu.
    /// </summary>
    public partial class FunctionsMenuComp : DrawableGameComponent
    {
        #region Public vars

        public Rectanglef Rectf { get; private set; }

        /// <summary>Rectf less Padding; unscaled until LoadContent ends, scaled after.</summary>
        public Rectanglef ItemsRectf { get; private set; }

        /// <summary>Set by StartCloseAnimation(true); from then on Update only runs animations.</summary>
        public bool IsDisposing { get; private set; }

        public Color TitleColor;

        /// <summary>Raised when the menu closes: by Close (nothing changed) or by a tool's OK or Cancel.</summary>
        public event EventHandler<ImageEventArgs> GotoMainMenu;

        /// <summary>Raised when a tutorial ends or is cancelled, so the caller opens the menu again.</summary>
        public event EventHandler GotoFunctionMenu;

        #endregion

        #region Private vars

        /// <summary>The picture the tools edit (Game1's current result).</summary>
        Texture2D Text2DSource;

        // Layout, in layout units (multiplied by PlatformSpec.Scale where drawn).
        float LeftMargin = 10f;
        float TopMargin = 8f;
        float TitleFontHeight = 22f;
        float DescFontHeight = 14f;
        float MaxCompIconWidth = 40f;
        float SliderMenuItemWidth = PlatformSpec.SliderMenuItemWidth;
        float AddFitScale = PlatformSpec.AddFitScale;
        /// <summary>Border of the help picture's frame, in texture pixels.</summary>
        int HelpImageFrameBorder = 8;

        SpriteFont FontTitle;
        SpriteFont FontDesc;

        /// <summary>The content names (spaces removed) of the current group's functions.</summary>
        List<string> TexturesPath;

        /// <summary>Set by the open animation; the menu takes input from then on.</summary>
        bool IsEnabled;

        /// <summary>
        /// The pro (in-app) dialog: the promotion text with the price, and the Buy, Restore, free try
        /// and Close buttons below it, which this menu owns.
        /// </summary>
        UIPromoComp uIInAppDialog;
        UIButtonView BtnInAppBuy;
        UIButtonView BtnInAppRestore;
        UIButtonView BtnInAppFreeTry;
        UIButtonView BtnInAppClose;
        /// <summary>The pro function the dialog was opened for; it starts once the user is pro.</summary>
        string InAppFuncString;

        /// <summary>The functions that have a second tutorial (a "_2" macro).</summary>
        static readonly string[] LstTwoDemos = new string[] { "Clone", "BodyCurves" };

        /// <summary>The tutorial playing over the tool that the last Start method opened.</summary>
        TouchMacroComp macro;

        /// <summary>Whether the tool the last Start method opened plays a tutorial on a demo picture.</summary>
        bool IsDemo;

        #endregion

        #region Tool fields
        #region Transform
        StretchComp stretchComp;
        FluidComp fluidComp;
        CropComp cropComp;
        PerspectiveComp perspectiveComp;
        RotateComp rotateComp;
        PolarCoordComp polarCoordComp;
        KaleidoscopeComp kaleidoscopeComp;
        StraightenComp straightenComp;
        SquareFitComp squareFitComp;
        #endregion
        #region Retouch
        PixellateComp pixellateComp;
        SmoothComp smoothComp;
        WhitenComp whitenComp;
        DetailComp detailComp;
        MakeUpComp makeUpComp;
        CloneComp cloneComp;
        BodyComp bodyComp;
        BodyCurvesComp bodyCurvesComp;
        TattooComp tattooComp;
        #endregion
        #region Retouch and Colors
        DodgeBurnComp dodgeBurnComp;
        DefocusComp defocusComp;
        ReShapeComp reShapeComp;
        ColorSplashComp colorSplashComp;
        RedEyeComp redEyeComp;
        ChannelMixerComp channelMixerComp;
        SharpenCompModMix sharpenComp;
        HdrComp hdrComp;
        HighlightsShadowsComp highlightsShadowsComp;
        VibranceComp vibranceComp;
        #endregion
        #region Colors and Brushes
        LightingComp lightingComp;
        LookUpsComp lookUpsComp;
        LevelsComp levelsComp;
        ReColorComp reColorComp;
        BrightnessContrastComp brightnessContrastComp;
        SignatureComp signatureComp;
        PaintBrushComp paintBrushComp;
        ParticleComp particleComp;
        /// <summary>The particle functions: StartParticleComp's ratios (smallest, largest and first particle size as
        /// divisors of the picture's shorter side, and the speed as a divisor of its width) and their LiveBrushes.</summary>
        static readonly Dictionary<string, (float[] Ratios, string[] Particles)> ParticleFuncs = new Dictionary<string, (float[], string[])>
        {
            ["Weather"] = (new float[] { 60, 8, 30, 300 }, new[] { "Snow", "Rain" }),
            ["SeaGull"] = (new float[] { 30, 4, 12, 600 }, new[] { "SeaGull", "Bird" }),
            ["Petals"] = (new float[] { 50, 6, 20, 400 }, new[] { "Petal", "Leaf" }),
            ["Bokeh"] = (new float[] { 40, 4, 12, 500 }, new[] { "BokehCircle", "BokehHexagon" }),
            ["Confeti"] = (new float[] { 80, 10, 35, 200 }, new[] { "Confeti", "Streamer" }),
            ["Dandelion"] = (new float[] { 50, 6, 20, 400 }, new[] { "Dandelion", "Seed" }),
            ["Flares"] = (new float[] { 40, 4, 15, 400 }, new[] { "Flare", "Sparkle" }),
            ["Money"] = (new float[] { 30, 4, 12, 300 }, new[] { "Coin", "Banknote" }),
            ["Shapes"] = (new float[] { 40, 5, 15, 300 }, new[] { "Heart", "Star" }),
            ["Bubble"] = (new float[] { 40, 5, 15, 500 }, new[] { "Bubble", "SoapBubble" }),
        };
        /// <summary>The paint functions' brushes: each brush's name and the pictures of its stamps.</summary>
        static readonly Dictionary<string, string[]> PaintBrushes = new Dictionary<string, string[]> { { "Round", new[] { "Content/Brushes/Paint/Round.png" } } };
        static readonly Dictionary<string, string[]> FunnyBrushes = new Dictionary<string, string[]>
        {
            { "Hearts", new[] { "Content/Brushes/FunnyBrushes/Heart1.png", "Content/Brushes/FunnyBrushes/Heart2.png" } },
            { "Stars", new[] { "Content/Brushes/FunnyBrushes/Star1.png", "Content/Brushes/FunnyBrushes/Star2.png" } }
        };
        static readonly Dictionary<string, string[]> GlowBrushes = new Dictionary<string, string[]> { { "Glow", new[] { "Content/Brushes/GlowLine/Glow.png" } } };
        #endregion
        #region Overlays
        /// <summary>The blender tool, made by StartBlenderComp (FunctionsMenuComp.ColorAndBrushTools.cs); its OK and Cancel handlers are in FunctionsMenuComp.OverlayTools.cs.</summary>
        BlenderComp blendComp;
        TextureBlendComp textureBlendComp;
        VignetteComp vignetteComp;
        MaskComp maskComp;
        FramesComp framesComp;
        BordersComp bordersComp;
        DoddleComicComp doddleComicComp;
        #endregion
        #endregion

        #region Init methods

        /// <summary>
        /// text2dResult is the picture the tools edit; text2dOrj, the original, is not needed by the
        /// menu itself.
        /// </summary>
        public FunctionsMenuComp(Game game, Rectanglef rect, ref Texture2D text2dResult, ref Texture2D text2dOrj)
            : base(game)
        {
            Rectf = rect;
            Text2DSource = text2dResult;

            // The keys are the group names (Strings keys); the values are the functions each group
            // opens, named as the tools and their tutorials are.
            LstFuncs = new List<KeyValuePair<string, string[]>>
            {
                new KeyValuePair<string, string[]>("Transform", new string[] { "Stretch", "Fluid", "Crop", "Perspective", "Rotate", "PolarCoord", "Kaleidoscope", "Straighten", "SquareFit" }),
                new KeyValuePair<string, string[]>("Retouch", new string[] { "Mozaic", "Smooth", "Whiten", "Detail", "MakeUp", "Clone", "Body", "BodyCurves", "Tattoo", "DodgeBurn", "Defocus", "ReShape" }),
                new KeyValuePair<string, string[]>("Colors", new string[] { "Vibrance", "ColorSplash", "Hue", "Levels", "Filters", "RedEye", "Lighting", "ChannelMixer", "BrightnessContrast", "Sharpen", "HighLightShadows", "Hdr" }),
                new KeyValuePair<string, string[]>("Brushes", new string[] { "Signature", "Paint", "FunnyBrushes", "GlowLine", "Weather", "SeaGull", "Petals", "Bokeh", "Confeti", "Dandelion", "Flares", "Money", "Shapes", "Bubble" }),
                new KeyValuePair<string, string[]>("Overlays", new string[] { "Blender", "LightLeaks", "Grunge", "Gradient", "LensFlare", "Vignette", "Mask", "Frames", "Doddle", "Borders" })
            };

            // One flag per function, true for the pro ones.
            LstPro = new List<KeyValuePair<string, bool[]>>();
            string[] proFuncs = new string[] { "Perspective", "BodyCurves", "Tattoo", "Hdr", "GlowLine", "LensFlare" };
            for (int i = 0; i < LstFuncs.Count; i++)
            {
                bool[] isPro = new bool[LstFuncs[i].Value.Length];
                for (int j = 0; j < isPro.Length; j++)
                    isPro[j] = Array.IndexOf(proFuncs, LstFuncs[i].Value[j]) >= 0;
                LstPro.Add(new KeyValuePair<string, bool[]>(LstFuncs[i].Key, isPro));
            }

            if (ClickAnimation == null)
            {
                ClickAnimation = new bool[LstFuncs.Count];
                for (int i = 0; i < ClickAnimation.Length; i++)
                    ClickAnimation[i] = true;
            }
        }

        /// <summary>
        /// The menu is laid out at its own scale: after a tutorial it is built while the player is
        /// still fading out, and the demo scale stays on for the tutorial's tool until then.
        /// </summary>
        public override void Initialize()
        {
            bool isAddDemoScale = PlatformSpec.IsAddDemoScale;
            PlatformSpec.IsAddDemoScale = false;
            base.Initialize();
            PlatformSpec.IsAddDemoScale = isAddDemoScale;
        }

        /// <summary>
        /// Returns Rectf in unscaled units, undoing the Scale applied at the end of LoadContent.
        /// </summary>
        public Rectanglef GetRectf()
        {
            return new Rectanglef(Rectf.X / PlatformSpec.Scale, Rectf.Y / PlatformSpec.Scale, Rectf.Width / PlatformSpec.Scale, Rectf.Height / PlatformSpec.Scale);
        }

        /// <summary>
        /// Lays the parts out top to bottom in layout units: the close and tutorial buttons, the
        /// title and description, the help picture, the quick menu button, the slider of functions
        /// and the switch of groups. Rectf and ItemsRectf are scaled at the end, then the chosen
        /// function's content is drawn and the open animation starts.
        /// </summary>
        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));

            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y,
                Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
            Text2dPoint.SetData(new[] { Color.White.PackedValue });

            FontTitle = LoaddedEffects.GetFont(TitleFontHeight * PlatformSpec.Scale);
            FontDesc = LoaddedEffects.GetFont(DescFontHeight * PlatformSpec.Scale);

            #region Animations
            TransformAnimationText2dHelpImage = new Vector2Animation();
            TransformAnimationRt2DTitleAndDes = new Vector2Animation();
            StartFromHereAnimationForMenu = new FloatAnimation();
            FAnimationForUnload = new FloatAnimation();
            FAnimationForContent = new FloatAnimation();
            FAnimationForText = new FloatAnimation();
            FAnimationForUnload.Finished += FAnimationForUnload_Finished;
            StartFromHereAnimationForMenu.Finished += StartFromHereAnimationForMenu_Finished;
            #endregion

            LstQuickMenu = new List<UIButtonListModMenu>();

            float margin = PlatformSpec.ItemsMargin;
            float panelHeight = PlatformSpec.PanelHeight;
            float borderThickness = 1f * PlatformSpec.Scale;

            #region Top row: close and tutorial buttons
            float y = ItemsRectf.Y + margin;
            Rectanglef btnCloseRectf = new Rectanglef(ItemsRectf.X + margin, y, panelHeight, panelHeight);
            BtnClose = new UIButtonView(Game, btnCloseRectf, SwitchModes.OneTime, "Content/ComponentIcons/Cancel.png", null)
            {
                IsBackButton = true,
                CornerRadius = CornerRadius,
                BorderThickness = borderThickness,
                TextScaleHeightRatio = 0.25f,
                MaxIconWidthRatio = 0.4f,
                MaxIconHeightRatio = 0.4f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = TextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor
            };
            BtnClose.Initialize();
            Game.Components.Add(BtnClose);
            BtnClose.Clicked += BtnClose_Clicked;

            // The tutorial buttons sit at the right; only one set shows, by CheckBtnPlayStatus.
            float playWidth = panelHeight * 2.6f;
            Rectanglef btnPlayRectf = new Rectanglef(ItemsRectf.X + ItemsRectf.Width - margin - playWidth, y, playWidth, panelHeight);
            BtnPlay = AddPlayButton(btnPlayRectf, Strings.GetString("Tutorial"));
            BtnPlay.Clicked += BtnPlay_Clicked;

            Rectanglef btnPlayDemo_1Rectf = new Rectanglef(btnPlayRectf.X - margin - playWidth, y, playWidth, panelHeight);
            BtnPlayDemo_1 = AddPlayButton(btnPlayDemo_1Rectf, Strings.GetString("Tutorial1"));
            BtnPlayDemo_1.Clicked += BtnPlayDemo_1_Clicked;
            BtnPlayDemo_2 = AddPlayButton(btnPlayRectf, Strings.GetString("Tutorial2"));
            BtnPlayDemo_2.Clicked += BtnPlayDemo_2_Clicked;
            y += panelHeight + margin;
            #endregion

            #region Title and description
            // Room for the icon row and five lines of description.
            float titleAndDescHeight = TopMargin * 3 + MaxCompIconWidth * AddFitScale + DescFontHeight * AddFitScale * 1.25f * 5;
            Rt2DTitleAndDesPos = Rt2DTitleAndDesPosBackup = new Vector2(ItemsRectf.X, y) * PlatformSpec.Scale;
            Rt2DTitleAndDes = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)(ItemsRectf.Width * PlatformSpec.Scale), (int)(titleAndDescHeight * PlatformSpec.Scale));
            Rt2DTitleAndDesEff = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)(ItemsRectf.Width * PlatformSpec.Scale), (int)(titleAndDescHeight * PlatformSpec.Scale));
            GraphicsDevice.SetRenderTarget(Rt2DTitleAndDes);
            GraphicsDevice.Clear(Color.Transparent);
            GraphicsDevice.SetRenderTarget(null);
            float helpAreaTop = y + titleAndDescHeight + margin;
            #endregion

            #region Bottom: switch of groups, slider of functions, quick menu button
            float switchY = ItemsRectf.Y + ItemsRectf.Height - margin - panelHeight;
            List<string> groupNames = new List<string>();
            for (int i = 0; i < LstFuncs.Count; i++)
                groupNames.Add(Strings.GetString(LstFuncs[i].Key));
            Rectanglef switchRectf = new Rectanglef(ItemsRectf.X + margin, switchY, ItemsRectf.Width - margin * 2, panelHeight);
            SwitchFuncButtons = new UISwitchView(Game, switchRectf, groupNames, new List<string>(), SelectedGroup)
            {
                BorderThickness = borderThickness,
                CornerRadius = CornerRadius,
                ThumbScale = 0.95f,
                TextScaleHeightRatio = 0.3f,
                RoundCornerMode = RoundCornerModes.One,
                SwitchMode = SwitchModes.Text,
                TextColor = TextColor,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor
            };
            SwitchFuncButtons.Initialize();
            Game.Components.Add(SwitchFuncButtons);

            float sliderHeight = SliderMenuItemWidth * 1.25f;
            float sliderY = switchY - margin - sliderHeight;
            Rectanglef sliderRectf = new Rectanglef(ItemsRectf.X, sliderY, ItemsRectf.Width, sliderHeight);
            SliderMenu = new UIListView_TextureList_ModMenu(Game, sliderRectf)
            {
                FullText = "1234567890",
                TextCenter = 1.12f,
                IconCenter = 2.4f,
                IconScale = 0.6f,
                BorderThickness = borderThickness,
                ItemsCornerRadius = PlatformSpec.ItemsCornerRadius,
                MaxDuralation = 0.4f,
                ItemLeftMargin = margin * PlatformSpec.Scale,
                ItemBgColor = PlatformSpec.UIItemsBgColor,
                ItemSelectedBgColor = PlatformSpec.UIThumbColor,
                ControlBgColor = Color.Transparent,
                TextColor = TextColor
            };
            SliderMenu.Initialize();
            Game.Components.Add(SliderMenu);
            SliderMenu.SelectionChanged += SliderMenu_SelectionChanged;

            float quickMenuY = sliderY - margin - panelHeight;
            Rectanglef btnQuickMenuRectf = new Rectanglef(ItemsRectf.X + ItemsRectf.Width - margin - panelHeight, quickMenuY, panelHeight, panelHeight);
            BtnQuickMenu = new UIButtonView(Game, btnQuickMenuRectf, SwitchModes.OneTime, "Content/ComponentIcons/QuickMenu.png", null)
            {
                CornerRadius = CornerRadius,
                BorderThickness = borderThickness,
                TextScaleHeightRatio = 0.25f,
                MaxIconWidthRatio = 0.5f,
                MaxIconHeightRatio = 0.5f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = TextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor
            };
            BtnQuickMenu.Initialize();
            Game.Components.Add(BtnQuickMenu);
            BtnQuickMenu.Clicked += BtnQuickMenu_Clicked;
            #endregion

            #region Help picture in its frame
            // Every help picture has the size of the first one, so the frame and the fit are worked
            // out once here.
            string funcName = LstFuncs[SelectedGroup].Value[SelectedFunc[SelectedGroup]].Replace(" ", "");
            XnaHelper.LoadTexture(out Text2dHelpImage, @"Content/HelpImages/HelpImage-" + funcName + ".jpg", true, false, false, false, true, false);
            int frameWidth = Text2dHelpImage.Width + HelpImageFrameBorder * 2;
            int frameHeight = Text2dHelpImage.Height + HelpImageFrameBorder * 2;
            Text2dHelpImageFrame = UIViewBase.CreateItemsBg(GraphicsDevice, frameWidth, frameHeight, 0.05f, HelpImageFrameBorder / 2f, PlatformSpec.UIItemsBgColor, PlatformSpec.UIBorderColor);

            float helpAreaBottom = quickMenuY - margin;
            float helpAreaWidth = ItemsRectf.Width - margin * 2;
            float helpAreaHeight = helpAreaBottom - helpAreaTop;
            HelpImageScale = Math.Min(helpAreaWidth * PlatformSpec.Scale / frameWidth, helpAreaHeight * PlatformSpec.Scale / frameHeight);
            HelpImageScaledSize = new Sizef(frameWidth * HelpImageScale, frameHeight * HelpImageScale);
            HelpImageOrigin = new Vector2(Text2dHelpImage.Width / 2f, Text2dHelpImage.Height / 2f);
            HelpImageFrameOrigin = new Vector2(frameWidth / 2f, frameHeight / 2f);
            HelpImagePos = HelpImagePosBackup = new Vector2(ItemsRectf.X + ItemsRectf.Width / 2f, helpAreaTop + helpAreaHeight / 2f) * PlatformSpec.Scale;
            #endregion

            #region Start-from-here hint
            // Shown over the slider until the user first chooses a function from it.
            float hintWidth = ItemsRectf.Width * 0.6f;
            float hintHeight = panelHeight * 2f;
            Rectanglef hintRectf = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2f - hintWidth / 2f, sliderY - hintHeight, hintWidth, hintHeight);
            TextViewForMenu = new UITextModBigIcon(Game, hintRectf, Strings.GetString("StartFromHere"), "Content/ComponentIcons/StartFromHere.png")
            {
                TextColor = TextColor,
                BgColor = PlatformSpec.UIItemsBgColor
            };
            TextViewForMenu.Initialize();
            TextViewForMenu.DrawOrder = 110;
            Game.Components.Add(TextViewForMenu);
            if (IsSliderMenuNeverClicked && ClickAnimationForAll)
                StartFromHereAnimationForMenu.Init(0f, 1f, Linear.EaseNone, 6f, false, false, Delay + 0.5f);
            else
            {
                TextViewForMenu.Visible = false;
                TextViewForMenu.Enabled = false;
            }
            #endregion

            EffTranslation = LoaddedEffects.TransitionPixelate;

            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);

            // DrawTextAndDesc works in scaled units, so the content is drawn after the scaling.
            UpdateHelpImageAndDesc(true, false);

            StartOpenAnimation();
            base.LoadContent();
        }

        UIButtonView AddPlayButton(Rectanglef rectf, string text)
        {
            UIButtonView btn = new UIButtonView(Game, rectf, SwitchModes.OneTime, "Content/ComponentIcons/Play.png", null, ButtonContentModes.IconOnLeft, text)
            {
                CornerRadius = CornerRadius,
                TextAlignment = TextAlignments.Left,
                BorderThickness = 1f * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.35f,
                MaxIconWidthRatio = 0.5f,
                MaxIconHeightRatio = 0.5f,
                MaxRightIconHeightRatio = 0.5f,
                RightIconMargin = PlatformSpec.PanelHeight,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = TextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor
            };
            btn.Initialize();
            Game.Components.Add(btn);
            return btn;
        }

        #endregion

        #region Content helpers

        /// <summary>
        /// The atlas of the function icons, keyed by the function names without spaces. The caller
        /// (the slider's ReInit) unloads it once it has its textures.
        /// </summary>
        TexturesMap GetTextureMap()
        {
            return new TexturesMap(new TextureMap_QMenu());
        }

        /// <summary>
        /// Greedy wrap of the description: a token that would push the line past maxWidth starts a
        /// new line. Languages without spaces wrap by character.
        /// </summary>
        string WordWrap(string text, float maxWidth, float textScale)
        {
            string wrappedText = string.Empty;
            string readyText = string.Empty;
            if (Strings.IsSplitSpace)
            {
                foreach (var token in text.Split(' '))
                {
                    if (FontDesc.MeasureString(wrappedText + token).X * textScale > maxWidth)
                    {
                        readyText += wrappedText + "\n";
                        wrappedText = string.Empty;
                    }
                    wrappedText += token + " ";
                }
            }
            else
            {
                for (int i = 0; i < text.Length; i++)
                {
                    string wrd = text[i].ToString();
                    if (FontDesc.MeasureString(wrappedText + wrd).X * textScale > maxWidth)
                    {
                        readyText += wrappedText + "\n";
                        wrappedText = string.Empty;
                    }
                    wrappedText += wrd;
                }
            }
            return readyText + wrappedText;
        }

        /// <summary>
        /// A function has a tutorial when its demo picture is in the content
        /// (Content/HelpImages/Demo-Name.jpg); Clone and BodyCurves have two. Shows the one play
        /// button or the two demo buttons accordingly, and returns whether any shows. A function
        /// without a tutorial gets the animated before/after help picture instead.
        /// </summary>
        bool CheckBtnPlayStatus(string fileName)
        {
            IsPlayButtonEnabled = PlatformSpec.IsAssetsExits(@"Content/HelpImages/Demo-" + fileName.Replace(" ", "") + ".jpg");
            Is2Demo = IsPlayButtonEnabled && Array.IndexOf(LstTwoDemos, fileName) >= 0;

            BtnPlay.Visible = BtnPlay.Enabled = IsPlayButtonEnabled && !Is2Demo;
            BtnPlayDemo_1.Visible = BtnPlayDemo_1.Enabled = IsPlayButtonEnabled && Is2Demo;
            BtnPlayDemo_2.Visible = BtnPlayDemo_2.Enabled = IsPlayButtonEnabled && Is2Demo;
            return IsPlayButtonEnabled;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Plays the chosen function's tutorial (demo 1 or 2): its tool opens on the demo picture
        /// (Content/HelpImages/Demo-Name.jpg), which the tool disposes, with the macro Name, or
        /// Name_2 for the second demo. A function without a tool keeps the menu.
        /// </summary>
        void PlayDemo(int demoIndex)
        {
            string funcString = LstFuncs[SelectedGroup].Value[SelectedFunc[SelectedGroup]];
            string macroName = demoIndex == 2 ? funcString + "_2" : funcString;
            Texture2D helpImage;
            XnaHelper.LoadTexture(out helpImage, @"Content/HelpImages/Demo-" + funcString.Replace(" ", "") + ".jpg", true, false, false, false, true, false);

            if (!StartFunction(funcString, helpImage, macroName))
                helpImage.Dispose();
        }

        /// <summary>
        /// The demo area: the screen the tutorials were recorded on (PlatformSpec.HelpMacroSize)
        /// fitted at nine tenths into the middle of the tools' area, so the blurred screen shows
        /// around it; and its scale, which the tool's controls take (AddDemoScale) until the
        /// tutorial unloads.
        /// </summary>
        Tuple<Rectanglef, float> GetDemoRect()
        {
            Rectanglef compRect = PlatformSpec.CompRect;
            Sizef macroSize = PlatformSpec.HelpMacroSize;
            float scale = Math.Min(compRect.Width / macroSize.Width, compRect.Height / macroSize.Height) * 0.9f;
            float width = macroSize.Width * scale;
            float height = macroSize.Height * scale;

            PlatformSpec.AddDemoScale = scale;
            PlatformSpec.IsAddDemoScale = true;
            return Tuple.Create(new Rectanglef(compRect.X + (compRect.Width - width) / 2, compRect.Y + (compRect.Height - height) / 2, width, height), scale);
        }

        /// <summary>
        /// Plays the macro over the tool just opened in rect (the demo area, unscaled); clean resets
        /// the tool when the tutorial ends, and cancelButton, the tool's Cancel, stops it.
        /// </summary>
        void AddTouchMacroComp(Action clean, string macroName, Rectanglef rect, float scale, UIButtonView cancelButton)
        {
            macro = new TouchMacroComp(Game, rect, macroName, clean, cancelButton) { AddScale = scale };
            macro.DrawOrder = 150;
            Game.Components.Add(macro);
            macro.Initialize();
        }

        /// <summary>
        /// Opens the function's tool. A pro function for a user who is not pro opens the in-app
        /// dialog instead. Nothing opens while the dialog is on screen.
        /// </summary>
        void StartComponent(string funcString, bool isPro)
        {
            if (IsInAppDialogInScreen)
                return;
            if (isPro && !PlatformSpec.IsPro)
            {
                AddInAppDialog(funcString);
                return;
            }

            StartFunction(funcString);
        }

        /// <summary>
        /// Opens the function's tool: on the picture, or in tutorial mode on helpImage with the
        /// macro macroName. False for a function without a tool (the menu stays).
        /// </summary>
        bool StartFunction(string funcString, Texture2D helpImage = null, string macroName = "")
        {
            switch (funcString)
            {
                // Each group's functions, opened by the Start methods of its FunctionsMenuComp.*Tools.cs piece.
                #region Transform
                case "Stretch": StartStretchComp(helpImage, macroName); break;
                case "Fluid": StartFluidComp(helpImage, macroName); break;
                case "Crop": StartCropComp(helpImage, macroName); break;
                case "Perspective": StartPerspectiveComp(helpImage, macroName); break;
                case "Rotate": StartRotateComp(helpImage, macroName); break;
                case "PolarCoord": StartPolarCoordComp(helpImage, macroName); break;
                case "Kaleidoscope": StartKaleidoscopeComp(helpImage, macroName); break;
                case "Straighten": StartStraightenComp(helpImage, macroName); break;
                case "SquareFit": StartSquareFitComp(helpImage, macroName); break;
                #endregion
                #region Retouch
                case "Mozaic": StartMozaicComp(helpImage, macroName); break;
                case "Smooth": StartSmoothComponent(helpImage, macroName); break;
                case "Whiten": StartWhitenComponent(helpImage, macroName); break;
                case "Detail": StartDetailComponent(helpImage, macroName); break;
                case "MakeUp": StartMakeUpComp(helpImage, macroName); break;
                case "Clone": StartCloneComp(helpImage, macroName); break;
                case "Body": StartBodyComp(helpImage, macroName); break;
                case "BodyCurves": StartBodyCurvesComp(helpImage, macroName); break;
                case "Tattoo": StartTattooComp(helpImage, macroName); break;
                #endregion
                #region Retouch and Colors
                case "DodgeBurn": StartDodgeBurnComp(helpImage, macroName); break;
                case "Defocus": StartDefocusComp(helpImage, macroName); break;
                case "ReShape": StartReShapeComp(helpImage, macroName); break;
                case "ColorSplash": StartColorSplashComponent(helpImage, macroName); break;
                case "RedEye": StartRedEyeComp(helpImage, macroName); break;
                case "ChannelMixer": StarChannelMixerComp(helpImage, macroName); break;
                case "Sharpen": StartSharpenComp(helpImage, macroName); break;
                case "Hdr": StartHDRComp(helpImage, macroName); break;
                case "HighLightShadows": StartHighLightShadowsComp(helpImage, macroName); break;
                case "Vibrance": StartVibranceComponent(helpImage, macroName); break;
                #endregion
                #region Colors and Brushes, and the Overlays' Blender
                case "Lighting": StarLightingComp(helpImage, macroName); break;
                case "Filters": StartLookUpsComp(helpImage, macroName); break;
                case "Levels": StartLevelsComp(helpImage, macroName); break;
                case "Hue": StartHueComp(helpImage, macroName); break;
                case "BrightnessContrast": StartBrightnessContrastComp(helpImage, macroName); break;
                case "Signature": StartSignatureComp(helpImage, macroName); break;
                case "Paint": StartPaintBrushComp(PaintBrushes, true, true, true, true, true, true, true, helpImage, macroName); break;
                case "FunnyBrushes": StartPaintBrushComp(FunnyBrushes, true, false, false, false, true, true, true, helpImage, macroName); break;
                case "GlowLine": StartPaintBrushComp(GlowBrushes, true, false, true, true, true, true, true, helpImage, macroName); break;
                case "Blender": StartBlenderComp(helpImage, macroName); break;
                case "Weather": case "SeaGull": case "Petals": case "Bokeh": case "Confeti":
                case "Dandelion": case "Flares": case "Money": case "Shapes": case "Bubble":
                    var particleFunc = ParticleFuncs[funcString];
                    StartParticleComp(particleFunc.Ratios[0], particleFunc.Ratios[1], particleFunc.Ratios[2], particleFunc.Ratios[3], particleFunc.Particles, helpImage, macroName);
                    break;
                #endregion
                #region Overlays
                case "LensFlare": StartLensFlareComp(helpImage, macroName); break;
                case "Gradient": StartGradientComp(helpImage, macroName); break;
                case "Grunge": StartGrungeComp(helpImage, macroName); break;
                case "LightLeaks": StartLightLeaksComp(helpImage, macroName); break;
                case "Vignette": StarVignetteComp(helpImage, macroName); break;
                case "Mask": StartMaskComp(helpImage, macroName); break;
                case "Frames": StarFramesComp(helpImage, macroName); break;
                case "Doddle": StartDoddleComp(helpImage, macroName); break;
                case "Borders": StarBordersComp(helpImage, macroName); break;
                #endregion
                default:
                    return false;
            }
            return true;
        }

        /// <summary>A tap on the slider's selected function chooses it.</summary>
        void SliderMenu_SelectionChanged(object sender, ItemSelectedEventArgs e)
        {
            IsSliderMenuNeverClicked = false;
            ClickAnimation[SelectedGroup] = SliderMenu.IsClickAnimation = false;
            StartComponent(LstFuncs[SelectedGroup].Value[e.Index], LstPro[SelectedGroup].Value[e.Index]);
        }

        void StartFromHereAnimationForMenu_Finished(object sender, EventArgs e)
        {
            TextViewForMenu.FadeCloseAnimation();
        }

        #endregion

        #region In-app dialog

        /// <summary>
        /// Asks the store for the price; the dialog opens when the answer is in.
        /// </summary>
        void AddInAppDialog(string funcString)
        {
            IsInAppDialogInScreen = true;
            InAppFuncString = funcString;

            var game1 = (FaceArt.Game1)Game;
            game1.InAppPriceResult += Game1_InAppPriceResult;
            game1.GetProPrice();
        }

        void Game1_InAppPriceResult(object sender, InAppPriceResultArgs e)
        {
            ((FaceArt.Game1)Game).InAppPriceResult -= Game1_InAppPriceResult;
            ShowInAppDialog(e);
        }

        /// <summary>
        /// After Buy or Restore: a user who is now pro gets the function; otherwise the dialog stays.
        /// </summary>
        void Game1_InAppResult(object sender, InAppResultArgs e)
        {
            ((FaceArt.Game1)Game).InAppResult -= Game1_InAppResult;
            if (PlatformSpec.IsPro)
                CloseInAppDialog();
        }

        /// <summary>
        /// The promotion text with the price over the help picture, and the buttons under it: Buy
        /// (with the store's price), Restore, the free try while PlatformSpec.FreeTry holds, and
        /// Close.
        /// </summary>
        void ShowInAppDialog(InAppPriceResultArgs inAppPrice)
        {
            float margin = PlatformSpec.ItemsMargin;
            float scale = PlatformSpec.Scale;
            float x = ItemsRectf.X / scale + margin * 2;
            float w = ItemsRectf.Width / scale - margin * 4;
            float top = Rt2DTitleAndDesPosBackup.Y / scale;

            uIInAppDialog = new UIPromoComp(Game, new Rectanglef(x, top, w, 0))
            {
                AlignmentMode = AlignmentModes.Top,
                Padding = new Margin(0, 0, 0, 0, scale),
                BorderThickness = 1f * scale,
                CornerRadius = 0.1f,
                BgColor = Color.Transparent,
                ItemsBgColor = Color.White,
                BorderColor = PlatformSpec.UIBorderColor,
                Duralation = 0.5f,
                Delay = 0,
                FullText = FullText
            };
            // The store gives the price in millionths; without an answer the dialog keeps its own.
            if (inAppPrice.PriceResult > 0)
                uIInAppDialog.AppPrice = inAppPrice.PriceResult / 1000000.0;
            uIInAppDialog.DrawOrder = 200;
            Game.Components.Add(uIInAppDialog);
            uIInAppDialog.Initialize();

            Rectanglef dialogRectf = uIInAppDialog.GetRectf();
            float btnHeight = PlatformSpec.PanelHeight;
            float y = dialogRectf.Y + dialogRectf.Height + margin;

            string buyText = Strings.GetString("BuyPro");
            if (!string.IsNullOrEmpty(inAppPrice.LocalizedPriceResult))
                buyText += " " + inAppPrice.LocalizedPriceResult;
            BtnInAppBuy = AddInAppButton(new Rectanglef(x, y, w, btnHeight), buyText, false);
            BtnInAppBuy.Clicked += BtnInAppBuy_Clicked;
            y += btnHeight + margin;

            BtnInAppRestore = AddInAppButton(new Rectanglef(x, y, w, btnHeight), Strings.GetString("RestorePurchase"), false);
            BtnInAppRestore.Clicked += BtnInAppRestore_Clicked;
            y += btnHeight + margin;

            if (PlatformSpec.FreeTry)
            {
                BtnInAppFreeTry = AddInAppButton(new Rectanglef(x, y, w, btnHeight), Strings.GetString("FreeTry"), false);
                BtnInAppFreeTry.Clicked += BtnInAppFreeTry_Clicked;
                y += btnHeight + margin;
            }

            // Made after the menu's own close button, so on Back its handler runs last and the
            // menu's close sees the dialog still open and leaves the menu alone.
            BtnInAppClose = AddInAppButton(new Rectanglef(x, y, w, btnHeight), Strings.GetString("Close"), true);
            BtnInAppClose.Clicked += BtnInAppClose_Clicked;
        }

        UIButtonView AddInAppButton(Rectanglef rectf, string text, bool isBackButton)
        {
            UIButtonView btn = new UIButtonView(Game, rectf, SwitchModes.OneTime, null, null, ButtonContentModes.Horizontal, text)
            {
                IsBackButton = isBackButton,
                CornerRadius = 1,
                BorderThickness = 1f * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.4f,
                MaxIconWidthRatio = 0.4f,
                MaxIconHeightRatio = 0.4f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = TextColor,
                ItemsBgColor = Color.White,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor
            };
            btn.Initialize();
            btn.DrawOrder = 200;
            Game.Components.Add(btn);
            btn.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - btn.Rectf.Y), Vector2.Zero, 0.5f, 0, false, false);
            return btn;
        }

        void BtnInAppBuy_Clicked(object sender, EventArgs e)
        {
            var game1 = (FaceArt.Game1)Game;
            game1.InAppResult += Game1_InAppResult;
            game1.PurchaseInApp();
        }

        void BtnInAppRestore_Clicked(object sender, EventArgs e)
        {
            var game1 = (FaceArt.Game1)Game;
            game1.InAppResult += Game1_InAppResult;
            game1.RestoreInApp();
        }

        /// <summary>The user is pro for this session only; the function opens.</summary>
        void BtnInAppFreeTry_Clicked(object sender, EventArgs e)
        {
            PlatformSpec.FreeTryForThisSession();
            CloseInAppDialog();
        }

        void BtnInAppClose_Clicked(object sender, EventArgs e)
        {
            CloseInAppDialog();
        }

        /// <summary>
        /// Slides the dialog out. If the user has become pro, the pro marks go from the slider and
        /// the function the dialog was opened for starts.
        /// </summary>
        void CloseInAppDialog()
        {
            uIInAppDialog.ComponentCloseAnimation();
            UIButtonView[] buttons = new UIButtonView[] { BtnInAppBuy, BtnInAppRestore, BtnInAppFreeTry, BtnInAppClose };
            foreach (UIButtonView btn in buttons)
            {
                if (btn == null)
                    continue;
                btn.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1f, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - btn.Rectf.Y), 0.4f, 0, true, true);
            }
            BtnInAppBuy.Clicked -= BtnInAppBuy_Clicked;
            BtnInAppRestore.Clicked -= BtnInAppRestore_Clicked;
            if (BtnInAppFreeTry != null)
                BtnInAppFreeTry.Clicked -= BtnInAppFreeTry_Clicked;
            BtnInAppClose.Clicked -= BtnInAppClose_Clicked;
            BtnInAppBuy = BtnInAppRestore = BtnInAppFreeTry = BtnInAppClose = null;
            IsInAppDialogInScreen = false;

            if (PlatformSpec.IsPro)
            {
                UpdateHelpImageAndDesc(true, false);
                StartComponent(InAppFuncString, true);
            }
        }

        #endregion
    }
}
