using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// Draws a dot under every finger when PlatformSpec.IsShowTouches is set (for demo recordings),
    /// and runs FAnimationForTimer, the two-second window in which a second Back press exits.
    /// </summary>
    public class UIMouse2 : DrawableGameComponent
    {
        SpriteBatch SBatch;
        Texture2D Text2dDot;
        float DotSize;

        /// <summary>
        /// Started by PlatformSpec.GotoBack on the first Back press; while it runs, another Back
        /// exits the app. Advanced here every frame.
        /// </summary>
        public static FloatAnimation FAnimationForTimer = new FloatAnimation();

        public UIMouse2(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));

            DotSize = 30 * PlatformSpec.Scale;
            Text2dDot = UIViewBase.CreateItemsBg(GraphicsDevice, (int)DotSize, (int)DotSize, 1, 2 * PlatformSpec.Scale,
                PlatformSpec.UIThumbColor * 0.5f, Color.White * 0.8f);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            if (FAnimationForTimer.IsAnimation)
                FAnimationForTimer.Update(gameTime);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!PlatformSpec.IsShowTouches)
                return;

            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count == 0)
                return;

            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp);
            foreach (TouchLocation touch in tCollection)
            {
                if (touch.State == TouchLocationState.Released || touch.State == TouchLocationState.Invalid)
                    continue;
                SBatch.Draw(Text2dDot, touch.Position - new Vector2(DotSize / 2, DotSize / 2), Color.White);
            }
            SBatch.End();

            base.Draw(gameTime);
        }
    }
}
