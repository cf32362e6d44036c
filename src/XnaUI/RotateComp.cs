using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The rotate tool: buttons turn the picture a quarter left or right and mirror it left-right
    /// or top-bottom, all drawn with LoaddedEffects.Flip. An odd number of quarter turns swaps the
    /// picture's sides, and OK gives that picture through ImageSizeChanged.
    /// </summary>
    public partial class RotateComp : UIToolComp
    {
        /// <summary>Raised with the new picture when the tool changes the picture's size.</summary>
        public static event EventHandler<ImageSizeChangedEventArgs> ImageSizeChanged;

        /// <summary>Clockwise quarter turns, 0-3.</summary>
        int Quarter;
        /// <summary>Mirroring of what is shown: X left-right, Y top-bottom (0 or 1).</summary>
        Vector2 Mirror;

        public RotateComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            UIButtonView[] buttons = AddButtons(Strings.GetString("RotateLeft"), Strings.GetString("RotateRight"), Strings.GetString("FlipHorizontal"), Strings.GetString("FlipVertical"));
            buttons[0].Clicked += (s, e) => Turn(3);
            buttons[1].Clicked += (s, e) => Turn(1);
            buttons[2].Clicked += (s, e) => Mirror.X = 1 - Mirror.X;
            buttons[3].Clicked += (s, e) => Mirror.Y = 1 - Mirror.Y;
        }

        /// <summary>
        /// Turning a mirrored picture turns the mirror too: what was mirrored left-right is then
        /// mirrored top-bottom.
        /// </summary>
        void Turn(int quarters)
        {
            Quarter = (Quarter + quarters) % 4;
            Mirror = new Vector2(Mirror.Y, Mirror.X);
        }

        public override void Clean()
        {
            base.Clean();
            Quarter = 0;
            Mirror = Vector2.Zero;
        }

        protected override Vector2 ContentSize
        {
            get { return Quarter % 2 == 0 ? new Vector2(Text2DSource.Width, Text2DSource.Height) : new Vector2(Text2DSource.Height, Text2DSource.Width); }
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.Flip;
            effect.Parameters["Quarter"].SetValue((float)Quarter);
            effect.Parameters["Mirror"].SetValue(Mirror);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, new Rectangle(0, 0, (int)ContentSize.X, (int)ContentSize.Y), Tint);
            SBatch.End();
        }

        protected override void OnImageSizeChanged(ImageSizeChangedEventArgs e)
        {
            if (ImageSizeChanged != null)
                ImageSizeChanged(this, e);
        }
    }
}
