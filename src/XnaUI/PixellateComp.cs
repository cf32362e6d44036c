using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Mozaic: the painted part of the picture turns into square blocks (LoaddedEffects.Pixellate).
    /// The block size is a share of the picture's longer side.
    /// </summary>
    public class PixellateComp : UIBrushToolComp
    {
        UISliderView SliderBlockSize;

        public PixellateComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            base.AddControls();
            SliderBlockSize = AddEffectSlider(Strings.GetString("BlockSize"), 1, 10, 3);
        }

        /// <summary>A block's side in pixels: Value percent of the longer side, at least 2.</summary>
        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            float block = System.Math.Max(2, SliderBlockSize.Value / 100 * System.Math.Max(from.Width, from.Height));
            Effect effect = LoaddedEffects.Pixellate;
            effect.Parameters["BlockSize"].SetValue(new Vector2(block / from.Width, block / from.Height));
            RenderTo(target, from, effect);
        }
    }
}
