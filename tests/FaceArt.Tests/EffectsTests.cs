/*
 * Runs each shader that LoaddedEffects holds over a sprite and checks the drawn pixels, with one
 * App from AppFixture shared by the class so the graphics device is set up once. Texture builds a
 * 16 by 16 texture from a colour function. Draw renders a sprite through an effect's first pass
 * into an offscreen target and reads it back, and Pixels reads a texture's own data. All GPU work
 * runs inside app.Run, and every array is row-major, index y * 16 + x.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using Xunit;

namespace FaceArt.Tests
{
    /// <summary>
    /// Each effect loaded through LoaddedEffects and drawn over a sprite the way its caller draws it.
    /// </summary>
    public class EffectsTests : IClassFixture<AppFixture>
    {
        /// <summary>
        /// Every texture and render target is this size, so drawn and expected arrays line up index
        /// for index.
        /// </summary>
        const int Size = 16;
        readonly App app;

        public EffectsTests(AppFixture fixture)
        {
            // The fixture is itself an App, so tests use it directly.
            app = fixture;
        }

        #region Helpers

        static Texture2D Texture(System.Func<int, int, Color> colorAt)
        {
            var data = new Color[Size * Size];
            for (int y = 0; y < Size; y++)
                for (int x = 0; x < Size; x++)
                    data[y * Size + x] = colorAt(x, y);
            var texture = new Texture2D(LoaddedEffects.GraphicsDevice, Size, Size);
            texture.SetData(data);
            return texture;
        }

        /// <summary>Draws the sprite with the effect into a transparent target of the sprite's size.</summary>
        static Color[] Draw(Effect effect, Texture2D sprite)
        {
            GraphicsDevice device = LoaddedEffects.GraphicsDevice;
            using (var target = new RenderTarget2D(device, Size, Size))
            {
                device.SetRenderTarget(target);
                // Clearing to transparent lets a test pick out pixels the effect left empty, which
                // read as Color.Transparent.
                device.Clear(Color.Transparent);
                LoaddedEffects.SBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                // In Immediate mode the pass applied after Begin stays set for the Draw that
                // follows.
                effect.CurrentTechnique.Passes[0].Apply();
                LoaddedEffects.SBatch.Draw(sprite, Vector2.Zero, Color.White);
                LoaddedEffects.SBatch.End();
                // The target is unbound before its data is read back.
                device.SetRenderTarget(null);
                var data = new Color[Size * Size];
                target.GetData(data);
                return data;
            }
        }

        static Color[] Pixels(Texture2D texture)
        {
            var data = new Color[Size * Size];
            texture.GetData(data);
            return data;
        }

        /// <summary>
        /// Before is a red and dark-green checkerboard and after is blue and white halves, so
        /// neither can be mistaken for the other.
        /// </summary>
        static Texture2D Before() => Texture((x, y) => (x + y) % 2 == 0 ? Color.Red : new Color(0, 128, 0));
        static Texture2D After() => Texture((x, y) => x < Size / 2 ? Color.Blue : Color.White);

        #endregion

        [Theory]
        [InlineData(0f)]
        [InlineData(1f)]
        public void TransitionPixelate_GoesFromTheSpriteToTextureTransform(float progress)
        {
            var (expected, drawn) = app.Run(() =>
            {
                Texture2D before = Before(), after = After();
                Effect effect = LoaddedEffects.TransitionPixelate;
                effect.Parameters["Progress"].SetValue(progress);
                effect.Parameters["TextureTransform"].SetValue(after);
                // Progress 0 must draw the sprite unchanged, and progress 1 must draw
                // TextureTransform exactly.
                return (Pixels(progress == 0f ? before : after), Draw(effect, before));
            });

            Assert.Equal(expected, drawn);
        }

        [Fact]
        public void Mask_KeepsTheSpriteOnlyWhereInputTextureIsWhite()
        {
            Color[] drawn = app.Run(() =>
            {
                Texture2D sprite = Texture((x, y) => Color.Green);
                Texture2D mask = Texture((x, y) => x < Size / 2 ? Color.Black : Color.White);
                Effect effect = LoaddedEffects.Mask;
                effect.Parameters["inputTexture"].SetValue(mask);
                return Draw(effect, sprite);
            });

            // (2, 3) lies under the black half of the mask and (12, 3) under the white half.
            Assert.Equal(Color.Transparent, drawn[3 * Size + 2]);
            Assert.Equal(Color.Green, drawn[3 * Size + 12]);
        }

        [Theory]
        [InlineData(0f, 1f)]
        [InlineData(1f, 1f)]
        [InlineData(0.5f, 0f)]
        public void TransitionFadeCircle_OpensTheNewPictureFromTheCentre(float progress, float fuzzyAmount)
        {
            Color[] drawn = app.Run(() =>
            {
                Texture2D before = Texture((x, y) => Color.Red), after = Texture((x, y) => Color.Blue);
                Effect effect = LoaddedEffects.TransitionFadeCircle;
                effect.Parameters["FuzzyAmount"].SetValue(fuzzyAmount);
                effect.Parameters["Progress"].SetValue(progress);
                effect.Parameters["TextureTransform"].SetValue(after);
                return Draw(effect, before);
            });

            // At the middle of the way a hard-edged circle of half the corner distance shows the new picture.
            Assert.Equal(progress == 0f ? Color.Red : Color.Blue, drawn[(Size / 2) * Size + Size / 2]);
            // (0, 0) is the pixel farthest from the centre, so only full progress turns it blue;
            // at 0.5 with no fuzz it stays red.
            Assert.Equal(progress == 1f ? Color.Blue : Color.Red, drawn[0]);
        }
    }
}
