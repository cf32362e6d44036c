using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// A texture fitted, keeping its aspect, and centred in a rectangle. While a touch that started on
    /// the view is held, the second texture (the original picture) is shown in its place.
    /// </summary>
    public class UIImageView : UIViewBase
    {
        #region Variable Region

        Texture2D Text2dSource;
        Texture2D Text2dOrj;

        Rectangle ImageRect;
        Rectangle OrjRect;

        XNAAnimation.FloatAnimation FadeAnimation;
        float FadeValue = 1;

        int TCollectionIndex = -1;
        bool IsShowOrj;

        #endregion

        #region Property Region

        /// <summary>Unload disposes the source texture too.</summary>
        public bool IsDisposeSourceAfterUnload;
        /// <summary>The image fades in over FadeAnimDuralation seconds when loaded.</summary>
        public bool IsInitWithFadeAnimation;
        public float FadeAnimDuralation = 0.5f;
        /// <summary>The image is drawn at the fitting scale times MinScaleMultiply, but never above
        /// the fitting scale times MaxScale.</summary>
        public float MinScaleMultiply = 1;
        public float MaxScale = 1;

        public bool IsTouchCaptured { get; private set; }

        #endregion

        /// <summary>
        /// rect is in unscaled units. text2dOrj is shown while the view is held; pass the source
        /// again when there is nothing to compare.
        /// </summary>
        public UIImageView(Game game, Rectanglef rect, ref Texture2D text2dSource, ref Texture2D text2dOrj)
            : base(game, rect)
        {
            Text2dSource = text2dSource;
            Text2dOrj = text2dOrj;
        }

        protected override void LoadContent()
        {
            base.LoadContent();

            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = Rectf;

            if (Text2dSource != null)
                ImageRect = GetImageRect(Text2dSource);
            if (Text2dOrj != null)
                OrjRect = GetImageRect(Text2dOrj);

            FadeAnimation = new XNAAnimation.FloatAnimation();
            if (IsInitWithFadeAnimation)
            {
                FadeValue = 0;
                FadeAnimation.Init(0, 1, Linear.EaseNone, FadeAnimDuralation, false, false, 0);
            }
        }

        /// <summary>
        /// Where text2d is drawn: fitted into Rectf, times MinScaleMultiply (at most MaxScale),
        /// centred.
        /// </summary>
        Rectangle GetImageRect(Texture2D text2d)
        {
            float fit = System.Math.Min(Rectf.Width / text2d.Width, Rectf.Height / text2d.Height);
            float scale = fit * System.Math.Min(MinScaleMultiply, MaxScale);
            return FitRect(text2d, new Vector2(Rectf.X + Rectf.Width / 2, Rectf.Y + Rectf.Height / 2),
                text2d.Width * scale, text2d.Height * scale);
        }

        /// <summary>
        /// As UIViewBase.SetMatrixAnimation; isFade also fades the image, out when isHide is set and
        /// in otherwise.
        /// </summary>
        public void SetMatrixAnimation(AnimationFunction sAnimFunc, AnimationFunction tAnimFunc,
            float sFrom, float sTo, Vector2 tFrom, Vector2 tTo, float duralation, float delay,
            bool isHide, bool isDispose, bool isFade)
        {
            if (IsDisposing)
                return;

            SetMatrixAnimation(sAnimFunc, tAnimFunc, sFrom, sTo, tFrom, tTo, duralation, delay, isHide, isDispose);

            if (isFade)
            {
                FadeValue = isHide ? 1 : 0;
                FadeAnimation.Init(FadeValue, 1 - FadeValue, Linear.EaseNone, duralation, false, false, delay);
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (FadeAnimation != null && FadeAnimation.IsAnimation)
                FadeValue = FadeAnimation.Update(gameTime);

            if (IsDisposing || !Enabled)
                return;

            if (TCollectionIndex != LoaddedEffects.TCollectionIndex)
                TCollectionIndex = LoaddedEffects.TCollectionIndex;
            else
                return;

            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count == 0)
                IsTouchCaptured = false;
            else if (tCollection[0].State == TouchLocationState.Pressed)
                IsTouchCaptured = ItemsRectf.Contains(tCollection[0].Position);
            else if (tCollection[0].State == TouchLocationState.Released)
                IsTouchCaptured = false;

            IsShowOrj = IsTouchCaptured && Text2dOrj != null && Text2dOrj != Text2dSource;
        }

        public override void Draw(GameTime gameTime)
        {
            float opacity = Opacity * FadeValue;
            if (!Enabled || opacity <= 0)
                return;

            Texture2D text2d = IsShowOrj ? Text2dOrj : Text2dSource;

            BeginDraw();
            if (BgColor.A > 0)
                SBatch.Draw(Text2dPoint, ToRectangle(Rectf), BgColor * opacity);
            if (text2d != null && !text2d.IsDisposed)
                SBatch.Draw(text2d, IsShowOrj ? OrjRect : ImageRect, Color.White * opacity);
            SBatch.End();

            base.Draw(gameTime);
        }

        public override void Unload()
        {
            if (FadeAnimation != null)
                FadeAnimation.Unload();
            FadeAnimation = null;

            if (IsDisposeSourceAfterUnload && Text2dSource != null)
                Text2dSource.Dispose();
            Text2dSource = null;
            Text2dOrj = null;

            base.Unload();
        }
    }
}
