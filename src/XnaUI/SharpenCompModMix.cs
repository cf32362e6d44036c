using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Sharpen: the picture sharpened by the Amount slider (LoaddedEffects.Sharpen).
    /// </summary>
    public class SharpenCompModMix : UIToolComp
    {
        UISliderView SliderAmount;

        public SharpenCompModMix(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderAmount = AddSlider(Strings.GetString("Amount"), 0, 100, 50, false);
        }

        /// <summary>Slider 100 pushes each pixel twice its difference from its neighbours' mean.</summary>
        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Sharpen;
            effect.Parameters["TexelSize"].SetValue(new Vector2(1f / Text2DSource.Width, 1f / Text2DSource.Height));
            effect.Parameters["Amount"].SetValue(SliderAmount.Value / 50f);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
