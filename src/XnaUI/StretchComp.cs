using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The stretch tool: two lines (LineColor) mark a horizontal band of the picture. Dragging a
    /// line moves it; dragging anywhere else up or down stretches the band (down to half, up to
    /// three times its height), so the picture grows taller or shorter. OK gives the new picture
    /// through ImageSizeChanged.
    /// </summary>
    public partial class StretchComp : UIToolComp
    {
        /// <summary>Raised with the new picture when the tool changes the picture's size.</summary>
        public static event EventHandler<ImageSizeChangedEventArgs> ImageSizeChanged;

        public Color LineColor = Color.White;

        /// <summary>The band in the picture's rows, and how much it is stretched.</summary>
        int Top, Bottom;
        float Ratio = 1;
        /// <summary>The line being dragged (0 top, 1 bottom), or -1 for stretching.</summary>
        int DragLine;
        float DragStartY, DragStartRatio;

        public StretchComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
            Clean();
        }

        public override void Clean()
        {
            base.Clean();
            Top = Text2DSource.Height / 3;
            Bottom = Text2DSource.Height * 2 / 3;
            Ratio = 1;
        }

        int BandHeight { get { return Math.Max(1, (int)Math.Round((Bottom - Top) * Ratio)); } }

        protected override Vector2 ContentSize
        {
            get { return new Vector2(Text2DSource.Width, Text2DSource.Height - (Bottom - Top) + BandHeight); }
        }

        /// <summary>A row of the stretched picture as a row of the picture.</summary>
        int ToSourceRow(float y)
        {
            if (y > Top + BandHeight)
                y -= BandHeight - (Bottom - Top);
            else if (y > Top)
                y = Top + (y - Top) * (Bottom - Top) / BandHeight;
            return (int)MathHelper.Clamp(y, 0, Text2DSource.Height);
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (state == TouchLocationState.Pressed)
            {
                DragLine = HitHandle(new Vector2(0, image.Y), new Vector2(0, Top), new Vector2(0, Top + BandHeight));
                DragStartY = image.Y;
                DragStartRatio = Ratio;
            }
            else
            {
                if (DragLine == 0)
                    Top = Math.Min(ToSourceRow(image.Y), Bottom - 1);
                else if (DragLine == 1)
                    Bottom = Math.Max(ToSourceRow(image.Y), Top + 1);
                else
                    Ratio = MathHelper.Clamp(DragStartRatio + (image.Y - DragStartY) / (Bottom - Top), 0.5f, 3f);
            }
        }

        protected override void DrawContent(Matrix matrix)
        {
            int w = Text2DSource.Width, h = Text2DSource.Height;
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, new Rectangle(0, 0, w, Top), new Rectangle(0, 0, w, Top), Tint);
            SBatch.Draw(Text2DSource, new Rectangle(0, Top, w, BandHeight), new Rectangle(0, Top, w, Bottom - Top), Tint);
            SBatch.Draw(Text2DSource, new Rectangle(0, Top + BandHeight, w, h - Bottom), new Rectangle(0, Bottom, w, h - Bottom), Tint);
            SBatch.End();
        }

        protected override void DrawOverlay()
        {
            foreach (float y in new float[] { Top, Top + BandHeight })
                DrawLine(ToScreen(new Vector2(0, y)), ToScreen(new Vector2(Text2DSource.Width, y)), LineColor, 2 * PlatformSpec.Scale);
        }

        protected override void OnImageSizeChanged(ImageSizeChangedEventArgs e)
        {
            if (ImageSizeChanged != null)
                ImageSizeChanged(this, e);
        }
    }
}
