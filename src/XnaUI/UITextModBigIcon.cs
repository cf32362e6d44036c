using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// A hint: a line of text on a rounded panel with a big icon under it that bobs up and down
    /// (the functions menu's "start from here" over its slider). It fades in when loaded and
    /// FadeCloseAnimation fades it out and hides it; it takes no touches.
    /// </summary>
    public class UITextModBigIcon : UIViewBase
    {
        #region Variable Region

        string Text;
        string IconPath;
        Texture2D Text2dIcon;
        Texture2D Text2dTextBg;
        Rectanglef TextRectf;
        float TextHeight;

        FloatAnimation FadeAnimation = new FloatAnimation();
        FloatAnimation BobAnimation = new FloatAnimation();
        float Fade;
        float Bob;
        bool IsFadeClose;

        #endregion

        #region Property Region

        public Color TextColor = Color.White;

        #endregion

        /// <summary>
        /// rect is in unscaled units: the text takes its top third, the icon (a Content/... image)
        /// the rest.
        /// </summary>
        public UITextModBigIcon(Game game, Rectanglef rect, string text, string iconPath)
            : base(game, rect)
        {
            Text = text;
            IconPath = iconPath;
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            XnaHelper.LoadTexture(out Text2dIcon, IconPath);
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = Rectf;

            TextRectf = new Rectanglef(Rectf.X, Rectf.Y, Rectf.Width, Rectf.Height / 3f);
            TextHeight = TextRectf.Height * 0.6f;
            Text2dTextBg = CreateItemsBg(GraphicsDevice, (int)TextRectf.Width, (int)TextRectf.Height, 1f, BorderThickness, BgColor, BorderColor);

            FadeAnimation.Init(0f, 1f, Linear.EaseNone, 0.4f, false, false, 0.3f);
            BobAnimation.Init(0f, 1f, Linear.EaseNone, 0.5f, true, true, 0);
        }

        /// <summary>Fades the hint out, then hides it.</summary>
        public void FadeCloseAnimation()
        {
            if (IsFadeClose)
                return;
            IsFadeClose = true;
            FadeAnimation.Init(Fade, 0f, Linear.EaseNone, 0.3f, false, false, 0);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (BobAnimation.IsAnimation)
                Bob = BobAnimation.Update(gameTime);
            if (FadeAnimation.IsAnimation)
            {
                Fade = FadeAnimation.Update(gameTime);
                if (!FadeAnimation.IsAnimation && IsFadeClose)
                {
                    Visible = false;
                    Enabled = false;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Enabled || Fade <= 0)
                return;

            float opacity = Opacity * Fade;
            BeginDraw();
            SBatch.Draw(Text2dTextBg, new Vector2(TextRectf.X, TextRectf.Y), Color.White * opacity);
            DrawText(SBatch, Text, TextRectf, TextHeight, 0, TextColor * opacity);

            // The icon bobs by a tenth of its box.
            float iconBoxHeight = Rectf.Height - TextRectf.Height;
            Vector2 iconCenter = new Vector2(Rectf.X + Rectf.Width / 2, TextRectf.Y + TextRectf.Height + iconBoxHeight / 2 + iconBoxHeight * 0.1f * Bob);
            SBatch.Draw(Text2dIcon, FitRect(Text2dIcon, iconCenter, Rectf.Width, iconBoxHeight * 0.8f), Color.White * opacity);
            SBatch.End();

            base.Draw(gameTime);
        }

        public override void Unload()
        {
            if (Text2dIcon != null)
                Text2dIcon.Dispose();
            if (Text2dTextBg != null)
                Text2dTextBg.Dispose();
            Text2dIcon = Text2dTextBg = null;
            FadeAnimation.Unload();
            BobAnimation.Unload();
            base.Unload();
        }
    }
}
