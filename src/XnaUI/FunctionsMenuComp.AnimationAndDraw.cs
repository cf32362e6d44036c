/*
 * Animates, updates, draws and unloads a menu component that owns a switch, a slider, play
 * buttons, a close button and one quick-menu column per group. StartCloseAnimation and the two
 * quick-menu methods start matrix animations on child views and vector animations on the help
 * image and title. Update advances those animations, which write the positions that Draw reads.
 * While not disposing, Update also copies slider and switch selections into the static
 * SelectedGroup and SelectedFunc. A close with isDispose sets IsDisposing and starts
 * FAnimationForUnload, and FAnimationForUnload_Finished calls Unload, which frees the textures and
 * render targets.
 */
using System;
using System.Collections.Generic;

namespace XnaUI
{
    public partial class FunctionsMenuComp : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Draw opens and closes this batch in Immediate mode, so an effect pass applied between
        /// Begin and Draw affects only the next sprite.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.SpriteBatch SBatch;
        /// <summary>
        /// Drawn at Rt2DTitleAndDesPos in the normal case. During a text transition it is bound as
        /// the effect's TextureTransform while Rt2DTitleAndDesEff is the sprite drawn.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.RenderTarget2D Rt2DTitleAndDes;
        /// <summary>
        /// Draw checks this target for null and uses it only while FAnimationForText runs.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.RenderTarget2D Rt2DTitleAndDesEff;
        /// <summary>
        /// Icons for the quick-menu columns are looked up here by title with spaces removed.
        /// AddQuickMenuComp unloads it once every column has been built, so lookups must happen
        /// before that.
        /// </summary>
        private SharedClasses.TexturesMap TextureMapQuickMenu;
        private Microsoft.Xna.Framework.Graphics.Texture2D Text2dHelpImageFrame;
        private Microsoft.Xna.Framework.Graphics.Texture2D Text2dHelpImage;
        /// <summary>
        /// Bound as TextureTransform while FAnimationForContent runs. It may be null, which Unload
        /// checks before disposing it.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Texture2D Text2dHelpImageEff;
        private Microsoft.Xna.Framework.Graphics.Texture2D Text2dPoint;
        private UITextModBigIcon TextViewForMenu;
        private UIButtonView BtnClose;
        private UIButtonView BtnPlay;
        private UIButtonView BtnPlayDemo_1;
        private UIButtonView BtnPlayDemo_2;
        private UIButtonView BtnQuickMenu;
        private UIListView_TextureList_ModMenu SliderMenu;
        private UISwitchView SwitchFuncButtons;
        private Microsoft.Xna.Framework.Graphics.Effect EffTranslation;
        /// <summary>
        /// Its values become HelpImagePos in Update. Each start or close method re-Inits it between
        /// HelpImagePosBackup and an off-screen point.
        /// </summary>
        private XNAAnimation.Vector2Animation TransformAnimationText2dHelpImage;
        /// <summary>
        /// Feeds Rt2DTitleAndDesPos in the same way as TransformAnimationText2dHelpImage.
        /// </summary>
        private XNAAnimation.Vector2Animation TransformAnimationRt2DTitleAndDes;
        /// <summary>
        /// Advanced in Update and stopped, with the text view faded, as soon as the user touches
        /// the switch, the close button or the slider.
        /// </summary>
        private XNAAnimation.FloatAnimation StartFromHereAnimationForMenu;
        /// <summary>
        /// Update advances it but discards its value, so it only times the close.
        /// FAnimationForUnload_Finished calls Unload.
        /// </summary>
        private XNAAnimation.FloatAnimation FAnimationForUnload;
        private XNAAnimation.FloatAnimation FAnimationForContent;
        private XNAAnimation.FloatAnimation FAnimationForText;
        /// <summary>
        /// Start delay passed to every slide and Init in the open and close methods.
        /// </summary>
        private float Delay;
        /// <summary>
        /// Static, so the chosen group outlives this instance. It indexes SelectedFunc, LstFuncs,
        /// LstPro and ClickAnimation.
        /// </summary>
        private static int SelectedGroup = 1;
        private static bool IsTutorialPlayed = false;
        private static bool IsSliderMenuNeverClicked = true;
        /// <summary>
        /// One selected function index per group, five entries, so SelectedGroup must stay within
        /// 0..4.
        /// </summary>
        private static int[] SelectedFunc = new int[] { 4, 0, 4, 5, 6 };
        /// <summary>
        /// While true, Update does not copy slider or switch selection changes.
        /// </summary>
        private bool IsInAppDialogInScreen;
        /// <summary>
        /// While true, slider changes are ignored. Update clears it when the switch shows its thumb
        /// again.
        /// </summary>
        private bool IsQuickMenuActive;
        /// <summary>
        /// The position Draw uses, overwritten each frame while TransformAnimationRt2DTitleAndDes
        /// runs. The Backup field holds the resting position that animations start from or return
        /// to.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 Rt2DTitleAndDesPos;
        private Microsoft.Xna.Framework.Vector2 Rt2DTitleAndDesPosBackup;
        /// <summary>
        /// The position Draw uses, overwritten by TransformAnimationText2dHelpImage.
        /// HelpImagePosBackup is the resting point.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 HelpImagePos;
        private Microsoft.Xna.Framework.Vector2 HelpImagePosBackup;
        private Microsoft.Xna.Framework.Vector2 HelpImageOrigin;
        private Microsoft.Xna.Framework.Vector2 HelpImageFrameOrigin;
        /// <summary>
        /// One flag per group. A quick-menu click clears the entry for its group.
        /// </summary>
        private static bool[] ClickAnimation;
        private static bool ClickAnimationForAll = true;
        /// <summary>
        /// One entry per group whose Value lists function names. LstPro has the same shape, so
        /// [group][item] indexes both.
        /// </summary>
        private List<KeyValuePair<string, string[]>> LstFuncs;
        private List<KeyValuePair<string, bool[]>> LstPro;
        private float HelpImageScale;
        private SharedClasses.Sizef HelpImageScaledSize;
        /// <summary>
        /// Written from FAnimationForContent and passed to the effect as Progress.
        /// </summary>
        private float contentTrasformAnimationProgress;
        private float textTrasformAnimationProgress;
        /// <summary>
        /// Together with Is2Demo, this chooses which play buttons take part in the slides. Without
        /// the play button, only BtnPlay slides; with Is2Demo, both demo buttons slide.
        /// </summary>
        private bool IsPlayButtonEnabled;
        private bool Is2Demo;
        /// <summary>
        /// Used as the transform of every SpriteBatch.Begin in Draw while IsComponentAnimation is
        /// true.
        /// </summary>
        public Microsoft.Xna.Framework.Matrix MatrixComponentAnimation;
        public bool IsComponentAnimation;
        public string FullText;
        public SharedClasses.Margin Padding;
        public Microsoft.Xna.Framework.Color TextColor;
        /// <summary>
        /// One button list per group, in group order, filled by AddQuickMenu. A disposing close
        /// sets it to null.
        /// </summary>
        private List<UIButtonListModMenu> LstQuickMenu;
        /// <summary>
        /// Set by a quick-menu click from a comparison made before SelectedGroup and SelectedFunc
        /// are overwritten.
        /// </summary>
        private bool SelectedGroupChanged;
        private bool SelectedFuncChanged;
        /// <summary>
        /// Base duration. StartCloseAnimation uses a fraction of it, and the quick-menu slides use
        /// a fixed 0.25 s.
        /// </summary>
        public float Duralation;
        public float CornerRadius;

