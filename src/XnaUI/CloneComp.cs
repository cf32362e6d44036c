using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Clone stamp: in Source mode a tap sets the point to copy from (a ring in ScaleFrameColor);
    /// then each stroke paints, where the finger goes, the picture as it is at the same distance
    /// from the source as the stroke's start. Each stroke starts from the source point again and
    /// copies what the strokes before it left.
    /// </summary>
    public class CloneComp : UIBrushToolComp
    {
        public Color ScaleFrameColor = Color.Red;

        Vector2? Source;
        /// <summary>From a painted point to the point it copies.</summary>
        Vector2 Offset;
        bool IsStroke;
        Texture2D Text2dRing;

        public CloneComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override string[] ModeNames { get { return new string[] { "Source", "Paint" }; } }

        protected override void LoadContent()
        {
            base.LoadContent();
            int size = (int)(PlatformSpec.PanelHeight * 0.6f * PlatformSpec.Scale);
            Text2dRing = UIViewBase.CreateItemsBg(GraphicsDevice, size, size, 1, 3 * PlatformSpec.Scale, Color.Transparent, Color.White);
        }

        /// <summary>The picture moved by Offset: what the painted points copy.</summary>
        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            GraphicsDevice.SetRenderTarget(target);
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
            SBatch.Draw(from, -Offset, Color.White);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Source mode: the touch sets the source and Paint mode follows. Paint mode: a new stroke
        /// keeps what was painted, then copies from the source onwards.
        /// </summary>
        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (Mode == 0)
            {
                Source = image;
                if (state == TouchLocationState.Released)
                    SetMode(1);
                return;
            }
            if (Source == null)
                return;
            if (!IsStroke)
            {
                IsStroke = true;
                Bake();
                Offset = Source.Value - image;
            }
            if (state == TouchLocationState.Released)
                IsStroke = false;
            base.OnTouch(state, image);
        }

        /// <summary>The source ring: at the source, or over the point being copied while painting.</summary>
        protected override void DrawOverlay()
        {
            base.DrawOverlay();
            if (Source == null)
                return;
            Vector2 at = IsStroke && LastPoint != null ? LastPoint.Value + Offset : Source.Value;
            SBatch.Draw(Text2dRing, ToScreen(at) - new Vector2(Text2dRing.Width, Text2dRing.Height) / 2, ScaleFrameColor);
        }

        public override void Clean()
        {
            base.Clean();
            Source = null;
            IsStroke = false;
            SetMode(0);
        }

        public override void Unload()
        {
            Text2dRing.Dispose();
            base.Unload();
        }
    }
}
