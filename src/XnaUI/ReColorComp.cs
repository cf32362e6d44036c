using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Hue: every colour of the photo turned round the colour wheel by the slider's degrees
    /// (LoaddedEffects.Hue).
    /// </summary>
    public class ReColorComp : UIToolComp
    {
        UISliderView SliderHue;

        public ReColorComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderHue = AddSlider(Strings.GetString("HueShift"), -180, 180, 0, false);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Hue;
            effect.Parameters["Shift"].SetValue(SliderHue.Value / 360f);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
