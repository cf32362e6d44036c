using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The kaleidoscope tool: round a centre set by touch (as in the polar coordinates tool) the
    /// picture is cut into mirrored slices (LoaddedEffects.KaleidoscopeEffect); the slider sets
    /// their number.
    /// </summary>
    public class KaleidoscopeComp : PolarCoordComp
    {
        public KaleidoscopeComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            Slider = AddSlider(Strings.GetString("Segments"), 2, 16, 6, false);
        }

        protected override Effect GetEffect()
        {
            Effect effect = LoaddedEffects.KaleidoscopeEffect;
            effect.Parameters["Segments"].SetValue(Slider.Value);
            return effect;
        }
    }
}
