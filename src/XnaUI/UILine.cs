using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A filled rectangle of LineColor, with rounded corners and a border as set: a divider line when
    /// thin, a panel frame when large.
    /// </summary>
    public class UILine : UIViewBase
    {
        Texture2D Text2dLine;

        public Color LineColor = Color.White;

        /// <summary>
        /// rect is in unscaled units.
        /// </summary>
        public UILine(Game game, Rectanglef rect)
            : base(game, rect)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();

            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = Rectf;

            Text2dLine = CreateItemsBg(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, CornerRadius, BorderThickness, LineColor, BorderColor);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Enabled || Opacity <= 0)
                return;

            BeginDraw();
            if (BgColor.A > 0)
                SBatch.Draw(Text2dPoint, ToRectangle(Rectf), BgColor * Opacity);
            SBatch.Draw(Text2dLine, new Vector2(Rectf.X, Rectf.Y), Color.White * Opacity);
            SBatch.End();

            base.Draw(gameTime);
        }

        public override void Unload()
        {
            if (Text2dLine != null)
                Text2dLine.Dispose();
            Text2dLine = null;

            base.Unload();
        }
    }
}
