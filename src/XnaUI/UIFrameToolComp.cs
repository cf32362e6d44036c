using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A tool that lays a picture (FrameTexture) onto the photo in a frame: a drag inside the frame
    /// moves it, a drag of the arrow handle at its lower right corner scales and turns it about its
    /// middle.
    /// </summary>
    public abstract class UIFrameToolComp : UIToolComp
    {
        #region Variable Region

        /// <summary>The picture in the frame; null shows no frame.</summary>
        protected Texture2D FrameTexture;
        /// <summary>The frame's middle, in picture pixels.</summary>
        protected Vector2 FrameCenter;
        /// <summary>Picture pixels per FrameTexture pixel.</summary>
        protected float FrameScale = 1;
        protected float FrameRotation;

        /// <summary>What the finger holds: 0 nothing, 1 the frame, 2 the arrow, 3 a tap beside the frame.</summary>
        int Grip;
        Vector2 GripStart, GripCenter;
        float GripScale, GripRotation;

        #endregion

        #region Property Region

        public FrameTypes FrameType;
        /// <summary>The gap, in screen pixels, between the picture and its frame.</summary>
        public float FrameDistance;
        public Color ScaleArrowColor = Color.White;
        public Color ScaleFrameColor = Color.White;
        /// <summary>The frame's colour while the finger holds it.</summary>
        public Color BrushColor = Color.White;
        /// <summary>A tap on the photo beside the frame moves the frame there.</summary>
        public bool IsClickForSelectToTexture;

        #endregion

        protected UIFrameToolComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        /// <summary>Puts texture in the frame, unturned in the photo's middle, fitted into fit times the photo.</summary>
        protected void PlaceFrame(Texture2D texture, float fit)
        {
            FrameTexture = texture;
            FrameCenter = ContentSize / 2;
            FrameScale = Math.Min(ContentSize.X / texture.Width, ContentSize.Y / texture.Height) * fit;
            FrameRotation = 0;
        }

        /// <summary>Draws FrameTexture at its place, in picture pixels, into the begun batch.</summary>
        protected void DrawFrameTexture(Color color)
        {
            SBatch.Draw(FrameTexture, FrameCenter, null, color, FrameRotation, new Vector2(FrameTexture.Width, FrameTexture.Height) / 2, FrameScale, SpriteEffects.None, 0);
        }

        /// <summary>Half the frame's size, in picture pixels, FrameDistance included.</summary>
        Vector2 HalfSize
        {
            get { return new Vector2(FrameTexture.Width, FrameTexture.Height) * FrameScale / 2 + new Vector2(FrameDistance / ViewScale); }
        }

        /// <summary>The frame's corners in picture pixels, clockwise from the upper left.</summary>
        Vector2[] Corners()
        {
            Vector2 h = HalfSize;
            Vector2[] corners = { -h, new Vector2(h.X, -h.Y), h, new Vector2(-h.X, h.Y) };
            for (int i = 0; i < 4; i++)
                corners[i] = FrameCenter + Vector2.Transform(corners[i], Matrix.CreateRotationZ(FrameRotation));
            return corners;
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (FrameTexture == null)
                return;
            if (state == TouchLocationState.Pressed)
            {
                Vector2 local = Vector2.Transform(image - FrameCenter, Matrix.CreateRotationZ(-FrameRotation));
                Vector2 h = HalfSize;
                if (HitHandle(image, Corners()[2]) == 0)
                    Grip = 2;
                else if (Math.Abs(local.X) <= h.X && Math.Abs(local.Y) <= h.Y)
                    Grip = 1;
                else
                    Grip = IsClickForSelectToTexture ? 3 : 0;
                GripStart = image;
                GripCenter = FrameCenter;
                GripScale = FrameScale;
                GripRotation = FrameRotation;
            }
            else if (Grip == 1)
            {
                FrameCenter = GripCenter + image - GripStart;
            }
            else if (Grip == 2)
            {
                Vector2 from = GripStart - FrameCenter;
                Vector2 to = image - FrameCenter;
                if (from.Length() > 0 && to.Length() > 0)
                {
                    FrameScale = GripScale * to.Length() / from.Length();
                    FrameRotation = GripRotation + (float)(Math.Atan2(to.Y, to.X) - Math.Atan2(from.Y, from.X));
                }
            }
            if (state == TouchLocationState.Released)
            {
                if (Grip == 3)
                    FrameCenter = image;
                Grip = 0;
            }
        }

        /// <summary>The frame's sides and its arrow handle.</summary>
        protected override void DrawOverlay()
        {
            if (FrameTexture == null)
                return;
            Vector2[] corners = Corners();
            Color color = Grip == 1 || Grip == 2 ? BrushColor : ScaleFrameColor;
            for (int i = 0; i < 4; i++)
                DrawLine(ToScreen(corners[i]), ToScreen(corners[(i + 1) % 4]), color, 2 * PlatformSpec.Scale);
            DrawHandle(ToScreen(corners[2]), ScaleArrowColor);
        }
    }
}
