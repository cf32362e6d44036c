using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Whiten: the painted part (teeth, the whites of the eyes) loses its colour cast and brightens
    /// (LoaddedEffects.Whiten).
    /// </summary>
    public class WhitenComp : UIBrushToolComp
    {
        UISliderView SliderStrength;

        public WhitenComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            base.AddControls();
            SliderStrength = AddEffectSlider(Strings.GetString("Strength"), 0, 1, 0.6f);
        }

        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            Effect effect = LoaddedEffects.Whiten;
            effect.Parameters["Strength"].SetValue(SliderStrength.Value);
            RenderTo(target, from, effect);
        }
    }
}
