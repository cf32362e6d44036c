using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// What the overlay tools add to UIFrameToolComp: a grid of pictures to choose from, opened by
    /// an icon button and shown over the photo; a tap on a cell chooses it, a tap beside the cells
    /// closes the grid. While it is closed, touches go to the frame (when the tool uses one).
    /// </summary>
    public abstract class UIOverlayToolComp : UIFrameToolComp
    {
        #region Variable Region

        /// <summary>The grid's pictures (an atlas may stand for several) and each cell's part of it.</summary>
        protected List<Texture2D> MenuTextures = new List<Texture2D>();
        Rectangle[] MenuSources;
        int MenuColumns = 1;
        protected bool IsMenuOpen;

        #endregion

        protected UIOverlayToolComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        #region Choosing grid

        /// <summary>Adds a square icon button, at the left of a new control row, that opens and closes the grid.</summary>
        protected void AddMenuButton(string iconPath)
        {
            Rectanglef row = NextRow(PlatformSpec.PanelHeight);
            UIButtonView button = new UIButtonView(Game, new Rectanglef(row.X, row.Y, row.Height, row.Height), SwitchModes.OneTime, iconPath, null)
            {
                CornerRadius = CornerRadius,
                BorderThickness = 1 * PlatformSpec.Scale,
                BgColor = Color.Transparent,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                BorderColor = PlatformSpec.UIBorderColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            button.Clicked += (sender, e) => IsMenuOpen = !IsMenuOpen;
            AddControl(button);
        }

        /// <summary>
        /// The grid's cells: each texture whole, or with sources, one atlas cut into cells (the
        /// atlas is then MenuTextures' one entry). Unload disposes them.
        /// </summary>
        protected void SetMenu(List<Texture2D> textures, Rectangle[] sources, int columns)
        {
            MenuTextures = textures;
            MenuSources = sources;
            MenuColumns = columns;
        }

        /// <summary>Loads prefix1.png, prefix2.png, … while they exist.</summary>
        protected static List<Texture2D> LoadNumbered(string prefix)
        {
            List<Texture2D> textures = new List<Texture2D>();
            while (PlatformSpec.IsAssetsExits(prefix + (textures.Count + 1) + ".png"))
            {
                Texture2D text2d;
                XnaHelper.LoadTexture(out text2d, prefix + (textures.Count + 1) + ".png");
                textures.Add(text2d);
            }
            return textures;
        }

        int MenuCount { get { return MenuSources != null ? MenuSources.Length : MenuTextures.Count; } }

        /// <summary>Cell i on screen: square cells, MenuColumns across, centred over the photo's area.</summary>
        Rectangle MenuCell(int i)
        {
            int rows = (MenuCount + MenuColumns - 1) / MenuColumns;
            float cell = Math.Min(ImageRectf.Width / MenuColumns, ImageRectf.Height / rows);
            float x = ImageRectf.X + (ImageRectf.Width - cell * MenuColumns) / 2 + (i % MenuColumns) * cell;
            float y = ImageRectf.Y + (ImageRectf.Height - cell * rows) / 2 + (i / MenuColumns) * cell;
            return new Rectangle((int)x, (int)y, (int)cell, (int)cell);
        }

        /// <summary>A cell of the grid was tapped.</summary>
        protected virtual void OnMenuItemSelected(int index)
        {
        }

        #endregion

        #region Touch and draw

        /// <summary>With the grid open, a release on a cell chooses it and any release closes the grid.</summary>
        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            if (!IsMenuOpen)
            {
                base.OnTouch(state, image);
                return;
            }
            if (state != TouchLocationState.Released)
                return;
            IsMenuOpen = false;
            Vector2 screen = ToScreen(image);
            for (int i = 0; i < MenuCount; i++)
                if (MenuCell(i).Contains(screen))
                    OnMenuItemSelected(i);
        }

        /// <summary>The grid over the photo, or the frame.</summary>
        protected override void DrawOverlay()
        {
            if (!IsMenuOpen)
            {
                base.DrawOverlay();
                return;
            }
            SBatch.Draw(Text2dPoint, UIViewBase.ToRectangle(ImageRectf), Color.Black * 0.7f);
            for (int i = 0; i < MenuCount; i++)
            {
                Rectangle cell = MenuCell(i);
                cell.Inflate(-cell.Width / 20, -cell.Height / 20);
                Texture2D text2d = MenuSources != null ? MenuTextures[0] : MenuTextures[i];
                Rectangle source = MenuSources != null ? MenuSources[i] : text2d.Bounds;
                float fit = Math.Min((float)cell.Width / source.Width, (float)cell.Height / source.Height);
                Vector2 size = new Vector2(source.Width, source.Height) * fit;
                SBatch.Draw(text2d, new Rectangle((int)(cell.Center.X - size.X / 2), (int)(cell.Center.Y - size.Y / 2), (int)size.X, (int)size.Y), source, Color.White);
            }
        }

        #endregion

        public override void Unload()
        {
            foreach (Texture2D text2d in MenuTextures)
                text2d.Dispose();
            MenuTextures.Clear();
            base.Unload();
        }
    }
}
