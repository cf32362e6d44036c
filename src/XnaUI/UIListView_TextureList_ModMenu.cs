using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using XNAAnimation;

namespace XnaUI
{
    /// <summary>
    /// The functions menu's slider: the list of pictures with captions, filled (and refilled for
    /// each group) by ReInit from an icon atlas. It marks pro items with the pro badge, can pulse the
    /// selected item to invite a tap, and pops its items in with StartLoadAnimation.
    /// </summary>
    public class UIListView_TextureList_ModMenu : UIListView_TextureList
    {
        #region Variable Region

        Texture2D Text2dProIcon;
        FloatAnimation LoadAnimation = new FloatAnimation();
        FloatAnimation ClickPulseAnimation = new FloatAnimation();
        float LoadProgress = 1f;
        float ClickPulse;

        #endregion

        #region Property Region

        /// <summary>Pulses the selected item, inviting the first tap.</summary>
        public bool IsClickAnimation;
        /// <summary>One flag per item: true draws the pro badge on it.</summary>
        public bool[] IsShowProIcon;
        /// <summary>True once a touch has started on the slider.</summary>
        public bool IsUserInteractionStarted
        {
            get { return IsTouchStarted; }
        }

        #endregion

        /// <summary>
        /// rect is in unscaled units. The slider starts empty; ReInit fills it.
        /// </summary>
        public UIListView_TextureList_ModMenu(Game game, Rectanglef rect)
            : base(game, rect, new string[0], new string[0], 0)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            XnaHelper.LoadTexture(out Text2dProIcon, "Content/ComponentIcons/Pro.png");
            ClickPulseAnimation.Init(0f, 1f, Linear.EaseNone, 0.6f, true, true, 0);
        }

        /// <summary>
        /// Refills the slider: rectf (unscaled) places it, itemSize (pixels) sizes the items, texts
        /// are the captions and texturesPath the atlas keys of the pictures, taken from textureMap,
        /// which is unloaded once they are made. selectedIndex is put in the middle; animated pops the
        /// items in.
        /// </summary>
        public void ReInit(Rectanglef rectf, Sizef itemSize, List<string> texts, List<string> texturesPath, int selectedIndex, bool animated, TexturesMap textureMap)
        {
            Rectf = rectf.Scale(PlatformSpec.Scale);
            ItemsRectf = Rectf;
            ItemSize = itemSize;

            DisposeTextures();
            for (int i = 0; i < texturesPath.Count; i++)
            {
                Texture2D text2d;
                textureMap.GetTexture(out text2d, texturesPath[i], 1f);
                LstTextures.Add(text2d);
            }
            textureMap.Unload();

            LstTexts = new List<string>(texts);
            LoadLayout();
            SelectValue(selectedIndex, 0);

            if (animated)
                StartLoadAnimation();
        }

        /// <summary>Grows the items from nothing to their size.</summary>
        public void StartLoadAnimation()
        {
            LoadProgress = 0f;
            LoadAnimation.Init(0f, 1f, Elastic.EaseOut, 0.6f, false, false, 0);
        }

        protected override float SwipeMultiplier
        {
            get { return PlatformSpec.SwipeMultiplierModMenu; }
        }

        public override void Update(GameTime gameTime)
        {
            if (LoadAnimation.IsAnimation)
                LoadProgress = LoadAnimation.Update(gameTime);
            if (ClickPulseAnimation.IsAnimation)
                ClickPulse = ClickPulseAnimation.Update(gameTime);
            base.Update(gameTime);
        }

        /// <summary>
        /// Scales each item by the load animation (and the selected one by the pulse), draws it, then
        /// the pro badge at its top right corner.
        /// </summary>
        protected override void DrawItem(int index, Rectanglef itemRectf, float opacity)
        {
            float scale = LoadProgress;
            if (IsClickAnimation && index == SelectedIndex)
                scale *= 1f + 0.08f * ClickPulse;
            if (scale <= 0)
                return;

            float w = itemRectf.Width * scale;
            float h = itemRectf.Height * scale;
            Rectanglef scaled = new Rectanglef(itemRectf.X + (itemRectf.Width - w) / 2, itemRectf.Y + (itemRectf.Height - h) / 2, w, h);
            base.DrawItem(index, scaled, opacity);

            if (IsShowProIcon != null && index < IsShowProIcon.Length && IsShowProIcon[index])
            {
                float badge = Math.Min(w, h) * 0.3f;
                Vector2 badgeCenter = new Vector2(scaled.X + w - badge / 2, scaled.Y + badge / 2);
                SBatch.Draw(Text2dProIcon, FitRect(Text2dProIcon, badgeCenter, badge, badge), Color.White * opacity);
            }
        }

        public override void Unload()
        {
            if (Text2dProIcon != null)
                Text2dProIcon.Dispose();
            Text2dProIcon = null;
            LoadAnimation.Unload();
            ClickPulseAnimation.Unload();
            base.Unload();
        }
    }
}
