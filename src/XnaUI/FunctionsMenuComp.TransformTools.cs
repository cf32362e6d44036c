/*
 * Opens one of nine image tools (stretch, fluid, crop, perspective, rotate, polar coordinates,
 * kaleidoscope, straighten, square fit) and routes the user's OK or Cancel back out of it. Each
 * Start method begins closing this menu and picks its input texture: Text2DSource for real
 * editing, or a tutorial help image. It then builds the tool, adds it to Game.Components, wires
 * its two buttons and initializes it. The shared IsDemo field, set at start and read later by the
 * click handlers, decides whether control goes to GotoFunctionMenu for a tutorial or to
 * GotoMainMenu with an ImageEventArgs saying whether the image changed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;
using Microsoft.Xna.Framework.Input;

namespace XnaUI
{
    public partial class FunctionsMenuComp : DrawableGameComponent
    {
        /// <summary>
        /// Launches the stretch tool. A non-null helpImage switches on demo mode: the tool edits
        /// that image inside the area returned by GetDemoRect, and a touch macro named macroName is
        /// attached. With the default null, the tool edits Text2DSource inside
        /// PlatformSpec.CompRect and macroName is never used.
        /// </summary>
        public void StartStretchComp(Texture2D helpImage = null, string macroName = "")
        {
            // This menu's close animation is started before the tool exists; the tool itself is
            // built with IsInitWithFadeAnimation set, so both transitions run together.
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // IsDemo is a class field, not a local, because the OK and Cancel handlers read it
            // later to pick a destination. Any non-null helpImage counts as demo.
            IsDemo = (helpImage != null);
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            // demoScale stays 1 outside demo mode and is only ever passed on to AddTouchMacroComp.
            float demoScale = 1f;
            if (IsDemo)
            {
                // GetDemoRect supplies both the area and the scale in one tuple; for example, a
                // result of (rect, 0.5f) places the tool in rect and gives the macro 0.5.
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // source is passed by ref, so the constructor may reassign the local, which this
            // method does not read again. Unlike the other eight tools, this one sets LineColor
            // and leaves BgColor at its default. IsDisposeSourceAfterUnload equals IsDemo, so the
            // flag is set only for a help image and never for Text2DSource.
            stretchComp = new StretchComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                ControlBgColor = Color.Transparent,
                LineColor = PlatformSpec.UIThumbColorDark,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };

            // OkButton and CancelButton are read before Initialize runs, so the code relies on
            // them existing right after construction.
            Game.Components.Add(stretchComp);
            // Whichever handler fires first removes both subscriptions, so each stretch session
            // gets a single OK or Cancel response.
            stretchComp.OkButton.Clicked += StretchCompOkButton_Clicked;
            stretchComp.CancelButton.Clicked += StretchCompCancelButton_Clicked;

            stretchComp.Initialize();


            // Tutorial Macro
            if (IsDemo)
            {
                // The tutorial macro receives the tool's Clean method, the same rect and scale the
                // tool was placed with, and the tool's Cancel button.
                AddTouchMacroComp(stretchComp.Clean, macroName, compRect, demoScale, stretchComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the stretch session. It unhooks both handlers and drops the reference. It then
        /// returns to the function menu in demo mode, or otherwise tells the main menu that the
        /// image was modified.
        /// </summary>
        private void StretchCompOkButton_Clicked(object sender, EventArgs e)
        {
            // Unsubscribing has to happen before the field is nulled. Otherwise a later click on
            // either button would reach a handler that dereferences a null stretchComp.
            stretchComp.OkButton.Clicked -= StretchCompOkButton_Clicked;
            stretchComp.CancelButton.Clicked -= StretchCompCancelButton_Clicked;

            // Only this menu's reference is cleared; this method does not remove the component
            // from Game.Components.
            stretchComp = null;
            // IsDemo still holds the value written by StartStretchComp, unless another Start
            // method in this class ran in between and overwrote it.
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                // If nothing is subscribed to GotoFunctionMenu, the demo path does nothing more
                // and the delegates are not cleared.
                if (GotoFunctionMenu != null)
                {
                    // The tutorial path passes null rather than an EventArgs instance, so its
                    // listeners cannot rely on the argument.
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // IsImageModified = true on OK; the Cancel handler sends false on the same path,
                // which is the only way a listener can tell the two apart.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                // The clear runs after the invoke, so the navigating listener has already executed
                // by the time the delegates are dropped.
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel mirrors the OK handler step for step. The tutorial path is identical; only the
        /// IsImageModified value on the main-menu path differs.
        /// </summary>
        private void StretchCompCancelButton_Clicked(object sender, EventArgs e)
        {
            stretchComp.OkButton.Clicked -= StretchCompOkButton_Clicked;
            stretchComp.CancelButton.Clicked -= StretchCompCancelButton_Clicked;

            stretchComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false reports that the stretch session ended without changing the image.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Same sequence as StartStretchComp, applied to the fluid tool. This tool also sets
        /// BgColor to transparent and has no LineColor.
        /// </summary>
        public void StartFluidComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // A later call to any Start method in this class overwrites this flag before the fluid
            // handlers read it.
            IsDemo = (helpImage != null);

            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // MinScale 1 and MaxScale from PlatformSpec give the same scale bounds that every tool
            // here receives. FadeAnimDuralation is 1 in all nine.
            fluidComp = new FluidComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            // Adding the tool to Game.Components is what keeps it in the game's update and draw
            // cycle after this method returns.
            Game.Components.Add(fluidComp);
            fluidComp.OkButton.Clicked += FluidCompOkButton_Clicked;
            fluidComp.CancelButton.Clicked += FluidCompCancelButton_Clicked;

            // Initialize is called explicitly, after the handlers are attached, so a button event
            // raised during initialization would already reach this menu.
            fluidComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                // In demo mode the macro is tied to the fluid tool's Clean method and Cancel
                // button; outside demo mode no macro is created and macroName is ignored.
                AddTouchMacroComp(fluidComp.Clean, macroName, compRect, demoScale, fluidComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the fluid tool. It follows the same unhook, null and navigate order as the other
        /// handlers.
        /// </summary>
        private void FluidCompOkButton_Clicked(object sender, EventArgs e)
        {
            fluidComp.OkButton.Clicked -= FluidCompOkButton_Clicked;
            fluidComp.CancelButton.Clicked -= FluidCompCancelButton_Clicked;

            // After this line, fluidComp is null until StartFluidComp runs again.
            fluidComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // The main menu learns the image changed only through this flag; no texture is
                // passed along with the event.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel for the fluid tool. It differs from OK only in the IsImageModified value sent on
        /// the main-menu path.
        /// </summary>
        private void FluidCompCancelButton_Clicked(object sender, EventArgs e)
        {
            fluidComp.OkButton.Clicked -= FluidCompOkButton_Clicked;
            fluidComp.CancelButton.Clicked -= FluidCompCancelButton_Clicked;

            fluidComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false here is the only signal the main menu gets that the fluid edit was
                // abandoned.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Starts the crop tool with the same demo and normal branches as the other Start methods,
        /// including a transparent BgColor.
        /// </summary>
        public void StartCropComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // In demo mode the crop tool works on the help image, so the user's Text2DSource is
            // not handed to it at all.
            IsDemo = (helpImage != null);

            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                // The demo rect replaces PlatformSpec.CompRect both for the tool and for the macro
                // passed below, so the two stay aligned.
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // IsDisposeSourceAfterUnload follows IsDemo, set only when source is the help image.
            cropComp = new CropComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            Game.Components.Add(cropComp);
            cropComp.OkButton.Clicked += CropCompOkButton_Clicked;
            cropComp.CancelButton.Clicked += CropCompCancelButton_Clicked;

            // The handlers are attached before Initialize, the same order every Start method here
            // uses.
            cropComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                // The macro gets cropComp.CancelButton, the same button whose Clicked event this
                // menu handles.
                AddTouchMacroComp(cropComp.Clean, macroName, compRect, demoScale, cropComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the crop tool. It runs no check on the crop result before leaving.
        /// </summary>
        private void CropCompOkButton_Clicked(object sender, EventArgs e)
        {
            cropComp.OkButton.Clicked -= CropCompOkButton_Clicked;
            cropComp.CancelButton.Clicked -= CropCompCancelButton_Clicked;

            // The reference is dropped only after both subscriptions are removed, because those
            // removals need cropComp to be non-null.
            cropComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // true tells the main menu that the image was changed by cropping.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel for the crop tool. It performs the same unhook and null steps, then navigates
        /// with IsImageModified = false on the main-menu path.
        /// </summary>
        private void CropCompCancelButton_Clicked(object sender, EventArgs e)
        {
            cropComp.OkButton.Clicked -= CropCompOkButton_Clicked;
            cropComp.CancelButton.Clicked -= CropCompCancelButton_Clicked;

            cropComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false marks the crop session as abandoned for the main menu.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Starts the perspective tool. Its set-up matches the other tools, but its OK handler can
        /// refuse to close.
        /// </summary>
        public void StartPerspectiveComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // Set here and read by both perspective handlers, including an OK click that gets
            // ignored.
            IsDemo = (helpImage != null);

            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // Configured exactly like the crop, rotate and other non-stretch tools: transparent
            // backgrounds, scale from 1 to PlatformSpec.MaxScale, and a fade of 1.
            perspectiveComp = new PerspectiveComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            Game.Components.Add(perspectiveComp);
            perspectiveComp.OkButton.Clicked += PerspectiveCompOkButton_Clicked;
            perspectiveComp.CancelButton.Clicked += PerspectiveCompCancelButton_Clicked;

            // Initialize runs with both handlers already attached.
            perspectiveComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                // In demo mode the tutorial macro is bound to perspectiveComp.Clean and its Cancel
                // button.
                AddTouchMacroComp(perspectiveComp.Clean, macroName, compRect, demoScale, perspectiveComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the perspective tool. It is the only OK handler here that can return without
        /// closing the session.
        /// </summary>
        private void PerspectiveCompOkButton_Clicked(object sender, EventArgs e)
        {
            // If PerspectiveComp.IsSuccess is false, the click is ignored. Both handlers stay
            // attached, perspectiveComp keeps its reference, and no navigation happens, so the
            // user can press OK again or cancel. IsSuccess is read from the type, not from this
            // instance.
            if (!PerspectiveComp.IsSuccess)
            {
                return;
            }
            perspectiveComp.OkButton.Clicked -= PerspectiveCompOkButton_Clicked;
            perspectiveComp.CancelButton.Clicked -= PerspectiveCompCancelButton_Clicked;

            // This point is reached only when IsSuccess was true, so the session ends here.
            perspectiveComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // true is sent only after the IsSuccess check has passed.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel has no IsSuccess check, so it always ends the perspective session, whatever that
        /// flag holds.
        /// </summary>
        private void PerspectiveCompCancelButton_Clicked(object sender, EventArgs e)
        {
            perspectiveComp.OkButton.Clicked -= PerspectiveCompOkButton_Clicked;
            perspectiveComp.CancelButton.Clicked -= PerspectiveCompCancelButton_Clicked;

            perspectiveComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false reports that the perspective edit was discarded.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Starts the rotate tool through the same choose-source, build, add, wire and initialize
        /// sequence.
        /// </summary>
        public void StartRotateComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // The rotate handlers later branch on this value: the function menu in demo mode,
            // otherwise the main menu.
            IsDemo = (helpImage != null);

            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                // GetDemoRect is called only in demo mode; in normal mode compRect stays
                // PlatformSpec.CompRect.
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // In normal mode the tool works on Text2DSource through the ref parameter.
            // IsDisposeSourceAfterUnload is false in that case.
            rotateComp = new RotateComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            Game.Components.Add(rotateComp);
            rotateComp.OkButton.Clicked += RotateCompOkButton_Clicked;
            rotateComp.CancelButton.Clicked += RotateCompCancelButton_Clicked;

            // As in every Start method, the buttons are hooked before Initialize.
            rotateComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                AddTouchMacroComp(rotateComp.Clean, macroName, compRect, demoScale, rotateComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the rotate tool. It closes unconditionally, unlike the perspective OK handler.
        /// </summary>
        private void RotateCompOkButton_Clicked(object sender, EventArgs e)
        {
            rotateComp.OkButton.Clicked -= RotateCompOkButton_Clicked;
            rotateComp.CancelButton.Clicked -= RotateCompCancelButton_Clicked;

            // From here on, rotateComp is null, and any other method in this class that reads it
            // must handle that.
            rotateComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // true tells the main menu the rotation changed the image.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel for the rotate tool. It matches OK except for the false flag on the main-menu
        /// path.
        /// </summary>
        private void RotateCompCancelButton_Clicked(object sender, EventArgs e)
        {
            rotateComp.OkButton.Clicked -= RotateCompOkButton_Clicked;
            rotateComp.CancelButton.Clicked -= RotateCompCancelButton_Clicked;

            rotateComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false means the main menu is told the rotation left the image unchanged.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Starts the polar-coordinate tool with the same demo and normal handling as the other
        /// tools.
        /// </summary>
        public void StartPolarCoordComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // A non-null helpImage makes this a tutorial run; the handlers then go to
            // GotoFunctionMenu instead of GotoMainMenu.
            IsDemo = (helpImage != null);
            
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // The tool receives compRect after any demo override, so the tool and the macro share
            // one area.
            polarCoordComp = new PolarCoordComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            Game.Components.Add(polarCoordComp);
            polarCoordComp.OkButton.Clicked += PolarCoordCompOkButton_Clicked;
            polarCoordComp.CancelButton.Clicked += PolarCoordCompCancelButton_Clicked;

            // Initialize follows Game.Components.Add and the two subscriptions, in that order.
            polarCoordComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                // The macro is created only for tutorial runs, after the tool has been
                // initialized.
                AddTouchMacroComp(polarCoordComp.Clean, macroName, compRect, demoScale, polarCoordComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the polar-coordinate tool. It unhooks both handlers, drops the reference, then
        /// navigates.
        /// </summary>
        private void PolarCoordCompOkButton_Clicked(object sender, EventArgs e)
        {
            polarCoordComp.OkButton.Clicked -= PolarCoordCompOkButton_Clicked;
            polarCoordComp.CancelButton.Clicked -= PolarCoordCompCancelButton_Clicked;

            // Nulling happens before navigation, so listeners that run inside the invoke below
            // already see polarCoordComp as null.
            polarCoordComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // true signals a modified image to the main menu.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel for the polar-coordinate tool, identical to OK apart from the flag value.
        /// </summary>
        private void PolarCoordCompCancelButton_Clicked(object sender, EventArgs e)
        {
            polarCoordComp.OkButton.Clicked -= PolarCoordCompOkButton_Clicked;
            polarCoordComp.CancelButton.Clicked -= PolarCoordCompCancelButton_Clicked;

            polarCoordComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false tells the main menu to treat the image as unchanged.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Starts the kaleidoscope tool, following the same pattern as the tools above.
        /// </summary>
        public void StartKaleidoscopeComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // Every Start method writes this field, so the most recent launch decides how the
            // kaleidoscope handlers navigate.
            IsDemo = (helpImage != null);
            
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // Transparent BgColor and ControlBgColor, with the same scale bounds and fade duration
            // as the other tools.
            kaleidoscopeComp = new KaleidoscopeComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            Game.Components.Add(kaleidoscopeComp);
            kaleidoscopeComp.OkButton.Clicked += KaleidoscopeCompOkButton_Clicked;
            kaleidoscopeComp.CancelButton.Clicked += KaleidoscopeCompCancelButton_Clicked;

            // Initialize is called directly, with the handlers already subscribed.
            kaleidoscopeComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                // In demo mode the macro is wired to the kaleidoscope tool's Clean method and
                // Cancel button.
                AddTouchMacroComp(kaleidoscopeComp.Clean, macroName, compRect, demoScale, kaleidoscopeComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the kaleidoscope tool. It has no validation and always leaves.
        /// </summary>
        private void KaleidoscopeCompOkButton_Clicked(object sender, EventArgs e)
        {
            kaleidoscopeComp.OkButton.Clicked -= KaleidoscopeCompOkButton_Clicked;
            kaleidoscopeComp.CancelButton.Clicked -= KaleidoscopeCompCancelButton_Clicked;

            // Clearing the field after unhooking prevents a second click from dereferencing a null
            // kaleidoscopeComp.
            kaleidoscopeComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // true reports a modified image.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel for the kaleidoscope tool. It follows the same steps as OK and sends
        /// IsImageModified = false.
        /// </summary>
        private void KaleidoscopeCompCancelButton_Clicked(object sender, EventArgs e)
        {
            kaleidoscopeComp.OkButton.Clicked -= KaleidoscopeCompOkButton_Clicked;
            kaleidoscopeComp.CancelButton.Clicked -= KaleidoscopeCompCancelButton_Clicked;

            kaleidoscopeComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false reports that the kaleidoscope effect was not kept.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Starts the straighten tool with the shared launch sequence.
        /// </summary>
        public void StartStraightenComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // The straighten handlers depend on this field still being true or false as set here
            // when the user clicks.
            IsDemo = (helpImage != null);
            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // Built like the other non-stretch tools. In demo mode it receives the help image and
            // the flag that ties disposal to unloading.
            straightenComp = new StraightenComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            Game.Components.Add(straightenComp);
            straightenComp.OkButton.Clicked += StraightenCompOkButton_Clicked;
            straightenComp.CancelButton.Clicked += StraightenCompCancelButton_Clicked;

            // The handlers are attached before Initialize, matching the other eight Start methods.
            straightenComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                // In demo mode the macro gets the straighten tool's Clean method, rect, scale and
                // Cancel button.
                AddTouchMacroComp(straightenComp.Clean, macroName, compRect, demoScale, straightenComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the straighten tool. It closes without checking any result.
        /// </summary>
        private void StraightenCompOkButton_Clicked(object sender, EventArgs e)
        {
            straightenComp.OkButton.Clicked -= StraightenCompOkButton_Clicked;
            straightenComp.CancelButton.Clicked -= StraightenCompCancelButton_Clicked;

            // The reference is released only after both button subscriptions are removed.
            straightenComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // true tells the main menu the image was straightened.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel for the straighten tool. It takes the same path as OK but sends false.
        /// </summary>
        private void StraightenCompCancelButton_Clicked(object sender, EventArgs e)
        {
            straightenComp.OkButton.Clicked -= StraightenCompOkButton_Clicked;
            straightenComp.CancelButton.Clicked -= StraightenCompCancelButton_Clicked;

            straightenComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false tells the main menu the straighten session changed nothing.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }

        /// <summary>
        /// Starts the square-fit tool, the last of the nine, through the same sequence.
        /// </summary>
        public void StartSquareFitComp(Texture2D helpImage = null, string macroName = "")
        {
            StartCloseAnimation(true);

            var compRect = PlatformSpec.CompRect;
            // As with every tool, a null helpImage means normal editing of Text2DSource.
            IsDemo = (helpImage != null);

            Texture2D source = null;
            if (IsDemo)
            {
                source = helpImage;
            }
            else
            {
                source = Text2DSource;
            }
            float demoScale = 1f;
            if (IsDemo)
            {
                var tuple = GetDemoRect();
                compRect = tuple.Item1;
                demoScale = tuple.Item2;
            }

            // Uses the same settings as the other non-stretch tools, with
            // IsDisposeSourceAfterUnload tracking demo mode.
            squareFitComp = new SquareFitComp(Game, compRect, ref source)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ControlBgColor = Color.Transparent,
                MinScale = 1f,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1f
            };
            Game.Components.Add(squareFitComp);
            squareFitComp.OkButton.Clicked += SquareFitCompOkButton_Clicked;
            squareFitComp.CancelButton.Clicked += SquareFitCompCancelButton_Clicked;

            // Initialize runs after the component is added and both handlers are wired.
            squareFitComp.Initialize();

            // Tutorial Macro
            if (IsDemo)
            {
                // In demo mode the macro is bound to the square-fit tool's Clean method and Cancel
                // button.
                AddTouchMacroComp(squareFitComp.Clean, macroName, compRect, demoScale, squareFitComp.CancelButton);
            }
        }

        /// <summary>
        /// OK for the square-fit tool. It unhooks, nulls the field, then navigates according to
        /// IsDemo.
        /// </summary>
        private void SquareFitCompOkButton_Clicked(object sender, EventArgs e)
        {
            squareFitComp.OkButton.Clicked -= SquareFitCompOkButton_Clicked;
            squareFitComp.CancelButton.Clicked -= SquareFitCompCancelButton_Clicked;

            // After this, squareFitComp stays null until StartSquareFitComp runs again.
            squareFitComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // true tells the main menu that square fitting modified the image.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = true });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
        /// <summary>
        /// Cancel for the square-fit tool. It has the same shape as OK, with IsImageModified =
        /// false.
        /// </summary>
        private void SquareFitCompCancelButton_Clicked(object sender, EventArgs e)
        {
            squareFitComp.OkButton.Clicked -= SquareFitCompOkButton_Clicked;
            squareFitComp.CancelButton.Clicked -= SquareFitCompCancelButton_Clicked;

            squareFitComp = null;
            if (IsDemo)
            {
                // handle FunctionTutorials click event in demo mode
                macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    GotoFunctionMenu.Invoke(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else if (GotoMainMenu != null)
            {
                // false tells the main menu that the square-fit session was discarded.
                GotoMainMenu.Invoke(this, new ImageEventArgs() { IsImageModified = false });
                ClearAllDelegatesOfTheEventHandler();
            }
        }
    }
}
