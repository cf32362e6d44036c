/*
 * Draws the photo through the Vibrance effect, driven by one slider that AddControls creates and
 * DrawContent reads each time it draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Vibrance: the dull colours made richer (or, below 0, paler) by the Amount slider
    /// (LoaddedEffects.Vibrance).
    /// </summary>
    public class VibranceComp : UIToolComp
    {
        UISliderView SliderAmount;

        public VibranceComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderAmount = AddSlider(Strings.GetString("Amount"), -100, 100, 50, false);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Vibrance;
            // The slider's range of -100 to 100 becomes -1 to 1 for the effect, so the default of
            // 50 gives 0.5.
            effect.Parameters["Amount"].SetValue(SliderAmount.Value / 100f);
            Begin(matrix, effect);
            // Drawn at the origin, the full source image takes the effect set up in Begin.
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
