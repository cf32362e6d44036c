/*
 * Shows a promotional message panel that slides up from the bottom of the screen with an elastic
 * scale, and tracks whether a touch is captured on it. On load, CalcRectSize builds the wrapped,
 * price-substituted message and fits the panel height to it. LoadComponents then renders the text
 * into its own render target and scales the rectangles by PlatformSpec.Scale, and LoadContent
 * pre-renders the background and inner panel into two more targets. Draw only blits these three
 * targets, through MatrixComponentAnimation while an animation runs. ComponentCloseAnimation plays
 * the exit and ends in Unload, which removes the component from the game and frees its targets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// Rectf and ItemsRectf hold unscaled units until LoadComponents and scaled pixels after it;
    /// FullText, Padding, the colours, Duralation and Delay must be set before the game loads
    /// content.
    /// </summary>
    public class UIPromoComp: Microsoft.Xna.Framework.DrawableGameComponent
    {
        #region Private vars

        SpriteBatch SBatch;                                                                             //Draw instance
        RenderTarget2D RT2dControl;
        RenderTarget2D RT2dItemsBg;
        RenderTarget2D RT2dDesc;
        Texture2D Text2dPoint;
        Vector2 Rectf_Location;
        Vector2 ItemsRectf_Location;
        SpriteFont FontDesc;
        TouchCollection TCollection;
        TouchLocation TouchLoc;
        TouchLocation PrevLoc;
        Vector2 RT2dDescPos;
        private string PromoDesc;
        private Vector2 DescSize;
        /// <summary>
        /// Base text height in unscaled units; CalcRectSize multiplies it by PlatformSpec.Scale to
        /// pick the font and the text scale.
        /// </summary>
        private float DescFontHeight = 13f;
        /// <summary>
        /// Pixel size of RT2dDesc: the scaled panel width by the height of the wrapped message.
        /// </summary>
        private Sizef RenderTargetSize;
        /// <summary>
        /// With the defaults, CalcRectSize gets 3.99 / 9.99 ≈ 0.3994, so (1 - 0.3994) * 100 = 60.06
        /// truncates to a 60 percent discount.
        /// </summary>
        public double AppPrice = 3.99;
        public double AppFullPrice = 9.99;
        private float DescScale;
        private bool _IsDontTouch;
        /// <summary>
        /// Chooses the wrap mode in WordWrap: by space-separated words when true, by single
        /// characters otherwise.
        /// </summary>
        private bool IsSplitSpace = Strings.IsSplitSpace;
        /// <summary>
        /// Last shared touch snapshot index seen by Update; starting at -1 makes the first compare
        /// with LoaddedEffects.TCollectionIndex count as a change unless that index is also -1.
        /// </summary>
        private int TCollectionIndex = -1;

        #endregion

        #region Public vars

        public bool IsDisposing { get; private set; }
        public bool IsDontTouch
        {
            get { return _IsDontTouch; }
            // Turning touch off also drops any capture, so a held touch does not stay captured
            // while input is ignored.
            set {
                _IsDontTouch = value;
                if (_IsDontTouch) { IsTouchCaptured = false; }
            }
        }
        /// <summary>
        /// Set when a touch starts inside ItemsRectf and cleared when that touch is released; see
        /// Update.
        /// </summary>
        public bool IsTouchCaptured { get; private set; }
        public Rectanglef Rectf { get; private set; }
        public Rectanglef ItemsRectf { get; private set; }
        public AlignmentModes AlignmentMode = AlignmentModes.Center;
        public Margin Padding;
        public float BorderThickness;
        public float CornerRadius;
        /// <summary>
        /// Transform handed to SpriteBatch.Begin in Draw while IsComponentAnimation is set; rebuilt
        /// each frame by ComponentAnimation.
        /// </summary>
        public Matrix MatrixComponentAnimation;
        public bool IsComponentAnimation;

        public Color BgColor;
        public Color ItemsBgColor;
        public Color BorderColor;
        /// <summary>
        /// Length and start delay of the open animation; Delay is also used by the close animation,
        /// whose length is fixed.
        /// </summary>
        public float Duralation;
        public float Delay;
        /// <summary>
        /// Only measured in CalcRectSize to turn the font's measured height into DescScale; it is
        /// never drawn.
        /// </summary>
        public string FullText;

        #endregion

        #region Animation

        /// <summary>
        /// Both animations are recreated by each SetMatrixAnimation call and share its duration and
        /// delay; the transform animation decides when the whole animation ends.
        /// </summary>
        private Vector2Animation TransformAnimation;
        private FloatAnimation ScaleAnimation;
        /// <summary>
        /// Flags from the last SetMatrixAnimation call, acted on in ComponentAnimation once the
        /// transform animation stops.
        /// </summary>
        bool IsHide;
        bool IsDispose;

        #endregion

        #region Init methods

        public UIPromoComp(Game game, Rectanglef rect)
            : base(game)
        {
            // Kept unscaled; LoadComponents replaces it with the fitted and scaled rectangle.
            this.Rectf = rect;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Greedy wrap: appends pieces to the current line and, when the next piece would push the
        /// line's measured width times textScale past maxWidth, moves the current line to readyText
        /// followed by a newline. Each piece, word or single character, is followed by a space.
        /// With maxWidth 100 and each word measuring 40, ignoring spaces, "aa bb cc" gives "aa bb
        /// \ncc ". An overlong first piece gets a newline before it, as the empty line is flushed.
        /// </summary>
        private string WordWrap(string text, float maxWidth, float textScale)
        {
            string wrappedText = string.Empty;
            string readyText = string.Empty;
            if (IsSplitSpace)
            {
                var tokens = text.Split(' ');
                foreach (var token in tokens)
                {
                    if (FontDesc.MeasureString(wrappedText + token).X * textScale > maxWidth)
                    {
                        readyText += wrappedText + "\n";
                        wrappedText = string.Empty;
                    }
                    wrappedText += token + " ";
                }
            }
            else {
                string wrd="";
                for (int i = 0; i < text.Length; i++) {
                    wrd = text[i].ToString();
                    if (FontDesc.MeasureString(wrappedText + wrd).X * textScale > maxWidth)
                    {
                        readyText += wrappedText + "\n";
                        wrappedText = string.Empty;
                    }
                    wrappedText += wrd + " ";
                }
            }
            return readyText + wrappedText;
        }

        protected override void LoadContent()
        {
            // SpriteBatch comes from the game's services, so it must be registered there before
            // this component loads.
            SBatch = (SpriteBatch)this.Game.Services.GetService(typeof(SpriteBatch));
            Text2dPoint = XnaHelper.CreateTexture2d(this.GraphicsDevice, 1, 1);       //create empty 2d texture 
            // Fills the texture's single pixel with white.
            this.Text2dPoint.SetData(new[] { Color.White.PackedValue });
            // Must run before the targets below are created: it replaces Rectf and ItemsRectf with
            // the fitted, scaled rectangles whose sizes these targets use.
            LoadComponents();

            RT2dControl = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height);
            RT2dItemsBg = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)ItemsRectf.Width, (int)ItemsRectf.Height);
            Rectf_Location = Rectf.Location;
            ItemsRectf_Location = ItemsRectf.Location;

            // Background and inner panel are drawn once into their targets here, and again only in
            // ReSize; setting the target back to null restores the back buffer.
            GraphicsDevice.SetRenderTarget(RT2dControl);
            DrawBg();
            GraphicsDevice.SetRenderTarget(RT2dItemsBg);
            DrawItemsBg();
            GraphicsDevice.SetRenderTarget(null);

            base.LoadContent();
        }

        /// <summary>
        /// Builds the message text and returns the panel rectangle in unscaled units, keeping
        /// Rectf's X and width but with a height fitted to the text. The font is picked for the
        /// scaled height, and DescScale stretches FullText's measured height to exactly that
        /// height; AddFitScale multiplies on top for wrapping, measuring and drawing.
        /// </summary>
        private Rectanglef CalcRectSize() {
            float itemsMargin = PlatformSpec.ItemsMargin;

            float DescFontHeightPrepared = DescFontHeight * PlatformSpec.Scale;
            FontDesc = LoaddedEffects.GetFont(DescFontHeightPrepared);
            var measure = FontDesc.MeasureString(FullText);
            DescScale = DescFontHeightPrepared / measure.Y;
            PromoDesc = Strings.GetString("Unlock30")+ Environment.NewLine+ Strings.GetString("Promo");
            // Wrap width is the panel width less a margin on each side, in scaled pixels, matching
            // the text scale used when drawing.
            float descWidth = (Rectf.Width - itemsMargin * 2) * PlatformSpec.Scale;
            float globalScale = DescScale * PlatformSpec.AddFitScale;
            PromoDesc = WordWrap(PromoDesc, descWidth, globalScale);
            var DiscoutValue = AppPrice / AppFullPrice;
            string FullPriceStr= string.Format("{0:0.##}", AppFullPrice);
            int DiscoutPerc = (int)((1 - DiscoutValue) * 100);
            // Substitutes the computed discount and the full price, formatted with at most two
            // decimals in the current culture, into the already wrapped text; with the defaults
            // "70" becomes "60".
            PromoDesc = PromoDesc.Replace("70", DiscoutPerc.ToString()).Replace("14,99", FullPriceStr).Replace("14.99", FullPriceStr);
            DescSize = FontDesc.MeasureString(PromoDesc) * DescScale * PlatformSpec.AddFitScale;
            // DescSize is in scaled pixels, so its height is divided by PlatformSpec.Scale below
            // to mix with the unscaled margins and border.
            RenderTargetSize = new Sizef(Rectf.Width * PlatformSpec.Scale, DescSize.Y);
            float componentHeight = itemsMargin * 2 + (DescSize.Y / PlatformSpec.Scale) + BorderThickness;

            float posY = 0;
            switch (AlignmentMode)
            {
                case AlignmentModes.Top:
                    posY = Rectf.Y;
                    break;
                // Y 100, height 200 and a fitted height of 120 give 100 + 40 = 140.
                case AlignmentModes.Center:
                    // Centers the fitted height on the requested rectangle: a shorter content
                    // block moves down into it, a taller one up past its top.
                    posY = Rectf.Y + (Rectf.Height - componentHeight) / 2;
                    break;
                case AlignmentModes.Bottom:
                    // Bottom places the panel above Rectf.Y, so that y becomes its bottom edge: Y
                    // 500 and height 120 give 380.
                    posY = Rectf.Y - componentHeight;
                    break;
            }
            return new Rectanglef(Rectf.X, posY, Rectf.Width, componentHeight);
        }

        /// <summary>
        /// Fits the panel, insets ItemsRectf by Padding and renders the text while positions are
        /// still unscaled, then converts Rectf and ItemsRectf to scaled pixels. The open animation
        /// starts last because it reads the scaled Rectf.Y.
        /// </summary>
        private void LoadComponents() {
            Rectf = CalcRectSize();
            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            float itemsMargin = PlatformSpec.ItemsMargin;
            float posY = ItemsRectf.Y + itemsMargin;
            // Text sits one margin below the inner panel's top; the position is scaled here
            // because Draw uses it as is.
            RT2dDescPos = new Vector2(ItemsRectf.X, posY) * PlatformSpec.Scale;
            posY = posY + (DescSize.Y / PlatformSpec.Scale) + itemsMargin;
            DrawDesc();
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);

            ComponentOpenAnimation();
        }

        /// <summary>
        /// Renders the wrapped message once into RT2dDesc so Draw only blits it; clearing to
        /// transparent lets the panel behind show through. The text starts one scaled margin from
        /// the left, which with the margin-reduced wrap width leaves a margin on each side.
        /// </summary>
        private void DrawDesc() {
            RT2dDesc = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)RenderTargetSize.Width, (int)RenderTargetSize.Height);
            GraphicsDevice.SetRenderTarget(RT2dDesc);
            GraphicsDevice.Clear(Color.Transparent);

            SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, null, null, null, null);
                                    //(text, position, color, rotation, origin, scale,after drowing)
            SBatch.DrawString(FontDesc, PromoDesc, new Vector2(PlatformSpec.ItemsMargin * PlatformSpec.Scale, 0), Color.DarkRed, 0, Vector2.Zero, DescScale * PlatformSpec.AddFitScale, SpriteEffects.None, 0);
    
            SBatch.End();

            GraphicsDevice.SetRenderTarget(null);
        }

        public void ReSize(Rectanglef rectf) {
            // Takes an unscaled rectangle. The padding is then applied in scaled pixels, unlike
            // LoadComponents, which pads before scaling. The text target is not rebuilt; the
            // new targets are drawn and the draw positions moved.
            Rectf = rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

            // Each old target is disposed before its replacement is made.
            RT2dControl.Dispose();
            RT2dControl = null;
			RT2dControl = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height);
            RT2dItemsBg.Dispose();
            RT2dItemsBg = null;
			RT2dItemsBg = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)ItemsRectf.Width, (int)ItemsRectf.Height);
            Rectf_Location = Rectf.Location;
            ItemsRectf_Location = ItemsRectf.Location;
            // Already in scaled pixels, unlike the value LoadComponents scales after computing it.
            RT2dDescPos = new Vector2(ItemsRectf.X, ItemsRectf.Y + PlatformSpec.ItemsMargin * PlatformSpec.Scale);

            GraphicsDevice.SetRenderTarget(RT2dControl);
            DrawBg();
            GraphicsDevice.SetRenderTarget(RT2dItemsBg);
            DrawItemsBg();
            GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Divides every component by PlatformSpec.Scale, giving back the unscaled units that
        /// ReSize takes.
        /// </summary>
        public Rectanglef GetRectf() {
            return new Rectanglef(Rectf.X / PlatformSpec.Scale,Rectf.Y / PlatformSpec.Scale,Rectf.Width / PlatformSpec.Scale,Rectf.Height / PlatformSpec.Scale); 
        }

        #endregion

        #region Components animation methods

        /// <summary>
        /// Starts shifted down by the distance from the panel's top to the screen's bottom, so it
        /// rises into place while scaling from 0 to 1: with a real height of 800 and Rectf.Y 300 it
        /// starts 500 pixels lower.
        /// </summary>
        private void ComponentOpenAnimation()
        {
            SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut,
                                    0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), Vector2.Zero, Duralation, Delay);
        }

        public void ComponentCloseAnimation()
        {
            // The exit reverses the slide with an ease-in, shrinks only to 0.9, and hides and
            // unloads the component when done.
            float closeDuralation = 0.4f;
            SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn,
                                    1, 0.9f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), closeDuralation, Delay, true, true);
        }

        /// <summary>
        /// Once a call has asked for disposal, every later call returns at once, so a closing panel
        /// cannot be reopened. Each call enables and shows the component and replaces both
        /// animations, restarting from the given start values.
        /// </summary>
        public void SetMatrixAnimation(AnimationFunction sAnimFunc, AnimationFunction tAnimFunc, float sFrom, float sTo, Vector2 tFrom, Vector2 tTo, float duralation, float delay, bool isHide = false, bool isDispose = false)
        {
            if (IsDisposing) { return; }
            if (isDispose) { IsDisposing = true; }
            Enabled = true;
            Visible = true;
            TransformAnimation = new Vector2Animation();
            ScaleAnimation = new FloatAnimation();
            this.IsHide = isHide;
            this.IsDispose = isDispose;
            IsComponentAnimation = true;
            ScaleAnimation.Init(sFrom, sTo, sAnimFunc, duralation, false, false, delay);
            TransformAnimation.Init(tFrom, tTo, tAnimFunc, duralation, false, false, delay);
        }

        /// <summary>
        /// While the transform animation runs, the scale pivots on the panel's top centre:
        /// translate that point to the origin, scale, translate back, then add the slide offset. A
        /// scale of 0, also used once ScaleAnimation has stopped, falls back to the slide alone at
        /// full size. When the slide ends, the flags from SetMatrixAnimation hide or unload the
        /// component.
        /// </summary>
        private void ComponentAnimation(GameTime gameTime)
        {
            if (TransformAnimation.IsAnimation)
            {
                float scale = 0;
                if (ScaleAnimation.IsAnimation) { scale = ScaleAnimation.Update(gameTime); }
                if (scale != 0)
                {
                    var move = TransformAnimation.Update(gameTime);
                    MatrixComponentAnimation =
                        Matrix.CreateTranslation(new Vector3(-(Rectf.X+Rectf.Width/2), -Rectf.Y, 0)) *
                        Matrix.CreateScale(new Vector3(scale, scale, 1)) *
                        Matrix.CreateTranslation(new Vector3((Rectf.X + Rectf.Width/2), Rectf.Y, 0)) *
                        Matrix.CreateTranslation(new Vector3(move.X, move.Y, 0));
                }
                else
                {
                    MatrixComponentAnimation = Matrix.CreateTranslation(new Vector3(TransformAnimation.Update(gameTime), 1));
                }
            }
            else
            {
                IsComponentAnimation = false;
                if (IsHide) { Enabled = false; Visible = false; }
                if (IsDispose) { Unload(); }
            }
        }
        #endregion

        #region Private events &  methods

        /// <summary>
        /// Runs the animation first so the close animation keeps advancing while disposal is
        /// pending. Touch comes from the shared LoaddedEffects snapshot and is handled only when
        /// its index changes, so each snapshot is processed once; the index is recorded even when
        /// touch is then ignored. Only the first touch point counts: it must start inside
        /// ItemsRectf to be captured, and once captured it is followed outside the panel until
        /// released.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (IsComponentAnimation) { ComponentAnimation(gameTime); }
            if (IsDisposing) { return; }    //Open or close animation in action
            if (TCollectionIndex != LoaddedEffects.TCollectionIndex) { 
                TCollectionIndex =LoaddedEffects.TCollectionIndex;
            } else { return; }
            TCollection = LoaddedEffects.TCollection;
            if (TCollection.Count() == 0 || IsDontTouch) { return; }
            if (!IsTouchCaptured && !ItemsRectf.Contains(TCollection[0].Position)) { return; }

            TouchLoc = TCollection[0];
            PrevLoc = new TouchLocation();
            // A touch with no previous location is new; that is what starts a capture.
            bool isFirstTouch = !TouchLoc.TryGetPreviousLocation(out PrevLoc);
            bool isClear = TouchLoc.State == TouchLocationState.Released && IsTouchCaptured;
            if (isFirstTouch) {  IsTouchCaptured = true; }
            if (isClear) { IsTouchCaptured = false; }
            base.Update(gameTime);
        }

        /// <summary>
        /// Enabled is checked as well as Visible, so a panel disabled by a finished hide draws
        /// nothing. Layers are blitted back to front: background, inner panel, then text.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!base.Enabled) { return; }
            if (IsComponentAnimation)
            {
                SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, null, null, null, null, MatrixComponentAnimation);
            }
            else
            {
                SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, null, null, null, null);
            }
            // Draws at the positions cached in LoadContent and ReSize.
            SBatch.Draw(RT2dControl, Rectf_Location, Color.White);
            SBatch.Draw(RT2dItemsBg, ItemsRectf_Location, Color.White);
            SBatch.Draw(RT2dDesc, RT2dDescPos, Color.White);
            SBatch.End();

            base.Draw(gameTime);
        }
        #endregion

        #region DrawHelper

        /// <summary>
        /// Fills whichever target is current with BgColor; callers set RT2dControl first.
        /// </summary>
        private void DrawBg()
        {
            GraphicsDevice.Clear(BgColor);

            SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, null, null, null, null);  //*** SBatch Start

            SBatch.End();
        }

        /// <summary>
        /// Callers set RT2dItemsBg as the current target first; the target is passed by ref, so the
        /// helper may replace the reference.
        /// </summary>
        private void DrawItemsBg()
        {
            XnaHelper.DrawItemsBg(ref RT2dItemsBg,
                                    ItemsRectf.Width, ItemsRectf.Height,
                                    CornerRadius, BorderThickness,
                                    ItemsBgColor, BorderColor);
        }
        #endregion

        #region Dispose methods

        /// <summary>
        /// Only forwards to base; resources are freed in Unload, which calls base.Dispose itself.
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
        /// Called by ComponentAnimation at the end of the close animation. Only the animations are
        /// null-checked, so the render targets and texture must exist, meaning LoadContent has run.
        /// Removing the component from Game.Components stops the game from updating or drawing it.
        /// </summary>
        public void Unload() //Deinitialization of component
        {
            Enabled = false;
            Visible = false;
            this.Game.Components.Remove(this);
            if (TransformAnimation  != null) { TransformAnimation.Unload(); }
            if (ScaleAnimation != null) { ScaleAnimation.Unload(); }
            RT2dControl.Dispose();
            RT2dControl = null;
            RT2dItemsBg.Dispose();
            RT2dItemsBg = null;
            RT2dDesc.Dispose();
            RT2dDesc = null;
            Text2dPoint.Dispose();
            Text2dPoint = null;

            base.Dispose();
        }

        #endregion

        #region Default visible and enabled handlers

        /// <summary>
        /// Only forwards to base; Enabled and Visible are toggled directly by SetMatrixAnimation,
        /// ComponentAnimation and Unload.
        /// </summary>
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
        }

        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
        }
        #endregion

    }
}
