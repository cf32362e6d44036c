/*
 * Shows a timed text box that fades in, holds and fades out. LoadContent scales the rect, splits
 * Text into lines, fits the font to the line height and builds a background texture a margin
 * around the text. Update adds elapsed seconds to Time and raises Finished once, after show, delay
 * and hide have all passed. Draw derives the opacity from the same Time. Text, CornerRadius,
 * BorderThickness, BgColor and BorderColor are read only in LoadContent, so they must be set
 * before it runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// An on-screen message: fades in over DuralationShow seconds, stays Delay seconds, fades out over
    /// DuralationHide seconds and then raises Finished. The owner unloads it.
    /// </summary>
    public class UIMessageBox : DrawableGameComponent
    {
        #region Variable Region

        SpriteBatch SBatch;
        Texture2D Text2dBg;

        Rectanglef Rectf;
        Rectanglef BoxRectf;
        string[] Lines;
        SpriteFont Font;
        float TextScale;
        float LineHeight;

        /// <summary>
        /// Seconds since the first Update; it drives both the Finished check and the opacity.
        /// </summary>
        float Time;
        /// <summary>
        /// Keeps Finished from firing again on later frames, since Time keeps growing.
        /// </summary>
        bool IsFinished;

        #endregion

        #region Property Region

        /// <summary>The message; '\n' starts a new line.</summary>
        public string Text = "";
        public float Delay = 2;
        public float DuralationShow = 0.5f;
        public float DuralationHide = 0.5f;
        public float BorderThickness = 1;
        public float CornerRadius;
        public Color BgColor = Color.Black;
        public Color BorderColor = Color.Transparent;
        public Color TextColor = Color.White;

        public event EventHandler Finished;

        #endregion

        /// <summary>
        /// rect is the text's area in unscaled units, one row per line; the box is drawn a margin
        /// around it.
        /// </summary>
        public UIMessageBox(Game game, Rectanglef rect)
            : base(game)
        {
            Rectf = rect;
        }

        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));

            Rectf = Rectf.Scale(PlatformSpec.Scale);
            float margin = PlatformSpec.ItemsMargin * 2 * PlatformSpec.Scale;

            Lines = Text.Split('\n');
            // Each line gets an equal share of the height, so a 60 px rect with two lines gives 30
            // px rows. TextScale then maps the font's LineSpacing onto one row.
            LineHeight = Rectf.Height / Lines.Length;
            Font = LoaddedEffects.GetFont(LineHeight);
            TextScale = LineHeight / Font.LineSpacing;

            // The box grows to the widest line, up to the screen width less the margins, and the
            // text shrinks when even that is too narrow.
            float textWidth = 0;
            foreach (string line in Lines)
                textWidth = Math.Max(textWidth, Font.MeasureString(line).X * TextScale);
            float maxWidth = PlatformSpec.RealResolution.Width - margin * 4;
            // For example, with a rect 200 wide, a widest line of 500 and maxWidth 400, width is
            // 400 and TextScale is multiplied by 0.8. Text narrower than the rect keeps the rect's
            // width.
            float width = Math.Min(Math.Max(Rectf.Width, textWidth), maxWidth);
            if (textWidth > width)
                TextScale *= width / textWidth;
            // Recentres the text area on its original centre, because width may differ from
            // Rectf.Width.
            Rectf = new Rectanglef(Rectf.X + Rectf.Width / 2 - width / 2, Rectf.Y, width, Rectf.Height);

            BoxRectf = new Rectanglef(Rectf.X - margin, Rectf.Y - margin, Rectf.Width + margin * 2, Rectf.Height + margin * 2);
            Text2dBg = UIViewBase.CreateItemsBg(GraphicsDevice, (int)BoxRectf.Width, (int)BoxRectf.Height, CornerRadius, BorderThickness, BgColor, BorderColor);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            Time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Fires on the first Update at or past the total of the three durations.
            if (!IsFinished && Time >= DuralationShow + Delay + DuralationHide)
            {
                IsFinished = true;
                if (Finished != null)
                    Finished(this, EventArgs.Empty);
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            float opacity;
            // For example, with show 0.5, delay 2 and hide 0.5, Time 0.25 gives opacity 0.5, 2.75
            // gives 0.5, and 3 or later clamps to 0, so nothing is drawn.
            if (Time < DuralationShow)
                opacity = Time / DuralationShow;
            else if (Time < DuralationShow + Delay)
                opacity = 1;
            else
                opacity = 1 - (Time - DuralationShow - Delay) / DuralationHide;
            opacity = MathHelper.Clamp(opacity, 0, 1);
            if (opacity <= 0)
                return;

            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp);
            SBatch.Draw(Text2dBg, new Vector2(BoxRectf.X, BoxRectf.Y), Color.White * opacity);
            for (int i = 0; i < Lines.Length; i++)
            {
                Vector2 size = Font.MeasureString(Lines[i]) * TextScale;
                // Centres each line horizontally in Rectf and vertically within its own row.
                Vector2 pos = new Vector2(Rectf.X + (Rectf.Width - size.X) / 2, Rectf.Y + LineHeight * i + (LineHeight - Font.LineSpacing * TextScale) / 2);
                SBatch.DrawString(Font, Lines[i], pos, TextColor * opacity, 0, Vector2.Zero, TextScale, SpriteEffects.None, 0);
            }
            SBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Removes the box from the game and frees its texture.
        /// </summary>
        public void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);

            if (Finished != null)
            {
                // Detaches every subscriber, so no handler stays attached to the disposed box.
                foreach (EventHandler d in Finished.GetInvocationList())
                    Finished -= d;
            }

            if (Text2dBg != null)
                Text2dBg.Dispose();
            Text2dBg = null;

            Dispose();
        }
    }
}
