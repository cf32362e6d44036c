/*
 * Builds a slide-up menu: LoadContent stacks a column of UIButtonView components bottom-aligned
 * inside the padded rectangle, choosing the optional rows from PlatformSpec flags and
 * IsImageOpenned, then starts an elastic slide-in. A button click records a CloseModes value and
 * calls ComponentCloseAnimation, which slides the buttons back down while a linear CloseAnimation
 * timer runs slightly longer. When that timer finishes, Unload removes this component and raises
 * the public event for the recorded mode, then drops all subscribers. The shared
 * PlatformSpec.IsActiveCompIsMainMenuComp flag is set when content loads and cleared when closing
 * starts.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

using Color = Microsoft.Xna.Framework.Color;
using System.Collections.Generic;
using XNAAnimation;

using System;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Has no drawing of its own; the buttons it creates are separate game components, and this
    /// class only lays them out, animates them and turns their clicks into events.
    /// </summary>
    public class MainMenuComp : DrawableGameComponent
    {
        SpriteBatch SBatch;

        /// <summary>
        /// Holds the constructor rectangle unscaled until LoadContent or ReSize multiplies it by
        /// PlatformSpec.Scale; after that GetRectf gives back the unscaled form.
        /// </summary>
        public Rectanglef Rectf { get; private set; }

        /// <summary>
        /// Rectf inset by Padding; rows are placed from its unscaled value, and it is scaled only
        /// after the buttons exist.
        /// </summary>
        public Rectanglef ItemsRectf { get; private set; }

        /// <summary>
        /// Set once ComponentCloseAnimation starts; from then on Update only advances
        /// CloseAnimation and skips base.Update.
        /// </summary>
        public bool IsDisposing { get; private set; }

        /// <summary>
        /// Each event is raised from Unload after the close animation, matching CloseMode; handlers
        /// receive this component as sender and null event args.
        /// </summary>
        public event EventHandler CameraClicked;
        public event EventHandler CloseImageClicked;
        public event EventHandler LibraryClicked;
        /// <summary>
        /// Also raised straight from the click, without closing, when
        /// PlatformSpec.IsRateClosesMainComp is false.
        /// </summary>
        public event EventHandler RateClicked;
        /// <summary>
        /// Also raised straight from the click, without closing, when
        /// PlatformSpec.IsMoreAppsClosesMainComp is false.
        /// </summary>
        public event EventHandler MoreAppsClicked;
        public event EventHandler CloseClicked;

        Texture2D Text2dResult;

        /// <summary>
        /// Chooses which event Unload raises; it stays UseAs until a button or ForceExit changes
        /// it, and Unload raises nothing for UseAs.
        /// </summary>
        private CloseModes CloseMode = CloseModes.UseAs;
        /// <summary>
        /// Read once when the component is constructed, so the more-apps row and the row count use
        /// that value even if the platform flag changes later.
        /// </summary>
        private bool IsMoreAppsAvailable = PlatformSpec.IsMoreAppsAvailable;
        private int TCollectionIndex = -1;
        UIButtonView BtnCamera;
        UIButtonView BtnLibrary;
        UIButtonView BtnCloseImage;
        UIButtonView BtnRate;
        UIButtonView BtnFeedBack;
        UIButtonView BtnMoreApps;
        UIButtonView BtnCopyClipboard;
        UIButtonView BtnPasteFromClipboard;
        UIButtonView BtnClose;

        /// <summary>
        /// Duration given to the open animations; ComponentCloseAnimation uses its own local 0.4
        /// instead. Delay is never assigned, so it stays 0 for every animation.
        /// </summary>
        private float Duralation = 1f,
                     Delay;

        /// <summary>
        /// Timer only: runs 0 to 1 linearly during closing, and its Finished event calls Unload
        /// once the buttons have slid away.
        /// </summary>
        XNAAnimation.FloatAnimation CloseAnimation;

        /// <summary>
        /// Midpoint of the scaled ItemsRectf, recomputed whenever ItemsRectf is rebuilt.
        /// </summary>
        Vector2 Center;

        bool _IsDontTouch;
        public bool IsDontTouch
        {
            get
            {
                return _IsDontTouch;
            }
            set
            {
                _IsDontTouch = value;
            }
        }
        public bool IsComponentAnimation;
        /// <summary>
        /// When false, only the camera and library rows are built, and the close-image, rate,
        /// feedback, more-apps and close buttons stay null; it must be set before LoadContent runs.
        /// </summary>
        public bool IsImageOpenned = false;

        /// <summary>Add this value to the rectangle when you want the content to fit inside to slidingmenu paddings.</summary>
        public Margin Padding;

        /// <summary>
        /// UseAs is the starting value and Null is set by ForceExit; the switch in Unload has no
        /// case for either, so both close the menu silently.
        /// </summary>
        private enum CloseModes : byte
        {
            Camera = 0,
            Library = 1,
            Rate = 2,
            MoreApps = 3,
            Close = 4,
            CloseImage = 5,
            UseAs = 6,
            Null = 7,
        }

        /// <summary>
        /// Only stores the arguments; no button exists until the game calls LoadContent. The
        /// texture is passed by ref, but only its current reference is kept, so a later
        /// reassignment of the caller's variable is not seen here.
        /// </summary>
        public MainMenuComp(Game game, Rectanglef rect, ref Texture2D text2dResult)
            : base(game)
        {
            Text2dResult = text2dResult;
            Rectf = rect;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Divides each part of Rectf by PlatformSpec.Scale, undoing the scaling done in
        /// LoadContent or ReSize. Example: Scale 2 and a scaled Rectf of 0,0,960,1600 return
        /// 0,0,480,800.
        /// </summary>
        public Rectanglef GetRectf()
        {
            return new Rectanglef(
                Rectf.X / PlatformSpec.Scale,
                Rectf.Y / PlatformSpec.Scale,
                Rectf.Width / PlatformSpec.Scale,
                Rectf.Height / PlatformSpec.Scale);
        }
        protected override void LoadContent()
        {
            // SpriteBatch must already be registered in Game.Services; GetService returns null
            // when it is not.
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            PlatformSpec.IsActiveCompIsMainMenuComp = true;


            // The inset uses the unscaled Rectf, so Padding is in the same unscaled units.
            // Example: Rectf 0,0,480,800 with padding 10 on every side gives 10,10,460,780.
            ItemsRectf = new Rectanglef(
                Padding.Left + Rectf.X,
                Padding.Top + Rectf.Y,
                Rectf.Width - (Padding.Left + Padding.Right),
                Rectf.Height - (Padding.Top + Padding.Bottom));

            CloseAnimation = new FloatAnimation();

            // Every row is as tall as the square close button, so RowHeight and BtnHeight are
            // interchangeable in the height sum below.
            float BtnHeight = PlatformSpec.BeforeAfterButtonSize;

            float RowHeight = BtnHeight;
            // The border width is scaled here, so it grows with PlatformSpec.Scale, unlike the
            // unscaled row positions.
            float BorderThickness = 1f * PlatformSpec.Scale;
            float PanelHeight = PlatformSpec.PanelHeight;
            float Spacing = PlatformSpec.ItemsMargin;

            // Starts at 6 slots with more apps, else 5, and drops one for each hidden rate, camera
            // or feedback row. Example: more apps on, rate hidden, camera and feedback shown gives
            // 6 - 1 = 5.
            int ItemsCount = IsMoreAppsAvailable ? 6 : 5;
            bool IsRateShown = !PlatformSpec.IsRated && (PlatformSpec.IsBuiltInShare || !PlatformSpec.IsShareSupported);
            ItemsCount = IsRateShown ? ItemsCount : ItemsCount - 1;
            ItemsCount = PlatformSpec.IsCameraAvailable ? ItemsCount : ItemsCount - 1;
            ItemsCount = PlatformSpec.IsShowFeedBack ? ItemsCount : ItemsCount - 1;

            // Places the first row so that ItemsCount rows, the close button and seven margins
            // fill the items area up to its bottom edge. Example: items Y 10, height 780, row 50,
            // margin 10, count 5: 790 - (250 + 50 + 70) = 420.
            float BtnRectfY = ItemsRectf.Y + ItemsRectf.Height - (RowHeight * ItemsCount + BtnHeight + PlatformSpec.ItemsMargin * 7f);

            // Right icon margin, text size and right icon size are shared by every list row so
            // they look alike.
            float RightIconMargin = PanelHeight * 1.5f;
            float TextScaleHeightRatio = 0.4f;
            float MaxRightIconHeightRatio = 0.4f;

            if (PlatformSpec.IsCameraAvailable)
            {
                // The row is widened by one border thickness on each side, so its left and right
                // borders fall just outside the items area.
                Rectanglef BtnCameraRectf = new Rectanglef(ItemsRectf.X -
                    BorderThickness, BtnRectfY, ItemsRectf.Width + BorderThickness * 2, RowHeight);

                BtnCamera = new UIButtonView(Game, BtnCameraRectf, SwitchModes.OneTime,
                 "Content/ComponentIcons/Camera.png", null, ButtonContentModes.IconOnLeft,
                 Strings.GetString("Camera"))
                {
                    CornerRadius = 0,
                    TextAlignment = TextAlignments.Left,
                    BorderThickness = BorderThickness,
                    TextScaleHeightRatio = TextScaleHeightRatio,
                    MaxIconWidthRatio = 0.5f,
                    MaxIconHeightRatio = 0.5f,
                    MaxRightIconHeightRatio = MaxRightIconHeightRatio,
                    RightIconMargin = RightIconMargin,
                    IconCenterIsCornerRadius = false,
                    BgColor = Color.Transparent,
                    TextColor = PlatformSpec.UITextColor,
                    ItemsBgColor = PlatformSpec.UIItemsBgColor,
                    BorderColor = PlatformSpec.UIBorderColor,
                    ThumbColor = PlatformSpec.UIThumbColor
                };

                // Each button is initialized by hand and added to Game.Components, so the game
                // updates and draws it on its own; the Clicked handler is the only link back to
                // this menu.
                BtnCamera.Initialize();
                Game.Components.Add(BtnCamera);
                BtnCamera.Clicked += BtnCamera_Clicked;

                // Moves down one row plus spacing; the row after camera starts with no step of its
                // own.
                BtnRectfY += RowHeight + Spacing;
            }

            // The library row is built on every platform; when no image is open it is the last
            // item in the menu.
            Rectanglef BtnLibraryRectf = new Rectanglef(ItemsRectf.X - BorderThickness,
                BtnRectfY, ItemsRectf.Width + BorderThickness * 2, RowHeight);

            string PhotoLibraryString = Strings.GetString("PhotoLibrary");

            BtnLibrary = new UIButtonView(Game, BtnLibraryRectf, SwitchModes.OneTime,
                 "Content/ComponentIcons/Library.png", null, ButtonContentModes.IconOnLeft,
                 PhotoLibraryString)
            {
                CornerRadius = 0,
                TextAlignment = TextAlignments.Left,
                BorderThickness = BorderThickness,
                TextScaleHeightRatio = TextScaleHeightRatio,
                MaxIconWidthRatio = 0.5f,
                MaxIconHeightRatio = 0.5f,
                MaxRightIconHeightRatio = MaxRightIconHeightRatio,
                RightIconMargin = RightIconMargin,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor
            };

            BtnLibrary.Initialize();
            Game.Components.Add(BtnLibrary);
            BtnLibrary.Clicked += BtnLibrary_Clicked;


            // Every row from here on exists only while an image is open, and each one steps
            // BtnRectfY down before placing itself.
            if (IsImageOpenned)
            {
                BtnRectfY += RowHeight + Spacing;

                Rectanglef BtnCloseImageRectf = new Rectanglef(ItemsRectf.X - BorderThickness,
                    BtnRectfY, ItemsRectf.Width + BorderThickness * 2, RowHeight);

                BtnCloseImage = new UIButtonView(Game, BtnCloseImageRectf, SwitchModes.OneTime,
								 "Content/ComponentIcons/Cancel.png", null, ButtonContentModes.IconOnLeft,
                                 Strings.GetString("CloseThisImage"))
                {
                    CornerRadius = 0,
                    TextAlignment = TextAlignments.Left,
                    BorderThickness = BorderThickness,
                    TextScaleHeightRatio = TextScaleHeightRatio,
                    MaxIconWidthRatio = 0.5f,
                    MaxIconHeightRatio = 0.5f,
                    MaxRightIconHeightRatio = MaxRightIconHeightRatio,
                    RightIconMargin = RightIconMargin,
                    IconCenterIsCornerRadius = false,
                    BgColor = Color.Transparent,
                    TextColor = PlatformSpec.UITextColor,
                    ItemsBgColor = PlatformSpec.UIItemsBgColor,
                    BorderColor = PlatformSpec.UIBorderColor,
                    ThumbColor = PlatformSpec.UIThumbColor
                };

                BtnCloseImage.Initialize();
                Game.Components.Add(BtnCloseImage);
                BtnCloseImage.Clicked += new EventHandler(BtnCloseImage_Clicked);

                // IsRateShown needs the app to be unrated and either built-in sharing or no
                // sharing support; the same value also lowered ItemsCount above.
                if (IsRateShown)
                {
                    BtnRectfY += RowHeight + Spacing;

                    Rectanglef BtnRateRectf = new Rectanglef(ItemsRectf.X - BorderThickness,
                        BtnRectfY, ItemsRectf.Width + BorderThickness * 2, RowHeight);

                    BtnRate = new UIButtonView(Game, BtnRateRectf, SwitchModes.OneTime,
								 "Content/ComponentIcons/Rate.png", null, ButtonContentModes.IconOnLeft,
								 Strings.GetString("RateThisApp"))
                    {
                        CornerRadius = 0,
                        TextAlignment = TextAlignments.Left,
                        BorderThickness = BorderThickness,
                        TextScaleHeightRatio = TextScaleHeightRatio,
                        MaxIconWidthRatio = 0.5f,
                        MaxIconHeightRatio = 0.5f,
                        MaxRightIconHeightRatio = MaxRightIconHeightRatio,
                        RightIconMargin = RightIconMargin,
                        IconCenterIsCornerRadius = false,
                        BgColor = Color.Transparent,
                        TextColor = PlatformSpec.UITextColor,
                        ItemsBgColor = PlatformSpec.UIItemsBgColor,
                        BorderColor = PlatformSpec.UIBorderColor,
                        ThumbColor = PlatformSpec.UIThumbColor
                    };

                    BtnRate.Initialize();
                    Game.Components.Add(BtnRate);
                    BtnRate.Clicked += new EventHandler(BtnRate_Clicked);
                }

                // The feedback row does not close the menu; its click only calls
                // PlatformSpec.SendFeedBack.
                if (PlatformSpec.IsShowFeedBack)
                {
                    BtnRectfY += RowHeight + Spacing;

                    Rectanglef BtnFeedBackRectf = new Rectanglef(ItemsRectf.X - BorderThickness,
                        BtnRectfY, ItemsRectf.Width + BorderThickness * 2, RowHeight);
                    BtnFeedBack = new UIButtonView(Game, BtnFeedBackRectf, SwitchModes.OneTime,
                         "Content/ComponentIcons/FeedBack.png", null, ButtonContentModes.IconOnLeft,
                         Strings.GetString("FeedBack"))
                    {
                        CornerRadius = 0,
                        TextAlignment = TextAlignments.Left,
                        BorderThickness = BorderThickness,
                        TextScaleHeightRatio = TextScaleHeightRatio,
                        MaxIconWidthRatio = 0.5f,
                        MaxIconHeightRatio = 0.5f,
                        MaxRightIconHeightRatio = MaxRightIconHeightRatio,
                        RightIconMargin = RightIconMargin,
                        IconCenterIsCornerRadius = false,
                        BgColor = Color.Transparent,
                        TextColor = PlatformSpec.UITextColor,
                        ItemsBgColor = PlatformSpec.UIItemsBgColor,
                        BorderColor = PlatformSpec.UIBorderColor,
                        ThumbColor = PlatformSpec.UIThumbColor
                    };

                    BtnFeedBack.Initialize();
                    Game.Components.Add(BtnFeedBack);
                    BtnFeedBack.Clicked += new EventHandler(BtnFeedBack_Clicked);
                }

                // The more-apps flag captured at construction decides this row and its animation.
                if (IsMoreAppsAvailable)
                {
                    BtnRectfY += RowHeight + Spacing;

                    Rectanglef BtnMoreAppsRectf = new Rectanglef(ItemsRectf.X - BorderThickness,
                        BtnRectfY, ItemsRectf.Width + BorderThickness * 2, RowHeight);
                    BtnMoreApps = new UIButtonView(Game, BtnMoreAppsRectf, SwitchModes.OneTime,
                         "Content/ComponentIcons/MoreApps.png", null, ButtonContentModes.IconOnLeft,
                         Strings.GetString("MoreApps"))
                    {
                        CornerRadius = 0,
                        TextAlignment = TextAlignments.Left,
                        BorderThickness = BorderThickness,
                        TextScaleHeightRatio = TextScaleHeightRatio,
                        MaxIconWidthRatio = 0.5f,
                        MaxIconHeightRatio = 0.5f,
                        MaxRightIconHeightRatio = MaxRightIconHeightRatio,
                        RightIconMargin = RightIconMargin,
                        IconCenterIsCornerRadius = false,
                        BgColor = Color.Transparent,
                        TextColor = PlatformSpec.UITextColor,
                        ItemsBgColor = PlatformSpec.UIItemsBgColor,
                        BorderColor = PlatformSpec.UIBorderColor,
                        ThumbColor = PlatformSpec.UIThumbColor
                    };

                    BtnMoreApps.Initialize();
                    Game.Components.Add(BtnMoreApps);
                    BtnMoreApps.Clicked += new EventHandler(BtnMoreApps_Clicked);
                }

                BtnRectfY += RowHeight + Spacing;

                // The close button is a square of BtnHeight, set in from the left edge by Spacing
                // rather than stretched across the row.
                Rectanglef BtnCloseRectf = new Rectanglef(
                    ItemsRectf.X + Spacing, BtnRectfY, BtnHeight, BtnHeight);
                // Created without a text argument, so it shows only the cancel icon; IsBackButton
                // marks it as the back target.
                BtnClose = new UIButtonView(Game, BtnCloseRectf, SwitchModes.OneTime,
                 "Content/ComponentIcons/Cancel.png", null)
                {
                    IsBackButton = true,
                    CornerRadius = 1,
                    BorderThickness = 1f * PlatformSpec.Scale,
                    TextScaleHeightRatio = 0.25f,
                    MaxIconWidthRatio = 0.4f,
                    MaxIconHeightRatio = 0.4f,
                    IconCenterIsCornerRadius = false,
                    BgColor = Color.Transparent,
                    TextColor = Color.White,
                    ItemsBgColor = PlatformSpec.UIItemsBgColor,
                    BorderColor = PlatformSpec.UIBorderColor,
                    ThumbColor = PlatformSpec.UIThumbColor
                };

                BtnClose.Initialize();
                Game.Components.Add(BtnClose);
                BtnClose.Clicked += new EventHandler(BtnClose_Clicked);
            }

            // Scaling comes after the buttons were placed, so row rectangles use unscaled
            // ItemsRectf values while Rectf and ItemsRectf end up scaled.
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
            Center = new Vector2(
                ItemsRectf.X + ItemsRectf.Width / 2,
                ItemsRectf.Y + ItemsRectf.Height / 2);

            // Must follow button creation, since the animation reads each button's Rectf to work
            // out its starting offset.
            ComponentOpenAnimation();
            base.LoadContent();
        }

        /// <summary>
        /// Takes Rectf and, with Padding, ItemsRectf from the given unscaled rectangle, scales both
        /// by Scale and recenters. Buttons already created are not moved.
        /// </summary>
        public void ReSize(Rectanglef rectf)
        {
            // Same inset as LoadContent, taken before scaling. Example: rectf 0,0,480,800, padding
            // 10 on every side, Scale 2 gives ItemsRectf 20,20,920,1560.
            ItemsRectf = new Rectanglef(
                Padding.Left + rectf.X,
                Padding.Top + rectf.Y,
                rectf.Width - (Padding.Left + Padding.Right),
                rectf.Height - (Padding.Top + Padding.Bottom));

            Rectf = rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
            Center = new Vector2(
                ItemsRectf.X + ItemsRectf.Width / 2,
                ItemsRectf.Y + ItemsRectf.Height / 2);
        }

        /// <summary>
        /// Each button starts shifted down by RealResolution.Height minus its own top, so its top
        /// edge begins at the bottom of the screen, and eases elastically to offset zero. Example:
        /// height 800 and a button at Y 500 start 300 lower.
        /// </summary>
        private void ComponentOpenAnimation()
        {
            // The checks here follow the same conditions used when the buttons were created, so
            // only existing buttons are animated.
            if (PlatformSpec.IsCameraAvailable)
                BtnCamera.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                                0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnCamera.Rectf.Y),
                                Vector2.Zero, Duralation, Delay, false, false);

            BtnLibrary.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                            0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnLibrary.Rectf.Y),
                            Vector2.Zero, Duralation, Delay, false, false);

            if (IsImageOpenned)
            {
                BtnCloseImage.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                                    0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnCloseImage.Rectf.Y),
                                    Vector2.Zero, Duralation, Delay, false, false);

                if (BtnRate != null)
                    BtnRate.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                                    0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnRate.Rectf.Y),
                                    Vector2.Zero, Duralation, Delay, false, false);

                if (BtnFeedBack != null)
                    BtnFeedBack.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                                    0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnFeedBack.Rectf.Y),
                                    Vector2.Zero, Duralation, Delay, false, false);

                // Checks the same flag that decided whether BtnMoreApps was created.
                if (IsMoreAppsAvailable)
                    BtnMoreApps.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                        0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnMoreApps.Rectf.Y),
                        Vector2.Zero, Duralation, Delay, false, false);

                BtnClose.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                                    0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnClose.Rectf.Y),
                                    Vector2.Zero, Duralation, Delay, false, false);
            }
        }
        /// <summary>
        /// Reverses the open motion: each button moves from offset zero down to the bottom of the
        /// screen while the first value goes from 1 to 0.8, with both final flags set, unlike the
        /// open call.
        /// </summary>
        public void ComponentCloseAnimation()
        {
            // This local hides the field, so closing always takes 0.4 whatever Duralation holds.
            float Duralation = 0.4f;
            // Cleared at once, before the buttons have left the screen.
            PlatformSpec.IsActiveCompIsMainMenuComp = false;

            if (PlatformSpec.IsCameraAvailable)
                BtnCamera.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                                1f, 0.8f, Vector2.Zero, new Vector2(0,
                                PlatformSpec.RealResolution.Height - BtnCamera.Rectf.Y),
                                Duralation, Delay, true, true);

            BtnLibrary.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                            1f, 0.8f, Vector2.Zero, new Vector2(0,
                            PlatformSpec.RealResolution.Height - BtnLibrary.Rectf.Y),
                            Duralation, Delay, true, true);

            if (IsImageOpenned)
            {
                BtnCloseImage.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                                    1f, 0.8f, Vector2.Zero, new Vector2(0,
                                    PlatformSpec.RealResolution.Height - BtnCloseImage.Rectf.Y),
                                    Duralation, Delay, true, true);

                if (BtnRate != null)
                    BtnRate.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                                    1f, 0.8f, Vector2.Zero, new Vector2(0,
                                    PlatformSpec.RealResolution.Height - BtnRate.Rectf.Y),
                                    Duralation, Delay, true, true);

                if (BtnFeedBack != null)
                    BtnFeedBack.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                                    1f, 0.8f, Vector2.Zero, new Vector2(0,
                                    PlatformSpec.RealResolution.Height - BtnFeedBack.Rectf.Y),
                                    Duralation, Delay, true, true);

                if (IsMoreAppsAvailable)
                    BtnMoreApps.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                        1f, 0.8f, Vector2.Zero, new Vector2(0,
                        PlatformSpec.RealResolution.Height - BtnMoreApps.Rectf.Y),
                        Duralation, Delay, true, true);

                BtnClose.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                                    1f, 0.8f, Vector2.Zero, new Vector2(0,
                                    PlatformSpec.RealResolution.Height - BtnClose.Rectf.Y),
                                    Duralation, Delay, true, true);
            }

            // The timer runs 0.2 longer than the button motion, 0.4 + 0.2 = 0.6, so the buttons
            // finish sliding before Unload removes the menu.
            IsDisposing = true;
            CloseAnimation.Init(0, 1f, Linear.EaseNone, Duralation + 0.2f, false, false, Delay);
            // The handler is attached after Init, on each call to this method.
            CloseAnimation.Finished += CloseAnimation_Finished;

        }


        /// <summary>
        /// Runs when the closing timer completes and hands off to Unload, which raises the chosen
        /// event.
        /// </summary>
        void CloseAnimation_Finished(object sender, EventArgs e)
        {
            Unload();
        }

        /// <summary>
        /// CloseAnimation is advanced before the IsDisposing check, because the timer must keep
        /// running after closing begins for Unload to be reached.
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
        /// Closes with CloseModes.Null, so the menu leaves without raising any of its events.
        /// </summary>
        public void ForceExit()
        {
            CloseMode = CloseModes.Null;

            ComponentCloseAnimation();
        }

        /// <summary>
        /// Like the library and close-image handlers, this defers the event: CameraClicked fires
        /// only from Unload, after the slide-out.
        /// </summary>
        void BtnCamera_Clicked(object sender, EventArgs e)
        {
            CloseMode = CloseModes.Camera;

            ComponentCloseAnimation();
        }

        /// <summary>
        /// When the platform closes the menu for rating, RateClicked waits until Unload; otherwise
        /// it fires now and the menu stays open.
        /// </summary>
        void BtnRate_Clicked(object sender, EventArgs e)
        {
            if (PlatformSpec.IsRateClosesMainComp)
            {
                CloseMode = CloseModes.Rate;
                ComponentCloseAnimation();
            }
            else
            {
                if (RateClicked != null)
                    RateClicked.Invoke(this, null);
            }
        }

        /// <summary>
        /// Leaves CloseMode unchanged and starts no animation, so the menu stays open.
        /// </summary>
        void BtnFeedBack_Clicked(object sender, EventArgs e)
        {
            PlatformSpec.SendFeedBack();
        }

        /// <summary>
        /// Same split as rate: deferred to Unload when the platform closes the menu, immediate
        /// otherwise.
        /// </summary>
        void BtnMoreApps_Clicked(object sender, EventArgs e)
        {
            if (PlatformSpec.IsMoreAppsClosesMainComp)
            {
                CloseMode = CloseModes.MoreApps;
                ComponentCloseAnimation();
            }
            else
            {
                if (MoreAppsClicked != null)
                    MoreAppsClicked.Invoke(this, null);
            }
        }

        /// <summary>
        /// Leads to CloseClicked once the close animation has finished.
        /// </summary>
        void BtnClose_Clicked(object sender, EventArgs e)
        {
            CloseMode = CloseModes.Close;
            ComponentCloseAnimation();
        }

        void BtnCloseImage_Clicked(object sender, EventArgs e)
        {
            CloseMode = CloseModes.CloseImage;

            ComponentCloseAnimation();
        }
        void BtnLibrary_Clicked(object sender, EventArgs e)
        {
            CloseMode = CloseModes.Library;

            ComponentCloseAnimation();
        }

        #endregion

        /// <summary>
        /// Drawing of the rows happens in each button component, so this only forwards to the base.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Unload calls base.Dispose itself after raising its event.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// GetInvocationList returns a separate array, so removing handlers while looping over it
        /// is allowed; events that are already null are skipped.
        /// </summary>
        private void ClearAllDelegatesOfTheEventHandler()
        {
            if (CameraClicked != null)
                foreach (Delegate d in CameraClicked.GetInvocationList())
                    CameraClicked -= (EventHandler)d;

            if (CloseImageClicked != null)
                foreach (Delegate d in CloseImageClicked.GetInvocationList())
                    CloseImageClicked -= (EventHandler)d;

            if (LibraryClicked != null)
                foreach (Delegate d in LibraryClicked.GetInvocationList())
                    LibraryClicked -= (EventHandler)d;

            if (RateClicked != null)
                foreach (Delegate d in RateClicked.GetInvocationList())
                    RateClicked -= (EventHandler)d;

            if (MoreAppsClicked != null)
                foreach (Delegate d in MoreAppsClicked.GetInvocationList())
                    MoreAppsClicked -= (EventHandler)d;

            if (CloseClicked != null)
                foreach (Delegate d in CloseClicked.GetInvocationList())
                    CloseClicked -= (EventHandler)d;
        }
        /// <summary>
        /// Disables, hides and removes this component before raising the event, so handlers run
        /// with the menu already out of Game.Components.
        /// </summary>
        public void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);
            // Exactly one event is raised for Camera, Library, CloseImage, MoreApps, Rate or
            // Close; UseAs and Null fall through with nothing raised.
            switch (CloseMode)
            {
                case CloseModes.Camera:
                    if (CameraClicked != null)
                        CameraClicked.Invoke(this, null);
                    break;
                case CloseModes.Library:
                    if (LibraryClicked != null)
                        LibraryClicked.Invoke(this, null);
                    break;
                case CloseModes.CloseImage:
                    if (CloseImageClicked != null)
                        CloseImageClicked.Invoke(this, null);
                    break;
                case CloseModes.MoreApps:
                    if (MoreAppsClicked != null)
                        MoreAppsClicked.Invoke(this, null);
                    break;
                case CloseModes.Rate:
                    if (RateClicked != null)
                        RateClicked.Invoke(this, null);
                    break;
                case CloseModes.Close:
                    if (CloseClicked != null)
                        CloseClicked.Invoke(this, null);
                    break;
            }
            // Subscribers are dropped only after the event has been raised, so the handler for
            // this close still runs.
            ClearAllDelegatesOfTheEventHandler();
            CloseAnimation.Unload();
            // Calls the base Dispose overload, which reaches the Dispose(bool) override above.
            base.Dispose();
        }

        /// <summary>
        /// Forwards to the base; Unload changes Visible and Enabled directly, and these overrides
        /// add nothing to those changes.
        /// </summary>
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
