using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Smooth: the painted skin is smoothed with an edge-keeping blur (LoaddedEffects.Smooth) of the
    /// chosen strength.
    /// </summary>
    public class SmoothComp : UIBrushToolComp
    {
        UISliderView SliderStrength;

        public SmoothComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            base.AddControls();
            SliderStrength = AddEffectSlider(Strings.GetString("Strength"), 0, 1, 0.7f);
        }

        /// <summary>The blur reaches further on bigger pictures: one step per 300th of the longer side.</summary>
        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            float step = System.Math.Max(1, System.Math.Max(from.Width, from.Height) / 300f);
            Effect effect = LoaddedEffects.Smooth;
            effect.Parameters["TexelSize"].SetValue(new Vector2(step / from.Width, step / from.Height));
            effect.Parameters["Strength"].SetValue(SliderStrength.Value);
            RenderTo(target, from, effect);
        }
    }
}
