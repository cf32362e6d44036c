using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Levels: the black point and the white point (0-255) stretch the range between them to the
    /// whole range, and gamma bends the mid tones (LoaddedEffects.Levels).
    /// </summary>
    public class LevelsComp : UIToolComp
    {
        UISliderView SliderBlack;
        UISliderView SliderWhite;
        UISliderView SliderGamma;

        public LevelsComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderGamma = AddSlider(Strings.GetString("LevelsGamma"), 0.2f, 5, 1);
            SliderWhite = AddSlider(Strings.GetString("LevelsWhite"), 0, 255, 255, false);
            SliderBlack = AddSlider(Strings.GetString("LevelsBlack"), 0, 255, 0, false);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Levels;
            effect.Parameters["Black"].SetValue(SliderBlack.Value / 255f);
            effect.Parameters["White"].SetValue(SliderWhite.Value / 255f);
            effect.Parameters["Gamma"].SetValue(SliderGamma.Value);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
