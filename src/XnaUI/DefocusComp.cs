using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Defocus: the background blurred (LoaddedEffects.FastBlur, as much as the Blur slider says)
    /// and the subject the finger paints kept sharp. The brush shows under the finger as a disc of
    /// BrushColor framed in ScaleFrameColor.
    /// </summary>
    public class DefocusComp : UIBrushKeepToolComp
    {
        UISliderView SliderBlur;
        RenderTarget2D Rt2dPass;
        Texture2D Text2dBrushFrame;

        public Color BrushColor = Color.White;
        public Color ScaleFrameColor = Color.White;

        public DefocusComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            base.AddControls();
            SliderBlur = AddEffectSlider(Strings.GetString("Blur"), 1, 10, 5);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            Rt2dPass = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Text2dBrushFrame = UIViewBase.CreateItemsBg(GraphicsDevice, 128, 128, 1, 4, BrushColor * 0.3f, ScaleFrameColor);
        }

        /// <summary>
        /// Two rounds of a horizontal and a vertical pass, the second with half the spread; the
        /// spread is the slider's value in thousandths of the picture's longer side.
        /// </summary>
        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            Effect effect = LoaddedEffects.FastBlur;
            float spread = SliderBlur.Value * Math.Max(from.Width, from.Height) / 1000f;
            for (int i = 0; i < 2; i++)
            {
                effect.Parameters["Direction"].SetValue(new Vector2(spread / from.Width, 0));
                RenderTo(Rt2dPass, i == 0 ? from : target, effect);
                effect.Parameters["Direction"].SetValue(new Vector2(0, spread / from.Height));
                RenderTo(target, Rt2dPass, effect);
                spread /= 2;
            }
        }

        protected override void DrawOverlay()
        {
            if (LastPoint == null)
                return;
            SBatch.Draw(Text2dBrushFrame, ToScreen(LastPoint.Value), null, Color.White, 0, new Vector2(Text2dBrushFrame.Width / 2f),
                BrushRadius * 2 * ViewScale / Text2dBrushFrame.Width, SpriteEffects.None, 0);
        }

        public override void Unload()
        {
            Rt2dPass.Dispose();
            Text2dBrushFrame.Dispose();
            base.Unload();
        }
    }
}
