using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Brightness and contrast, each -100 to 100 (LoaddedEffects.BrightnessContrast): brightness
    /// 100 adds half the range, contrast 100 doubles the distances from mid grey and -100 flattens
    /// them to grey.
    /// </summary>
    public class BrightnessContrastComp : UIToolComp
    {
        UISliderView SliderBrightness;
        UISliderView SliderContrast;

        public BrightnessContrastComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderContrast = AddSlider(Strings.GetString("Contrast"), -100, 100, 0, false);
            SliderBrightness = AddSlider(Strings.GetString("Brightness"), -100, 100, 0, false);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.BrightnessContrast;
            effect.Parameters["Brightness"].SetValue(SliderBrightness.Value / 200f);
            effect.Parameters["Contrast"].SetValue(1 + SliderContrast.Value / 100f);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
