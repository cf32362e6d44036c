/*
 * Shows a promotional panel on screen: a background layer, a bordered items area and four child
 * components (title text, divider line, promo image and download button) stacked top to bottom
 * inside the padded area. LoadContent lays out and registers the children, scales both rectangles
 * by PlatformSpec.Scale, starts the slide-in animation and prerenders both background layers into
 * render targets that Draw blits every frame. Update advances the matrix animation and tracks
 * touch capture from the shared touch snapshot in LoaddedEffects. Clicking download opens the
 * promoted app and plays a slide-out animation whose end hides the panel and unloads it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using XnaUI;
using SharedClasses;
using System.Text;

namespace XnaUI
{
    public class UIPromoAppComp : DrawableGameComponent
    {

        private SpriteBatch SBatch;

        /// <summary>
        /// Holds the whole panel background at Rectf size; it is redrawn only in LoadContent and
        /// ReSize, not per frame.
        /// </summary>
        private RenderTarget2D RT2dControl;

        /// <summary>
        /// Holds the bordered, rounded items background at ItemsRectf size; Draw places it over
        /// RT2dControl.
        /// </summary>
        private RenderTarget2D RT2dItemsBg;

        private Texture2D Text2dPoint;

        private UIButtonView BtnDownload;

        private UIText TextViewTitle;

        private UILine LineBottomTitle;

        private UIImageView ImgPromo;

        /// <summary>
        /// Screen positions Draw uses for the two render targets; they are captured after scaling,
        /// so they match the render target sizes.
        /// </summary>
        private Vector2 Rectf_Location;

        private Vector2 ItemsRectf_Location;

        private TouchCollection TCollection;

        private TouchLocation TouchLoc, PrevLoc;

        public bool IsDisposing { get; private set; }


        private bool _IsDontTouch = false;
        public bool IsDontTouch
        {
            get
            {
                return _IsDontTouch;
            }
            set
            {
                _IsDontTouch = value;
                // Turning touch off also drops a capture in progress; turning it back on does not
                // restore it.
                if (_IsDontTouch)
                {
                    IsTouchCaptured = false;
                }
            }
        }

        /// <summary>
        /// Becomes true when a touch starts inside ItemsRectf and stays true until a release or
        /// IsDontTouch clears it; while true, Update keeps following the touch even outside
        /// ItemsRectf.
        /// </summary>
        public bool IsTouchCaptured { get; private set; }

        /// <summary>
        /// Read only when laying out (LoadComponents, ReSize), so it must be set before LoadContent
        /// to shape the first layout.
        /// </summary>
        public Margin Padding = new Margin(0);

        /// <summary>
        /// Holds scaled screen pixels once LoadContent has run; the constructor value stays in
        /// unscaled units until then.
        /// </summary>
        public Rectanglef Rectf { get; private set; }
        public Rectanglef ItemsRectf { get; private set; }

        public float BorderThickness = 1;

        public float CornerRadius;

        public Matrix MatrixComponentAnimation = Matrix.Identity;

        public bool IsComponentAnimation;

        /// <summary>
        /// Multiplying by 0.85 scales every channel including alpha, giving an 85% opaque white.
        /// </summary>
        public Color BgColor = Color.White * 0.85f;

        public Color ItemsBgColor = Color.White;

        public Color BorderColor = new Color(50, 50, 50);

        /// <summary>
        /// Duralation and Delay feed the open animation started in LoadContent, so set them before
        /// the component loads; Delay is also reused by the close animation.
        /// </summary>
        public float Duralation = 0.5f;

        public float Delay = 0;

        private XNAAnimation.Vector2Animation TransformAnimation;

        private XNAAnimation.FloatAnimation ScaleAnimation;

        /// <summary>
        /// Recorded by SetMatrixAnimation and acted on only once the translation finishes: IsHide
        /// turns the component off, IsDispose unloads it.
        /// </summary>
        private bool IsHide, IsDispose;

        /// <summary>
        /// Index of the last touch snapshot handled; -1 makes the first comparison in Update see a
        /// new snapshot unless the shared index is also -1.
        /// </summary>
        private int TCollectionIndex = -1;

        public UIPromoAppComp(Game game, Rectanglef rect) : base(game)
        {
            Rectf = rect;
        }


        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // The SpriteBatch must already be registered as a game service; it is shared, not
            // created here.
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));

            Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
            Text2dPoint.SetData(new[] { Color.White.PackedValue });

            // LoadComponents must run first: it computes ItemsRectf and scales both rectangles,
            // and the render targets below are sized from those scaled values.
            LoadComponents();

            RT2dControl = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, RenderTargetUsage.DiscardContents);
            RT2dItemsBg = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)ItemsRectf.Width, (int)ItemsRectf.Height, RenderTargetUsage.DiscardContents);


            // Saved before the first draw because Draw always blits at these saved points; ReSize
            // saves them again.
            Rectf_Location = Rectf.Location;
            ItemsRectf_Location = ItemsRectf.Location;

            // Each background is drawn once into its own target, and the null target afterwards
            // sends later drawing back to the back buffer.
            GraphicsDevice.SetRenderTarget(RT2dControl);
            DrawBg();

            GraphicsDevice.SetRenderTarget(RT2dItemsBg);
            DrawItemsBg();


            GraphicsDevice.SetRenderTarget(null);

            base.LoadContent();
        }


        private void LoadComponents()
        {
            // Padding is subtracted here before scaling, so it counts in unscaled units; Rectf (0,
            // 0, 300, 500) with Padding 10 all round gives ItemsRectf (10, 10, 280, 480).
            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            var _PanelHeight = PlatformSpec.PanelHeight;
            var _SliderHeight = PlatformSpec.SliderHeight;
            var _ItemsMargin = PlatformSpec.ItemsMargin;
            var _LineHeight = PlatformSpec.LineHeight;

            var posY = ItemsRectf.Y + _ItemsMargin;

            var ImgRectHeight = ItemsRectf.Height - ((_ItemsMargin * 5) + _LineHeight + _SliderHeight + _SliderHeight);

            var textRect = new Rectanglef(ItemsRectf.X, posY, ItemsRectf.Width, _SliderHeight);

            TextViewTitle = new UIText(Game, textRect, SwitchModes.Text, null, ButtonContentModes.Horizontal, PlatformSpec.PromoAppName)
            {
                CornerRadius = 0.5f,
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.85f,
                MaxIconHeightRatio = 0.5f,

                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = Color.Transparent,
                BorderColor = Color.Transparent,
            };

            TextViewTitle.Initialize();
            // DrawOrder 101 to 104 makes the game draw title, line, image and button in that
            // order, after components with a lower DrawOrder.
            TextViewTitle.DrawOrder = 101;

            Game.Components.Add(TextViewTitle);

            posY += textRect.Height;

            // Insets the divider on both sides by the border thickness in unscaled units, keeping
            // it clear of the items border.
            var lnThickness = BorderThickness / PlatformSpec.Scale;
            var lineRect = new Rectanglef(ItemsRectf.X + lnThickness, posY, ItemsRectf.Width - (lnThickness * 2), _LineHeight);

            LineBottomTitle = new UILine(Game, lineRect)
            {
                CornerRadius = 0,
                BorderColor = Color.Transparent,
                LineColor = PlatformSpec.UITextColor,
                BgColor = Color.Transparent,
            };

            LineBottomTitle.Initialize();
            LineBottomTitle.DrawOrder = 102;

            Game.Components.Add(LineBottomTitle);

            posY += lineRect.Height + _ItemsMargin;


            Texture2D img_Promo_normal = null;
            XnaHelper.LoadTexture(out img_Promo_normal, @"Content/ComponentIcons/Promo.png", true, false, false, false, true, false);

            var imgRect = new Rectanglef(ItemsRectf.X, posY, ItemsRectf.Width, ImgRectHeight);

            ImgPromo = new UIImageView(Game, imgRect, ref img_Promo_normal, ref img_Promo_normal);
            ImgPromo.IsDisposeSourceAfterUnload = true;
            ImgPromo.IsInitWithFadeAnimation = true;
            ImgPromo.BgColor = Color.Transparent;
            ImgPromo.MinScaleMultiply = 1;
            ImgPromo.MaxScale = 1;
            ImgPromo.FadeAnimDuralation = 1;

            ImgPromo.Initialize();
            ImgPromo.DrawOrder = 103;

            Game.Components.Add(ImgPromo);

            posY += imgRect.Height + _ItemsMargin;


            // Centres a button three panel heights wide: its left edge sits 1.5 panel heights left
            // of the items centre.
            var btnDownloadRect = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - _PanelHeight * 1.5f, posY, _PanelHeight * 3, _SliderHeight);

            BtnDownload = new UIButtonView(Game, btnDownloadRect, SwitchModes.None, "", null, ButtonContentModes.Horizontal, Strings.GetString("Download"))
            {
                CornerRadius = 0,
                BorderThickness = 1 * PlatformSpec.Scale,
                TextScaleHeightRatio = 0.65f,
                IconCenterIsCornerRadius = false,

                BgColor = Color.Transparent,
                TextColor = PlatformSpec.UITextColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };

            BtnDownload.Initialize();
            BtnDownload.DrawOrder = 104;

            Game.Components.Add(BtnDownload);

            BtnDownload.Clicked += BtnDownload_Clicked;

            // From here on both rectangles are in scaled screen pixels; the child rectangles above
            // were built from the unscaled values.
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);

            // The open animation reads the now-scaled Rectf.Y, so it has to follow the scaling.
            ComponentOpenAnimation();
        }

        /// <summary>
        /// Replaces both render targets, draws them and moves the points Draw blits them at.
        /// </summary>
        public void ReSize(Rectanglef rectf)
        {
            Rectf = rectf.Scale(PlatformSpec.Scale);
            // Padding is applied after scaling here, so on this path it counts in screen pixels.
            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            // Old targets are disposed before being replaced so their GPU memory is released; the
            // new ones start empty and are redrawn below.
            RT2dControl.Dispose();
            RT2dControl = null;
            RT2dControl = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, RenderTargetUsage.DiscardContents);

            RT2dItemsBg.Dispose();
            RT2dItemsBg = null;
            RT2dItemsBg = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)ItemsRectf.Width, (int)ItemsRectf.Height, RenderTargetUsage.DiscardContents);

            Rectf_Location = Rectf.Location;
            ItemsRectf_Location = ItemsRectf.Location;

            GraphicsDevice.SetRenderTarget(RT2dControl);
            DrawBg();

            GraphicsDevice.SetRenderTarget(RT2dItemsBg);
            DrawItemsBg();

            GraphicsDevice.SetRenderTarget(null);
        }

        public Rectanglef GetRectf()
        {
            // Divides every field by PlatformSpec.Scale; with Scale 2, a stored (100, 200, 600,
            // 400) comes back as (50, 100, 300, 200).
            return new Rectanglef(Rectf.X / PlatformSpec.Scale, Rectf.Y / PlatformSpec.Scale, Rectf.Width / PlatformSpec.Scale, Rectf.Height / PlatformSpec.Scale);
        }



        private void ComponentOpenAnimation()
        {
            // Scale grows from 0 to 1 while the offset falls from (0, screen height - Y) to zero,
            // so each part starts with its top at the bottom screen edge: Y 300 on an 800-high
            // screen starts offset by 500. Each child gets the same timing with its own Y, so the
            // whole panel rises together.
            SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), Vector2.Zero, Duralation, Delay);

            TextViewTitle.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - TextViewTitle.Rectf.Y), Vector2.Zero, Duralation, Delay);
            LineBottomTitle.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - LineBottomTitle.Rectf.Y), Vector2.Zero, Duralation, Delay);
            ImgPromo.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - ImgPromo.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false, false);
            BtnDownload.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - BtnDownload.Rectf.Y), Vector2.Zero, Duralation, Delay);

        }

        public void ComponentCloseAnimation()
        {

            // Closing always takes 0.4 whatever Duralation holds, but keeps Delay.
            var _duralation = 0.4f;

            // Shrinks to 0.9 (children to 0.8) while sliding down by screen height minus Y, ending
            // with the top at the bottom edge; isHide and isDispose make the finish hide and
            // unload the panel.
            SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.9f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), _duralation, Delay, true, true);

            TextViewTitle.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - TextViewTitle.Rectf.Y), _duralation, Delay, true, true);
            LineBottomTitle.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - LineBottomTitle.Rectf.Y), _duralation, Delay, true, true);
            ImgPromo.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - ImgPromo.Rectf.Y), _duralation, Delay, true, true, false);
            BtnDownload.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - BtnDownload.Rectf.Y), _duralation, Delay, true, true);

        }


        public void SetMatrixAnimation(XNAAnimation.AnimationFunction sAnimFunc, XNAAnimation.AnimationFunction tAnimFunc, float sFrom, float sTo, Vector2 tFrom, Vector2 tTo, float duralation, float delay,
            bool isHide = false, bool isDispose = false)
        {
            // Once a disposing animation has started, every later request is ignored, so the close
            // cannot be interrupted or reversed.
            if (IsDisposing) return;
            if (isDispose)
            {
                IsDisposing = true;
            }
            // Re-enables a hidden component so the new animation is updated and drawn.
            Enabled = Visible = true;

            // Fresh animation objects replace any running ones, so each call restarts from the
            // given start values.
            TransformAnimation = new XNAAnimation.Vector2Animation();
            ScaleAnimation = new XNAAnimation.FloatAnimation();

            IsHide = isHide;
            IsDispose = isDispose;

            IsComponentAnimation = true;

            ScaleAnimation.Init(sFrom, sTo, sAnimFunc, duralation, false, false, delay);
            TransformAnimation.Init(tFrom, tTo, tAnimFunc, duralation, false, false, delay);
        }


        private void ComponentAnimation(GameTime gameTime)
        {
            // The translation drives the lifetime: the animation counts as running while it runs,
            // and its end triggers the hide and unload steps.
            if (TransformAnimation.IsAnimation)
            {
                // Scale stays 0 when the scale animation has ended or yields exactly 0, and that
                // case falls through to a pure translation without scaling.
                float scale = 0;
                if (ScaleAnimation.IsAnimation)
                {
                    scale = ScaleAnimation.Update(gameTime);
                }

                if (scale != 0)
                {
                    Vector2 vTranslate = TransformAnimation.Update(gameTime);
                    // Scales about the top-centre of Rectf, then adds the animated offset. With
                    // Rectf X 100, Y 50, width 200 and scale 0.5, the top-right corner (300, 50)
                    // moves to (250, 50) before the offset.
                    MatrixComponentAnimation =
                        Matrix.CreateTranslation(new Vector3(-(Rectf.X + Rectf.Width / 2), -Rectf.Y, 0))
                        * Matrix.CreateScale(new Vector3(scale, scale, 1))
                        * Matrix.CreateTranslation(new Vector3(Rectf.X + Rectf.Width / 2, Rectf.Y, 0))
                        * Matrix.CreateTranslation(new Vector3(vTranslate.X, vTranslate.Y, 0));
                }
                else
                {
                    MatrixComponentAnimation = Matrix.CreateTranslation(new Vector3(TransformAnimation.Update(gameTime), 1));
                }
            }
            else
            {
                // Reached on the first update after the translation ends; Draw then stops applying
                // the matrix.
                IsComponentAnimation = false;

                if (IsHide)
                {
                    Enabled = Visible = false;
                }

                if (IsDispose)
                {
                    Unload();
                }
            }
        }

        public override void Update(GameTime gameTime)
        {

            // Animation advances before the disposing check so the close animation keeps running
            // to its end.
            if (IsComponentAnimation)
            {
                ComponentAnimation(gameTime);
            }

            if (IsDisposing)
                return;

            // Each touch snapshot is handled once; if the shared index has not changed, Update
            // returns early and skips base.Update as well.
            if (TCollectionIndex != LoaddedEffects.TCollectionIndex)
            {
                TCollectionIndex = LoaddedEffects.TCollectionIndex;
            }
            else
            {
                return;
            }

            TCollection = LoaddedEffects.TCollection;
            // Only the first touch point is considered. An uncaptured touch must start inside
            // ItemsRectf; a captured one is followed anywhere.
            if (TCollection.Count == 0 || IsDontTouch || (!IsTouchCaptured && !ItemsRectf.Contains(TCollection[0].Position)))
            {
                return;
            }

            TouchLoc = TCollection[0];
            PrevLoc = new TouchLocation();

            // A touch with no previous location has just begun and captures; a release ends a
            // capture. Both flags come from the same snapshot before either is applied.
            var canSet = !TouchLoc.TryGetPreviousLocation(out PrevLoc);
            var canUnset = TouchLoc.State == TouchLocationState.Released && IsTouchCaptured;

            if (canSet)
            {
                IsTouchCaptured = true;
            }
            if (canUnset)
            {
                IsTouchCaptured = false;
            }

            base.Update(gameTime);
        }


        private void BtnDownload_Clicked(object sender, EventArgs e)
        {
            // Unsubscribing at once means further clicks during the close animation do not open
            // the app again.
            PlatformSpec.GotoPromoApp();
            BtnDownload.Clicked -= BtnDownload_Clicked;

            // The close animation ends with this component hidden and unloaded.
            ComponentCloseAnimation();

        }



        public override void Draw(GameTime gameTime)
        {
            // Checks Enabled rather than Visible; Unload and a finished hide clear both.
            if (!Enabled)
                return;

            // The animation matrix applies only while animating; after that both layers draw
            // untransformed at the saved positions.
            if (IsComponentAnimation)
            {
                SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, null, null, null, null, MatrixComponentAnimation);
            }
            else
            {
                SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState);
            }

            // The panel background goes first so the items background lands on top of it.
            SBatch.Draw(RT2dControl, Rectf_Location, Color.White);

            SBatch.Draw(RT2dItemsBg, ItemsRectf_Location, Color.White);

            SBatch.End();

            base.Draw(gameTime);
        }


        private void DrawBg()
        {
            // Clearing with BgColor fills the whole background layer in one call.
            GraphicsDevice.Clear(BgColor);
            SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState);
            SBatch.End();

        }

        private void DrawItemsBg()
        {
            // Paints the rounded, bordered items background at ItemsRectf's size into RT2dItemsBg,
            // using CornerRadius, BorderThickness and the two colours.
            XnaHelper.DrawItemsBg(ref RT2dItemsBg, ItemsRectf.Width, ItemsRectf.Height, CornerRadius, BorderThickness, ItemsBgColor, BorderColor, null);

        }





        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        protected override void UnloadContent()
        {
            base.UnloadContent();
        }



        public void Unload()
        {
            Enabled = Visible = false;
            // Removing itself from Game.Components stops further Update and Draw calls.
            Game.Components.Remove(this);

            if (TransformAnimation != null)
                TransformAnimation.Unload();

            if (ScaleAnimation != null)
                ScaleAnimation.Unload();

            // The render targets and point texture are released and set to null here, so the
            // component cannot draw again after Unload.
            RT2dControl.Dispose();
            RT2dControl = null;

            RT2dItemsBg.Dispose();
            RT2dItemsBg = null;

            Text2dPoint.Dispose();
            Text2dPoint = null;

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
