/*
 * Draws a line of text with the frame rate and managed memory in megabytes, as a game component.
 * Draw counts each rendered frame. Update adds up game time and, once more than a second has built
 * up, copies the count into the shown rate and resets it. LoadContent must run before Draw,
 * because it takes the shared SpriteBatch from the game services and sets the font and scale.
 * ReInit sets font, scale and position again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using System;

namespace XnaUI
{
    public class UIFPSCounter : DrawableGameComponent
    {
        SpriteBatch SBatch;
        TimeSpan elapsedTime = TimeSpan.Zero;
        Color TextColor = Color.FromNonPremultiplied(0, 0, 200, 255);
        SpriteFont Font;
        float TextScale;
        /// <summary>
        /// Static, so every counter shares it; it is printed before "fps".
        /// </summary>
        public static string AdditionText;
        int frameRate, frameCounter;


        Vector2 TextPos = Vector2.Zero;

        public UIFPSCounter(Game game) : base(game) { }

        public UIFPSCounter(Game game, float topMargin) : base(game)
        {
            // The margin is multiplied by the platform scale, and x stays at 0.
            TextPos = new Vector2( x: 0,  y: topMargin * PlatformSpec.Scale);
        }
        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            Font = LoaddedEffects.GetFont(PlatformSpec.OnScreenTextHeight);

            // Makes the sample text's height equal OnScreenTextHeight: for a height of 24 and a
            // measured 48, the scale is 0.5.
            TextScale = PlatformSpec.OnScreenTextHeight / Font.MeasureString("FPS : 59.9 fps").Y;

            base.LoadContent();
        }

        int TCollectionIndex = -1;

        public void ReInit(float topMargin)
        {
            Font = LoaddedEffects.GetFont(PlatformSpec.OnScreenTextHeight);

            TextScale = PlatformSpec.OnScreenTextHeight / Font.MeasureString("FPS : 59.9 fps").Y;

            TextPos = new Vector2(x: 0, y: topMargin * PlatformSpec.Scale);
        }

        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of resetting keeps the overshoot: 1.02 s leaves
                // 0.02 s toward the next count.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;

            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Counts after the Enabled check, as the timer in Update runs only while enabled, so
            // the first rate after a pause is not inflated.
            if (Enabled == false) return;
            frameCounter++;

            // GetTotalMemory gives bytes, and dividing by 1048576 turns them into megabytes shown
            // with two decimals.
            var fps = string.Format("{0} fps: {1} mem : {2:F}", AdditionText, frameRate, GC.GetTotalMemory(false) / 1048576.0f);
            SBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            SBatch.DrawString(Font, fps, TextPos, TextColor,0,Vector2.Zero, TextScale, SpriteEffects.None, 0);
            SBatch.End();
            base.Draw(gameTime);
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }
       
        public void Unload()
        {
            // Stops updates and drawing before it is removed from Game.Components and disposed.
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);
            Dispose();
        }
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
        }

        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
        }
    }
}
