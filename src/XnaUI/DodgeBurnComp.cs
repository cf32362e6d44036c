using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Dodge and burn: painting lightens (Dodge) or darkens (Burn) the picture by the Strength
    /// slider (LoaddedEffects.DodgeBurn). What was painted in one mode is laid on for good when
    /// painting starts in the other.
    /// </summary>
    public class DodgeBurnComp : UIBrushToolComp
    {
        UISliderView SliderStrength;
        /// <summary>The mode the mask is painted in: 0 Dodge, 1 Burn.</summary>
        int PaintedMode;

        public DodgeBurnComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override string[] ModeNames { get { return new string[] { "Dodge", "Burn", "Wipe" }; } }

        protected override void AddControls()
        {
            base.AddControls();
            SliderStrength = AddEffectSlider(Strings.GetString("Strength"), 0, 1, 0.5f);
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Pressed && Mode < 2 && Mode != PaintedMode)
            {
                Bake();
                PaintedMode = Mode;
            }
            base.OnTouch(state, image);
        }

        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            Effect effect = LoaddedEffects.DodgeBurn;
            effect.Parameters["Exposure"].SetValue(PaintedMode == 0 ? SliderStrength.Value : -SliderStrength.Value);
            RenderTo(target, from, effect);
        }

        public override void Clean()
        {
            base.Clean();
            PaintedMode = 0;
            SetMode(0);
        }
    }
}
