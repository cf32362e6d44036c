using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The background screen drawn behind every other component: a soft vertical gradient kept in a
    /// small texture and stretched over the screen with linear filtering, so it is already blurred.
    /// That texture is Text2dBlur, which the tutorial player reuses as its blurred backdrop.
    /// </summary>
    public class BGComp : DrawableGameComponent
    {
        SpriteBatch SBatch;
        Rectangle ScreenRect;

        /// <summary>
        /// The blurred background, an eighth of the screen size; draw it stretched to the screen.
        /// </summary>
        public static Texture2D Text2dBlur { get; private set; }

        static readonly Color TopColor = new Color(92, 98, 108);
        static readonly Color BottomColor = new Color(38, 42, 48);

        public BGComp(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));

            ScreenRect = new Rectangle(0, 0, (int)PlatformSpec.RealResolution.Width, (int)PlatformSpec.RealResolution.Height);

            int width = System.Math.Max(1, ScreenRect.Width / 8);
            int height = System.Math.Max(1, ScreenRect.Height / 8);
            Color[] data = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                Color c = Color.Lerp(TopColor, BottomColor, height > 1 ? y / (float)(height - 1) : 0);
                for (int x = 0; x < width; x++)
                    data[y * width + x] = c;
            }

            if (Text2dBlur != null)
                Text2dBlur.Dispose();
            Text2dBlur = XnaHelper.CreateTexture2d(GraphicsDevice, width, height);
            Text2dBlur.SetData(data);

            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            SBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp);
            SBatch.Draw(Text2dBlur, ScreenRect, Color.White);
            SBatch.End();

            base.Draw(gameTime);
        }
    }
}
