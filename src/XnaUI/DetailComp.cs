using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Detail: the painted part gets its fine detail brought out by unsharp masking
    /// (LoaddedEffects.UnSharpen).
    /// </summary>
    public class DetailComp : UIBrushToolComp
    {
        UISliderView SliderAmount;

        public DetailComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            base.AddControls();
            SliderAmount = AddEffectSlider(Strings.GetString("Amount"), 0, 3, 1.5f);
        }

        /// <summary>The detail's scale grows with the picture: one step per 1000th of the longer side.</summary>
        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            float step = System.Math.Max(1, System.Math.Max(from.Width, from.Height) / 1000f);
            Effect effect = LoaddedEffects.UnSharpen;
            effect.Parameters["TexelSize"].SetValue(new Vector2(step / from.Width, step / from.Height));
            effect.Parameters["Amount"].SetValue(SliderAmount.Value);
            RenderTo(target, from, effect);
        }
    }
}
