using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// BodyCurves: a tall frame over the body (moved by a drag inside, scaled and turned by its
    /// corner arrow) whose side arrows pull each side in, to slim, or out, to curve
    /// (LoaddedEffects.BodyCurvesEffect). The bent sides show through
    /// LoaddedEffects.BodyCurvesEffectIndicator.
    /// </summary>
    public class BodyCurvesComp : UIFrameToolComp
    {
        /// <summary>How far each side moves, in half widths: -0.5 (in) .. 0.5 (out); left, right.</summary>
        float[] Amounts = new float[2];
        int Arrow = -1;
        /// <summary>Gives the frame its shape: two wide, three high.</summary>
        Texture2D Text2dShape;

        public BodyCurvesComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            Text2dShape = XnaHelper.CreateTexture2d(GraphicsDevice, 2, 3);
            PlaceFrame(Text2dShape, 0.6f);
        }

        Vector2 HalfSize { get { return new Vector2(2, 3) * FrameScale / 2; } }

        Vector2[] Arrows()
        {
            Vector2[] arrows = new Vector2[2];
            for (int i = 0; i < 2; i++)
                arrows[i] = FrameCenter + Vector2.Transform(new Vector2((i * 2 - 1) * HalfSize.X * (1 + Amounts[i]), 0), Matrix.CreateRotationZ(FrameRotation));
            return arrows;
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Pressed)
                Arrow = HitHandle(image, Arrows());
            if (Arrow < 0)
            {
                base.OnTouch(state, image);
                return;
            }
            float x = Math.Abs(Vector2.Transform(image - FrameCenter, Matrix.CreateRotationZ(-FrameRotation)).X);
            Amounts[Arrow] = MathHelper.Clamp(x / HalfSize.X - 1, -0.5f, 0.5f);
            if (state == TouchLocationState.Released)
                Arrow = -1;
        }

        /// <summary>Sets the shared parameters of the effect and its indicator.</summary>
        Effect SetCurves(Effect effect)
        {
            FrameShader.SetFrame(effect, Text2DSource, FrameCenter, HalfSize, FrameRotation);
            effect.Parameters["AmountLeft"].SetValue(Amounts[0]);
            effect.Parameters["AmountRight"].SetValue(Amounts[1]);
            return effect;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, SetCurves(LoaddedEffects.BodyCurvesEffect));
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>The bent frame in ScaleFrameColor, then the corner and side arrows.</summary>
        protected override void DrawOverlay()
        {
            Effect indicator = SetCurves(LoaddedEffects.BodyCurvesEffectIndicator);
            indicator.Parameters["LineColor"].SetValue(ScaleFrameColor.ToVector4());
            indicator.Parameters["LineWidth"].SetValue(1.5f * PlatformSpec.Scale / ViewScale);
            SBatch.End();
            Rectangle scissor = GraphicsDevice.ScissorRectangle;
            GraphicsDevice.ScissorRectangle = UIViewBase.ToRectangle(ImageRectf);
            Begin(View, indicator);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
            GraphicsDevice.ScissorRectangle = scissor;
            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState);
            Vector2 corner = HalfSize + new Vector2(FrameDistance / ViewScale);
            DrawHandle(ToScreen(FrameCenter + Vector2.Transform(corner, Matrix.CreateRotationZ(FrameRotation))), ScaleArrowColor);
            foreach (Vector2 arrow in Arrows())
                DrawHandle(ToScreen(arrow), ScaleArrowColor);
        }

        public override void Clean()
        {
            base.Clean();
            Amounts = new float[2];
            PlaceFrame(Text2dShape, 0.6f);
        }

        public override void Unload()
        {
            Text2dShape.Dispose();
            base.Unload();
        }
    }
}
