using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// The rate panel of the share screen: a line asking for a rating over a Rate button. Rate opens
    /// the store through PlatformSpec.OpenRateDialog, which marks the app rated, and the panel closes.
    /// It sizes itself: the height given is only where AlignmentMode places it.
    /// </summary>
    public class UIRateComp : UIViewBase
    {
        #region Variable Region

        UIButtonView BtnRate;
        Texture2D Text2dItemsBg;

        string Text;
        Rectanglef TextRectf;
        float TextScale;
        SpriteFont Font;

        float Duralation = 1f;
        float Delay = 0;

        #endregion

        #region Property Region

        /// <summary>Top puts the panel at the given Y, Center on the middle, Bottom on the bottom.</summary>
        public AlignmentModes AlignmentMode = AlignmentModes.Top;

        /// <summary>The sample text the line height of the panel's text is measured on.</summary>
        public string FullText = "123456";

        #endregion

        /// <summary>
        /// rect is in unscaled units.
        /// </summary>
        public UIRateComp(Game game, Rectanglef rect)
            : base(game, rect)
        {
        }

        /// <summary>
        /// The layout is worked out in unscaled units; Rectf is scaled at the end, after the button
        /// (which scales itself) is made.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();

            float margin = PlatformSpec.ItemsMargin;
            float rowHeight = PlatformSpec.SliderHeight;
            float panelHeight = PlatformSpec.PanelHeight;

            // Three margins around two rows: the text and the button.
            float height = margin * 3 + rowHeight * 2;
            float y = Rectf.Y;
            if (AlignmentMode == AlignmentModes.Center)
                y = Rectf.Y + Rectf.Height / 2 - height / 2;
            else if (AlignmentMode == AlignmentModes.Bottom)
                y = Rectf.Y + Rectf.Height - height;
            Rectf = new Rectanglef(Rectf.X, y, Rectf.Width, height);

            Text = Strings.GetString("RateMessage");
            TextRectf = new Rectanglef(Rectf.X + margin, y + margin, Rectf.Width - margin * 2, rowHeight);

            Rectanglef btnRateRect = new Rectanglef(Rectf.X + Rectf.Width / 2 - panelHeight * 1.5f, y + margin * 2 + rowHeight, panelHeight * 3, rowHeight);
            BtnRate = new UIButtonView(Game, btnRateRect, SwitchModes.OneTime, null, null, ButtonContentModes.Horizontal, Strings.GetString("RateThisApp"))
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
            BtnRate.Initialize();
            // Above the panel, which its owner draws at 100.
            BtnRate.DrawOrder = 101;
            Game.Components.Add(BtnRate);
            BtnRate.Clicked += BtnRate_Clicked;

            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = Rectf;
            TextRectf = TextRectf.Scale(PlatformSpec.Scale);

            Text2dItemsBg = CreateItemsBg(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, CornerRadius, BorderThickness, ItemsBgColor, BorderColor);

            float textHeight = TextRectf.Height * 0.7f;
            Font = LoaddedEffects.GetFont(textHeight);
            TextScale = textHeight / Font.MeasureString(FullText).Y;
            float textWidth = Font.MeasureString(Text).X * TextScale;
            if (textWidth > TextRectf.Width)
                TextScale *= TextRectf.Width / textWidth;

            ComponentOpenAnimation();
        }

        void ComponentOpenAnimation()
        {
            SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), Vector2.Zero, Duralation, Delay);
            BtnRate.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - BtnRate.Rectf.Y), Vector2.Zero, Duralation, Delay);
        }

        /// <summary>
        /// Slides the panel and its button down off the screen; both unload when it ends.
        /// </summary>
        public void ComponentCloseAnimation()
        {
            float duralation = 0.4f;

            SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1, 0.9f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), duralation, Delay, true, true);
            BtnRate.SetMatrixAnimation(Elastic.EaseOut, Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - BtnRate.Rectf.Y), duralation, Delay, true, true);
        }

        void BtnRate_Clicked(object sender, EventArgs e)
        {
            // Detached first, so taps during the close cannot open the store again.
            BtnRate.Clicked -= BtnRate_Clicked;
            PlatformSpec.OpenRateDialog();

            ComponentCloseAnimation();
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Enabled || Opacity <= 0)
                return;

            BeginDraw();
            if (BgColor.A > 0)
                SBatch.Draw(Text2dPoint, ToRectangle(Rectf), BgColor * Opacity);
            SBatch.Draw(Text2dItemsBg, new Vector2(Rectf.X, Rectf.Y), Color.White * Opacity);

            Vector2 size = Font.MeasureString(Text) * TextScale;
            Vector2 pos = new Vector2(TextRectf.X + (TextRectf.Width - size.X) / 2, TextRectf.Y + (TextRectf.Height - size.Y) / 2);
            SBatch.DrawString(Font, Text, pos, PlatformSpec.UITextColor * Opacity, 0, Vector2.Zero, TextScale, SpriteEffects.None, 0);
            SBatch.End();

            base.Draw(gameTime);
        }

        public override void Unload()
        {
            if (Text2dItemsBg != null)
                Text2dItemsBg.Dispose();
            Text2dItemsBg = null;

            base.Unload();
        }
    }
}
