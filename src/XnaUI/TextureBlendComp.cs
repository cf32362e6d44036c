using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The overlay tools (lens flares, gradients, grunge, light leaks): one of the overlays in
    /// TexturesPath (ListItemName1.png …) chosen from a grid of ThumbsCount thumbnails (Thumbs.png,
    /// ThumbsCol × ThumbsRow cells) and laid over the whole photo at the Opacity slider's strength
    /// with LoaddedEffects.TextureBlend.
    /// </summary>
    public class TextureBlendComp : UIOverlayToolComp
    {
        Texture2D Text2dOverlay;
        UISliderView SliderOpacity;

        /// <summary>The icon of the button that opens the grid.</summary>
        public string SelectMenuIcon;
        /// <summary>The overlays' file name before their number.</summary>
        public string ListItemName;
        public string TexturesPath;
        public int ThumbsCol = 1;
        public int ThumbsRow = 1;
        public int ThumbsCount;

        public TextureBlendComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        /// <summary>The opacity slider, the grid's button and the thumbnails; the first overlay is laid on.</summary>
        protected override void AddControls()
        {
            SliderOpacity = AddSlider(Strings.GetString("Opacity"), 0, 100, 100, false);
            AddMenuButton(SelectMenuIcon);

            Texture2D thumbs;
            XnaHelper.LoadTexture(out thumbs, TexturesPath + "/Thumbs.png");
            int w = thumbs.Width / ThumbsCol, h = thumbs.Height / ThumbsRow;
            Rectangle[] cells = new Rectangle[ThumbsCount];
            for (int i = 0; i < cells.Length; i++)
                cells[i] = new Rectangle(i % ThumbsCol * w, i / ThumbsCol * h, w, h);
            SetMenu(new List<Texture2D> { thumbs }, cells, ThumbsCol);
            OnMenuItemSelected(0);
        }

        protected override void OnMenuItemSelected(int index)
        {
            if (Text2dOverlay != null)
                Text2dOverlay.Dispose();
            XnaHelper.LoadTexture(out Text2dOverlay, TexturesPath + "/" + ListItemName + (index + 1) + ".png");
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.TextureBlend;
            effect.Parameters["OverlayTexture"].SetValue(Text2dOverlay);
            effect.Parameters["Opacity"].SetValue(SliderOpacity.Value / 100f);
            Begin(matrix, effect);
            GraphicsDevice.SamplerStates[1] = SamplerState.LinearClamp;
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>For the tutorial: back to the first overlay, the grid closed.</summary>
        public override void Clean()
        {
            base.Clean();
            IsMenuOpen = false;
            OnMenuItemSelected(0);
        }

        public override void Unload()
        {
            if (Text2dOverlay != null)
                Text2dOverlay.Dispose();
            Text2dOverlay = null;
            base.Unload();
        }
    }
}
