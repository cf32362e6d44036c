using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The straighten tool: the slider turns the picture by up to MaxAngle degrees either way,
    /// zoomed just enough that its turned edges leave no empty corner. The size stays.
    /// </summary>
    public class StraightenComp : UIToolComp
    {
        const float MaxAngle = 15;
        UISliderView SliderAngle;

        public StraightenComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderAngle = AddSlider(Strings.GetString("Angle"), -MaxAngle, MaxAngle, 0);
        }

        protected override void DrawContent(Matrix matrix)
        {
            float w = Text2DSource.Width, h = Text2DSource.Height;
            float angle = MathHelper.ToRadians(SliderAngle.Value);
            float cos = (float)Math.Cos(angle), sin = Math.Abs((float)Math.Sin(angle));
            // The turned picture, scaled, must hold the upright frame w x h.
            float scale = Math.Max((w * cos + h * sin) / w, (w * sin + h * cos) / h);
            Vector2 center = new Vector2(w, h) / 2;
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, center, null, Tint, angle, center, scale, SpriteEffects.None, 0);
            SBatch.End();
        }
    }
}
