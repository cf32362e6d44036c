using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Lighting: a warm light (LoaddedEffects.Sun) put where the finger touches the photo, with
    /// sliders for its strength and its size.
    /// </summary>
    public class LightingComp : UIToolComp
    {
        UISliderView SliderStrength;
        UISliderView SliderSize;
        /// <summary>The light's middle, in picture pixels.</summary>
        Vector2 Center;

        public LightingComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
            Center = ContentSize / 2;
        }

        protected override void AddControls()
        {
            SliderStrength = AddSlider(Strings.GetString("LightStrength"), 0, 2, 1);
            SliderSize = AddSlider(Strings.GetString("LightSize"), 0.1f, 1.5f, 0.6f);
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            Center = image;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Sun;
            effect.Parameters["Center"].SetValue(Center / ContentSize);
            effect.Parameters["Radius"].SetValue(SliderSize.Value);
            effect.Parameters["Aspect"].SetValue(ContentSize.X / ContentSize.Y);
            effect.Parameters["Strength"].SetValue(SliderStrength.Value);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>A handle on the light's middle.</summary>
        protected override void DrawOverlay()
        {
            DrawHandle(ToScreen(Center), Color.White);
        }

        /// <summary>The light back to the photo's middle.</summary>
        public override void Clean()
        {
            base.Clean();
            Center = ContentSize / 2;
        }
    }
}
