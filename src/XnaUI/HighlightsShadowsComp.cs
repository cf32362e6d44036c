/*
 * Draws the source picture through the highlights-and-shadows shader. AddControls creates the two
 * sliders, and each DrawContent call sets both shader values from them before a single
 * sprite-batch draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Highlights and shadows: one slider lifts the dark tones, the other brings the bright tones
    /// down (LoaddedEffects.HighLightAndShadowsEffect).
    /// </summary>
    public class HighlightsShadowsComp : UIToolComp
    {
        UISliderView SliderShadows;
        UISliderView SliderHighlights;

        public HighlightsShadowsComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            // Both sliders run from 0 to 100 and start in the middle, at 50.
            SliderShadows = AddSlider(Strings.GetString("Shadows"), 0, 100, 50, false);
            SliderHighlights = AddSlider(Strings.GetString("Highlights"), 0, 100, 50, false);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.HighLightAndShadowsEffect;
            // Each slider value is scaled to 0-1: the starting 50 gives 0.5, and 100 gives 1.
            effect.Parameters["Shadows"].SetValue(SliderShadows.Value / 100f);
            effect.Parameters["Highlights"].SetValue(SliderHighlights.Value / 100f);
            // Both values are set before Begin, so this draw uses the sliders' current positions.
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
