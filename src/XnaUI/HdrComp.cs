/*
 * Draws the source picture through the Hdr shader. AddControls creates the one slider, and each
 * DrawContent call sets the texel size and the strength from the slider before a single
 * sprite-batch draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// HDR: local detail and colour brought out by the Amount slider (LoaddedEffects.Hdr).
    /// </summary>
    public class HdrComp : UIToolComp
    {
        UISliderView SliderAmount;

        public HdrComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderAmount = AddSlider(Strings.GetString("Amount"), 0, 100, 50, false);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Hdr;
            // One pixel as a fraction of the texture's width and height; for example, an 800 by
            // 600 picture gives 1/800 = 0.00125 and 1/600 ≈ 0.00167.
            effect.Parameters["TexelSize"].SetValue(new Vector2(1f / Text2DSource.Width, 1f / Text2DSource.Height));
            // The slider's 0-100 becomes 0-1, so the starting 50 gives 0.5.
            effect.Parameters["Amount"].SetValue(SliderAmount.Value / 100f);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
