using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The fluid (liquify) tool: a finger drag pushes the pixels under the brush along the drag,
    /// step by step with LoaddedEffects.Fluid. The brush size slider sets the brush's radius as a
    /// part of the picture's shorter side.
    /// </summary>
    public class FluidComp : UIToolComp
    {
        /// <summary>The warped picture so far, and the target of the next step.</summary>
        RenderTarget2D Work, Next;
        UISliderView SliderBrushSize;
        Vector2 LastPoint;

        public FluidComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            SliderBrushSize = AddSlider(Strings.GetString("Brush Size"), 0.05f, 0.5f, 0.2f);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            Work = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Next = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Clean();
        }

        public override void Clean()
        {
            base.Clean();
            if (Work != null)
                RenderTo(Work, Text2DSource, null);
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state != TouchLocationState.Pressed && image != LastPoint)
            {
                Effect effect = LoaddedEffects.Fluid;
                effect.Parameters["TextureSize"].SetValue(new Vector2(Work.Width, Work.Height));
                effect.Parameters["Center"].SetValue(image);
                effect.Parameters["Delta"].SetValue(image - LastPoint);
                effect.Parameters["Radius"].SetValue(SliderBrushSize.Value * Math.Min(Work.Width, Work.Height));
                RenderTo(Next, Work, effect);
                RenderTarget2D swap = Work;
                Work = Next;
                Next = swap;
            }
            LastPoint = image;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(Work, Vector2.Zero, Tint);
            SBatch.End();
        }

        public override void Unload()
        {
            Work.Dispose();
            Next.Dispose();
            base.Unload();
        }
    }
}
