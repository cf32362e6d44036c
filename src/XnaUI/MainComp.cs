using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// The main screen: the photo fitted above a row of three buttons, main menu, functions menu and
    /// save. Its parts are separate game components that slide in; a choice slides them out and the
    /// chosen event is raised from Unload, after the closing animation. Save closes the screen only
    /// once PlatformSpec reports the picture saved.
    /// </summary>
    public class MainComp : DrawableGameComponent
    {
        #region Variable Region

        SpriteBatch SBatch;

        Texture2D Text2dSource;
        Texture2D Text2dOrj;

        UIImageView ImageView;
        UIButtonView BtnMainMenu;
        UIButtonView BtnFuncsMenu;
        UIButtonView BtnSave;

        float Duralation = 1f;
        float Delay = 0f;

        XNAAnimation.FloatAnimation CloseAnimation;

        /// <summary>
        /// Which event Unload raises. Null (the start value, and what ForceExit sets) raises none.
        /// </summary>
        CloseModes CloseMode = CloseModes.Null;

        enum CloseModes : byte
        {
            MainMenu = 0,
            FuncsMenu = 1,
            SaveMenu = 2,
            Null = 3,
        }

        #endregion

        #region Property Region

        public Rectanglef Rectf { get; private set; }
        public Rectanglef ItemsRectf { get; private set; }

        public bool IsDisposing { get; private set; }

        public bool IsImageOpenned = false;
        /// <summary>An edited picture gets the save button in the "next" colour.</summary>
        public bool IsImageModified = false;

        /// <summary>Add this value to the rectangle when the content must fit inside paddings.</summary>
        public Margin Padding;

        #endregion

        #region Event Handler Region

        public event EventHandler MainMenuClicked;
        public event EventHandler FuncsMenuClicked;
        public event EventHandler SaveMenuClicked;

        /// <summary>
        /// Raised with the new texture when the picture the main screen shows is replaced; Game1
        /// takes it as the current result.
        /// </summary>
        public static event EventHandler<ImageSizeChangedEventArgs> ImageChanged;

        #endregion

        /// <summary>
        /// rect is in unscaled units. The textures current at construction are shown: text2DSource,
        /// and text2DOrj while the picture is held.
        /// </summary>
        public MainComp(Game game, Rectanglef rect, ref Texture2D text2DSource, ref Texture2D text2DOrj)
            : base(game)
        {
            Rectf = rect;
            Text2dSource = text2DSource;
            Text2dOrj = text2DOrj;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Returns Rectf in unscaled units, undoing the Scale applied at the end of LoadContent.
        /// </summary>
        public Rectanglef GetRectf()
        {
            return new Rectanglef(Rectf.X / PlatformSpec.Scale, Rectf.Y / PlatformSpec.Scale,
                Rectf.Width / PlatformSpec.Scale, Rectf.Height / PlatformSpec.Scale);
        }

        #region Content Load Method Region

        /// <summary>
        /// The parts are laid out in unscaled units (each scales itself); Rectf and ItemsRectf are
        /// scaled at the end.
        /// </summary>
        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            // Marks the main screen as the active one while it is shown; ComponentCloseAnimation
            // clears it.
            PlatformSpec.IsActiveCompIsMainComp = true;

            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y,
                Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            CloseAnimation = new FloatAnimation();

            float BtnSz = PlatformSpec.BeforeAfterButtonSize * 1.3f;
            float Margin = PlatformSpec.ItemsMargin;
            // The buttons sit on the bottom row, one margin above the inner bottom edge; the photo
            // takes the space above them.
            float BtnY = ItemsRectf.Y + ItemsRectf.Height - (BtnSz + Margin);

            if (IsImageOpenned && Text2dSource != null)
            {
                Rectanglef ImageRectf = new Rectanglef(ItemsRectf.X + Margin, ItemsRectf.Y + Margin,
                    ItemsRectf.Width - Margin * 2, BtnY - Margin * 2 - ItemsRectf.Y);

                ImageView = new UIImageView(Game, ImageRectf, ref Text2dSource, ref Text2dOrj)
                {
                    IsInitWithFadeAnimation = true,
                    FadeAnimDuralation = 0.5f,
                    BgColor = Color.Transparent,
                    MinScaleMultiply = 1,
                    MaxScale = 1,
                };
                ImageView.Initialize();
                ImageView.DrawOrder = 1;
                Game.Components.Add(ImageView);
            }

            // Main menu at the left end, functions menu in the middle, save at the right end.
            Rectanglef BtnMainMenuRectf = new Rectanglef(ItemsRectf.X + Margin, BtnY, BtnSz, BtnSz);
            BtnMainMenu = CreateButton(BtnMainMenuRectf, "Content/ComponentIcons/Menu.png", Strings.GetString("Menu"), PlatformSpec.UIItemsBgColor);
            BtnMainMenu.Clicked += BtnMainMenu_Clicked;

            // Editing and saving need a picture.
            if (IsImageOpenned)
            {
                Rectanglef BtnFuncsMenuRectf = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - BtnSz / 2, BtnY, BtnSz, BtnSz);
                BtnFuncsMenu = CreateButton(BtnFuncsMenuRectf, "Content/ComponentIcons/Edit.png", Strings.GetString("Edit"), PlatformSpec.UIItemsBgColor);
                BtnFuncsMenu.Clicked += BtnFuncsMenu_Clicked;

                Rectanglef BtnSaveRectf = new Rectanglef(ItemsRectf.X + ItemsRectf.Width - (BtnSz + Margin), BtnY, BtnSz, BtnSz);
                BtnSave = CreateButton(BtnSaveRectf, "Content/ComponentIcons/Save.png", Strings.GetString("Save"),
                    IsImageModified ? PlatformSpec.UINextButtonColor : PlatformSpec.UIItemsBgColor);
                BtnSave.Clicked += BtnSave_Clicked;
            }

            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);

            ComponentOpenAnimation();
            base.LoadContent();
        }

        UIButtonView CreateButton(Rectanglef rectf, string iconPath, string text, Color itemsBgColor)
        {
            UIButtonView button = new UIButtonView(Game, rectf, SwitchModes.OneTime, iconPath, null, ButtonContentModes.IconWithText, text)
            {
                BlockMultiTouchDuralation = 0.5f,
                CornerRadius = 0.5f,
                BorderThickness = 1f * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.22f,
                MaxIconWidthRatio = 0.55f,
                MaxIconHeightRatio = 0.7f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = itemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor
            };
            button.Initialize();
            button.DrawOrder = 2;
            Game.Components.Add(button);
            return button;
        }

        #endregion

        #region Component Animation

        /// <summary>
        /// Each part grows from scale 0 to 1 and rises from just below the screen to its place.
        /// </summary>
        void ComponentOpenAnimation()
        {
            if (ImageView != null)
                ImageView.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1f,
                    new Vector2(0, PlatformSpec.RealResolution.Height - ImageView.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false, false);

            BtnMainMenu.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1f,
                new Vector2(0, PlatformSpec.RealResolution.Height - BtnMainMenu.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            if (IsImageOpenned)
            {
                BtnFuncsMenu.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1f,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnFuncsMenu.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);
                BtnSave.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1f,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnSave.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);
            }
        }

        /// <summary>
        /// Slides every part down off the screen (each unloads itself at the end) and unloads this
        /// screen 0.2 s after them, which raises the chosen event. A second call only keeps the
        /// CloseMode set before it.
        /// </summary>
        public void ComponentCloseAnimation()
        {
            if (IsDisposing)
                return;

            float Duralation = 0.4f;
            // Cleared at the start of the close: from here on the main screen is not the active one.
            PlatformSpec.IsActiveCompIsMainComp = false;

            if (ImageView != null)
                ImageView.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1f, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - ImageView.Rectf.Y), Duralation, Delay, true, true, false);

            BtnMainMenu.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1f, 0.8f, Vector2.Zero,
                new Vector2(0, PlatformSpec.RealResolution.Height - BtnMainMenu.Rectf.Y), Duralation, Delay, true, true);

            if (IsImageOpenned)
            {
                BtnFuncsMenu.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1f, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnFuncsMenu.Rectf.Y), Duralation, Delay, true, true);
                BtnSave.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1f, 0.8f, Vector2.Zero,
                    new Vector2(0, PlatformSpec.RealResolution.Height - BtnSave.Rectf.Y), Duralation, Delay, true, true);
            }

            IsDisposing = true;
            CloseAnimation.Init(0, 1f, Linear.EaseNone, Duralation + 0.2f, false, false, Delay);
            CloseAnimation.Finished += CloseAnimation_Finished;
        }

        void CloseAnimation_Finished(object sender, EventArgs e)
        {
            Unload();
        }

        #endregion

        /// <summary>
        /// Only the close timer runs here; the parts handle their own touches.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (CloseAnimation.IsAnimation)
                CloseAnimation.Update(gameTime);

            if (IsDisposing)
                return;

            base.Update(gameTime);
        }

        #region Events

        /// <summary>
        /// Closes with the animation but raises no event (Game1 calls it when a picture comes in
        /// from another app and then shows a new main screen).
        /// </summary>
        public void ForceExit()
        {
            CloseMode = CloseModes.Null;

            ComponentCloseAnimation();
        }

        void BtnMainMenu_Clicked(object sender, EventArgs e)
        {
            CloseMode = CloseModes.MainMenu;

            ComponentCloseAnimation();
        }

        void BtnFuncsMenu_Clicked(object sender, EventArgs e)
        {
            CloseMode = CloseModes.FuncsMenu;

            ComponentCloseAnimation();
        }

        /// <summary>
        /// PlatformSpec.Save writes the picture and raises ImageSaved on success. Without the storage
        /// permission it asks for it and returns; the answer calls Save again, which then raises
        /// ImageSaved. A failed save shows its message and the screen stays.
        /// </summary>
        void BtnSave_Clicked(object sender, EventArgs e)
        {
            PlatformSpec.ImageSaved -= PlatformSpec_ImageSaved;
            PlatformSpec.ImageSaved += PlatformSpec_ImageSaved;

            PlatformSpec.Save();
        }

        void PlatformSpec_ImageSaved(object sender, PathEventArgs e)
        {
            PlatformSpec.ImageSaved -= PlatformSpec_ImageSaved;

            CloseMode = CloseModes.SaveMenu;

            ComponentCloseAnimation();
        }

        #endregion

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

        void ClearAllDelegatesOfTheEventHandler()
        {
            if (MainMenuClicked != null)
                foreach (Delegate d in MainMenuClicked.GetInvocationList())
                    MainMenuClicked -= (EventHandler)d;

            if (FuncsMenuClicked != null)
                foreach (Delegate d in FuncsMenuClicked.GetInvocationList())
                    FuncsMenuClicked -= (EventHandler)d;

            if (SaveMenuClicked != null)
                foreach (Delegate d in SaveMenuClicked.GetInvocationList())
                    SaveMenuClicked -= (EventHandler)d;
        }

        /// <summary>
        /// Runs when CloseAnimation finishes. The screen is removed before the event is raised, so a
        /// handler that opens another screen sees this one gone. Only the event CloseMode picks is
        /// raised.
        /// </summary>
        public void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);
            PlatformSpec.ImageSaved -= PlatformSpec_ImageSaved;

            switch (CloseMode)
            {
                case CloseModes.MainMenu:
                    if (MainMenuClicked != null)
                        MainMenuClicked.Invoke(this, null);
                    break;
                case CloseModes.FuncsMenu:
                    if (FuncsMenuClicked != null)
                        FuncsMenuClicked.Invoke(this, null);
                    break;
                case CloseModes.SaveMenu:
                    if (SaveMenuClicked != null)
                        SaveMenuClicked.Invoke(this, null);
                    break;
            }

            ClearAllDelegatesOfTheEventHandler();
            CloseAnimation.Unload();
            base.Dispose();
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
