using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// A grid of buttons (columns x rows), each with an icon and a title, as the functions menu's
    /// quick menu uses one column per group. A touch pressed on an item selects it; released on the
    /// same item it raises ItemClicked with the item's index and the list's Tag. The list opens and
    /// closes with its own slide animations.
    /// </summary>
    public class UIButtonListModMenu : UIViewBase
    {
        #region Variable Region

        int Columns;
        int Rows;
        string[] Titles;
        List<Texture2D> LstTextures;
        Texture2D Text2dProIcon;
        Texture2D Text2dItemsBg;
        Texture2D Text2dItemBg;
        Texture2D Text2dSelectedItemBg;
        Texture2D Text2dMouseOverItemBg;
        Sizef ItemSize;
        float TextHeight;

        int TCollectionIndex = -1;
        bool IsTouchCaptured;
        int SelectedIndex;
        int MouseOverIndex = -1;

        #endregion

        #region Property Region

        /// <summary>Given back in ItemClicked's Tag.</summary>
        public int Tag;
        /// <summary>Draws the pro badge on the items IsShowProIcon marks.</summary>
        public bool IsAddProIcon;
        public bool[] IsShowProIcon;
        public Margin Padding;
        /// <summary>The widest title expected; the titles' size is set so this fits an item.</summary>
        public string FullText = " ";
        /// <summary>With true, an item is let go when the finger leaves it, and no click follows.</summary>
        public bool IsUnselectItemIsPointOutSide;
        /// <summary>On a desktop, the item under the pointer is selected as the pointer moves.</summary>
        public bool IsSelectItemWhenMouseOverInDesktopMode;
        public float ItemsCornerRadius;
        public ButtonContentModes ButtonContentMode = ButtonContentModes.Vertical;
        /// <summary>The icon's centre is at the item's height divided by this, from its top.</summary>
        public float IconCenter = 2f;
        /// <summary>The title's centre is at the item's height divided by this, from its top.</summary>
        public float TextCenter = 1.2f;
        /// <summary>The title's height as a part of the item's height.</summary>
        public float TextScale = 0.2f;
        /// <summary>The icon's largest size as a part of the item.</summary>
        public float IconScale = 0.6f;
        /// <summary>Shrinks a title that is wider than its item to fit it.</summary>
        public bool IsScaletoFit;
        public float ItemsBorderThickness;
        /// <summary>Space around each item, in pixels.</summary>
        public float ItemsMargin;
        public Color ItemBgColor = Color.White;
        public Color ItemBorderColor = Color.Transparent;
        public Color SelectedItemBgColor = Color.White;
        public Color SelectedItemBorderColor = Color.Transparent;
        public Color MouseOverItemBorderColor = Color.Transparent;
        public Color TextColor = Color.White;

        public event EventHandler<ItemSelectedEventArgs> ItemClicked;

        #endregion

        #region Constructor Region

        /// <summary>
        /// rect is in unscaled units; titles and textures (which the list then owns) give one item
        /// each, filled column by column; selectedIndex is the item shown selected (-1 none).
        /// </summary>
        public UIButtonListModMenu(Game game, Rectanglef rect, int columns, int rows, string[] titles, List<Texture2D> textures, int selectedIndex)
            : base(game, rect)
        {
            Columns = columns;
            Rows = rows;
            Titles = titles;
            LstTextures = textures;
            SelectedIndex = selectedIndex;
        }

        #endregion

        #region Content Load Method Region

        protected override void LoadContent()
        {
            base.LoadContent();
            XnaHelper.LoadTexture(out Text2dProIcon, "Content/ComponentIcons/Pro.png");

            ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y,
                Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);

            ItemSize = new Sizef(ItemsRectf.Width / Math.Max(1, Columns) - ItemsMargin * 2, ItemsRectf.Height / Math.Max(1, Rows) - ItemsMargin * 2);
            Text2dItemsBg = CreateItemsBg(GraphicsDevice, (int)ItemsRectf.Width, (int)ItemsRectf.Height, CornerRadius, BorderThickness, ItemsBgColor, BorderColor);
            int w = (int)ItemSize.Width;
            int h = (int)ItemSize.Height;
            Text2dItemBg = CreateItemsBg(GraphicsDevice, w, h, ItemsCornerRadius, ItemsBorderThickness, ItemBgColor, ItemBorderColor);
            Text2dSelectedItemBg = CreateItemsBg(GraphicsDevice, w, h, ItemsCornerRadius, ItemsBorderThickness, SelectedItemBgColor, SelectedItemBorderColor);
            Text2dMouseOverItemBg = CreateItemsBg(GraphicsDevice, w, h, ItemsCornerRadius, ItemsBorderThickness, ItemBgColor, MouseOverItemBorderColor);

            TextHeight = ItemSize.Height * TextScale;
            SpriteFont font = LoaddedEffects.GetFont(TextHeight);
            float fullTextWidth = font.MeasureString(FullText).X * TextHeight / font.LineSpacing;
            if (fullTextWidth > ItemSize.Width)
                TextHeight *= ItemSize.Width / fullTextWidth;

            // The list shows only once ComponentOpenAnimation runs.
            Visible = false;
            Enabled = false;
        }

        #endregion

        #region Component Animation

        /// <summary>Rises from the bottom of the screen, growing in.</summary>
        public void ComponentOpenAnimation()
        {
            SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1f,
                new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), Vector2.Zero, 0.5f, 0, false, false);
        }

        /// <summary>
        /// Drops to the bottom of the screen and hides; with isDispose it is unloaded at the end.
        /// </summary>
        public void ComponentCloseAnimation(bool isDispose)
        {
            SelectedIndex = -1;
            IsTouchCaptured = false;
            SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1f, 0.8f,
                Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), 0.4f, 0, true, isDispose);
        }

        #endregion

        #region Update Method Region

        Rectanglef ItemRectf(int index)
        {
            // Items fill the columns top to bottom, one column after another.
            int column = index / Math.Max(1, Rows);
            int row = index % Math.Max(1, Rows);
            float cellWidth = ItemsRectf.Width / Math.Max(1, Columns);
            float cellHeight = ItemsRectf.Height / Math.Max(1, Rows);
            return new Rectanglef(ItemsRectf.X + cellWidth * column + ItemsMargin, ItemsRectf.Y + cellHeight * row + ItemsMargin, ItemSize.Width, ItemSize.Height);
        }

        int ItemAt(Vector2 point)
        {
            for (int i = 0; i < Titles.Length; i++)
            {
                if (ItemRectf(i).Contains(point))
                    return i;
            }
            return -1;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (IsDisposing || !Enabled || IsComponentAnimation)
                return;

            // Each touch snapshot is handled once.
            if (TCollectionIndex != LoaddedEffects.TCollectionIndex)
                TCollectionIndex = LoaddedEffects.TCollectionIndex;
            else
                return;

            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count == 0)
            {
                IsTouchCaptured = false;
                MouseOverIndex = -1;
                return;
            }

            TouchLocation touch = tCollection[0];
            int index = ItemAt(touch.Position);
            switch (touch.State)
            {
                case TouchLocationState.Pressed:
                    IsTouchCaptured = index >= 0;
                    SelectedIndex = index;
                    MouseOverIndex = -1;
                    break;
                case TouchLocationState.Moved:
                    if (!IsTouchCaptured)
                        return;
                    if (IsSelectItemWhenMouseOverInDesktopMode && PlatformSpec.IsDesktop)
                        SelectedIndex = index;
                    else if (IsUnselectItemIsPointOutSide && index != SelectedIndex)
                        SelectedIndex = -1;
                    MouseOverIndex = index != SelectedIndex ? index : -1;
                    break;
                case TouchLocationState.Released:
                    bool isClick = IsTouchCaptured && index >= 0 && index == SelectedIndex;
                    IsTouchCaptured = false;
                    MouseOverIndex = -1;
                    SelectedIndex = -1;
                    if (isClick && ItemClicked != null)
                        ItemClicked(this, new ItemSelectedEventArgs() { Index = index, LastIndex = index, Tag = Tag });
                    break;
            }
        }

        #endregion

        #region Draw Method Region

        public override void Draw(GameTime gameTime)
        {
            if (!Enabled || Opacity <= 0)
                return;

            BeginDraw();
            if (BgColor.A > 0)
                SBatch.Draw(Text2dPoint, ToRectangle(Rectf), BgColor * Opacity);
            SBatch.Draw(Text2dItemsBg, new Vector2(ItemsRectf.X, ItemsRectf.Y), Color.White * Opacity);

            for (int i = 0; i < Titles.Length; i++)
            {
                Rectanglef itemRectf = ItemRectf(i);
                Texture2D itemBg = i == SelectedIndex ? Text2dSelectedItemBg : (i == MouseOverIndex ? Text2dMouseOverItemBg : Text2dItemBg);
                SBatch.Draw(itemBg, new Vector2(itemRectf.X, itemRectf.Y), Color.White * Opacity);
                DrawItemContent(i, itemRectf);

                if (IsAddProIcon && IsShowProIcon != null && i < IsShowProIcon.Length && IsShowProIcon[i])
                {
                    float badge = Math.Min(itemRectf.Width, itemRectf.Height) * 0.35f;
                    Vector2 badgeCenter = new Vector2(itemRectf.X + itemRectf.Width - badge / 2, itemRectf.Y + badge / 2);
                    SBatch.Draw(Text2dProIcon, FitRect(Text2dProIcon, badgeCenter, badge, badge), Color.White * Opacity);
                }
            }
            SBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Vertical: the icon and the title centred across, at their IconCenter and TextCenter
        /// heights. The other modes put the icon in a square at the left and the title after it.
        /// </summary>
        void DrawItemContent(int index, Rectanglef itemRectf)
        {
            Texture2D icon = index < LstTextures.Count ? LstTextures[index] : null;
            // Without IsScaletoFit the title keeps its size even if it is wider than the item.
            float textWidth = IsScaletoFit ? itemRectf.Width * 0.95f : itemRectf.Width * 10;
            if (ButtonContentMode == ButtonContentModes.Vertical)
            {
                if (icon != null)
                {
                    float iconSize = Math.Min(itemRectf.Width, itemRectf.Height) * IconScale;
                    Vector2 iconCenter = new Vector2(itemRectf.X + itemRectf.Width / 2, itemRectf.Y + itemRectf.Height / IconCenter);
                    SBatch.Draw(icon, FitRect(icon, iconCenter, iconSize, iconSize), Color.White * Opacity);
                }
                float textCenterY = itemRectf.Y + itemRectf.Height / TextCenter;
                DrawText(SBatch, Titles[index].Replace("\n", " "), new Rectanglef(itemRectf.X + (itemRectf.Width - textWidth) / 2, textCenterY - TextHeight, textWidth, TextHeight * 2), TextHeight, 0, TextColor * Opacity);
            }
            else
            {
                float box = itemRectf.Height;
                if (icon != null)
                    SBatch.Draw(icon, FitRect(icon, new Vector2(itemRectf.X + box / 2, itemRectf.Y + box / 2), box * IconScale, box * IconScale), Color.White * Opacity);
                DrawText(SBatch, Titles[index].Replace("\n", " "), new Rectanglef(itemRectf.X + box, itemRectf.Y, IsScaletoFit ? itemRectf.Width - box : textWidth, itemRectf.Height), TextHeight, -1, TextColor * Opacity);
            }
        }

        #endregion

        #region Dispose Method Region

        public override void Unload()
        {
            foreach (Texture2D text2d in LstTextures)
            {
                if (text2d != null)
                    text2d.Dispose();
            }
            LstTextures.Clear();
            Texture2D[] textures = new Texture2D[] { Text2dProIcon, Text2dItemsBg, Text2dItemBg, Text2dSelectedItemBg, Text2dMouseOverItemBg };
            foreach (Texture2D text2d in textures)
            {
                if (text2d != null)
                    text2d.Dispose();
            }
            Text2dProIcon = Text2dItemsBg = Text2dItemBg = Text2dSelectedItemBg = Text2dMouseOverItemBg = null;
            ItemClicked = null;

            base.Unload();
        }

        #endregion
    }
}
