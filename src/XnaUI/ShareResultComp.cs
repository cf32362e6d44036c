/*
 * Builds and runs a results screen: a saved-result message panel, optional promo-app and rate
 * panels, and Home and Share buttons, all added as separate game components. LoadContent lays
 * every child out in unscaled units, then scales this component's own rectangles by
 * PlatformSpec.Scale and starts an elastic slide-in of the buttons. Home raises HomeMenuClicked,
 * then starts the close animation on the buttons and panels and unloads this component at once.
 * Share only calls PlatformSpec.Share.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using SharedClasses;
using XNAAnimation;
using XNAAnimation.Controllers;
using XNAAnimation.Effects;
using XNAAnimation.Interpolators;
using XNAAnimation.TransitionModels;


namespace XnaUI
{
    /// <summary>
    /// A container that owns no drawing of its own; Update and Draw pass to the base class, and the
    /// visible parts are sibling components registered in Game.Components.
    /// </summary>
    public class ShareResultComp : DrawableGameComponent
    {
        #region Variable Region

        SpriteBatch SBatch;
        Texture2D Text2dPoint;

        /// <summary>
        /// Result texture received by reference in the constructor and passed on, again by
        /// reference, to the saved-message panel.
        /// </summary>
        Texture2D Text2dResult;

        UIButtonView BtnHome;
        UIButtonView BtnShare;

        UIPromoAppComp PromoAppComp;
        UIRateComp RateComp;

        UISavedMessageComp SaveMessageComp;

        //params
        float Delay = 0;
        /// <summary>
        /// Length and start offset of the button slide-in; the close animation uses Delay but its
        /// own 0.4 duration.
        /// </summary>
        float Duralation = 1f;

        private bool _IsDontTouch = false;
        public bool IsComponentAnimation = false;

        #endregion

        #region Property Region

        /// <summary>
        /// Set by ComponentCloseAnimation just before Unload, so Update stops calling the base
        /// class once closing has begun.
        /// </summary>
        public bool IsDisposing { get; private set; }

        public bool IsDontTouch
        {
            get { return _IsDontTouch; }
            set { _IsDontTouch = value; }
        }

        /// <summary>
        /// Holds the constructor's unscaled rectangle until the end of LoadContent, then the
        /// rectangle multiplied by PlatformSpec.Scale.
        /// </summary>
        public Rectanglef Rectf { get; private set; }
        public Rectanglef ItemsRectf { get; private set; }

        int TCollectionIndex = -1;
        /// <summary>
        /// Read in LoadContent and ReSize to inset ItemsRectf, so it must be set before the
        /// component loads to affect the layout.
        /// </summary>
        public Margin Padding = Margin.Empty;

        #endregion

        #region Event Handler Region
        public event EventHandler HomeMenuClicked;

        #endregion

        #region Constructor Region
        /// <summary>
        /// The rectangle is in unscaled units; scaling happens only after the children have been
        /// laid out in LoadContent.
        /// </summary>
        public ShareResultComp(Game game,Rectanglef rect, ref Texture2D text2dResult)
            : base(game)
        {
            Rectf = rect;
            Text2dResult = text2dResult;
        }
        #endregion

        #region XNA Method Region

        public override void Initialize()
        {
            base.Initialize();
        }

        public Rectanglef GetRectf()
        {
            // Divides each edge by PlatformSpec.Scale, turning the scaled Rectf back into layout
            // units; before LoadContent has scaled Rectf, this shrinks the unscaled value instead.
            return new Rectanglef((Rectf.X / PlatformSpec.Scale), (Rectf.Y / PlatformSpec.Scale), (Rectf.Width / PlatformSpec.Scale), (Rectf.Height / PlatformSpec.Scale));
        }

        #region Content Load Method Region
        protected override void LoadContent()
        {

            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            // A 1x1 texture filled with 0xFFFFFFFF, every channel at 255, giving one opaque white
            // pixel.
            Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice,1,1);
            Text2dPoint.SetData<int>(new int[] { unchecked((int)0xFFFFFFFF) });



           // Items area is Rectf minus Padding on each side, e.g. width 480 with left and right
           // padding of 10 gives X + 10 and width 460.
           ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            float BtnSz = PlatformSpec.BeforeAfterButtonSize;
            float ExecBtnSz = BtnSz * 1.3f;
            // Top of the button row: bottom of the items area minus the enlarged button size and
            // one margin, e.g. bottom 800, ExecBtnSz 52, margin 8 gives 740.
            float BottomBtnY = ItemsRectf.Y + ItemsRectf.Height - (ExecBtnSz + PlatformSpec.ItemsMargin);

            Rectanglef MessageRect = Rectanglef.Empty;

            #region Comp promo app comp initialize

            // The two flags choose one of four layouts; each branch ends by setting MessageRect,
            // which the message panel below always uses.
            bool IsPromo = PlatformSpec.IsPromoAppAvailable;
            bool IsRate = !PlatformSpec.IsRated;

            bool IsFullMessageFrame = true;
            bool IsShowResoult = true;

            //only message
            if (IsPromo == false && IsRate == false)
            {
                // With no promo or rate panel, the message spans from the top of the items area to
                // one margin above the buttons and is not drawn as a full frame.
                IsFullMessageFrame = false;
                MessageRect = new Rectanglef(ItemsRectf.X, ItemsRectf.Y, ItemsRectf.Width, BottomBtnY - ItemsRectf.Y - PlatformSpec.ItemsMargin);
            }


            //only rate
            else if (IsPromo == false && IsRate == true)
            {

                float TopFreeMargin = PlatformSpec.ItemsMargin * 3.2f;
                // Height 0 is a placeholder; the real height is read back from the rate component
                // after Initialize.
                Rectanglef RRateCompRect = new Rectanglef(ItemsRectf.X, ItemsRectf.Y + TopFreeMargin, ItemsRectf.Width, 0);

                RateComp = new UIRateComp(Game, RRateCompRect)
                {
                    AlignmentMode = AlignmentModes.Top,
                    CornerRadius = 0,
                    BorderThickness = 1 * PlatformSpec.Scale,
                    BgColor = Color.Transparent,
                    ItemsBgColor = PlatformSpec.UIItemsBgColor,
                    BorderColor = PlatformSpec.UIBorderColor,
                    FullText = "123456",

                };

                RateComp.Initialize();
                RateComp.DrawOrder = 100;
                this.Game.Components.Add(RateComp);

                // Reading the rectangle back after Initialize lets the message start below the
                // rate panel's actual height instead of the 0 passed in.
                RRateCompRect = RateComp.GetRectf();

                float PMessageY = RRateCompRect.Y + RRateCompRect.Height + TopFreeMargin;

                MessageRect = new Rectanglef(ItemsRectf.X, PMessageY, ItemsRectf.Width, BottomBtnY - PMessageY - TopFreeMargin);




            }

            //only promo app
            else if (IsPromo == true && IsRate == false)
            {
                // The promo panel takes a fixed share of the items height, e.g. 800 / 3.5 ≈ 228.6.
                float PromoHeight = ItemsRectf.Height / 3.5f;
                float TopFreeMargin = PlatformSpec.ItemsMargin * 3.2f;
                Rectanglef RPromoCompRect = new Rectanglef(ItemsRectf.X, ItemsRectf.Y + TopFreeMargin, ItemsRectf.Width, PromoHeight);
    
                PromoAppComp = new UIPromoAppComp(Game, RPromoCompRect)
                {

                    CornerRadius = 0,
                    BorderThickness = 1 * PlatformSpec.Scale,
                    
                    BgColor = Color.Transparent,
                    ItemsBgColor = PlatformSpec.UIItemsBgColor,
                    BorderColor = PlatformSpec.UIBorderColor,

                };



                PromoAppComp.Initialize();
                PromoAppComp.DrawOrder = 100;
                this.Game.Components.Add(PromoAppComp);


                float PMessageY = RPromoCompRect.Y + RPromoCompRect.Height + TopFreeMargin;
                MessageRect = new Rectanglef(this.ItemsRectf.X, PMessageY, this.ItemsRectf.Width, BottomBtnY - PMessageY - TopFreeMargin);

            }
            //both message
            else if (IsPromo == true && IsRate == true)
            {
                float TopFreeMargin = PlatformSpec.ItemsMargin * 3.2f;

                // CurHeight is a running Y cursor that moves down past each panel plus one
                // TopFreeMargin.
                float CurHeight = ItemsRectf.Y + TopFreeMargin;
                Rectanglef RPromoCompRect = new Rectanglef(ItemsRectf.X, CurHeight, ItemsRectf.Width, ItemsRectf.Height / 3.5f);
               
                PromoAppComp = new UIPromoAppComp(Game, RPromoCompRect)
                {

                    CornerRadius = 0,
                    BorderThickness = 1 * PlatformSpec.Scale,

                    BgColor = Color.Transparent,
                    ItemsBgColor = PlatformSpec.UIItemsBgColor,
                    BorderColor = PlatformSpec.UIBorderColor,

                };


                PromoAppComp.Initialize();
                PromoAppComp.DrawOrder = 100;
                this.Game.Components.Add(PromoAppComp);

                //                rate button
                CurHeight += RPromoCompRect.Height + TopFreeMargin;
                Rectanglef RRateCompRect = new Rectanglef(ItemsRectf.X, CurHeight, ItemsRectf.Width, 0);

                RateComp = new UIRateComp(Game, RRateCompRect)
                {
                    AlignmentMode = AlignmentModes.Top,
                    CornerRadius = 0,
                    BorderThickness = 1 * PlatformSpec.Scale,
                    BgColor = Color.Transparent,
                    ItemsBgColor = PlatformSpec.UIItemsBgColor,
                    BorderColor = PlatformSpec.UIBorderColor,
                    FullText = "123456",
                };



                RateComp.Initialize();
                RateComp.DrawOrder = 100;
                this.Game.Components.Add(RateComp);

                RRateCompRect = RateComp.GetRectf();
                CurHeight += RRateCompRect.Height + TopFreeMargin;
           

                float MessageMinHeight = UISavedMessageComp.GetMinHeight();


                // Space left between the rate panel and the buttons after one margin above and one
                // below the message.
                float RefHeight = BottomBtnY - (RRateCompRect.Y + RRateCompRect.Height + TopFreeMargin*2);
                // The result is shown only when that space is more than twice the message panel's
                // minimum height; otherwise the panel keeps its rectangle but hides the result.
                if (RefHeight > MessageMinHeight*2)
                {
                    IsShowResoult = true;
                }
                else
                {
                    IsShowResoult = false;
                    
                }
                MessageRect = new Rectanglef(this.ItemsRectf.X, CurHeight, this.ItemsRectf.Width, RefHeight);
                

            }

            #endregion

            // The message panel is created in every layout, which is why ComponentCloseAnimation
            // calls it without a null check.
            SaveMessageComp = new UISavedMessageComp(Game,MessageRect,ref Text2dResult)
            {
                IsFullFrame = IsFullMessageFrame,
                IsShowResult = IsShowResoult,
                CornerRadius = 0,
                BorderThickness = 1 * PlatformSpec.Scale,

                BgColor = Color.Transparent,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,


            };

            SaveMessageComp.Initialize();
            SaveMessageComp.DrawOrder = 100;
            this.Game.Components.Add(SaveMessageComp);


            // Buttons sit symmetrically about the centre with a 2 × ExecBtnSz gap, e.g. centre 240
            // and ExecBtnSz 52 give Home at X 136 and Share at X 292.
            Rectanglef RBHome = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 - ExecBtnSz * 2, BottomBtnY, ExecBtnSz, ExecBtnSz);
            Rectanglef RBShare = new Rectanglef(ItemsRectf.X + ItemsRectf.Width / 2 + ExecBtnSz , BottomBtnY, ExecBtnSz, ExecBtnSz);


            // IsBackButton marks Home as the back button; the click handler expects the back path
            // to deliver SystemBackKeyPressed args.
            BtnHome = new UIButtonView(Game, RBHome, SwitchModes.Enable, "Content/ComponentIcons/Home.png", null, 
                ButtonContentModes.IconWithText, "")
            {
                IsBackButton = true,
                BlockMultiTouchDuralation = 0.5f,
                CornerRadius = 1,
                BorderThickness = 1 * PlatformSpec.Scale,

                TextScaleHeightRatio = 0.55f,
                MaxIconWidthRatio = 0.6f,
                MaxIconHeightRatio = 0.6f,
                IconCenterIsCornerRadius = false,

                BgColor = Color.Transparent,
                TextColor = Color.White,

                ItemsBgColor = Color.FromNonPremultiplied(255, 255, 255, 128),
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            BtnHome.Initialize();
            this.Game.Components.Add(BtnHome);
            BtnHome.Clicked += BtnHome_Clicked;




            BtnShare = new UIButtonView(Game, RBShare, SwitchModes.Enable, "Content/ComponentIcons/Share.png", null, 
                ButtonContentModes.IconWithText, "")
            {

                BlockMultiTouchDuralation = 0.5f,
                CornerRadius = 1,
                BorderThickness = 1 * PlatformSpec.Scale,
                
                TextScaleHeightRatio = 0.55f,
                MaxIconWidthRatio = 0.6f,
                MaxIconHeightRatio = 0.6f,
                IconCenterIsCornerRadius = false,

                BgColor = Color.Transparent,
                TextColor = Color.White,

                ItemsBgColor = Color.FromNonPremultiplied(255, 255, 255, 128),
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,

            };
            BtnShare.Initialize();
            this.Game.Components.Add(BtnShare);
            BtnShare.Clicked += BtnShare_Clicked;


            // Scaling comes last so every child above is laid out in unscaled units; after this,
            // GetRectf gives those units back.
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);

            // Needs both buttons to exist, since it reads their Rectf.
            ComponentOpenAnimation();

            base.LoadContent();
        }

        /// <summary>
        /// ReSize takes the given unscaled rectangle for Rectf and ItemsRectf and scales both.
        /// </summary>
        public void ReSize(Rectanglef rectf)
        {
            // Recomputes the padded items area from the new rectangle the same way LoadContent
            // does; the child components keep their earlier rectangles.
            ItemsRectf = new Rectanglef(Padding.Left + rectf.X, Padding.Top + rectf.Y, rectf.Width - (Padding.Left + Padding.Right), rectf.Height - (Padding.Top + Padding.Bottom));


            Rectf = rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
        }

        void ComponentOpenAnimation()
        {
            // The start offset is the distance from the button's Y to the screen height, so the
            // button begins just below the visible area and settles at its laid-out place.
            BtnHome.SetMatrixAnimation(Elastic.EaseInOut, Elastic.EaseOut, 0, 1f, new Vector2(0, PlatformSpec.RealResolution.Height - BtnHome.Rectf.Y), 
                Vector2.Zero, Duralation, Delay, false, false);
            BtnShare.SetMatrixAnimation(Elastic.EaseInOut,Elastic.EaseOut, 0,1f,new Vector2(0, PlatformSpec.RealResolution.Height - BtnShare.Rectf.Y),
                Vector2.Zero, Duralation, Delay, false, false);
                
        }

        public void ComponentCloseAnimation()
        {
            float ComponentCloseDuration = 0.4f;

            // Mirrors the opening: from zero offset back down past the screen bottom, with the two
            // flags set to true here.
            BtnHome.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1f,0.8f,Vector2.Zero, 
                new Vector2(0, PlatformSpec.RealResolution.Height - BtnHome.Rectf.Y), ComponentCloseDuration, Delay, true, true);
            BtnShare.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1,0.8f,Vector2.Zero, 
                new Vector2(0, PlatformSpec.RealResolution.Height - BtnShare.Rectf.Y), ComponentCloseDuration, Delay, true, true);
            
            // Promo and rate panels exist only in the layouts that created them, so they may be
            // null.
            if(PromoAppComp != null)
            {
                PromoAppComp.ComponentCloseAnimation();
            }

            if(RateComp != null)
            {
                RateComp.ComponentCloseAnimation();
            }

            SaveMessageComp.ComponentCloseAnimation();


            IsDisposing = true;
            // Runs at once after the children's animations start; this component leaves the game
            // without waiting for them to finish.
            Unload();
        }


        #endregion
        #region XNA Update Method Region
        public override void Update(GameTime gameTime)
        {

            if (IsDisposing)
            {
                return;
            }

             base.Update(gameTime);
        }

        #endregion

        #region Event Region

        /// <summary>
        /// Subscribers are notified before the close animation because Unload removes every
        /// HomeMenuClicked handler.
        /// </summary>
        void BtnHome_Clicked(object sender, EventArgs e)
        {
            if (HomeMenuClicked != null)
            {
                // When the click comes as a back-key event, a new SystemBackKeyPressed copying
                // IsForceExit is passed on; otherwise plain EventArgs.
                SystemBackKeyPressed SysPre = e as SystemBackKeyPressed;
                if(SysPre != null)
                {
                    HomeMenuClicked(this, (new SystemBackKeyPressed() { IsForceExit = SysPre.IsForceExit }));
                }
                else
                {
                    HomeMenuClicked(this, new EventArgs());
                }

            }
            // The screen closes whether or not anyone subscribed.
            ComponentCloseAnimation();
        }
        void BtnShare_Clicked(object sender, EventArgs e)
        {
            PlatformSpec.Share();
        }
        #endregion


         #region Draw Method Region
        public override void Draw(GameTime gameTime)
        {
             base.Draw(gameTime);
         }
         #endregion

         #region Dispose Method Region
         protected override void Dispose(bool disposing)
         {
             base.Dispose(disposing);
         }
         protected override void UnloadContent()
         {
             base.UnloadContent();
         }
        #endregion

        #region Original Method Region

        void ClearAllDelegatesOfTheEventHandler()
        {
            if (HomeMenuClicked != null)
            {
                // GetInvocationList returns a separate array, so removing handlers while looping
                // over it is allowed.
                foreach (EventHandler value in HomeMenuClicked.GetInvocationList())
                    HomeMenuClicked -= value;
            }
        }
        public void Unload()
        {
            // Turning off Enabled and Visible before removal stops further Update and Draw calls
            // within the same frame.
            this.Enabled = this.Visible = false;
            this.Game.Components.Remove(this);
            this.ClearAllDelegatesOfTheEventHandler();

           
            // Only the white-pixel texture is disposed here; the result texture came from outside
            // and is left alone.
            this.Text2dPoint.Dispose();
            Text2dPoint = null;
            
            this.Dispose();

        }
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
        }
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
        }
        #endregion

        #endregion

    }
}
