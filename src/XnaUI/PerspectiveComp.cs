using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The perspective tool: four corner handles, starting at the picture's corners, mark a
    /// quadrilateral; OK straightens it into a rectangle (LoaddedEffects.PerspectiveEffect) as
    /// wide as its top and bottom edges and as tall as its sides on average, given through
    /// ImageSizeChanged. A quadrilateral that is not convex cannot be straightened: IsSuccess is
    /// then false and the tool stays open.
    /// </summary>
    public partial class PerspectiveComp : UIToolComp
    {
        /// <summary>Raised with the new picture when the tool changes the picture's size.</summary>
        public static event EventHandler<ImageSizeChangedEventArgs> ImageSizeChanged;

        /// <summary>Whether the last OK could straighten the quadrilateral.</summary>
        public static bool IsSuccess { get; private set; }

        /// <summary>Top-left, top-right, bottom-right, bottom-left, in picture pixels.</summary>
        Vector2[] Corners = new Vector2[4];
        int Drag = -1;

        public PerspectiveComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
            Clean();
        }

        public override void Clean()
        {
            base.Clean();
            float w = Text2DSource.Width, h = Text2DSource.Height;
            Corners = new Vector2[] { Vector2.Zero, new Vector2(w, 0), new Vector2(w, h), new Vector2(0, h) };
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Pressed)
                Drag = HitHandle(image, Corners);
            else if (Drag >= 0)
                Corners[Drag] = Vector2.Clamp(image, Vector2.Zero, new Vector2(Text2DSource.Width, Text2DSource.Height));
        }

        /// <summary>Convex: every turn along the corners goes the same way.</summary>
        protected override bool CanApply()
        {
            IsSuccess = true;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = Corners[(i + 1) % 4] - Corners[i], b = Corners[(i + 2) % 4] - Corners[(i + 1) % 4];
                IsSuccess &= a.X * b.Y - a.Y * b.X > 0;
            }
            return IsSuccess;
        }

        protected override Rectangle ResultRect
        {
            get
            {
                Vector2[] c = Corners;
                float w = (Vector2.Distance(c[0], c[1]) + Vector2.Distance(c[3], c[2])) / 2;
                float h = (Vector2.Distance(c[0], c[3]) + Vector2.Distance(c[1], c[2])) / 2;
                return new Rectangle(0, 0, Math.Max(1, (int)Math.Round(w)), Math.Max(1, (int)Math.Round(h)));
            }
        }

        /// <summary>
        /// The unit square's corners (0,0), (1,0), (1,1), (0,1) to the quadrilateral's, as the
        /// three rows of a projective map.
        /// </summary>
        void SetHomography(Effect effect)
        {
            Vector2 p0 = Corners[0], p1 = Corners[1], p2 = Corners[2], p3 = Corners[3];
            Vector2 d1 = p1 - p2, d2 = p3 - p2, d3 = p0 - p1 + p2 - p3;
            float g = 0, h = 0;
            float den = d1.X * d2.Y - d2.X * d1.Y;
            if (d3 != Vector2.Zero && den != 0)
            {
                g = (d3.X * d2.Y - d2.X * d3.Y) / den;
                h = (d1.X * d3.Y - d3.X * d1.Y) / den;
            }
            effect.Parameters["H0"].SetValue(new Vector3(p1.X - p0.X + g * p1.X, p3.X - p0.X + h * p3.X, p0.X));
            effect.Parameters["H1"].SetValue(new Vector3(p1.Y - p0.Y + g * p1.Y, p3.Y - p0.Y + h * p3.Y, p0.Y));
            effect.Parameters["H2"].SetValue(new Vector3(g, h, 1));
            effect.Parameters["TextureSize"].SetValue(new Vector2(Text2DSource.Width, Text2DSource.Height));
        }

        protected override void DrawResult(Matrix matrix)
        {
            Effect effect = LoaddedEffects.PerspectiveEffect;
            SetHomography(effect);
            Rectangle r = ResultRect;
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, new Rectangle(0, 0, r.Width, r.Height), Color.White);
            SBatch.End();
        }

        protected override void DrawOverlay()
        {
            for (int i = 0; i < 4; i++)
                DrawLine(ToScreen(Corners[i]), ToScreen(Corners[(i + 1) % 4]), PlatformSpec.UIThumbColor, 2 * PlatformSpec.Scale);
            foreach (Vector2 corner in Corners)
                DrawHandle(ToScreen(corner), PlatformSpec.UIThumbColor);
        }

        protected override void OnImageSizeChanged(ImageSizeChangedEventArgs e)
        {
            if (ImageSizeChanged != null)
                ImageSizeChanged(this, e);
        }
    }
}
