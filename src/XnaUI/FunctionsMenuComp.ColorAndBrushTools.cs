/*
 * Opens the colour, tone, signature, brush, particle and blend editing screens over the current
 * image and closes them when the user confirms or cancels. Each Start method follows the same
 * path: it calls StartCloseAnimation, picks Text2DSource or a supplied help image, builds one
 * editor component, registers it with the game, and hooks its OK and Cancel buttons. A non-null
 * help image turns on demo mode through the shared IsDemo field, which adds a touch macro over the
 * editor. Each paired handler later reads that same IsDemo to decide whether to return to the
 * function menu or the main menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    public partial class FunctionsMenuComp: DrawableGameComponent
    {
        /// <summary>
        /// Closes the vibrance editor after OK. It detaches both button handlers while vibranceComp
        /// still points at the editor, so the two handlers cannot fire again, then drops the
        /// reference. It reads IsDemo, which the Start method set when it opened the editor. In
        /// demo mode it fades the macro and returns to the function menu. Otherwise it returns to
        /// the main menu and marks the image as modified.
        /// </summary>
        private void VibranceCompOkButton_Clicked(object sender, EventArgs e)
        {
            // Both handlers are removed here, not just the one that fired, because a later Cancel
            // click would otherwise reach a handler whose field is already null.
            vibranceComp.OkButton.Clicked -= VibranceCompOkButton_Clicked;
            vibranceComp.CancelButton.Clicked -= VibranceCompCancelButton_Clicked;
            // The field is cleared only after the unsubscriptions, which still need it to reach
            // the buttons.
            vibranceComp = null;
            // Demo mode comes from the Start method that opened the editor, which sets it only
            // when a help image was passed.
            if (IsDemo)
            {
                // In demo mode, AddTouchMacroComp ran when the editor opened, so macro is expected
                // to refer to that overlay here.
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    // The demo path passes null event args, so a function-menu listener gets no
                    // modified flag.
                    GotoFunctionMenu(this, null);
                    // Delegates are cleared only when a listener existed and was raised. With no
                    // listener, the subscriptions stay in place.
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // OK reports IsImageModified = true so the main menu knows the edited result
                    // should be kept.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Mirrors the OK handler step for step. The only difference is that the main-menu path
        /// reports IsImageModified = false.
        /// </summary>
        private void VibranceCompCancelButton_Clicked(object sender, EventArgs e)
        {

            vibranceComp.OkButton.Clicked -= VibranceCompOkButton_Clicked;
            vibranceComp.CancelButton.Clicked -= VibranceCompCancelButton_Clicked;

            vibranceComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // Cancel reports the image as unmodified, which tells the main menu to ignore
                    // the editor's changes.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Opens the lighting editor. With helpImage null it edits Text2DSource full screen at
        /// PlatformSpec.CompRect. With a help image it runs as a demo inside the rectangle from
        /// GetDemoRect, and macroName selects the touch macro played over it.
        /// </summary>
        public void StarLightingComp(Texture2D helpImage = null, string macroName = "")
        {
            // StartCloseAnimation runs before any editor state is set up, as it does in every
            // Start method in this file.
            StartCloseAnimation(true);
            // Full-screen area used outside demo mode. Demo mode replaces it below.
            Rectanglef renderRect = PlatformSpec.CompRect;
            // This shared field decides the path taken later by both button handlers. It must
            // therefore stay unchanged until OK or Cancel has fired.
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                // Outside demo mode the editor works on the main image. IsDisposeSourceAfterUnload
                // below is false in this case.
                source = Text2DSource;
            }
            // A scale of 1 is passed to the macro only in the non-demo case, where the macro is
            // not created at all. In practice only the demo scale is ever used.
            float scale = 1;
            if (IsDemo)
            {
                // GetDemoRect returns the demo render rectangle as Item1 and the scale that goes
                // with it as Item2. Both are also handed to AddTouchMacroComp so the macro lines
                // up with the editor.
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }

            // IsDisposeSourceAfterUnload copies IsDemo, so only a help image is flagged for
            // disposal, never Text2DSource. Scale is limited to 1 through PlatformSpec.MaxScale,
            // and the fade runs with FadeAnimDuralation 1.
            lightingComp = new LightingComp(Game, renderRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo, IsInitWithFadeAnimation = true, BgColor = Color.Transparent, ControlBgColor = Color.Transparent, MinScale = 1, MaxScale = PlatformSpec.MaxScale, FadeAnimDuralation = 1
            };
            // The editor is registered with the game before its handlers are hooked and before
            // Initialize is called.
            Game.Components.Add(lightingComp);

            // The handlers are attached before Initialize, so the buttons must already exist once
            // the constructor returns.
            lightingComp.OkButton.Clicked += LightingCompOkButton_Clicked;
            lightingComp.CancelButton.Clicked += LightingCompCancelButton_Clicked;
            lightingComp.Initialize();
            if (IsDemo)
            {
                // The macro gets the editor's Clean method and its Cancel button together with the
                // same rectangle and scale the editor uses.
                AddTouchMacroComp(lightingComp.Clean, macroName, renderRect, scale, lightingComp.CancelButton);
            }
        }

        /// <summary>
        /// Same closing sequence as the vibrance OK handler, applied to lightingComp. The main menu
        /// is told the image was modified.
        /// </summary>
        private void LightingCompOkButton_Clicked(object sender, EventArgs e)
        {
            lightingComp.OkButton.Clicked -= LightingCompOkButton_Clicked;
            lightingComp.CancelButton.Clicked -= LightingCompCancelButton_Clicked;

            lightingComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the lighting editor. It reports IsImageModified = false on the main-menu
        /// path.
        /// </summary>
        private void LightingCompCancelButton_Clicked(object sender, EventArgs e)
        {

            lightingComp.OkButton.Clicked -= LightingCompOkButton_Clicked;
            lightingComp.CancelButton.Clicked -= LightingCompCancelButton_Clicked;
            lightingComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Opens the look-up filter editor in the same way as the other editors. It uses rounded
        /// corners from PlatformSpec instead of the fade and scale settings.
        /// </summary>
        public void StartLookUpsComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            Rectanglef renderRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }

            // LookUpsPath is a fixed content-relative folder, "Content/Filters", which this editor
            // reads its filters from.
            lookUpsComp = new LookUpsComp(Game, renderRect, ref source) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius, LookUpsPath = "Content/Filters" };
            Game.Components.Add(lookUpsComp);

            lookUpsComp.OkButton.Clicked += LookUpsCompOkButton_Clicked;
            lookUpsComp.CancelButton.Clicked += LookUpsCompCancelButton_Clicked;
            lookUpsComp.Initialize();
            if (IsDemo)
            {
                AddTouchMacroComp(lookUpsComp.Clean, macroName, renderRect, scale, lookUpsComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for the look-up editor. It unsubscribes, releases lookUpsComp, and returns to the
        /// function menu in demo mode or reports a modified image to the main menu otherwise.
        /// </summary>
        private void LookUpsCompOkButton_Clicked(object sender, EventArgs e)
        {
            lookUpsComp.OkButton.Clicked -= LookUpsCompOkButton_Clicked;
            lookUpsComp.CancelButton.Clicked -= LookUpsCompCancelButton_Clicked;
            lookUpsComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the look-up editor. It differs from OK only in reporting IsImageModified =
        /// false.
        /// </summary>
        private void LookUpsCompCancelButton_Clicked(object sender, EventArgs e)
        {

            lookUpsComp.OkButton.Clicked -= LookUpsCompOkButton_Clicked;
            lookUpsComp.CancelButton.Clicked -= LookUpsCompCancelButton_Clicked;
            lookUpsComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Opens the levels editor with the same demo or normal source choice and rounded corners.
        /// </summary>
        public void StartLevelsComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            Rectanglef renderRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }

            levelsComp = new LevelsComp(Game, renderRect, ref source) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius };
            Game.Components.Add(levelsComp);

            levelsComp.OkButton.Clicked += LevelsCompOkButton_Clicked;
            levelsComp.CancelButton.Clicked += LevelsCompCancelButton_Clicked;
            levelsComp.Initialize();
            if (IsDemo)
            {
                AddTouchMacroComp(levelsComp.Clean, macroName, renderRect, scale, levelsComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for the levels editor. It follows the shared teardown and reports the image as
        /// modified on the main-menu path.
        /// </summary>
        private void LevelsCompOkButton_Clicked(object sender, EventArgs e)
        {
            levelsComp.OkButton.Clicked -= LevelsCompOkButton_Clicked;
            levelsComp.CancelButton.Clicked -= LevelsCompCancelButton_Clicked;
            levelsComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the levels editor. It reports the image as unmodified.
        /// </summary>
        private void LevelsCompCancelButton_Clicked(object sender, EventArgs e)
        {

            levelsComp.OkButton.Clicked -= LevelsCompOkButton_Clicked;
            levelsComp.CancelButton.Clicked -= LevelsCompCancelButton_Clicked;
            levelsComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Despite its name, this method opens ReColorComp and stores it in reColorComp. The
        /// handlers attached below are the ReColor pair.
        /// </summary>
        public void StartHueComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            Rectanglef renderRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }
            reColorComp = new ReColorComp(Game, renderRect, ref source) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius };
            Game.Components.Add(reColorComp);
            reColorComp.OkButton.Clicked += ReColorCompCompOkButton_Clicked;
            reColorComp.CancelButton.Clicked += ReColorCompCancelButton_Clicked;
            reColorComp.Initialize();
            if (IsDemo)
            {
                AddTouchMacroComp(reColorComp.Clean, macroName, renderRect, scale, reColorComp.CancelButton);
            }
        }

        /// <summary>
        /// OK handler for reColorComp. It removes itself and the Cancel handler by the same names
        /// that StartHueComp used to add them.
        /// </summary>
        private void ReColorCompCompOkButton_Clicked(object sender, EventArgs e)
        {
            reColorComp.OkButton.Clicked -= ReColorCompCompOkButton_Clicked;
            reColorComp.CancelButton.Clicked -= ReColorCompCancelButton_Clicked;

            reColorComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for reColorComp. Same teardown as the OK handler, with IsImageModified = false.
        /// </summary>
        private void ReColorCompCancelButton_Clicked(object sender, EventArgs e)
        {

            reColorComp.OkButton.Clicked -= ReColorCompCompOkButton_Clicked;
            reColorComp.CancelButton.Clicked -= ReColorCompCancelButton_Clicked;
            reColorComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Opens the brightness and contrast editor, configured like the levels editor.
        /// </summary>
        public void StartBrightnessContrastComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            Rectanglef renderRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }

            brightnessContrastComp = new BrightnessContrastComp(Game, renderRect, ref source) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius };
            Game.Components.Add(brightnessContrastComp);

            brightnessContrastComp.OkButton.Clicked += BrightnessContrastCompOkButton_Clicked;
            brightnessContrastComp.CancelButton.Clicked += BrightnessContrastCompCancelButton_Clicked;
            brightnessContrastComp.Initialize();
            if (IsDemo)
            {
                AddTouchMacroComp(brightnessContrastComp.Clean, macroName, renderRect, scale, brightnessContrastComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for the brightness and contrast editor. It reports a modified image on the main-menu
        /// path.
        /// </summary>
        private void BrightnessContrastCompOkButton_Clicked(object sender, EventArgs e)
        {
            brightnessContrastComp.OkButton.Clicked -= BrightnessContrastCompOkButton_Clicked;
            brightnessContrastComp.CancelButton.Clicked -= BrightnessContrastCompCancelButton_Clicked;
            brightnessContrastComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the brightness and contrast editor. It reports no modification.
        /// </summary>
        private void BrightnessContrastCompCancelButton_Clicked(object sender, EventArgs e)
        {
            brightnessContrastComp.OkButton.Clicked -= BrightnessContrastCompOkButton_Clicked;
            brightnessContrastComp.CancelButton.Clicked -= BrightnessContrastCompCancelButton_Clicked;
            brightnessContrastComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Opens the signature editor with a rectangular scale frame, transparent backgrounds and a
        /// fade-in.
        /// </summary>
        public void StartSignatureComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            Rectanglef renderRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }

            // FrameDistance scales with the platform: with PlatformSpec.Scale at 2, the frame sits
            // 30 units from the content. IsClickForSelectToTexture is turned off for this editor.
            signatureComp = new SignatureComp(Game, renderRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsClickForSelectToTexture = false,
                IsInitWithFadeAnimation = true,
                FrameType = FrameTypes.Rectangle,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                ScaleArrowColor = PlatformSpec.ScaleArrowColor,
                ScaleFrameColor = PlatformSpec.ScaleFrameColor,
                FrameDistance = 15 * PlatformSpec.Scale,
                MinScale= 1,MaxScale=PlatformSpec.MaxScale, FadeAnimDuralation = 1
            };
            Game.Components.Add(signatureComp);

            signatureComp.OkButton.Clicked += SignatureCompOkButton_Clicked;
            signatureComp.CancelButton.Clicked += SignatureCompCancelButton_Clicked;
            signatureComp.Initialize();
            if (IsDemo)
            {
                AddTouchMacroComp(signatureComp.Clean, macroName, renderRect, scale, signatureComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for the signature editor. It unsubscribes both buttons, releases signatureComp, then
        /// routes by IsDemo.
        /// </summary>
        private void SignatureCompOkButton_Clicked(object sender, EventArgs e)
        {
            signatureComp.OkButton.Clicked -= SignatureCompOkButton_Clicked;
            signatureComp.CancelButton.Clicked -= SignatureCompCancelButton_Clicked;
            signatureComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the signature editor. It reports IsImageModified = false to the main menu.
        /// </summary>
        private void SignatureCompCancelButton_Clicked(object sender, EventArgs e)
        {
            signatureComp.OkButton.Clicked -= SignatureCompOkButton_Clicked;
            signatureComp.CancelButton.Clicked -= SignatureCompCancelButton_Clicked;
            signatureComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Opens the paint brush editor. brushes is passed straight to the PaintBrushComp
        /// constructor, and each bool argument is copied unchanged onto the property of matching
        /// purpose. The flags choose which brush adjustments are offered and whether size, alpha
        /// and colour are shared across all brushes.
        /// </summary>
        public void StartPaintBrushComp(
          Dictionary<string, string[]> brushes,
          bool isAlphaAdjustmentSupported,
          bool isHardnessAdjustmentSupported,
          bool isColorAdjustmentSupported,
          bool isSameSizeForAll,
          bool isSameAlphaForAll,
          bool isSameColorForAll,
          bool isShowHowToUseAnim,
          Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            Rectanglef renderRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }

            // The brushes dictionary goes to the constructor, not to an initializer property, so
            // it is available before any property set here.
            paintBrushComp = new PaintBrushComp(Game,
                renderRect, brushes, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo, IsInitWithFadeAnimation = true, BgColor = Color.Transparent, ControlBgColor = Color.Transparent
                ,
                IsAlphaAdjustmentSupported = isAlphaAdjustmentSupported,
                IsHardnessAdjustmentSupported = isHardnessAdjustmentSupported,
                IsColorAdjustmentSupported = isColorAdjustmentSupported,
                IsShowHowToUseAnimation = isShowHowToUseAnim,
                IsSameColorForAll = isSameColorForAll,
                IsSameAlphaForAll = isSameAlphaForAll,
                IsSameSizeForAll = isSameSizeForAll, MinScale = 1, MaxScale = PlatformSpec.MaxScale, FadeAnimDuralation = 1
            };
            Game.Components.Add(paintBrushComp);

            paintBrushComp.OkButton.Clicked += PaintBrushCompOkButton_Clicked;
            paintBrushComp.CancelButton.Clicked += PaintBrushCompCancelButton_Clicked;
            paintBrushComp.Initialize();
            if (IsDemo)
            {
                AddTouchMacroComp(paintBrushComp.Clean, macroName, renderRect, scale, paintBrushComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for the paint brush editor. It reports a modified image on the main-menu path.
        /// </summary>
        private void PaintBrushCompOkButton_Clicked(object sender, EventArgs e)
        {
            paintBrushComp.OkButton.Clicked -= PaintBrushCompOkButton_Clicked;
            paintBrushComp.CancelButton.Clicked -= PaintBrushCompCancelButton_Clicked;
            paintBrushComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the paint brush editor. It reports no modification.
        /// </summary>
        private void PaintBrushCompCancelButton_Clicked(object sender, EventArgs e)
        {
            paintBrushComp.OkButton.Clicked -= PaintBrushCompOkButton_Clicked;
            paintBrushComp.CancelButton.Clicked -= PaintBrushCompCancelButton_Clicked;
            paintBrushComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Opens the particle editor. Particle sizes come from the source image's shorter side
        /// divided by the given ratios, so sizes follow image resolution. A larger ratio gives a
        /// smaller size, which means minScaleRatio must be larger than maxScaleRatio for the
        /// minimum to stay below the maximum.
        /// </summary>
        public void StartParticleComp(
            float minScaleRatio,
            float maxScaleRatio,
            float scaleRatio,
            float velocityRatio,
            string[] particles,
            Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            // The source is chosen before the render rectangle here, because the size calculations
            // below need its dimensions. Either helpImage or Text2DSource must therefore be
            // non-null at this point.
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            // Worked example: for an 800x600 source, min is 600. With maxScaleRatio 20,
            // minScaleRatio 60 and scaleRatio 30, the sizes become 30, 10 and 20. A zero ratio
            // divides the float to infinity rather than throwing.
            float min = Math.Min(source.Width, source.Height);
            float particleMaxScale = min / maxScaleRatio;
            float particleMinScale = min / minScaleRatio;
            float particleScaleValue = min / scaleRatio;
            // This writes a static value on the Emitter type, so it affects every emitter, not
            // just this editor's. It is derived from width alone: an 800-wide source with
            // velocityRatio 400 gives 2.
            ProjectMercury.Emitters.Emitter.VelocityRatio = source.Width / velocityRatio;
            Rectanglef renderRect = PlatformSpec.CompRect;
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }

            // IsSaveResultAfterBack is on and IsSaveParticleTouchUp is off. The three computed
            // sizes and the particle names are handed over here.
            particleComp = new ParticleComp(Game,
              renderRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius,
                IsSaveResultAfterBack = true,
                IsSaveParticleTouchUp = false,
                Particles = particles,
                 ParticleMaxScale= particleMaxScale,
                  ParticleMinScale = particleMinScale,
                 ParticleScaleValue = particleScaleValue
            };
            Game.Components.Add(particleComp);
            // Unlike the earlier editors, Initialize runs here before the OK and Cancel handlers
            // are attached.
            particleComp.Initialize();

            particleComp.OkButton.Clicked += ParticleCompOkButton_Clicked;
            particleComp.CancelButton.Clicked += ParticleCompCancelButton_Clicked;
            if (IsDemo)
            {
                AddTouchMacroComp(particleComp.Clean, macroName, renderRect, scale, particleComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for the particle editor. It follows the shared teardown and reports a modified image
        /// on the main-menu path.
        /// </summary>
        private void ParticleCompOkButton_Clicked(object sender, EventArgs e)
        {
            particleComp.OkButton.Clicked -= ParticleCompOkButton_Clicked;
            particleComp.CancelButton.Clicked -= ParticleCompCancelButton_Clicked;
            particleComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the particle editor. It reports IsImageModified = false on the main-menu
        /// path.
        /// </summary>
        private void ParticleCompCancelButton_Clicked(object sender, EventArgs e)
        {
            particleComp.OkButton.Clicked -= ParticleCompOkButton_Clicked;
            particleComp.CancelButton.Clicked -= ParticleCompCancelButton_Clicked;
            particleComp = null;
            if (IsDemo)
            {
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();

                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Private opener for the blend editor. It has the same source and demo handling as the
        /// others, and it uses a white brush with a rectangular scale frame.
        /// </summary>
        private void StartBlenderComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);
            Rectanglef renderRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                renderRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // FrameDistance is 15 times PlatformSpec.Scale, as in the signature editor, and scale
            // is limited to 1 through PlatformSpec.MaxScale.
            blendComp = new BlenderComp(Game, renderRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                FrameType = FrameTypes.Rectangle,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                BrushColor = Color.White,
                ScaleArrowColor = PlatformSpec.ScaleArrowColor,
                ScaleFrameColor = PlatformSpec.ScaleFrameColor,
                FrameDistance = 15 * PlatformSpec.Scale,
                MinScale = 1,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1
            };
            // Here Initialize runs first, then the handlers are attached, and only then is the
            // component added to Game.Components. That is the reverse of the lighting editor's
            // order.
            blendComp.Initialize();

            blendComp.OkButton.Clicked += BlenderCompOkButton_Clicked;
            blendComp.CancelButton.Clicked += BlenderCompCancelButton_Clicked;
            Game.Components.Add(blendComp);
            if (IsDemo)
            {
                // In demo mode the macro is attached to the blend editor's Clean method and Cancel
                // button, using the demo rectangle and scale.
                AddTouchMacroComp(blendComp.Clean, macroName, renderRect, scale, blendComp.CancelButton);
            }
        }
    }
}