        /// <summary>
        /// Slides each child off screen. With isDispose, it also unloads children that are not
        /// animated and arms the unload timer. If the quick menu is showing, its columns run their
        /// own close, and the main controls, already moved away by StartQuickMenuStartAnimation,
        /// are unloaded directly. Otherwise the hidden quick-menu columns are unloaded, and the
        /// main controls and images slide away.
        /// </summary>
        private void StartCloseAnimation(bool isDispose = true)
        {
            // Both easing arguments use the same circular ease-out.
            XNAAnimation.AnimationFunction easingFunc = new XNAAnimation.AnimationFunction(XNAAnimation.Circular.EaseOut);
            XNAAnimation.AnimationFunction easingType = new XNAAnimation.AnimationFunction(XNAAnimation.Circular.EaseOut);
            // The close runs faster than Duralation. For example, Duralation 1.3 gives duration = 0.5 s.
            float duration = Duralation / 2.6f;

            // The flag is cleared first, so Update no longer treats the quick menu as active
            // during the close.
            if (IsQuickMenuActive)
            {
                IsQuickMenuActive = false;
                for (int i = 0; i < LstQuickMenu.Count; i++)
                {
                    LstQuickMenu[i].ComponentCloseAnimation(isDispose);
                }
                // When disposing, the controls hidden behind the quick menu are unloaded at once,
                // without animation. LstQuickMenu is null afterwards.
                if (isDispose)
                {
                    LstQuickMenu.Clear();
                    LstQuickMenu = null;
                    BtnQuickMenu.Unload();
                    BtnPlay.Unload();
                    BtnPlayDemo_1.Unload();
                    BtnPlayDemo_2.Unload();
                    SliderMenu.Unload();
                }
            }
            else
            {
                // These columns are not on screen in this branch, so they are unloaded without a
                // close animation.
                if (isDispose)
                {
                    for (int i = 0; i < LstQuickMenu.Count; i++)
                    {

                        LstQuickMenu[i].Unload();
                        LstQuickMenu[i] = null;
                    }
                    LstQuickMenu.Clear();
                    LstQuickMenu = null;
                }
                // Bottom controls move down by screenHeight - (Y - 2*Height). For example, with
                // height 1080, Y 900 and Height 100, the offset is 380, so the top lands at 1280,
                // below the screen.
                BtnQuickMenu.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - (BtnQuickMenu.Rectf.Y - BtnQuickMenu.Rectf.Height * 2)), duration, Delay, true, isDispose);
                // Only the active play-button set slides. When disposing, the other set is
                // unloaded directly.
                if (IsPlayButtonEnabled)
                {
                    if (!Is2Demo)
                    {
                        // Top controls move up by -(Y + 2*Height). For example, Y 50 and Height 80
                        // give -210, leaving the top edge at -160, above the screen.
                        BtnPlay.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, -(BtnPlay.Rectf.Y + BtnPlay.Rectf.Height * 2)), duration, Delay, true, isDispose);
                        if (isDispose)
                        {
                            BtnPlayDemo_1.Unload();
                            BtnPlayDemo_2.Unload();
                        }
                    }
                    else
                    {
                        BtnPlayDemo_1.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, -(BtnPlayDemo_1.Rectf.Y + BtnPlayDemo_1.Rectf.Height * 2)), duration, Delay, true, isDispose);
                        BtnPlayDemo_2.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, -(BtnPlayDemo_2.Rectf.Y + BtnPlayDemo_2.Rectf.Height * 2)), duration, Delay, true, isDispose);
                        if (isDispose)
                            BtnPlay.Unload();
                    }
                }
                else
                {
                    if (isDispose)
                    {
                        BtnPlay.Unload();
                        BtnPlayDemo_1.Unload();
                        BtnPlayDemo_2.Unload();
                    }
                }
                SliderMenu.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - (SliderMenu.Rectf.Y - SliderMenu.Rectf.Height * 2)), duration, Delay, true, isDispose);
                // Both images rise from their resting points to above the screen with a Back ease,
                // using the same duration and delay as the control slides.
                TransformAnimationText2dHelpImage.Init(HelpImagePosBackup, new Microsoft.Xna.Framework.Vector2(HelpImagePosBackup.X, -(HelpImagePosBackup.Y + HelpImageScaledSize.Height * 2)), new XNAAnimation.AnimationFunction(XNAAnimation.Back.EaseInOut), duration, false, false, Delay);
                TransformAnimationRt2DTitleAndDes.Init(Rt2DTitleAndDesPosBackup, new Microsoft.Xna.Framework.Vector2(Rt2DTitleAndDesPosBackup.X, -(Rt2DTitleAndDesPosBackup.Y + Rt2DTitleAndDes.Height * 2)), new XNAAnimation.AnimationFunction(XNAAnimation.Back.EaseInOut), duration, false, false, Delay);
            }
            // The hint is stopped and its text view hidden immediately rather than animated, and
            // it is unloaded only when disposing.
            StartFromHereAnimationForMenu.Stop();
            TextViewForMenu.Visible = false;
            TextViewForMenu.Enabled = false;
            if (isDispose)
                TextViewForMenu.Unload();
            // The close button and the switch slide away in both branches.
            BtnClose.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, -(BtnClose.Rectf.Y + BtnClose.Rectf.Height * 2)), duration, Delay, true, isDispose);
            SwitchFuncButtons.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - (SwitchFuncButtons.Rectf.Y - SwitchFuncButtons.Rectf.Height * 2)), duration, Delay, true, isDispose);

            // Started only when disposing, with the same duration and delay as the slides, so
            // Unload follows once they have played.
            if (isDispose)
                FAnimationForUnload.Init(0, 1, new XNAAnimation.AnimationFunction(XNAAnimation.Back.EaseInOut), duration, false, false, Delay);

            // Set last. From the next Update on, only animations advance and selection syncing
            // stops.
            if (isDispose)
                IsDisposing = true;
        }

        /// <summary>
        /// Opens the quick menu. Each column is shown and runs its open animation, while the play
        /// buttons, slider, quick-menu button and both images slide off screen in a fixed 0.25 s.
        /// The final false keeps the slid-away controls loaded, so StartQuickMenuCloseAnimation can
        /// bring them back.
        /// </summary>
        private void StartQuickMenuStartAnimation()
        {
            XNAAnimation.AnimationFunction easingFunc = new XNAAnimation.AnimationFunction(XNAAnimation.Circular.EaseOut);
            XNAAnimation.AnimationFunction easingType = new XNAAnimation.AnimationFunction(XNAAnimation.Circular.EaseOut);
            float duration = 0.25f;
            for (int i = 0; i < LstQuickMenu.Count; i++)
            {
                LstQuickMenu[i].Visible = true;
                LstQuickMenu[i].Enabled = true;
                LstQuickMenu[i].ComponentOpenAnimation();
            }
            if (IsPlayButtonEnabled)
            {
                if (!Is2Demo)
                {
                    BtnPlay.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, -(BtnPlay.Rectf.Y + BtnPlay.Rectf.Height * 2)), duration, Delay, true, false);
                }
                else
                {
                    BtnPlayDemo_1.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, -(BtnPlayDemo_1.Rectf.Y + BtnPlayDemo_1.Rectf.Height * 2)), duration, Delay, true, false);
                    BtnPlayDemo_2.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, -(BtnPlayDemo_2.Rectf.Y + BtnPlayDemo_2.Rectf.Height * 2)), duration, Delay, true, false);
                }
            }
            // The hint is cut off immediately so it does not show over the quick menu.
            StartFromHereAnimationForMenu.Stop();
            TextViewForMenu.Visible = false;
            TextViewForMenu.Enabled = false;
            BtnQuickMenu.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - (BtnQuickMenu.Rectf.Y - BtnQuickMenu.Rectf.Height * 2)), duration, Delay, true, false);
            SliderMenu.SetMatrixAnimation(easingFunc, easingType, 0, 1, Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - (SliderMenu.Rectf.Y - SliderMenu.Rectf.Height * 2)), duration, Delay, true, false);
            TransformAnimationText2dHelpImage.Init(HelpImagePosBackup, new Microsoft.Xna.Framework.Vector2(HelpImagePosBackup.X, -(HelpImagePosBackup.Y + HelpImageScaledSize.Height * 2)), easingFunc, duration, false, false, Delay);
            TransformAnimationRt2DTitleAndDes.Init(Rt2DTitleAndDesPosBackup, new Microsoft.Xna.Framework.Vector2(Rt2DTitleAndDesPosBackup.X, -(Rt2DTitleAndDesPosBackup.Y + Rt2DTitleAndDes.Height * 2)), easingFunc, duration, false, false, Delay);
        }

        /// <summary>
        /// Reverses StartQuickMenuStartAnimation. Controls start one screen height below their rest
        /// offset and slide to Vector2.Zero, and the columns close without disposing. The images
        /// rise from below the screen to their backup positions.
        /// </summary>
        private void StartQuickMenuCloseAnimation()
        {
            XNAAnimation.AnimationFunction easingFunc = new XNAAnimation.AnimationFunction(XNAAnimation.Circular.EaseOut);
            XNAAnimation.AnimationFunction easingType = new XNAAnimation.AnimationFunction(XNAAnimation.Circular.EaseOut);
            float duration = 0.25f;
            // The slider restarts its own load animation before its matrix slide begins.
            SliderMenu.StartLoadAnimation();
            if (IsPlayButtonEnabled)
            {
                if (!Is2Demo)
                {
                    BtnPlay.Visible = true;
                    BtnPlay.Enabled = true;
                    // Start offset screenHeight - Y puts the button's top edge exactly at the
                    // bottom of the screen.
                    BtnPlay.SetMatrixAnimation(easingFunc, easingType, 0, 1, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - BtnPlay.Rectf.Y), Microsoft.Xna.Framework.Vector2.Zero, duration, Delay, false, false);
                }
                else
                {
                    BtnPlayDemo_1.Visible = true;
                    BtnPlayDemo_1.Enabled = true;
                    BtnPlayDemo_1.SetMatrixAnimation(easingFunc, easingType, 0, 1, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - BtnPlayDemo_1.Rectf.Y), Microsoft.Xna.Framework.Vector2.Zero, duration, Delay, false, false);
                    BtnPlayDemo_2.Visible = true;
                    BtnPlayDemo_2.Enabled = true;
                    BtnPlayDemo_2.SetMatrixAnimation(easingFunc, easingType, 0, 1, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - BtnPlayDemo_2.Rectf.Y), Microsoft.Xna.Framework.Vector2.Zero, duration, Delay, false, false);
                }
            }
            // The controls are made visible and enabled before sliding, because the quick-menu
            // open left them off screen.
            SliderMenu.Visible = true;
            SliderMenu.Enabled = true;
            SliderMenu.SetMatrixAnimation(easingFunc, easingType, 0, 1, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - SliderMenu.Rectf.Y), Microsoft.Xna.Framework.Vector2.Zero, duration, Delay, false, false);
            BtnQuickMenu.Visible = true;
            BtnQuickMenu.Enabled = true;
            BtnQuickMenu.SetMatrixAnimation(easingFunc, easingType, 0, 1, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - BtnQuickMenu.Rectf.Y), Microsoft.Xna.Framework.Vector2.Zero, duration, Delay, false, false);
            BtnQuickMenu.SetMatrixAnimation(easingFunc, easingType, 0, 1, new Microsoft.Xna.Framework.Vector2(0, SharedClasses.PlatformSpec.RealResolution.Height - BtnQuickMenu.Rectf.Y), Microsoft.Xna.Framework.Vector2.Zero, duration, Delay, false, false);
            for (int i = 0; i < LstQuickMenu.Count; i++)
            {
                LstQuickMenu[i].ComponentCloseAnimation(false);
            }

            // Starts at screenHeight + restY + height, fully below the screen, and ends at the
            // resting point.
            TransformAnimationText2dHelpImage.Init(new Microsoft.Xna.Framework.Vector2(HelpImagePosBackup.X, SharedClasses.PlatformSpec.RealResolution.Height + HelpImagePosBackup.Y + HelpImageScaledSize.Height), HelpImagePosBackup, easingFunc, duration, false, false, Delay);
            TransformAnimationRt2DTitleAndDes.Init(new Microsoft.Xna.Framework.Vector2(Rt2DTitleAndDesPosBackup.X, SharedClasses.PlatformSpec.RealResolution.Height + Rt2DTitleAndDesPosBackup.Y + Rt2DTitleAndDes.Height), Rt2DTitleAndDesPosBackup, easingFunc, duration, false, false, Delay);
        }

        /// <summary>
        /// Animations are advanced first, even while disposing, so the close plays to the end.
        /// After the IsDisposing return, slider and switch selections are synced, and a visible
        /// switch thumb ends the quick menu.
        /// </summary>
        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (TransformAnimationText2dHelpImage.IsAnimation)
                HelpImagePos = TransformAnimationText2dHelpImage.Update(gameTime);
            if (TransformAnimationRt2DTitleAndDes.IsAnimation)
                Rt2DTitleAndDesPos = TransformAnimationRt2DTitleAndDes.Update(gameTime);
            if (FAnimationForContent.IsAnimation)
                contentTrasformAnimationProgress = FAnimationForContent.Update(gameTime);
            if (FAnimationForText.IsAnimation)
                textTrasformAnimationProgress = FAnimationForText.Update(gameTime);
            if (FAnimationForUnload.IsAnimation)
                FAnimationForUnload.Update(gameTime);
            // User interaction with the switch, the close button or the slider stops the hint and
            // fades its text view.
            if (StartFromHereAnimationForMenu.IsAnimation)
            {
                StartFromHereAnimationForMenu.Update(gameTime);
                if (SwitchFuncButtons.IsTouchCaptured || BtnClose.IsTouchCaptured || SliderMenu.IsUserInteractionStarted)
                {
                    StartFromHereAnimationForMenu.Stop();
                    TextViewForMenu.FadeCloseAnimation();
                }
            }
            if (IsDisposing)
                return;
            // A slider change is stored for the current group and refreshes the help content. This
            // is skipped while the quick menu or a dialog is showing.
            if (!IsQuickMenuActive && SelectedFunc[SelectedGroup] != SliderMenu.SelectedIndex && !IsInAppDialogInScreen)
            {
                SelectedFunc[SelectedGroup] = SliderMenu.SelectedIndex;
                UpdateHelpImageAndDesc(false, true);
            }
            // The group changes only after the switch touch is released, so dragging does not
            // refresh on every frame.
            if (!SwitchFuncButtons.IsTouchCaptured && SelectedGroup != SwitchFuncButtons.SelectedIndex && !IsInAppDialogInScreen)
            {
                SelectedGroup = SwitchFuncButtons.SelectedIndex;
                UpdateHelpImageAndDesc(true, true);
            }
            // A visible thumb means the user left the quick menu through the switch. Any group
            // change is applied first, and then the columns close and the controls return.
            if (!SwitchFuncButtons.IsHideThumb && IsQuickMenuActive)
            {
                IsQuickMenuActive = false;
                if (SelectedGroup != SwitchFuncButtons.SelectedIndex)
                {
                    SelectedGroup = SwitchFuncButtons.SelectedIndex;
                    UpdateHelpImageAndDesc(true, false);
                }
                StartQuickMenuCloseAnimation();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Builds one quick-menu column per group, spread evenly across the switch width in the
        /// space between the close button and the switch, and then frees the icon map.
        /// </summary>
        private void AddQuickMenuComp()
        {
            SharedClasses.Rectanglef switchRectf = SwitchFuncButtons.GetRectf();
            SharedClasses.Rectanglef btnCloseRectf = BtnClose.GetRectf();

            float w = switchRectf.Width;
            // The column area runs from one margin below the close button's top to one margin
            // above the switch's top.
            float h = switchRectf.Y - btnCloseRectf.Y - SharedClasses.PlatformSpec.ItemsMargin * 2;

            float itemMargin = 0 * SharedClasses.PlatformSpec.Scale;
            float slotCount = 14;
            // The height is split into 14 item slots. itemMargin is zero, so slotHeight = h / 14.
            float slotHeight = h / slotCount - itemMargin * 2;
            // Each group gets an equal share of the switch width. Column i starts at switchRectf.X
            // + w*i.
            w /= LstFuncs.Count;

            for (int i = 0; i < LstFuncs.Count; i++)
            {
                // Columns are bottom aligned. A column with n items starts (14 - n) slots down.
                // For example, with h = 1400 (so slotHeight = 100) and 4 items, the top is btnCloseRectf.Y +
                // margin + 1000 and the height is 400, ending 1400 below btnCloseRectf.Y + margin.
                SharedClasses.Rectanglef rect = new SharedClasses.Rectanglef(switchRectf.X + w * i, (int)(slotCount - LstFuncs[i].Value.Length) * slotHeight + btnCloseRectf.Y + SharedClasses.PlatformSpec.ItemsMargin, w, LstFuncs[i].Value.Length * slotHeight);
                // The titles are cloned because AddQuickMenu overwrites them with localized
                // strings, and LstFuncs must keep the raw names that the click handler passes to
                // StartComponent.
                AddQuickMenu(TextureMapQuickMenu, i, LstFuncs[i].Value.Clone() as string[], LstPro[i].Value, rect, itemMargin);
            }
            this.TextureMapQuickMenu.Unload();
        }

        /// <summary>
        /// Creates one vertical button list with an icon and a title per item, registers it as a
        /// game component and appends it to LstQuickMenu. Tag holds the group index that the click
        /// handler reads back.
        /// </summary>
        private void AddQuickMenu(SharedClasses.TexturesMap texturesMap, int index, string[] lstTitles, bool[] isShowProIcon, SharedClasses.Rectanglef rect, float itemMargin)
        {
            List<Microsoft.Xna.Framework.Graphics.Texture2D> txts = new List<Microsoft.Xna.Framework.Graphics.Texture2D>();
            for (int j = 0; j < lstTitles.Length; j++)
            {
                Microsoft.Xna.Framework.Graphics.Texture2D image = null;
                // Icons are looked up by the raw title before localization, so the texture keys do
                // not depend on the language.
                texturesMap.GetTexture(out image, lstTitles[j].Replace(" ", ""), 1.0f);
                txts.Add(image);
            }
            // Titles are localized in place only after every icon has been found.
            for (int j = 0; j < lstTitles.Length; j++)
                lstTitles[j] = SharedClasses.Strings.GetString(lstTitles[j]);
            UIButtonListModMenu btnListQuickMenu = new UIButtonListModMenu(Game, rect, 1, lstTitles.Length, lstTitles, txts, -1)
            {
                Tag = index,
                IsAddProIcon = !SharedClasses.PlatformSpec.IsPro,
                IsShowProIcon = isShowProIcon,
                Padding = Padding,
                FullText = "123456789012",
                IsUnselectItemIsPointOutSide = true,
                IsSelectItemWhenMouseOverInDesktopMode = true,
                CornerRadius = 0,
                ItemsCornerRadius = .25f,
                ButtonContentMode = ButtonContentModes.Vertical,
                IconCenter = 2.5f,
                TextCenter = 1.2f,
                TextScale = 0.2f,
                IconScale = 0.65f,
                IsScaletoFit = true,
                BorderThickness = 0 * SharedClasses.PlatformSpec.Scale,
                ItemsBorderThickness = 2 * SharedClasses.PlatformSpec.Scale,
                ItemsMargin = itemMargin,
                BgColor = Microsoft.Xna.Framework.Color.Transparent,
                ItemBgColor = SharedClasses.PlatformSpec.UIItemsBgColor,
                ItemBorderColor = Microsoft.Xna.Framework.Color.Transparent,
                ItemsBgColor = Microsoft.Xna.Framework.Color.Transparent,
                BorderColor = SharedClasses.PlatformSpec.UIBorderColor,
                SelectedItemBgColor = SharedClasses.PlatformSpec.UIItemsBgColor,
                SelectedItemBorderColor = SharedClasses.PlatformSpec.UIThumbColorDark,
                MouseOverItemBorderColor = SharedClasses.PlatformSpec.UIThumbColor,
                TextColor = SharedClasses.PlatformSpec.UITextColor
            };
            // The list is initialized before it joins Game.Components. The click handler is
            // attached before the list is stored, so every column reports clicks.
            btnListQuickMenu.Initialize();
            Game.Components.Add(btnListQuickMenu);
            btnListQuickMenu.ItemClicked += new EventHandler<SharedClasses.ItemSelectedEventArgs>(btnListQuickMenu_ItemClicked);
            LstQuickMenu.Add(btnListQuickMenu);
        }

        /// <summary>
        /// Handles a quick-menu item. e.Tag selects the group and e.Index the item in LstFuncs and
        /// LstPro. Click animations are turned off, the group and function changes are recorded,
        /// and the selection is stored before StartComponent runs with the function name and pro
        /// flag.
        /// </summary>
        private void btnListQuickMenu_ItemClicked(object sender, SharedClasses.ItemSelectedEventArgs e)
        {
            bool isPro = LstPro[e.Tag].Value[e.Index];
            string funcString = LstFuncs[e.Tag].Value[e.Index];
            ClickAnimation[e.Tag] = SliderMenu.IsClickAnimation = false;
            ClickAnimationForAll = false;
            // Compared before the assignments below, so the flags report whether this click
            // changed anything.
            SelectedGroupChanged = !(SelectedGroup == e.Tag);
            SelectedFuncChanged = !(SelectedFunc[e.Tag] == e.Index);
            SelectedGroup = e.Tag;
            SelectedFunc[e.Tag] = e.Index;
            StartComponent(funcString, isPro);
        }

        /// <summary>
        /// Draws the title target and the help image frame and content. When a transition animation
        /// runs, that sprite gets its own Immediate batch in which the translation effect pass is
        /// applied just before it. It returns without drawing when the component is disabled.
        /// </summary>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (!Enabled)
                return;
            if (IsComponentAnimation)
                SBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState, null, null, null, null, MatrixComponentAnimation);
            else
                SBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState);

            // The transition effect is drawn in a batch of its own, so the shader touches only
            // this sprite. Each batch keeps the component's animation matrix.
            if (Rt2DTitleAndDesEff != null && FAnimationForText.IsAnimation)
            {
                SBatch.End();
                SBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState, null, null, null, null, IsComponentAnimation ? MatrixComponentAnimation : Microsoft.Xna.Framework.Matrix.Identity);
                // Progress drives the transition. The plain title target goes in as
                // TextureTransform while the effect target is the drawn sprite.
                EffTranslation.Parameters["Progress"].SetValue(textTrasformAnimationProgress);
                EffTranslation.Parameters["TextureTransform"].SetValue(Rt2DTitleAndDes);
                EffTranslation.CurrentTechnique.Passes[0].Apply();
                SBatch.Draw(Rt2DTitleAndDesEff, Rt2DTitleAndDesPos, Microsoft.Xna.Framework.Color.White);
                SBatch.End();
                // A fresh batch without the effect resumes normal drawing with the same transform.
                SBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState, null, null, null, null, IsComponentAnimation ? MatrixComponentAnimation : Microsoft.Xna.Framework.Matrix.Identity);
            }
            else
                SBatch.Draw(Rt2DTitleAndDes, Rt2DTitleAndDesPos, Microsoft.Xna.Framework.Color.White);

            // The frame is always drawn plainly. Only the image inside it takes part in the
            // content transition.
            SBatch.Draw(Text2dHelpImageFrame, HelpImagePos, null, Microsoft.Xna.Framework.Color.White, 0, HelpImageFrameOrigin, HelpImageScale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
            if (FAnimationForContent.IsAnimation)
            {
                SBatch.End();
                SBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState, null, null, null, null, IsComponentAnimation ? MatrixComponentAnimation : Microsoft.Xna.Framework.Matrix.Identity);
                EffTranslation.Parameters["Progress"].SetValue(contentTrasformAnimationProgress);
                // The content transition pairs the drawn help image with Text2dHelpImageEff as the
                // second texture.
                EffTranslation.Parameters["TextureTransform"].SetValue(Text2dHelpImageEff);
                EffTranslation.CurrentTechnique.Passes[0].Apply();
                SBatch.Draw(Text2dHelpImage, HelpImagePos, null, Microsoft.Xna.Framework.Color.White, 0, HelpImageOrigin, HelpImageScale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
                SBatch.End();
                SBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState, null, null, null, null, IsComponentAnimation ? MatrixComponentAnimation : Microsoft.Xna.Framework.Matrix.Identity);
            }
            else
                SBatch.Draw(Text2dHelpImage, HelpImagePos, null, Microsoft.Xna.Framework.Color.White, 0, HelpImageOrigin, HelpImageScale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
            // Closes whichever batch is open at this point, either the first one or the one
            // reopened after an effect draw.
            SBatch.End();
            base.Draw(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Runs when the unload timer ends, after the close slides have played.
        /// </summary>
        private void FAnimationForUnload_Finished(object sender, EventArgs e)
        {
            Unload();
        }

        /// <summary>
        /// Removes every subscriber from GotoMainMenu and GotoFunctionMenu. GetInvocationList
        /// returns a separate array, so removing handlers inside the loop is allowed.
        /// </summary>
        private void ClearAllDelegatesOfTheEventHandler()
        {
            if (GotoMainMenu != null)
            {
                foreach (EventHandler<SharedClasses.ImageEventArgs> ev in GotoMainMenu.GetInvocationList())
                {
                    GotoMainMenu -= ev;
                }
            }
            if (GotoFunctionMenu != null)
            {
                foreach (EventHandler ev in GotoFunctionMenu.GetInvocationList())
                {
                    GotoFunctionMenu -= ev;
                }
            }
        }

        /// <summary>
        /// Stops the component and removes it from Game.Components, so the game no longer calls
        /// Update or Draw. It then unloads every animation, disposes the textures and render
        /// targets, setting their fields to null, and finally disposes the component. Only
        /// Text2dHelpImageEff is checked for null before disposal.
        /// </summary>
        public void Unload()
        {
            Enabled = false;
            Visible = false;
            Game.Components.Remove(this);
            FAnimationForContent.Unload();
            FAnimationForUnload.Unload();
            FAnimationForText.Unload();
            TransformAnimationText2dHelpImage.Unload();
            TransformAnimationRt2DTitleAndDes.Unload();
            StartFromHereAnimationForMenu.Unload();
            Text2dHelpImage.Dispose();
            Text2dHelpImage = null;
            Text2dHelpImageFrame.Dispose();
            Text2dHelpImageFrame = null;
            if (Text2dHelpImageEff != null)
            {
                Text2dHelpImageEff.Dispose();
                Text2dHelpImageEff = null;
            }
            Text2dPoint.Dispose();
            Text2dPoint = null;
            Rt2DTitleAndDes.Dispose();
            Rt2DTitleAndDes = null;
            Rt2DTitleAndDesEff.Dispose();
            Rt2DTitleAndDesEff = null;
            // Called last, after the owned resources have been released.
            base.Dispose();
        }

        protected override void OnVisibleChanged(object sender, System.EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
        }

        protected override void OnEnabledChanged(object sender, System.EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
        }
    }
}
