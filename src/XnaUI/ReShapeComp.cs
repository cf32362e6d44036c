using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Reshape: a drag pushes the picture along with the finger inside a circle of Radius around
    /// it (LoaddedEffects.ReShape); the circle's frame follows the finger, and dragging the arrow
    /// on the frame sets the radius.
    /// </summary>
    public class ReShapeComp : UIToolComp
    {
        #region Variable Region

        /// <summary>The picture as pushed so far, and the target of the next push.</summary>
        RenderTarget2D RT2dWork, RT2dTemp;
        /// <summary>The circle's centre and radius, in picture pixels.</summary>
        Vector2 FrameCenter;
        float Radius;
        Vector2 LastTouch;
        bool IsScaling;

        #endregion

        #region Property Region

        public Color ScaleArrowColor = Color.White;
        public Color ScaleFrameColor = Color.White;
        /// <summary>Gap, in unscaled units, between the push circle and its frame.</summary>
        public float FrameDistance;

        #endregion

        public ReShapeComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            RT2dWork = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            RT2dTemp = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Clean();
        }

        /// <summary>The picture back as it was, the circle in its middle at a sixth of its shorter side.</summary>
        public override void Clean()
        {
            base.Clean();
            RenderTo(RT2dWork, Text2DSource, null);
            FrameCenter = new Vector2(Text2DSource.Width, Text2DSource.Height) / 2;
            Radius = Math.Min(Text2DSource.Width, Text2DSource.Height) / 6f;
        }

        /// <summary>The arrow's place on the frame, to the lower right of the centre, in picture pixels.</summary>
        Vector2 ArrowPos
        {
            get { return FrameCenter + new Vector2(0.7071f) * (Radius + FrameDistance * PlatformSpec.Scale / ViewScale); }
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Pressed)
            {
                // The arrow is taken only when the finger is nearer to it than to the circle's centre.
                IsScaling = HitHandle(image, ArrowPos) == 0 && Vector2.Distance(image, ArrowPos) < Vector2.Distance(image, FrameCenter);
                LastTouch = image;
                if (!IsScaling)
                    FrameCenter = image;
                return;
            }
            if (IsScaling)
            {
                Radius = Math.Max(4 / ViewScale, Vector2.Distance(FrameCenter, image) - FrameDistance * PlatformSpec.Scale / ViewScale);
                return;
            }
            if (image == LastTouch)
                return;

            Effect effect = LoaddedEffects.ReShape;
            effect.Parameters["TextureSize"].SetValue(new Vector2(RT2dWork.Width, RT2dWork.Height));
            effect.Parameters["Center"].SetValue(LastTouch);
            effect.Parameters["Offset"].SetValue(image - LastTouch);
            effect.Parameters["Radius"].SetValue(Radius);
            RenderTo(RT2dTemp, RT2dWork, effect);
            RenderTarget2D t = RT2dWork;
            RT2dWork = RT2dTemp;
            RT2dTemp = t;
            LastTouch = FrameCenter = image;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(RT2dWork, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>The frame as a circle of short lines, and the arrow on it.</summary>
        protected override void DrawOverlay()
        {
            Vector2 center = ToScreen(FrameCenter);
            float r = (Radius * ViewScale) + FrameDistance * PlatformSpec.Scale;
            float thickness = 2 * PlatformSpec.Scale;
            for (int i = 0; i < 48; i++)
            {
                float a = MathHelper.TwoPi * i / 48, b = MathHelper.TwoPi * (i + 1) / 48;
                DrawLine(center + r * new Vector2((float)Math.Cos(a), (float)Math.Sin(a)), center + r * new Vector2((float)Math.Cos(b), (float)Math.Sin(b)), ScaleFrameColor, thickness);
            }
            Vector2 arrow = ToScreen(ArrowPos);
            DrawLine(center, arrow, ScaleFrameColor * 0.5f, thickness / 2);
            DrawHandle(arrow, ScaleArrowColor);
        }

        public override void Unload()
        {
            RT2dWork.Dispose();
            RT2dTemp.Dispose();
            base.Unload();
        }
    }
}
