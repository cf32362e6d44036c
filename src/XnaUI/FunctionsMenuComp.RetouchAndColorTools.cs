/*
 * Opens each retouching and color tool as its own game component and routes its OK and Cancel
 * buttons back into the menu flow. Every Start method runs the same steps. It closes the menu and
 * picks a texture and rectangle: the help image in the GetDemoRect rectangle and scale when a help
 * image is passed, otherwise Text2DSource in PlatformSpec.CompRect. It then builds the tool, adds
 * it to Game.Components, hooks both buttons, calls Initialize, and in demo mode attaches a touch
 * macro. The shared IsDemo field set at start is read again by the click handlers, so it has to
 * stay unchanged while a tool is open. Each handler unhooks both buttons and drops the tool field.
 * It then either fades the macro and raises GotoFunctionMenu, or raises GotoMainMenu with
 * IsImageModified true for OK and false for Cancel, clearing the delegates only once an event was
 * raised.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// 容纳多个函数菜单的的组件
    /// </summary>
    public partial class FunctionsMenuComp : DrawableGameComponent
    {
        #region 加减光界面
        /// <summary>
        /// With helpImage left null, the tool edits Text2DSource inside PlatformSpec.CompRect. With
        /// a help image, the tool runs as a demo in the rectangle and scale from GetDemoRect and
        /// replays the touch macro named by macroName. The menu is told to close before the tool is
        /// built.
        /// </summary>
        public void StartDodgeBurnComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            // IsDemo is a shared field rather than a local because the OK and Cancel handlers read
            // it again when a button is clicked; starting another tool before this one closes
            // would overwrite it.
            IsDemo = helpImage != null;
            // texture2d has to be a variable because it is passed by ref to the constructor; a
            // property such as Text2DSource cannot be passed by ref.
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            // Outside demo mode no macro is created, so scale keeps its default of 1 and compRect
            // stays PlatformSpec.CompRect.
            float scale = 1;
            if (IsDemo)
            {
                // GetDemoRect returns the demo rectangle and its scale together, and both are then
                // used for the tool and for the macro.
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // IsDisposeSourceAfterUnload is true only in the help-image case, never for
            // Text2DSource. CornerRadius from PlatformSpec is set on every tool in this file
            // except defocus and reshape.
            dodgeBurnComp = new DodgeBurnComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            // Adding the tool to Game.Components registers it with the game loop; Initialize is
            // then called explicitly once the button handlers are attached.
            Game.Components.Add(dodgeBurnComp);
            // Both handlers are attached here, and whichever of them fires first removes both, so
            // only one of the two leave paths runs for each opened tool.
            dodgeBurnComp.OkButton.Clicked += DodgeBurnCompOkButton_Clicked;
            dodgeBurnComp.CancelButton.Clicked += DodgeBurnCompCancelButton_Clicked;
            dodgeBurnComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                // The macro gets the tool's Clean method, the same compRect and scale the tool
                // uses, and the tool's CancelButton; both handlers later close it with
                // macro.FadeCloseAnimation.
                AddTouchMacroComp(dodgeBurnComp.Clean, macroName, compRect, scale, dodgeBurnComp.CancelButton);
            }
        }
        /// <summary>
        /// OK leave path: detach both button handlers, drop the dodgeBurnComp reference, then let
        /// the current value of IsDemo decide where to navigate.
        /// </summary>
        private void DodgeBurnCompOkButton_Clicked(object sender, EventArgs e)
        {
            dodgeBurnComp.OkButton.Clicked -= DodgeBurnCompOkButton_Clicked;
            dodgeBurnComp.CancelButton.Clicked -= DodgeBurnCompCancelButton_Clicked;
            // Only this menu's reference is cleared; nothing here removes the component from
            // Game.Components or disposes it.
            dodgeBurnComp = null;
            if (IsDemo)
            {
                // macro is dereferenced without a null check, so in demo mode it must hold the
                // touch macro added when this tool was started.
                macro.FadeCloseAnimation();
                // Navigation and ClearAllDelegatesOfTheEventHandler both run only when the event
                // has a subscriber; with none, nothing is raised and the delegates stay as they
                // are.
                if (GotoFunctionMenu != null)
                {
                    // The demo returns to the function menu with null event arguments, since there
                    // is no edit result to report.
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // Outside demo mode, OK reports IsImageModified true, so the main menu can
                    // treat the picture as changed; the Cancel handler raises the same event with
                    // false.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    // The clearing call comes after the raise, so the current subscribers are
                    // notified before their delegates are removed.
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel repeats the OK handler step for step; the only difference is IsImageModified
        /// false in the non-demo branch.
        /// </summary>
        private void DodgeBurnCompCancelButton_Clicked(object sender, EventArgs e)
        {
            dodgeBurnComp.OkButton.Clicked -= DodgeBurnCompOkButton_Clicked;
            dodgeBurnComp.CancelButton.Clicked -= DodgeBurnCompCancelButton_Clicked;
            dodgeBurnComp = null;
            // In demo mode Cancel and OK end the same way: the macro fades out and the function
            // menu is shown.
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
                    // Example: opening dodge and burn on a real photo (no help image) and pressing
                    // Cancel lands here, and the main menu receives IsImageModified false.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 背景界面
        /// <summary>
        /// Runs the same order as StartDodgeBurnComp: close the menu; choose texture, rectangle and
        /// scale; build; register; hook the buttons; initialize; and add the macro only in demo
        /// mode.
        /// </summary>
        public void StartDefocusComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            // Set before the component is built so that the demo rectangle, the IsDemo property
            // and the dispose flag below all agree.
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // The defocus tool is set up with a fade animation on init, transparent backgrounds, a
            // white brush and a red scale frame. Its scale is limited to 1 up to
            // PlatformSpec.MaxScale. It gets no CornerRadius.
            defocusComp = new DefocusComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                BrushColor = Color.White,
                ScaleFrameColor = Color.Red,
                MinScale = 1,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1
            };
            Game.Components.Add(defocusComp);
            defocusComp.OkButton.Clicked += DefocusCompOkButton_Clicked;
            defocusComp.CancelButton.Clicked += DefocusCompCancelButton_Clicked;
            // Initialize runs after every property in the object initializer above has been
            // assigned, so the fade and color settings are already in place.
            defocusComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                // Demo mode only: the macro is bound to defocusComp's own Clean method and
                // CancelButton, with the demo rectangle and scale.
                AddTouchMacroComp(defocusComp.Clean, macroName, compRect, scale, defocusComp.CancelButton);
            }
        }
        /// <summary>
        /// Same rules as the dodge and burn OK handler, with defocusComp instead: unhook both
        /// buttons, drop the reference, then route by IsDemo.
        /// </summary>
        private void DefocusCompOkButton_Clicked(object sender, EventArgs e)
        {
            defocusComp.OkButton.Clicked -= DefocusCompOkButton_Clicked;
            defocusComp.CancelButton.Clicked -= DefocusCompCancelButton_Clicked;
            defocusComp = null;
            // IsDemo is read at click time, not captured when the tool opened, so it reflects the
            // last Start call.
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
                    // A confirmed defocus edit is reported to the main menu as modified.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel path for defocus. Because each handler detaches both, a later click on either
        /// button no longer reaches this class.
        /// </summary>
        private void DefocusCompCancelButton_Clicked(object sender, EventArgs e)
        {
            defocusComp.OkButton.Clicked -= DefocusCompOkButton_Clicked;
            defocusComp.CancelButton.Clicked -= DefocusCompCancelButton_Clicked;
            defocusComp = null;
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
                    // Cancelling defocus outside demo mode reports IsImageModified false, so the
                    // main menu can keep the picture as it was.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 重塑界面
        /// <summary>
        /// Same opening sequence as StartDefocusComp, including the fade on init, the transparent
        /// backgrounds and the 1 to PlatformSpec.MaxScale scale range.
        /// </summary>
        public void StartReShapeComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // Unlike defocus, reshape takes its scale arrow and frame colors from PlatformSpec and
            // sets FrameDistance to 0.
            reShapeComp = new ReShapeComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ScaleArrowColor = PlatformSpec.ScaleArrowColor,
                ScaleFrameColor = PlatformSpec.ScaleFrameColor,
                ControlBgColor = Color.Transparent,
                FrameDistance = 0,
                MinScale = 1,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1
            };
            Game.Components.Add(reShapeComp);
            reShapeComp.OkButton.Clicked += ReShapeCompOkButton_Clicked;
            reShapeComp.CancelButton.Clicked += ReShapeCompCancelButton_Clicked;
            reShapeComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                // The reshape macro shares reShapeComp's Clean method and CancelButton, matching
                // the pattern used by every tool here.
                AddTouchMacroComp(reShapeComp.Clean, macroName, compRect, scale, reShapeComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for reshape: after unhooking, reShapeComp becomes null, so this handler must not run
        /// again until StartReShapeComp has built a new tool.
        /// </summary>
        private void ReShapeCompOkButton_Clicked(object sender, EventArgs e)
        {
            reShapeComp.OkButton.Clicked -= ReShapeCompOkButton_Clicked;
            reShapeComp.CancelButton.Clicked -= ReShapeCompCancelButton_Clicked;
            reShapeComp = null;
            if (IsDemo)
            {
                // Demo reshape ends by fading the finger macro before switching back to the
                // function menu.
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
                    // Reshape changes confirmed with OK arrive at the main menu with
                    // IsImageModified true.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for reshape mirrors the OK handler and reports false outside demo mode.
        /// </summary>
        private void ReShapeCompCancelButton_Clicked(object sender, EventArgs e)
        {
            reShapeComp.OkButton.Clicked -= ReShapeCompOkButton_Clicked;
            reShapeComp.CancelButton.Clicked -= ReShapeCompCancelButton_Clicked;
            reShapeComp = null;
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
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 局部上色
        /// <summary>
        /// Color splash uses the plain setup shared with dodge and burn: no fade on init or scale
        /// range, only CornerRadius from PlatformSpec.
        /// </summary>
        public void StartColorSplashComponent(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            // As in every Start method, a non-null helpImage alone switches on demo mode;
            // macroName is only used in that case.
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // colorSplashComp receives the texture by ref, together with the chosen compRect,
            // which is PlatformSpec.CompRect unless a help image switched to the demo rectangle.
            colorSplashComp = new ColorSplashComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            Game.Components.Add(colorSplashComp);
            colorSplashComp.OkButton.Clicked += ColorSplashCompOkButton_Clicked;
            colorSplashComp.CancelButton.Clicked += ColorSplashCompCancelButton_Clicked;
            colorSplashComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                // The color splash macro gets the same compRect and scale the tool was built with,
                // so both use one layout.
                AddTouchMacroComp(colorSplashComp.Clean, macroName, compRect, scale, colorSplashComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for color splash follows the same detach, null and route steps as the dodge and burn
        /// handler.
        /// </summary>
        private void ColorSplashCompOkButton_Clicked(object sender, EventArgs e)
        {
            colorSplashComp.OkButton.Clicked -= ColorSplashCompOkButton_Clicked;
            colorSplashComp.CancelButton.Clicked -= ColorSplashCompCancelButton_Clicked;
            colorSplashComp = null;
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
                    // A confirmed color splash is reported as a modified image.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for color splash: same steps as OK, with IsImageModified false in the non-demo
        /// branch.
        /// </summary>
        private void ColorSplashCompCancelButton_Clicked(object sender, EventArgs e)
        {
            colorSplashComp.OkButton.Clicked -= ColorSplashCompOkButton_Clicked;
            colorSplashComp.CancelButton.Clicked -= ColorSplashCompCancelButton_Clicked;
            colorSplashComp = null;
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
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 红眼界面
        /// <summary>
        /// Opens the red-eye tool with the same steps and the same CornerRadius-only setup as color
        /// splash.
        /// </summary>
        public void StartRedEyeComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // redEyeComp holds the new tool until one of its two buttons is clicked.
            redEyeComp = new RedEyeComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            Game.Components.Add(redEyeComp);
            redEyeComp.OkButton.Clicked += RedEyeCompOkButton_Clicked;
            redEyeComp.CancelButton.Clicked += RedEyeCompCancelButton_Clicked;
            redEyeComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                AddTouchMacroComp(redEyeComp.Clean, macroName, compRect, scale, redEyeComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for red-eye: redEyeComp is set to null after the handlers are removed, because the -=
        /// lines still need the live reference.
        /// </summary>
        private void RedEyeCompOkButton_Clicked(object sender, EventArgs e)
        {
            redEyeComp.OkButton.Clicked -= RedEyeCompOkButton_Clicked;
            redEyeComp.CancelButton.Clicked -= RedEyeCompCancelButton_Clicked;
            redEyeComp = null;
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
                    // Red-eye edits accepted with OK are passed on as modified.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for red-eye reports IsImageModified false outside demo mode and otherwise matches
        /// the OK handler.
        /// </summary>
        private void RedEyeCompCancelButton_Clicked(object sender, EventArgs e)
        {
            redEyeComp.OkButton.Clicked -= RedEyeCompOkButton_Clicked;
            redEyeComp.CancelButton.Clicked -= RedEyeCompCancelButton_Clicked;
            redEyeComp = null;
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
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 通道混合
        /// <summary>
        /// StarChannelMixerComp opens the channel mixer the same way as the other tools set up with
        /// CornerRadius; a given helpImage turns it into a demo driven by macroName.
        /// </summary>
        public void StarChannelMixerComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // The channel mixer is built with the texture by ref and the rectangle chosen above,
            // which is the demo one only when IsDemo is true.
            channelMixerComp = new ChannelMixerComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            Game.Components.Add(channelMixerComp);
            channelMixerComp.OkButton.Clicked += ChannelMixerCompOkButton_Clicked;
            channelMixerComp.CancelButton.Clicked += ChannelMixerCompCancelButton_Clicked;
            channelMixerComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                AddTouchMacroComp(channelMixerComp.Clean, macroName, compRect, scale, channelMixerComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for the channel mixer: unhook, drop channelMixerComp, then go to the function menu in
        /// demo mode or the main menu otherwise.
        /// </summary>
        private void ChannelMixerCompOkButton_Clicked(object sender, EventArgs e)
        {
            channelMixerComp.OkButton.Clicked -= ChannelMixerCompOkButton_Clicked;
            channelMixerComp.CancelButton.Clicked -= ChannelMixerCompCancelButton_Clicked;
            channelMixerComp = null;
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
                    // A confirmed channel mix tells the main menu the image was modified.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for the channel mixer reports false outside demo mode.
        /// </summary>
        private void ChannelMixerCompCancelButton_Clicked(object sender, EventArgs e)
        {
            channelMixerComp.OkButton.Clicked -= ChannelMixerCompOkButton_Clicked;
            channelMixerComp.CancelButton.Clicked -= ChannelMixerCompCancelButton_Clicked;
            channelMixerComp = null;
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
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 锐化
        /// <summary>
        /// Opens the sharpen tool; the sharpenComp field holds a SharpenCompModMix instance built
        /// with the usual texture, rectangle and CornerRadius.
        /// </summary>
        public void StartSharpenComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            sharpenComp = new SharpenCompModMix(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            Game.Components.Add(sharpenComp);
            // The handler names added here with += must be the same methods removed with -= in
            // both handlers, or the buttons would keep calling them after the tool is closed.
            sharpenComp.OkButton.Clicked += SharpenCompCompOkButton_Clicked;
            sharpenComp.CancelButton.Clicked += SharpenCompCompCancelButton_Clicked;
            sharpenComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                AddTouchMacroComp(sharpenComp.Clean, macroName, compRect, scale, sharpenComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for sharpen follows the shared leave path: unhook both, drop sharpenComp, then route
        /// by IsDemo.
        /// </summary>
        private void SharpenCompCompOkButton_Clicked(object sender, EventArgs e)
        {
            sharpenComp.OkButton.Clicked -= SharpenCompCompOkButton_Clicked;
            sharpenComp.CancelButton.Clicked -= SharpenCompCompCancelButton_Clicked;
            sharpenComp = null;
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
                    // A confirmed sharpen is reported with IsImageModified true.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for sharpen matches the OK handler except that the main menu receives
        /// IsImageModified false.
        /// </summary>
        private void SharpenCompCompCancelButton_Clicked(object sender, EventArgs e)
        {
            sharpenComp.OkButton.Clicked -= SharpenCompCompOkButton_Clicked;
            sharpenComp.CancelButton.Clicked -= SharpenCompCompCancelButton_Clicked;
            sharpenComp = null;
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
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region HDR界面
        /// <summary>
        /// Opens the HDR tool with the same steps and CornerRadius-only setup as the other plain
        /// tools.
        /// </summary>
        public void StartHDRComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // hdrComp keeps the tool reference for the two button handlers, which clear it when
            // either button is clicked.
            hdrComp = new HdrComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            Game.Components.Add(hdrComp);
            hdrComp.OkButton.Clicked += HdrCompCompOkButton_Clicked;
            hdrComp.CancelButton.Clicked += HdrCompCompCancelButton_Clicked;
            hdrComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                AddTouchMacroComp(hdrComp.Clean, macroName, compRect, scale, hdrComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for HDR: both handlers are removed before hdrComp is nulled, then IsDemo chooses the
        /// target menu.
        /// </summary>
        private void HdrCompCompOkButton_Clicked(object sender, EventArgs e)
        {
            hdrComp.OkButton.Clicked -= HdrCompCompOkButton_Clicked;
            hdrComp.CancelButton.Clicked -= HdrCompCompCancelButton_Clicked;
            hdrComp = null;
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
                    // HDR edits confirmed with OK are passed on as modified.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for HDR reports IsImageModified false outside demo mode and otherwise behaves
        /// like OK.
        /// </summary>
        private void HdrCompCompCancelButton_Clicked(object sender, EventArgs e)
        {
            hdrComp.OkButton.Clicked -= HdrCompCompOkButton_Clicked;
            hdrComp.CancelButton.Clicked -= HdrCompCompCancelButton_Clicked;
            hdrComp = null;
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
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 亮部阴部界面
        /// <summary>
        /// Opens the highlights and shadows tool with the shared steps; in demo mode the help image
        /// and the GetDemoRect layout replace the real image and PlatformSpec.CompRect.
        /// </summary>
        public void StartHighLightShadowsComp(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // highlightsShadowsComp is built like the other CornerRadius tools, with the dispose
            // flag set only for the help image.
            highlightsShadowsComp = new HighlightsShadowsComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            Game.Components.Add(highlightsShadowsComp);
            highlightsShadowsComp.OkButton.Clicked += HighlightsShadowsCompOkButton_Clicked;
            highlightsShadowsComp.CancelButton.Clicked += HighlightsShadowsCompCancelButton_Clicked;
            highlightsShadowsComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                AddTouchMacroComp(highlightsShadowsComp.Clean, macroName, compRect, scale, highlightsShadowsComp.CancelButton);
            }
        }
        /// <summary>
        /// OK for highlights and shadows: detach both handlers, drop the reference, then navigate
        /// by IsDemo.
        /// </summary>
        private void HighlightsShadowsCompOkButton_Clicked(object sender, EventArgs e)
        {
            highlightsShadowsComp.OkButton.Clicked -= HighlightsShadowsCompOkButton_Clicked;
            highlightsShadowsComp.CancelButton.Clicked -= HighlightsShadowsCompCancelButton_Clicked;
            highlightsShadowsComp = null;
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
                    // A confirmed highlights and shadows edit reaches the main menu as modified.
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = true
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        /// <summary>
        /// Cancel for highlights and shadows ends like OK but reports IsImageModified false outside
        /// demo mode.
        /// </summary>
        private void HighlightsShadowsCompCancelButton_Clicked(object sender, EventArgs e)
        {
            highlightsShadowsComp.OkButton.Clicked -= HighlightsShadowsCompOkButton_Clicked;
            highlightsShadowsComp.CancelButton.Clicked -= HighlightsShadowsCompCancelButton_Clicked;
            highlightsShadowsComp = null;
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
                    GotoMainMenu(this, new ImageEventArgs
                    {
                        IsImageModified = false
                    });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion

        #region 自然饱和度
        /// <summary>
        /// Opens the vibrance tool with the same steps as the other tools set up with CornerRadius.
        /// </summary>
        public void StartVibranceComponent(Texture2D helpImage = null, string macroName = "")
        {
            //关闭菜单界面
            StartCloseAnimation(true);

            //参数
            Rectanglef compRect = PlatformSpec.CompRect;
            IsDemo = helpImage != null;
            Texture2D texture2d = null;
            if (IsDemo)
            {
                texture2d = helpImage;
            }
            else
            {
                texture2d = Text2DSource;
            }
            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                compRect = tuple.Item1;
                scale = tuple.Item2;
            }
            // vibranceComp is built with the texture by ref, the chosen rectangle and the
            // IsDemo-dependent dispose flag.
            vibranceComp = new VibranceComp(Game, compRect, ref texture2d)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                CornerRadius = PlatformSpec.ItemsCornerRadius
            };
            Game.Components.Add(vibranceComp);
            // As with every tool, these handlers are attached before Initialize is called.
            vibranceComp.OkButton.Clicked += VibranceCompOkButton_Clicked;
            vibranceComp.CancelButton.Clicked += VibranceCompCancelButton_Clicked;
            vibranceComp.Initialize();
            if (IsDemo)//当前是演示视频播放界面,然后添加手指操作动画
            {
                // Demo mode only: the macro drives vibranceComp through its Clean method and
                // CancelButton at the demo scale.
                AddTouchMacroComp(vibranceComp.Clean, macroName, compRect, scale, vibranceComp.CancelButton);
            }
        } 
        #endregion
    }
}
