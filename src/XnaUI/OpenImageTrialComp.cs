/*
 * Builds a trial prompt panel that lets the user close it, buy the full version, or pick one of
 * the bundled demo photos. LoadContent stacks child controls down the padded rectangle and adds
 * each to Game.Components: close button, divider, a horizontal list of demo thumbnails, a position
 * switch, the try button, an "Or" label and the buy button. It then slides them all in from below.
 * The list and the switch are kept in step through SelectedIndex. Any choice records a CloseMode
 * and starts ComponentCloseAnimation, whose timer calls Unload once the children have slid out;
 * Unload removes the panel, raises the event matching CloseMode, clears every subscriber and
 * disposes the component.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using System;
using System.Collections.Generic;
using System.Text;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// The panel draws nothing of its own: Draw only calls the base, and everything visible is a
    /// child component that this class adds to Game.Components and animates.
    /// </summary>
    public class OpenImageTrialComp : DrawableGameComponent
    {
        /// <summary>
        /// Decides which event Unload raises; it is set by whichever handler started the close and
        /// is read only after the close timer ends.
        /// </summary>
        private enum CloseModes : byte
        {
            TryWithDemoPhoto,
            BuyFullVer,
            CloseBtn,
        }
        SpriteBatch SBatch;
        //LineView
        UILine LineView;
        /// <summary>
        /// Slide-in length for every child during the open; ComponentCloseAnimation shadows it with
        /// its own local 0.4.
        /// </summary>
        float Duralation = 1;
        int TCollectionIndex = -1;
        UILine BgFrame;
        UIText TextView;
        UIButtonView BtnClose, BtnTryWithDemoPhoto, BtnBuyFullVer;
        UIListView_TextureList ListViewDemoImages;
        UISwitchButtonView SwitchButtonIndex;
        /// <summary>
        /// Start delay passed to every open and close animation, including the close timer; nothing
        /// in this class changes it from 0.
        /// </summary>
        float Delay = 0;

        /// <summary>
        /// Timer with no drawn output: it counts from 0 to 1 during the close, and its Finished
        /// event is what calls Unload.
        /// </summary>
        FloatAnimation CloseAnimation;
        /********/
        string[] DemoImagePaths;
        /******/
        CloseModes CloseMode = CloseModes.CloseBtn;
        /// <summary>
        /// Becomes true when the close starts; from then on Update only advances the close timer,
        /// and the buy, try and list handlers ignore further input.
        /// </summary>
        public bool IsDisposing { get; private set; } = false;
        /******/
        Vector2 Center;
        /********/
        int SelectedIndex = 0;
        private bool _IsDontTouch = false;
        public bool IsDontTouch
        {
            get { return _IsDontTouch; }

            set { _IsDontTouch = value; }
        }
        /*******/
        public bool IsComponentAnimation = false;
        /*******/
        public bool IsCloseButtonEnabled = true;
        /// <summary>
        /// Inset that turns the given rectangle into ItemsRectf; LoadContent and ReSize read it, so
        /// it must be set before either runs to have an effect.
        /// </summary>
        public Margin Padding;
        /// <summary>
        /// Holds the constructor's rectangle until LoadContent, which replaces it with that
        /// rectangle scaled by PlatformSpec.Scale.
        /// </summary>
        public Rectanglef Rectf { get; private set; }
        /// <summary>
        /// Rectf minus Padding; the children are laid out from its unscaled value, and it is then
        /// stored scaled, like Rectf.
        /// </summary>
        public Rectanglef ItemsRectf { get; private set; }
        public event EventHandler CloseClicked;
        /// <summary>
        /// Carries the chosen demo path with "_thumb" removed; CloseClicked and BuyFullVerClicked
        /// are raised with null EventArgs, so their handlers must not read e.
        /// </summary>
        public event EventHandler<PathEventArgs> TryWithDemoClicked;
        public event EventHandler BuyFullVerClicked;

        public OpenImageTrialComp(Game game,
            Rectanglef rect)
               : base(game)
        {
            Rectf = rect;
        }

        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// Divides every field by PlatformSpec.Scale, so after LoadContent it returns the rectangle
        /// in the units the constructor received; before LoadContent Rectf is still unscaled, and
        /// the result is that rectangle divided by Scale.
        /// </summary>
        public Rectanglef GetRectf()
        {
            return new Rectanglef(Rectf.X / PlatformSpec.Scale, Rectf.Y / PlatformSpec.Scale,
                Rectf.Width / PlatformSpec.Scale, Rectf.Height / PlatformSpec.Scale);
        }

        /// <summary>
        /// Every child is placed in unscaled units by moving a running y down the panel; Rectf and
        /// ItemsRectf are scaled only at the end, and the slide-in starts last because it reads
        /// each child's Rectf.
        /// </summary>
        protected override void LoadContent()
        {
            // Expects a SpriteBatch to be registered already as a game service.
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            /******/
            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y,
                Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));
            CloseAnimation = new FloatAnimation();

            // Used as a height rather than a width: it sets the try button's height, the "Or"
            // label's height through LineViewHeight, and the buy button's height through the 1.3
            // factor in LineViewWidth.
            float TextViewWidth = PlatformSpec.PanelHeight * 0.45f;
            float LineViewWidth = TextViewWidth * 1.3f;
            float LineWidth = 1 * PlatformSpec.Scale;
            float Margin = PlatformSpec.ItemsMargin;
            float IconMargin = 60f;
            Rectanglef BgFramerectf = new Rectanglef(ItemsRectf.X, ItemsRectf.Y, ItemsRectf.Width, ItemsRectf.Height);
            BgFrame = new UILine(Game, BgFramerectf)
            {
                CornerRadius = 0.075f,
                BorderThickness = 1 * PlatformSpec.Scale,
                BorderColor = PlatformSpec.UIBorderColor,
                LineColor = PlatformSpec.UIItemsBgColor,
                BgColor = Color.Transparent,
            };
            Game.Components.Add(BgFrame);
            BgFrame.Initialize();
            float y = ItemsRectf.Y + Margin + LineWidth;
            float BtnHeight = PlatformSpec.PanelHeight * 0.3f;
            // The button is 75 wide and placed so that its right edge sits Margin inside the right
            // edge of ItemsRectf; y starts one Margin plus one line width below the top.
            Rectanglef BtnClosepos = new Rectanglef(ItemsRectf.X + ItemsRectf.Width - (75f + Margin), y, 75f, BtnHeight);
            BtnClose = new UIButtonView(Game, BtnClosepos, SwitchModes.Image, null, null, ButtonContentModes.HorizontalReversed, Strings.GetString("CloseButtonMessage"))
            {
                IsBackButton = true,
                TextAlignment = TextAlignments.Right,
                CornerRadius = 0,
                /***********/
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.95f,
                MaxIconWidthRatio = 0.5f,
                MaxIconHeightRatio = 0.5f,
                MaxRightIconHeightRatio = 0.5f,
                RightIconMargin = IconMargin,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = Color.Transparent,
                BorderColor = Color.Transparent,
                ThumbColor = Color.Transparent,
            };
            BtnClose.Initialize();
            Game.Components.Add(BtnClose);
            BtnClose.Clicked += BtnClose_Clicked;
            y += (BtnHeight + Margin);
            float LineViewHeight = TextViewWidth;
            float LineViewHeight2 = PlatformSpec.LineHeight;
            // Full-width divider whose thickness is PlatformSpec.LineHeight; its border thickness
            // is zero, so only LineColor shows.
            Rectanglef LineViewPos = new Rectanglef(ItemsRectf.X, y, ItemsRectf.Width, LineViewHeight2);
            LineView = new UILine(Game, LineViewPos)
            {
                CornerRadius = 0,
                BorderThickness = 0 * PlatformSpec.Scale,
                BorderColor = PlatformSpec.UIBorderColor,
                LineColor = PlatformSpec.UIBorderColor,
                BgColor = Color.Transparent,
            };
            Game.Components.Add(LineView);
            LineView.Initialize();
            y += LineViewHeight2 + Margin;
            // Width 60 and height 7 are the switch's size; the height also counts in the band
            // reserved below the list.
            Sizef BtnFreepos = new Sizef(60f, 7f);
            // Reserves the bottom band for everything under the list. Example with Scale 1, Margin
            // 10 and PanelHeight 100: TextViewWidth 45, LineViewHeight 45, LineViewWidth 58.5, so
            // 7 + 45 + 45 + 58.5 + 1 + 30 = 186.5 is held back. The controls below use 10 + 7 + 10
            // + 45 + 45 + 58.5 = 175.5 of it, which leaves Margin plus the line width, 11, at the
            // bottom.
            float BtnBuyFullVerY = ItemsRectf.Y + ItemsRectf.Height - (BtnFreepos.Height + TextViewWidth + LineViewHeight + LineViewWidth + LineWidth + Margin * 3f);
            // The list fills the gap between the current y and the reserved band, so the panel
            // must be tall enough for this height to stay positive.
            Rectanglef LineListViewPos = new Rectanglef(ItemsRectf.X + Margin, y, ItemsRectf.Width - Margin * 2f, BtnBuyFullVerY - y);
            // Items are as tall as the list and 1.33 times narrower; a 133-high list gives
            // 100-wide items. ItemSize is then multiplied by Scale, unlike the list's rectangle.
            float ItemWidth = LineListViewPos.Height / 1.33f;
            float ItemHeight = LineListViewPos.Height;
            // Only files matching *_thumb*.jpg under the demo folder are taken; these paths supply
            // both the list textures and, in Unload, the reported path.
            DemoImagePaths = PlatformSpec.GetFiles("Content/Textures/DemoImages", "*_thumb*.jpg", true);
            // One blank title per image keeps the titles the same length as the paths; the list's
            // text colour is also set to transparent.
            string[] EmptyTitles = new string[DemoImagePaths.Length];
            for (int i = 0; i < EmptyTitles.Length; i++)
            {
                EmptyTitles[i] = "";
            }
            ListViewDemoImages = new UIListView_TextureList(Game, LineListViewPos, EmptyTitles, DemoImagePaths, 1)
            {
                FullText = " ",
                AnimationBlurEffect = false,
                IsUnselectItemIsPointOutSide = false,
                TextCenter = 1,
                IconCenter = 2,
                IconScale = 1,
                BorderThickness = 0 * PlatformSpec.Scale,
                ItemsCornerRadius = 0,
                MaxDuralation = 0.5f,
                ItemLeftMargin = 10 * PlatformSpec.Scale,
                ItemSize = new Sizef(ItemWidth * PlatformSpec.Scale, ItemHeight * PlatformSpec.Scale),
                ItemBorderMode = ItemBorderModes.Item,
                SliderSelectMode = SliderSelectModes.Near,
                SliderTransformMode = SliderTransformModes.Center,
                ItemBgColor = Color.Transparent,
                ItemSelectedBgColor = PlatformSpec.UIThumbColor,
                ControlBgColor = Color.Transparent,
                /*******/
                TextColor = Color.Transparent
                /*******/
            };
            ListViewDemoImages.Initialize();
            // In XNA, components with a higher DrawOrder are drawn later, so the list is drawn
            // after any component with a lower value.
            ListViewDemoImages.DrawOrder = 105;
            Game.Components.Add(ListViewDemoImages);
            // A selection change in the list ends the panel through ListViewDemoImages_Clicked.
            ListViewDemoImages.SelectionChanged += ListViewDemoImages_Clicked;
            // The controls below the list start one Margin under the top of the reserved band.
            y = BtnBuyFullVerY + Margin;
            List<string> SwitchTexts = new List<string>();
            // One blank segment per demo image, so the switch has as many segments as there are
            // thumbnails and works as a position indicator; the icon list stays empty.
            for (int i = 0; i < DemoImagePaths.Length; i++)
            {
                SwitchTexts.Add("");
            }
            List<string> SwitchIconPaths = new List<string>();

            // Centred horizontally: the left edge is the panel's centre minus half of the 60
            // width.
            Rectanglef SwitchButtonRectf = new Rectanglef(ItemsRectf.X +
                ItemsRectf.Width / 2 - BtnFreepos.Width / 2 , y, BtnFreepos.Width, BtnFreepos.Height);
            SwitchButtonIndex = new UISwitchButtonView(Game, SwitchButtonRectf, SwitchTexts, SwitchIconPaths, SelectedIndex)
            {
                UnselectItemAfterMouseCaptureFinished = false,
                BorderThickness = 1 * PlatformSpec.Scale,
                CornerRadius = 1f,
                ThumbScale = 0.98f,
                TextScaleHeightRatio = 0.35f,
                BorderMode = BorderModes.Single,
                RoundCornerMode = RoundCornerModes.One,
                SwitchMode = SwitchModes.Text,
                TextColor = PlatformSpec.UITextColor,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIGrayColor,
            };
            // Picking a segment asks the list to select the same index; Update later copies the
            // list's index back into the switch.
            SwitchButtonIndex.ItemSelected += SwitchButtonIndex_ItemSelected;
            SwitchButtonIndex.Initialize();
            Game.Components.Add(SwitchButtonIndex);
            /******/
            y += BtnFreepos.Height + Margin;
            /*****/
            float BtnTryWithDemoPhotoWidth = ItemsRectf.Width/2f;
            Rectanglef BtnTryWithDemoPhotopos = new Rectanglef(
                ItemsRectf.X+ItemsRectf.Width/2 - BtnTryWithDemoPhotoWidth / 2,
                y, BtnTryWithDemoPhotoWidth, TextViewWidth);
            BtnTryWithDemoPhoto = new UIButtonView(Game, BtnTryWithDemoPhotopos, SwitchModes.Image, null, 
                null, ButtonContentModes.Horizontal, "Try With a Demo Photo")
            {
                CornerRadius = 1,
                /*******/
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.5f,
                MaxIconWidthRatio = 0.4f,
                MaxIconHeightRatio = 0.4f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            BtnTryWithDemoPhoto.Initialize();
            Game.Components.Add(BtnTryWithDemoPhoto);
            BtnTryWithDemoPhoto.Clicked += BtnTryWithDemoPhoto_Clicked;
            y += TextViewWidth;
            // The "Or" label has a fixed width of 100, is centred, and uses LineViewHeight as its
            // height.
            float TextViewWidth2 = 100f;
            Rectanglef TextViewpos = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - TextViewWidth2 / 2, y, TextViewWidth2, 
                LineViewHeight);
            TextView = new UIText(Game, TextViewpos, SwitchModes.Text, null, ButtonContentModes.Horizontal, "Or")
            {
                CornerRadius = 0.5f,
                /*******/
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.65f,
                MaxIconHeightRatio = 0.5f,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = Color.Transparent,
                BorderColor = Color.Transparent,
            };
            TextView.Initialize();
            Game.Components.Add(TextView);
            y += LineViewHeight;
            // The buy button spans the panel width divided by 1.3, about 77 percent, is centred,
            // and uses LineViewWidth as its height.
            float BtnBuyFullVerWidth = ItemsRectf.Width/1.3f;
            Rectanglef BtnBuyFullVerpos = new Rectanglef(
                ItemsRectf.X + ItemsRectf.Width / 2 - BtnBuyFullVerWidth / 2, 
                y, BtnBuyFullVerWidth, LineViewWidth);
            BtnBuyFullVer = new UIButtonView(Game, BtnBuyFullVerpos, SwitchModes.Image, null, 
                null, ButtonContentModes.Horizontal, Strings.GetString("GetFull"))
            {
                CornerRadius = 1,
                /*******/
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.5f,
                MaxIconWidthRatio = 0.4f,
                MaxIconHeightRatio = 0.4f,
                IconCenterIsCornerRadius = false,
                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            BtnBuyFullVer.Initialize();
            Game.Components.Add(BtnBuyFullVer);
            BtnBuyFullVer.Clicked += BtnBuyFullVer_Clicked;
            // Scaling happens only here, after every child has been placed from the unscaled
            // values; Center is then the midpoint of the scaled ItemsRectf.
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
            Center = new Vector2(ItemsRectf.X + ItemsRectf.Width / 2, ItemsRectf.Y + (ItemsRectf.Height / 2));
            // This must follow the child setup, because each start offset is computed from a
            // child's Rectf.
            ComponentOpenAnimation();
            base.LoadContent();
        }
        /// <summary>
        /// Recomputes only the panel's own rectangles and Center from an unscaled rectangle, in the
        /// same order as LoadContent; the child controls keep the positions set there.
        /// </summary>
        public void ReSize(Rectanglef rectf)
        {
            ItemsRectf = new Rectanglef(Padding.Left+rectf.X, Padding.Top + rectf.Y,
                rectf.Width - (Padding.Left + Padding.Right),
                rectf.Height - (Padding.Top + Padding.Bottom));
            Rectf = rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
            Center = new Vector2(ItemsRectf.X + ItemsRectf.Width / 2, ItemsRectf.Y + (ItemsRectf.Height / 2));
        }

        #region ComponentAnimation
        /// <summary>
        /// Each child starts pushed down by RealResolution.Height minus its own Y and eases back to
        /// zero offset on an elastic curve over Duralation, so all children settle into their
        /// layout together.
        /// </summary>
        private void ComponentOpenAnimation()
        {
            LineView.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                   0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - LineView.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            BgFrame.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                   0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - BgFrame.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            TextView.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                   0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - TextView.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            BtnClose.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                   0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - BtnClose.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            BtnTryWithDemoPhoto.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                   0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - BtnTryWithDemoPhoto.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            BtnBuyFullVer.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                   0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - BtnBuyFullVer.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            ListViewDemoImages.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                   0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - ListViewDemoImages.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

            SwitchButtonIndex.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseOut),
                 0, 1, new Vector2(
                     0, PlatformSpec.RealResolution.Height - SwitchButtonIndex.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);

        }
        /// <summary>
        /// Reverses the open: each child moves from zero offset to the same downward offset it
        /// started from, using the local 0.4 length.
        /// </summary>
        public void ComponentCloseAnimation()
        {
            float Duralation = 0.4f;
            LineView.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseIn),
                1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - LineView.Rectf.Y), Duralation, Delay, true, true);

            BgFrame.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseIn),
                1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - BgFrame.Rectf.Y), Duralation, Delay, true, true);

            TextView.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseIn),
                1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - TextView.Rectf.Y), Duralation, Delay, true, true);

            // The close button is unloaded at once instead of sliding out with the others.
            BtnClose.Unload();

            BtnTryWithDemoPhoto.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseIn),
                1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - BtnTryWithDemoPhoto.Rectf.Y), Duralation, Delay, true, true);

            BtnBuyFullVer.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseIn),
                1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - BtnBuyFullVer.Rectf.Y), Duralation, Delay, true, true);

            ListViewDemoImages.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseIn),
                1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - ListViewDemoImages.Rectf.Y), Duralation, Delay, true, true);

            SwitchButtonIndex.SetMatrixAnimation(new AnimationFunction(Elastic.EaseOut), new AnimationFunction(Elastic.EaseIn),
                1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - SwitchButtonIndex.Rectf.Y), Duralation, Delay, true, true);

            // Set before the timer starts, so Update and the choice handlers treat the close as
            // begun from this point.
            IsDisposing = true;
            // Linear 0-to-1 timer lasting 0.4 + 0.2 = 0.6, so Unload comes 0.2 after the children
            // stop moving.
            CloseAnimation.Init(0,
             1,
            new AnimationFunction(Linear.EaseNone),
            Duralation + 0.2f,
             isLooping: false,
             goAndBackEffect: false, Delay);
            CloseAnimation.Finished += CloseAnimation_Finished;

        }

        /// <summary>
        /// Runs when the close timer ends, so the chosen event is raised only after the slide-out.
        /// </summary>
        private void CloseAnimation_Finished(object? sender, EventArgs e)
        {
            Unload();
        }
        #endregion

        /// <summary>
        /// The timer is advanced first because it alone finishes the close; the early return then
        /// skips the sync and base.Update for the rest of the close.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            #region Update CloseAnimation
            if (CloseAnimation.IsAnimation)
            {
                CloseAnimation.Update(gameTime);
            }
            if (IsDisposing)
            {
                return;
            }
            #endregion
            // Polls the list every frame; when its index differs from SelectedIndex, both
            // SelectedIndex and the switch are brought into line with it.
            if (ListViewDemoImages.SelectedIndex != SelectedIndex)
            {
                ListViewDemoImages_SelectedIndexChanged();
            }
            base.Update(gameTime);
        }
        private void SwitchButtonIndex_ItemSelected(object? sender, ItemSelectedEventArgs e)
        {
            ListViewDemoImages.SelectValue(e.Index, 0.15f);
        }
        /// <summary>
        /// Copies the list's index into SelectedIndex and the switch;
        /// SwitchButtonIndex_ItemSelected works in the other direction.
        /// </summary>
        private void ListViewDemoImages_SelectedIndexChanged()
        {
            SelectedIndex = ListViewDemoImages.SelectedIndex;
            SwitchButtonIndex.SetSelectedIndex(ListViewDemoImages.SelectedIndex);
        }
        /// <summary>
        /// Each choice handler unsubscribes itself first, and the others return once the close has
        /// started, so a second tap during the slide-out cannot restart the close or change
        /// CloseMode.
        /// </summary>
        private void BtnClose_Clicked(object? sender, EventArgs e)
        {
            BtnClose.Clicked -= BtnClose_Clicked;
            CloseMode = CloseModes.CloseBtn;

            ComponentCloseAnimation();
        }
        private void BtnBuyFullVer_Clicked(object? sender, EventArgs e)
        {
            if (IsDisposing) return;
            BtnBuyFullVer.Clicked -= BtnBuyFullVer_Clicked;
            CloseMode = CloseModes.BuyFullVer;

            ComponentCloseAnimation();
        }
        private void BtnTryWithDemoPhoto_Clicked(object? sender, EventArgs e)
        {
            if (IsDisposing) return;
            BtnTryWithDemoPhoto.Clicked -= BtnTryWithDemoPhoto_Clicked;
            CloseMode = CloseModes.TryWithDemoPhoto;

            ComponentCloseAnimation();
        }
        /// <summary>
        /// A list selection ends the panel in the same way as the try button does, with the picked
        /// index, since Update no longer syncs it once the close has started.
        /// </summary>
        private void ListViewDemoImages_Clicked(object? sender, EventArgs e)
        {
            if (IsDisposing) return;
            ListViewDemoImages.SelectionChanged -= ListViewDemoImages_Clicked;
            SelectedIndex = ListViewDemoImages.SelectedIndex;
            CloseMode = CloseModes.TryWithDemoPhoto;

            ComponentCloseAnimation();
        }
        /// <summary>
        /// Only calls the base; the visible parts are separate components that draw themselves.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Like UnloadContent and the two change handlers below, this adds nothing to the base
        /// behaviour; the panel's own teardown is in Unload.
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
        /// GetInvocationList returns an array copy, so removing each delegate inside the loop does
        /// not disturb the iteration, and every event ends up null.
        /// </summary>
        private void ClearAllDelegatesOfTheEventHandler()
        {
            if (CloseClicked != null)
            {
                foreach (EventHandler d in CloseClicked.GetInvocationList())
                {
                    CloseClicked -= d;
                }
            }
            if (TryWithDemoClicked != null)
            {
                foreach (EventHandler<PathEventArgs> d in TryWithDemoClicked.GetInvocationList())
                {
                    TryWithDemoClicked -= d;
                }
            }
            if (BuyFullVerClicked != null)
            {
                foreach (EventHandler d in BuyFullVerClicked.GetInvocationList())
                {
                    BuyFullVerClicked -= d;
                }
            }
        }

        /// <summary>
        /// Because this method is public it can also be called directly, which skips the slide-out.
        /// The panel is disabled, hidden and removed from Game.Components before any handler runs;
        /// after that the subscribers are cleared, the close timer is unloaded and the component is
        /// disposed.
        /// </summary>
        public void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);
            // Only the event matching CloseMode is raised, and only when it has subscribers;
            // CloseBtn is the default when no choice has set the mode.
            switch (CloseMode)
            {
                case CloseModes.CloseBtn:
                    if(CloseClicked is not null)
                    {
                        CloseClicked(this, null);
                    }
                    break;
                case CloseModes.BuyFullVer:
                    if(BuyFullVerClicked is not null)
                    {
                        BuyFullVerClicked(this, null);
                    }
                    break;
                case CloseModes.TryWithDemoPhoto:
                    if(TryWithDemoClicked is not null)
                    {
                        // Example: "DemoImages/a_thumb.jpg" is reported as "DemoImages/a.jpg".
                        // SelectedIndex is the list index last synced in Update or by the pick.
                        TryWithDemoClicked(this, new PathEventArgs()
                        {Path= DemoImagePaths[SelectedIndex].Replace("_thumb","") });
                    }
                    break;
            }
            // Runs after the event so that the chosen handler still receives its call; afterwards
            // all three events are empty.
            ClearAllDelegatesOfTheEventHandler();
            CloseAnimation.Unload();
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
