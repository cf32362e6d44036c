using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The frames tool: a frame picture (Content/Textures/Frames/Frame1.png …, transparent in the
    /// middle) chosen from a grid and laid over the whole photo.
    /// </summary>
    public class FramesComp : UIOverlayToolComp
    {
        int Selected;

        public FramesComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            AddMenuButton("Content/ComponentIcons/FramesMenu.png");
            SetMenu(LoadNumbered("Content/Textures/Frames/Frame"), null, 3);
        }

        protected override void OnMenuItemSelected(int index)
        {
            Selected = index;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Vector2 size = ContentSize;
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.Draw(MenuTextures[Selected], new Rectangle(0, 0, (int)size.X, (int)size.Y), Tint);
            SBatch.End();
        }

        /// <summary>For the tutorial: back to the first frame.</summary>
        public override void Clean()
        {
            base.Clean();
            IsMenuOpen = false;
            Selected = 0;
        }
    }
}
