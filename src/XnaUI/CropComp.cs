using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The crop tool: a frame with a handle at each corner over the picture, the part outside it
    /// dimmed. A corner handle resizes the frame, never below PlatformSpec.MinCropSize (or the
    /// picture, if that is smaller); a drag inside moves it. OK gives the framed part through
    /// ImageSizeChanged.
    /// </summary>
    public partial class CropComp : UIToolComp
    {
        /// <summary>Raised with the new picture when the tool changes the picture's size.</summary>
        public static event EventHandler<ImageSizeChangedEventArgs> ImageSizeChanged;

        /// <summary>The frame's corners in picture pixels.</summary>
        Vector2 Min, Max;
        /// <summary>The corner being dragged (0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left), 4 the whole frame, -1 none.</summary>
        int Drag = -1;
        Vector2 LastPoint;

        public CropComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
            Clean();
        }

        Vector2 Size { get { return new Vector2(Text2DSource.Width, Text2DSource.Height); } }
        Vector2 MinSize { get { return Vector2.Min(PlatformSpec.MinCropSize, Size); } }

        public override void Clean()
        {
            base.Clean();
            Min = Vector2.Zero;
            Max = Size;
        }

        Vector2[] Corners { get { return new Vector2[] { Min, new Vector2(Max.X, Min.Y), Max, new Vector2(Min.X, Max.Y) }; } }

        protected override Rectangle ResultRect
        {
            get { return new Rectangle((int)Math.Round(Min.X), (int)Math.Round(Min.Y), (int)Math.Round(Max.X - Min.X), (int)Math.Round(Max.Y - Min.Y)); }
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Pressed)
            {
                Drag = HitHandle(image, Corners);
                if (Drag < 0 && image.X > Min.X && image.X < Max.X && image.Y > Min.Y && image.Y < Max.Y)
                    Drag = 4;
            }
            else if (Drag >= 0)
            {
                Vector2 d = image - LastPoint;
                if (Drag == 4)
                {
                    d = Vector2.Clamp(d, -Min, Size - Max);
                    Min += d;
                    Max += d;
                }
                else
                {
                    // Each corner moves its own two edges, keeping the frame at least MinSize.
                    if (Drag == 0 || Drag == 3)
                        Min.X = MathHelper.Clamp(Min.X + d.X, 0, Max.X - MinSize.X);
                    else
                        Max.X = MathHelper.Clamp(Max.X + d.X, Min.X + MinSize.X, Size.X);
                    if (Drag == 0 || Drag == 1)
                        Min.Y = MathHelper.Clamp(Min.Y + d.Y, 0, Max.Y - MinSize.Y);
                    else
                        Max.Y = MathHelper.Clamp(Max.Y + d.Y, Min.Y + MinSize.Y, Size.Y);
                }
            }
            LastPoint = image;
        }

        protected override void DrawOverlay()
        {
            // Whole pixels first, as the picture is rasterised, so that the four parts meet it and each other.
            Point a = Vector2.Round(ToScreen(Vector2.Zero)).ToPoint(), b = Vector2.Round(ToScreen(Size)).ToPoint(), min = Vector2.Round(ToScreen(Min)).ToPoint(), max = Vector2.Round(ToScreen(Max)).ToPoint();
            Color dim = Color.Black * 0.5f;
            SBatch.Draw(Text2dPoint, new Rectangle(a.X, a.Y, b.X - a.X, min.Y - a.Y), dim);
            SBatch.Draw(Text2dPoint, new Rectangle(a.X, max.Y, b.X - a.X, b.Y - max.Y), dim);
            SBatch.Draw(Text2dPoint, new Rectangle(a.X, min.Y, min.X - a.X, max.Y - min.Y), dim);
            SBatch.Draw(Text2dPoint, new Rectangle(max.X, min.Y, b.X - max.X, max.Y - min.Y), dim);

            Vector2[] corners = Corners;
            for (int i = 0; i < 4; i++)
                DrawLine(ToScreen(corners[i]), ToScreen(corners[(i + 1) % 4]), PlatformSpec.UIThumbColor, 2 * PlatformSpec.Scale);
            foreach (Vector2 corner in corners)
                DrawHandle(ToScreen(corner), PlatformSpec.UIThumbColor);
        }

        protected override void OnImageSizeChanged(ImageSizeChangedEventArgs e)
        {
            if (ImageSizeChanged != null)
                ImageSizeChanged(this, e);
        }
    }
}
