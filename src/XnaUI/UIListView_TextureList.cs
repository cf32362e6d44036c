using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// A horizontal slider of pictures with captions. The selected item sits in the middle; a drag
    /// scrolls the row and a fling carries it on, and when the row stops the item nearest the middle
    /// becomes SelectedIndex. A tap on another item brings it to the middle; a tap on the selected
    /// one raises SelectionChanged (the item is chosen).
    /// </summary>
    public class UIListView_TextureList : UIViewBase
    {
        #region Variable Region

        string[] TexturePaths;
        protected List<string> LstTexts;
        Texture2D Text2dItemBg;
        Texture2D Text2dItemSelectedBg;
        float TextHeight;

        /// <summary>
        /// The scroll position in items: item i's centre is (i - Offset) item pitches from the
        /// middle of the list.
        /// </summary>
        protected float Offset;
        FloatAnimation ScrollAnimation = new FloatAnimation();
        readonly RasterizerState ScissorState = new RasterizerState() { ScissorTestEnable = true, CullMode = CullMode.None };

        int TCollectionIndex = -1;
        bool IsTouchCaptured;
        bool IsDragging;
        int PressedIndex = -1;
        Vector2 TouchStart;
        float LastTouchX;
        float TimeSinceLastTouch;
        /// <summary>Finger speed of the last move, in pixels per second.</summary>
        float Velocity;
        protected bool IsTouchStarted;

        #endregion

        #region Property Region

        /// <summary>The widest caption expected; the captions' size is set so this fits an item.</summary>
        public string FullText = " ";
        /// <summary>Blurs the items along the row while it moves.</summary>
        public bool AnimationBlurEffect;
        /// <summary>With true, a touch that leaves the list is let go as if released.</summary>
        public bool IsUnselectItemIsPointOutSide;
        /// <summary>The caption's centre is at the item's height divided by this, from its top.</summary>
        public float TextCenter = 1.15f;
        /// <summary>The picture's centre is at the item's height divided by this, from its top.</summary>
        public float IconCenter = 2f;
        /// <summary>The picture's largest size as a part of the item.</summary>
        public float IconScale = 1f;
        public float ItemsCornerRadius;
        /// <summary>The longest time, in seconds, the row takes to settle after a release.</summary>
        public float MaxDuralation = 0.5f;
        /// <summary>The space between items, in pixels.</summary>
        public float ItemLeftMargin;
        /// <summary>The size of an item, in pixels; empty makes items squares of the list's height.</summary>
        public Sizef ItemSize;
        public ItemBorderModes ItemBorderMode;
        public SliderSelectModes SliderSelectMode;
        public SliderTransformModes SliderTransformMode;
        public Color ItemBgColor = Color.Transparent;
        public Color ItemSelectedBgColor = Color.White;
        public Color ControlBgColor = Color.Transparent;
        public Color TextColor = Color.White;

        public int SelectedIndex { get; protected set; }
        public List<Texture2D> LstTextures { get; protected set; }

        /// <summary>Raised when the selected item is tapped.</summary>
        public event EventHandler<ItemSelectedEventArgs> SelectionChanged;

        #endregion

        #region Constructor Region

        /// <summary>
        /// rect is in unscaled units; texts and texturePaths (Content/... pictures) give one item
        /// each; selectedIndex is the item shown in the middle first.
        /// </summary>
        public UIListView_TextureList(Game game, Rectanglef rect, string[] texts, string[] texturePaths, int selectedIndex)
            : base(game, rect)
        {
            LstTexts = new List<string>(texts);
            TexturePaths = texturePaths;
            SelectedIndex = selectedIndex;
            LstTextures = new List<Texture2D>();
        }

        #endregion

        #region Content Load Method Region

        protected override void LoadContent()
        {
            base.LoadContent();
            foreach (string path in TexturePaths)
            {
                Texture2D text2d;
                XnaHelper.LoadTexture(out text2d, path);
                LstTextures.Add(text2d);
            }
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = Rectf;
            SelectedIndex = Math.Max(0, Math.Min(LstTextures.Count - 1, SelectedIndex));
            Offset = SelectedIndex;
            LoadLayout();
        }

        /// <summary>
        /// Builds the item frames and the caption size for the current ItemSize.
        /// </summary>
        protected void LoadLayout()
        {
            if (ItemSize.Width <= 0 || ItemSize.Height <= 0)
                ItemSize = new Sizef(Rectf.Height, Rectf.Height);

            if (Text2dItemBg != null)
                Text2dItemBg.Dispose();
            if (Text2dItemSelectedBg != null)
                Text2dItemSelectedBg.Dispose();
            Text2dItemBg = CreateItemsBg(GraphicsDevice, (int)ItemSize.Width, (int)ItemSize.Height, ItemsCornerRadius, BorderThickness, ItemBgColor, BorderColor);
            Text2dItemSelectedBg = CreateItemsBg(GraphicsDevice, (int)ItemSize.Width, (int)ItemSize.Height, ItemsCornerRadius, BorderThickness, ItemSelectedBgColor, BorderColor);

            // Captions are a seventh of the item high, smaller if FullText would not fit across.
            TextHeight = ItemSize.Height * 0.14f;
            SpriteFont font = LoaddedEffects.GetFont(TextHeight);
            float fullTextWidth = font.MeasureString(FullText).X * TextHeight / font.LineSpacing;
            float maxWidth = ItemSize.Width * 0.9f;
            if (fullTextWidth > maxWidth)
                TextHeight *= maxWidth / fullTextWidth;
        }

        #endregion

        #region Update Method Region

        float ItemPitch
        {
            get { return ItemSize.Width + ItemLeftMargin; }
        }

        /// <summary>How far a fling carries the row: the finger speed times this many seconds / 10.</summary>
        protected virtual float SwipeMultiplier
        {
            get { return PlatformSpec.SwipeMultiplier; }
        }

        /// <summary>
        /// Scrolls the row so item index is in the middle, over duralation seconds (0 at once).
        /// SelectionChanged is not raised.
        /// </summary>
        public void SelectValue(int index, float duralation)
        {
            SelectedIndex = Math.Max(0, Math.Min(LstTextures.Count - 1, index));
            if (duralation <= 0)
            {
                ScrollAnimation.Stop();
                Offset = SelectedIndex;
            }
            else
                ScrollAnimation.Init(Offset, SelectedIndex, Circular.EaseOut, duralation, false, false, 0);
        }

        /// <summary>The item under a point, or -1.</summary>
        int ItemAt(Vector2 point)
        {
            for (int i = 0; i < LstTextures.Count; i++)
            {
                if (ItemRectf(i).Contains(point))
                    return i;
            }
            return -1;
        }

        protected Rectanglef ItemRectf(int index)
        {
            float centerX = Rectf.X + Rectf.Width / 2 + (index - Offset) * ItemPitch;
            return new Rectanglef(centerX - ItemSize.Width / 2, Rectf.Y + (Rectf.Height - ItemSize.Height) / 2, ItemSize.Width, ItemSize.Height);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ScrollAnimation.IsAnimation)
                Offset = ScrollAnimation.Update(gameTime);

            if (IsDisposing || !Enabled)
                return;

            TimeSinceLastTouch += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Each touch snapshot is handled once.
            if (TCollectionIndex != LoaddedEffects.TCollectionIndex)
                TCollectionIndex = LoaddedEffects.TCollectionIndex;
            else
                return;

            TouchCollection tCollection = LoaddedEffects.TCollection;
            if (tCollection.Count == 0)
            {
                if (IsTouchCaptured)
                    Release(false);
                return;
            }

            TouchLocation touch = tCollection[0];
            switch (touch.State)
            {
                case TouchLocationState.Pressed:
                    if (!Rectf.Contains(touch.Position))
                        return;
                    IsTouchCaptured = true;
                    IsTouchStarted = true;
                    IsDragging = false;
                    ScrollAnimation.Stop();
                    TouchStart = touch.Position;
                    LastTouchX = touch.Position.X;
                    TimeSinceLastTouch = 0;
                    Velocity = 0;
                    PressedIndex = ItemAt(touch.Position);
                    break;

                case TouchLocationState.Moved:
                    if (!IsTouchCaptured)
                        return;
                    if (IsUnselectItemIsPointOutSide && !Rectf.Contains(touch.Position))
                    {
                        Release(false);
                        return;
                    }
                    if (!IsDragging && Vector2.Distance(touch.Position, TouchStart) > PlatformSpec.ClickTolerance)
                    {
                        IsDragging = true;
                        PressedIndex = -1;
                    }
                    if (IsDragging)
                    {
                        float dx = touch.Position.X - LastTouchX;
                        Velocity = TimeSinceLastTouch > 0 ? dx / TimeSinceLastTouch : 0;
                        // The row can be pulled half an item past either end.
                        Offset = MathHelper.Clamp(Offset - dx / ItemPitch, -0.5f, LstTextures.Count - 0.5f);
                        SelectedIndex = NearestIndex(Offset);
                    }
                    LastTouchX = touch.Position.X;
                    TimeSinceLastTouch = 0;
                    break;

                case TouchLocationState.Released:
                    if (IsTouchCaptured)
                        Release(ItemAt(touch.Position) == PressedIndex);
                    break;
            }
        }

        int NearestIndex(float offset)
        {
            return Math.Max(0, Math.Min(LstTextures.Count - 1, (int)Math.Round(offset)));
        }

        /// <summary>
        /// Ends the touch. A tap (isTap) on the selected item chooses it, on another item brings that
        /// one to the middle; a drag settles on the item nearest to where the fling carries the row.
        /// </summary>
        void Release(bool isTap)
        {
            IsTouchCaptured = false;
            if (!IsDragging && isTap && PressedIndex >= 0)
            {
                if (PressedIndex == SelectedIndex)
                {
                    SelectValue(SelectedIndex, MaxDuralation / 2);
                    OnSelectionChanged(new ItemSelectedEventArgs() { Index = SelectedIndex, LastIndex = SelectedIndex });
                }
                else
                    SelectValue(PressedIndex, MaxDuralation);
            }
            else
            {
                float carry = Velocity * SwipeMultiplier / 10f / ItemPitch;
                int target = NearestIndex(Offset - carry);
                float duralation = MathHelper.Clamp(Math.Abs(target - Offset) * 0.15f, 0.15f, MaxDuralation);
                SelectValue(target, duralation);
            }
            IsDragging = false;
            PressedIndex = -1;
            Velocity = 0;
        }

        protected virtual void OnSelectionChanged(ItemSelectedEventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        #endregion

        #region Draw Method Region

        public override void Draw(GameTime gameTime)
        {
            if (!Enabled || Opacity <= 0)
                return;

            // While still, the items are clipped to the list; while the component animation moves
            // it, the clip would not follow, so none is used.
            RasterizerState rasterizerState = null;
            if (!IsComponentAnimation)
            {
                rasterizerState = ScissorState;
                Rectangle clip = ToRectangle(Rectf);
                GraphicsDevice.ScissorRectangle = Rectangle.Intersect(clip, GraphicsDevice.Viewport.Bounds);
            }
            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp, null, rasterizerState, null,
                IsComponentAnimation ? MatrixComponentAnimation : Matrix.Identity);

            if (ControlBgColor.A > 0)
                SBatch.Draw(Text2dPoint, ToRectangle(Rectf), ControlBgColor * Opacity);

            bool isBlur = AnimationBlurEffect && (IsDragging || ScrollAnimation.IsAnimation);
            for (int i = 0; i < LstTextures.Count; i++)
            {
                Rectanglef itemRectf = ItemRectf(i);
                if (itemRectf.X + itemRectf.Width < Rectf.X || itemRectf.X > Rectf.X + Rectf.Width)
                    continue;
                if (isBlur)
                {
                    // Two faint copies a tenth of an item to each side smear the items along the row.
                    float shift = ItemPitch * 0.1f;
                    DrawItem(i, new Rectanglef(itemRectf.X - shift, itemRectf.Y, itemRectf.Width, itemRectf.Height), Opacity * 0.3f);
                    DrawItem(i, new Rectanglef(itemRectf.X + shift, itemRectf.Y, itemRectf.Width, itemRectf.Height), Opacity * 0.3f);
                }
                DrawItem(i, itemRectf, isBlur ? Opacity * 0.5f : Opacity);
            }

            SBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws item index in itemRectf: its frame (the selected or the pressed one in
        /// ItemSelectedBgColor), its picture and its caption, at opacity.
        /// </summary>
        protected virtual void DrawItem(int index, Rectanglef itemRectf, float opacity)
        {
            bool isSelected = index == SelectedIndex || index == PressedIndex;
            Rectangle itemRect = ToRectangle(itemRectf);
            SBatch.Draw(isSelected ? Text2dItemSelectedBg : Text2dItemBg, itemRect, Color.White * opacity);

            Texture2D text2d = LstTextures[index];
            if (text2d != null)
            {
                float iconSize = Math.Min(itemRectf.Width, itemRectf.Height) * IconScale;
                Vector2 iconCenter = new Vector2(itemRectf.X + itemRectf.Width / 2, itemRectf.Y + itemRectf.Height / IconCenter);
                SBatch.Draw(text2d, FitRect(text2d, iconCenter, iconSize, iconSize), Color.White * opacity);
            }

            if (index < LstTexts.Count)
            {
                float textHeight = TextHeight * itemRectf.Height / ItemSize.Height;
                float textCenterY = itemRectf.Y + itemRectf.Height / TextCenter;
                Rectanglef textRectf = new Rectanglef(itemRectf.X + itemRectf.Width * 0.05f, textCenterY - textHeight, itemRectf.Width * 0.9f, textHeight * 2);
                DrawText(SBatch, LstTexts[index].Replace("\n", " "), textRectf, textHeight, 0, TextColor * opacity);
            }
        }

        #endregion

        #region Dispose Method Region

        protected void DisposeTextures()
        {
            foreach (Texture2D text2d in LstTextures)
            {
                if (text2d != null)
                    text2d.Dispose();
            }
            LstTextures.Clear();
        }

        public override void Unload()
        {
            DisposeTextures();
            if (Text2dItemBg != null)
                Text2dItemBg.Dispose();
            if (Text2dItemSelectedBg != null)
                Text2dItemSelectedBg.Dispose();
            Text2dItemBg = Text2dItemSelectedBg = null;
            ScrollAnimation.Unload();
            SelectionChanged = null;

            base.Unload();
        }

        #endregion
    }
}
