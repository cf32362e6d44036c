using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Body: a square frame placed over a part of the body (moved by a drag inside, scaled and
    /// turned by its corner arrow). Its two side arrows enlarge what is inside when dragged out and
    /// shrink it when dragged in (LoaddedEffects.Pinch_Bloat over the circle in the frame).
    /// </summary>
    public class BodyComp : UIFrameToolComp
    {
        /// <summary>-1 (shrunk) .. 1 (enlarged); the side arrows sit at (1 + Amount / 2) half widths.</summary>
        float Amount;
        /// <summary>The side arrow the finger holds, or -1.</summary>
        int Arrow = -1;

        public BodyComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            PlaceFrame(Text2dPoint, 0.4f);
        }

        /// <summary>Half the frame's side out to its drawn line (FrameDistance included), picture pixels.</summary>
        float ArrowBase { get { return FrameScale / 2 + FrameDistance / ViewScale; } }

        Vector2[] Arrows()
        {
            Vector2 x = Vector2.Transform(new Vector2(ArrowBase * (1 + Amount / 2), 0), Matrix.CreateRotationZ(FrameRotation));
            return new Vector2[] { FrameCenter - x, FrameCenter + x };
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
            Amount = MathHelper.Clamp((x / ArrowBase - 1) * 2, -1, 1);
            if (state == TouchLocationState.Released)
                Arrow = -1;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Pinch_Bloat;
            FrameShader.SetFrame(effect, Text2DSource, FrameCenter, new Vector2(FrameScale / 2), FrameRotation);
            effect.Parameters["Amount"].SetValue(Amount);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        protected override void DrawOverlay()
        {
            base.DrawOverlay();
            foreach (Vector2 arrow in Arrows())
                DrawHandle(ToScreen(arrow), ScaleArrowColor);
        }

        public override void Clean()
        {
            base.Clean();
            Amount = 0;
            PlaceFrame(Text2dPoint, 0.4f);
        }
    }

    /// <summary>Sets the frame parameters that the frame shaders (Pinch_Bloat, BodyCurves, Tattoo) share.</summary>
    static class FrameShader
    {
        public static void SetFrame(Effect effect, Texture2D picture, Vector2 center, Vector2 halfSize, float rotation)
        {
            effect.Parameters["TextureSize"].SetValue(new Vector2(picture.Width, picture.Height));
            effect.Parameters["FrameCenter"].SetValue(center);
            effect.Parameters["FrameHalfSize"].SetValue(halfSize);
            effect.Parameters["FrameRotation"].SetValue(new Vector2((float)Math.Cos(rotation), (float)Math.Sin(rotation)));
        }
    }
}
