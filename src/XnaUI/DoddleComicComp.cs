using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The comic stickers tool (Doddle): a sticker (Content/Textures/Doddle/Doddle1.png …) chosen
    /// from a grid, which opens with the tool, is placed in the middle of the photo in a frame to
    /// move, scale and turn; each choice adds one more, and the one before stays where it was put.
    /// </summary>
    public class DoddleComicComp : UIOverlayToolComp
    {
        /// <summary>The stickers put before the framed one: texture, centre, scale and turn.</summary>
        readonly List<(Texture2D Texture, Vector2 Center, float Scale, float Rotation)> Placed = new List<(Texture2D, Vector2, float, float)>();

        public DoddleComicComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            AddMenuButton("Content/ComponentIcons/DoddleMenu.png");
            SetMenu(LoadNumbered("Content/Textures/Doddle/Doddle"), null, 3);
            IsMenuOpen = true;
        }

        protected override void OnMenuItemSelected(int index)
        {
            if (FrameTexture != null)
                Placed.Add((FrameTexture, FrameCenter, FrameScale, FrameRotation));
            PlaceFrame(MenuTextures[index], 0.35f);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            foreach (var p in Placed)
                SBatch.Draw(p.Texture, p.Center, null, Tint, p.Rotation, new Vector2(p.Texture.Width, p.Texture.Height) / 2, p.Scale, SpriteEffects.None, 0);
            if (FrameTexture != null)
                DrawFrameTexture(Tint);
            SBatch.End();
        }

        /// <summary>For the tutorial: the stickers taken off, the grid open again.</summary>
        public override void Clean()
        {
            base.Clean();
            Placed.Clear();
            FrameTexture = null;
            IsMenuOpen = true;
        }
    }
}
