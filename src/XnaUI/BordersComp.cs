using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The borders tool: the photo drawn inside a border of the chosen width (a share of its
    /// shorter side), colour (hue, then lightness from black to white) and corner radius (a share
    /// of the inner picture's half shorter side), with LoaddedEffects.CornerRadiusImage rounding
    /// the photo's corners. The picture keeps its size.
    /// </summary>
    public class BordersComp : UIToolComp
    {
        UISliderView SliderWidth;
        UISliderView SliderRadius;
        UISliderView SliderHue;
        UISliderView SliderLightness;

        /// <summary>The sliders show their names and values; without it they are bare.</summary>
        public bool IsShowValues;

        public BordersComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderWidth = AddSlider(Strings.GetString("Width"), 0, 20, 5, false);
            SliderRadius = AddSlider(Strings.GetString("Radius"), 0, 100, 0, false);
            SliderLightness = AddSlider(Strings.GetString("Lightness"), -100, 100, 100, false);
            SliderHue = AddSlider("", 0, 1, 0, true);
            SliderHue.IsHuePaint = true;
            SliderHue.CenterTextColor = Color.Transparent;
            SliderHue.ReSize(SliderHue.Rectf, true);
            if (!IsShowValues)
                SliderWidth.CenterTextColor = SliderRadius.CenterTextColor = SliderLightness.CenterTextColor = Color.Transparent;
        }

        /// <summary>The hue at full strength, darkened towards black or lightened towards white.</summary>
        Color BorderColor
        {
            get
            {
                float h = SliderHue.Value * 6, l = SliderLightness.Value / 100f;
                Vector3 hue = Vector3.Clamp(new Vector3(Math.Abs(h - 3) - 1, 2 - Math.Abs(h - 2), 2 - Math.Abs(h - 4)), Vector3.Zero, Vector3.One);
                return new Color(l < 0 ? hue * (1 + l) : Vector3.Lerp(hue, Vector3.One, l));
            }
        }

        protected override void DrawContent(Matrix matrix)
        {
            Vector2 size = ContentSize;
            float width = SliderWidth.Value / 100f * Math.Min(size.X, size.Y);
            Vector2 inner = size - new Vector2(width * 2);

            Begin(matrix, null);
            SBatch.Draw(Text2dPoint, Vector2.Zero, null, new Color(BorderColor.ToVector4() * Tint.ToVector4()), 0, Vector2.Zero, size, SpriteEffects.None, 0);
            SBatch.End();

            Effect effect = LoaddedEffects.CornerRadiusImage;
            effect.Parameters["Size"].SetValue(inner);
            effect.Parameters["Radius"].SetValue(SliderRadius.Value / 100f * Math.Min(inner.X, inner.Y) / 2);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, new Vector2(width), null, Tint, 0, Vector2.Zero, inner / size, SpriteEffects.None, 0);
            SBatch.End();
        }
    }
}
