/*
 * Covers the screen margins given by PlatformSpec.CompMargin with opaque bars. LoadContent works
 * out the four bar rectangles once, from the resolution and scale at load time. Draw then fills
 * each non-empty bar with a one-pixel texture tinted to MarginColor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Paints the bars of PlatformSpec.CompMargin, the screen edges that no screen lays out on, over
    /// everything drawn below it.
    /// </summary>
    public class BgMarginComp : DrawableGameComponent
    {
        SpriteBatch SBatch;
        Texture2D Text2dPoint;
        Rectangle[] Bars;

        static readonly Color MarginColor = Color.Black;

        public BgMarginComp(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
            // An int of -1 has every bit set, so the pixel is opaque white and the tint in Draw
            // alone sets the colour.
            Text2dPoint.SetData(new int[] { -1 });

            float scale = PlatformSpec.Scale;
            int width = (int)PlatformSpec.RealResolution.Width;
            int height = (int)PlatformSpec.RealResolution.Height;
            // Margins are multiplied by Scale to get screen pixels, so a margin of 20 at scale 1.5
            // gives a 30-pixel bar.
            int left = (int)(PlatformSpec.CompMargin.Left * scale);
            int right = (int)(PlatformSpec.CompMargin.Right * scale);
            int top = (int)(PlatformSpec.CompMargin.Top * scale);
            int bottom = (int)(PlatformSpec.CompMargin.Bottom * scale);

            // The side bars span the full height and the top and bottom bars the full width. The
            // corners are drawn twice, which shows the same because the colour is opaque.
            Bars = new Rectangle[]
            {
                new Rectangle(0, 0, left, height),
                new Rectangle(width - right, 0, right, height),
                new Rectangle(0, 0, width, top),
                new Rectangle(0, height - bottom, width, bottom),
            };

            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            SBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            foreach (Rectangle bar in Bars)
            {
                // A zero margin gives an empty rectangle, which is skipped.
                if (bar.Width > 0 && bar.Height > 0)
                    SBatch.Draw(Text2dPoint, bar, MarginColor);
            }
            SBatch.End();

            base.Draw(gameTime);
        }
    }
}
