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
    /// A row of items in one rounded frame with a thumb on the selected one (a segmented switch).
    /// A touch that starts inside is captured: the thumb follows the finger and SelectedIndex is the
    /// item under it; on release the thumb settles on that item and ItemSelected is raised if the
    /// item changed.
    /// </summary>
    public class UISwitchView : UIViewBase
    {
        #region Variable Region

        List<string> IconPaths;
        List<Texture2D> LstIcons = new List<Texture2D>();
        Texture2D Text2dItemsBg;
        Texture2D Text2dThumb;

        /// <summary>Width of one item's slot, in pixels.</summary>
        float ItemWidth;
        /// <summary>Left edge of the thumb's slot, in pixels.</summary>
        float ThumbX;
        FloatAnimation ThumbAnimation = new FloatAnimation();

        int TCollectionIndex = -1;
        int CaptureStartIndex;

        #endregion

        #region Property Region

        public List<string> LstTextItems { get; private set; }
        public int SelectedIndex { get; protected set; }
        /// <summary>True from a press inside the switch until that touch is released.</summary>
        public bool IsTouchCaptured { get; private set; }
        /// <summary>Hides the thumb (no item shown as chosen); a touch on the switch shows it again.</summary>
        public bool IsHideThumb;

        /// <summary>The thumb's size as a part of the item's slot.</summary>
        public float ThumbScale = 1f;
        /// <summary>Text height as a part of the switch height.</summary>
        public float TextScaleHeightRatio = 0.3f;
        public RoundCornerModes RoundCornerMode;
        public SwitchModes SwitchMode = SwitchModes.Text;
        public Color TextColor = Color.White;
        public Color ThumbColor = Color.White;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        #endregion

        #region Constructor Region

        /// <summary>
        /// rect is in unscaled units; texts gives one item each, iconPaths their Content/... icons
        /// (may be empty).
        /// </summary>
        public UISwitchView(Game game, Rectanglef rect, List<string> texts, List<string> iconPaths, int selectedIndex)
            : base(game, rect)
        {
            LstTextItems = texts;
            IconPaths = iconPaths;
            SelectedIndex = selectedIndex;
        }

        #endregion

        #region Content Load Method Region

        protected override void LoadContent()
        {
            base.LoadContent();
            for (int i = 0; i < IconPaths.Count; i++)
            {
                Texture2D icon = null;
                if (!string.IsNullOrEmpty(IconPaths[i]))
                    XnaHelper.LoadTexture(out icon, IconPaths[i]);
                LstIcons.Add(icon);
            }
            Rectf = Rectf.Scale(PlatformSpec.Scale);
            LoadLayout();
        }

        /// <summary>
        /// Places the switch at a new unscaled rectangle and lays it out again.
        /// </summary>
        public void ReSize(Rectanglef rectf)
        {
            Rectf = rectf.Scale(PlatformSpec.Scale);
            LoadLayout();
        }

        void LoadLayout()
        {
            ItemsRectf = Rectf;
            ItemWidth = Rectf.Width / Math.Max(1, LstTextItems.Count);
            ThumbX = SlotX(SelectedIndex);
            if (Text2dItemsBg != null)
                Text2dItemsBg.Dispose();
            if (Text2dThumb != null)
                Text2dThumb.Dispose();
            Text2dItemsBg = null;
            Text2dThumb = null;
            LoadItemTextures();
        }

        /// <summary>The frame of the whole switch and a thumb ThumbScale times one slot.</summary>
        void LoadItemTextures()
        {
            Text2dItemsBg = CreateItemsBg(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height, CornerRadius, BorderThickness, ItemsBgColor, BorderColor);
            Text2dThumb = CreateItemsBg(GraphicsDevice, (int)(ItemWidth * ThumbScale), (int)(Rectf.Height * ThumbScale), CornerRadius, 0, ThumbColor, Color.Transparent);
        }

        float SlotX(int index)
        {
            return Rectf.X + ItemWidth * index;
        }

        #endregion

        #region Update Method Region

        /// <summary>
        /// Moves the selection to index, the thumb sliding there; a change raises ItemSelected as a touch does
        /// (ParticleComp leaves its Settings tab so), unless IsSetSelectedIndexSilent.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            int lastIndex = SelectedIndex;
            SelectedIndex = index;
            ThumbAnimation.Init(ThumbX, SlotX(index), Circular.EaseOut, 0.2f, false, false, 0);
            if (index != lastIndex && !IsSetSelectedIndexSilent)
                OnItemSelected(new ItemSelectedEventArgs() { Index = index, LastIndex = lastIndex });
        }

        /// <summary>Whether SetSelectedIndex leaves ItemSelected to the caller (buttons that follow a list).</summary>
        protected virtual bool IsSetSelectedIndexSilent
        {
            get { return false; }
        }

        /// <summary>Whether the thumb follows the finger while the touch is captured.</summary>
        protected virtual bool IsThumbFollowsTouch
        {
            get { return true; }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ThumbAnimation.IsAnimation)
                ThumbX = ThumbAnimation.Update(gameTime);

            if (IsDisposing || !Enabled)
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
                return;
            }

            TouchLocation touch = tCollection[0];
            switch (touch.State)
            {
                case TouchLocationState.Pressed:
                    if (!ItemsRectf.Contains(touch.Position))
                        return;
                    IsTouchCaptured = true;
                    IsHideThumb = false;
                    CaptureStartIndex = SelectedIndex;
                    FollowTouch(touch.Position.X);
                    break;
                case TouchLocationState.Moved:
                    if (IsTouchCaptured)
                        FollowTouch(touch.Position.X);
                    break;
                case TouchLocationState.Released:
                    if (!IsTouchCaptured)
                        return;
                    IsTouchCaptured = false;
                    FollowTouch(touch.Position.X);
                    int lastIndex = CaptureStartIndex;
                    SetSelectedIndex(SelectedIndex);
                    if (SelectedIndex != lastIndex)
                        OnItemSelected(new ItemSelectedEventArgs() { Index = SelectedIndex, LastIndex = lastIndex });
                    break;
            }
        }

        void FollowTouch(float x)
        {
            int index = (int)((x - Rectf.X) / ItemWidth);
            SelectedIndex = Math.Max(0, Math.Min(LstTextItems.Count - 1, index));
            ThumbAnimation.Stop();
            if (IsThumbFollowsTouch)
                ThumbX = MathHelper.Clamp(x - ItemWidth / 2, Rectf.X, Rectf.X + Rectf.Width - ItemWidth);
            else
                ThumbX = SlotX(SelectedIndex);
        }

        protected virtual void OnItemSelected(ItemSelectedEventArgs e)
        {
            if (ItemSelected != null)
                ItemSelected(this, e);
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
            DrawItems();
            SBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>The frame, the thumb, then each item's icon and text in its slot.</summary>
        void DrawItems()
        {
            SBatch.Draw(Text2dItemsBg, new Vector2(Rectf.X, Rectf.Y), Color.White * Opacity);
            if (!IsHideThumb && SelectedIndex >= 0)
            {
                Vector2 thumbPos = new Vector2(ThumbX + ItemWidth * (1 - ThumbScale) / 2, Rectf.Y + Rectf.Height * (1 - ThumbScale) / 2);
                SBatch.Draw(Text2dThumb, thumbPos, Color.White * Opacity);
            }
            for (int i = 0; i < LstTextItems.Count; i++)
                DrawItemContent(i, new Rectanglef(SlotX(i), Rectf.Y, ItemWidth, Rectf.Height), ItemIconScale);
        }

        /// <summary>The icon's largest size as a part of its slot.</summary>
        protected virtual float ItemIconScale
        {
            get { return 1f; }
        }

        /// <summary>
        /// Draws item index's icon and text in slot as SwitchMode says: text only, the icon above the
        /// text, or the icon only. iconScale is the icon's largest size as a part of the slot.
        /// </summary>
        void DrawItemContent(int index, Rectanglef slot, float iconScale)
        {
            Texture2D icon = index < LstIcons.Count ? LstIcons[index] : null;
            string text = LstTextItems[index];
            float textHeight = Rectf.Height * TextScaleHeightRatio;
            float margin = PlatformSpec.ItemsMargin * PlatformSpec.Scale;
            bool isIcon = icon != null && SwitchMode != SwitchModes.Text;
            bool isText = !string.IsNullOrEmpty(text) && SwitchMode != SwitchModes.IconOnly && SwitchMode != SwitchModes.Image;

            if (isIcon)
            {
                float iconBoxHeight = isText ? slot.Height - textHeight - margin : slot.Height;
                Rectangle iconRect = FitRect(icon, new Vector2(slot.X + slot.Width / 2, slot.Y + iconBoxHeight / 2), slot.Width * iconScale, iconBoxHeight * iconScale);
                SBatch.Draw(icon, iconRect, Color.White * Opacity);
            }
            if (isText)
            {
                Rectanglef textRectf = isIcon
                    ? new Rectanglef(slot.X + margin / 2, slot.Y + slot.Height - textHeight - margin / 2, slot.Width - margin, textHeight)
                    : new Rectanglef(slot.X + margin / 2, slot.Y, slot.Width - margin, slot.Height);
                DrawText(SBatch, text, textRectf, textHeight, 0, TextColor * Opacity);
            }
        }

        #endregion

        #region Dispose Method Region

        public override void Unload()
        {
            foreach (Texture2D icon in LstIcons)
            {
                if (icon != null)
                    icon.Dispose();
            }
            LstIcons.Clear();
            if (Text2dItemsBg != null)
                Text2dItemsBg.Dispose();
            if (Text2dThumb != null)
                Text2dThumb.Dispose();
            Text2dItemsBg = Text2dThumb = null;
            ThumbAnimation.Unload();
            ItemSelected = null;

            base.Unload();
        }

        #endregion
    }
}
