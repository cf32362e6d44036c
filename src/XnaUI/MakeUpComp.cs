using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// MakeUp: paints the chosen colour onto lips or cheeks, laid on as the skin's own shading in
    /// that colour (LoaddedEffects.MakeUp) at the chosen strength.
    /// </summary>
    public class MakeUpComp : UIBrushToolComp
    {
        static readonly Color[] Colors = new Color[]
        {
            new Color(200, 30, 60), new Color(230, 90, 140), new Color(240, 110, 90), new Color(140, 40, 90), new Color(160, 80, 60)
        };

        UIButtonView[] BtnColors;
        UISliderView SliderStrength;
        int ColorIndex;

        public MakeUpComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        /// <summary>Above the brush controls: the strength, then a row of colour swatches.</summary>
        protected override void AddControls()
        {
            base.AddControls();
            SliderStrength = AddEffectSlider(Strings.GetString("Strength"), 0, 1, 0.5f);
            BtnColors = AddButtons(new string[Colors.Length]);
            for (int i = 0; i < BtnColors.Length; i++)
            {
                int index = i;
                BtnColors[i].ItemsBgColor = BtnColors[i].ThumbColor = Colors[i];
                BtnColors[i].Clicked += (s, e) => SelectColor(index);
            }
            SelectColor(0);
        }

        /// <summary>The chosen swatch gets a thick border.</summary>
        void SelectColor(int index)
        {
            ColorIndex = index;
            for (int i = 0; i < BtnColors.Length; i++)
            {
                BtnColors[i].BorderThickness = (i == index ? 4 : 1) * PlatformSpec.Scale;
                BtnColors[i].ReSize(BtnColors[i].GetRectf());
            }
            InvalidateEffect();
        }

        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            Effect effect = LoaddedEffects.MakeUp;
            effect.Parameters["MakeUpColor"].SetValue(Colors[ColorIndex].ToVector4());
            effect.Parameters["Strength"].SetValue(SliderStrength.Value);
            RenderTo(target, from, effect);
        }
    }
}
