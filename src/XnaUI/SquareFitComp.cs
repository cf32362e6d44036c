using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The square fit tool: the whole picture centred in a square as wide as its longer side, on a
    /// background the buttons choose: the picture's own copy filling the square and blurred
    /// (LoaddedEffects.FastBlur), white or black. OK gives the square picture through
    /// ImageSizeChanged.
    /// </summary>
    public partial class SquareFitComp : UIToolComp
    {
        /// <summary>Raised with the new picture when the tool changes the picture's size.</summary>
        public static event EventHandler<ImageSizeChangedEventArgs> ImageSizeChanged;

        /// <summary>The largest side of the blurred background before it is stretched over the square.</summary>
        const int BlurSize = 48;
        RenderTarget2D Blurred;
        /// <summary>0 blurred, 1 white, 2 black.</summary>
        int Mode;

        public SquareFitComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            UIButtonView[] buttons = AddButtons(Strings.GetString("Blur"), Strings.GetString("White"), Strings.GetString("Black"));
            for (int i = 0; i < buttons.Length; i++)
            {
                int mode = i;
                buttons[i].Clicked += (s, e) => Mode = mode;
            }
        }

        /// <summary>
        /// The blurred background: the picture scaled to fill a small square, then blurred by
        /// three passes each way.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            int n = Math.Min(BlurSize, Side);
            Blurred = XnaHelper.CreateRenderTarget(GraphicsDevice, n, n);
            RenderTarget2D pass = XnaHelper.CreateRenderTarget(GraphicsDevice, n, n);
            float scale = n / (float)Math.Min(Text2DSource.Width, Text2DSource.Height);
            Vector2 size = new Vector2(Text2DSource.Width, Text2DSource.Height) * scale;
            GraphicsDevice.SetRenderTarget(Blurred);
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin();
            SBatch.Draw(Text2DSource, new Rectangle((int)((n - size.X) / 2), (int)((n - size.Y) / 2), (int)size.X, (int)size.Y), Color.White);
            SBatch.End();
            Effect effect = LoaddedEffects.FastBlur;
            for (int i = 0; i < 3; i++)
            {
                effect.Parameters["Direction"].SetValue(new Vector2(1f / n, 0));
                RenderTo(pass, Blurred, effect);
                effect.Parameters["Direction"].SetValue(new Vector2(0, 1f / n));
                RenderTo(Blurred, pass, effect);
            }
            pass.Dispose();
        }

        int Side { get { return Math.Max(Text2DSource.Width, Text2DSource.Height); } }

        protected override Vector2 ContentSize { get { return new Vector2(Side); } }

        public override void Clean()
        {
            base.Clean();
            Mode = 0;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Rectangle square = new Rectangle(0, 0, Side, Side);
            Begin(matrix, null);
            if (Mode == 0)
                SBatch.Draw(Blurred, square, Tint);
            else
                SBatch.Draw(Text2dPoint, square, (Mode == 1 ? Color.White : Color.Black) * (Tint.A / 255f));
            SBatch.Draw(Text2DSource, new Vector2((Side - Text2DSource.Width) / 2, (Side - Text2DSource.Height) / 2), Tint);
            SBatch.End();
        }

        protected override void OnImageSizeChanged(ImageSizeChangedEventArgs e)
        {
            if (ImageSizeChanged != null)
                ImageSizeChanged(this, e);
        }

        public override void Unload()
        {
            Blurred.Dispose();
            base.Unload();
        }
    }
}
