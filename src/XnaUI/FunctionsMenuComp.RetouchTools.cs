/*
 * Opens one of nine retouch tools (pixelate, smooth, whiten, detail, make-up, clone, body, body
 * curves, tattoo) as a game component over either the user's image or a help image, and routes the
 * user back when the tool's OK or Cancel button is pressed. Each Start method first starts the
 * menu's close animation, then picks the source and rectangle, builds the component, adds it to
 * Game.Components, hooks both buttons and calls Initialize. If a help image was passed, it also
 * attaches a touch macro. The shared IsDemo field set by the Start method decides, at click time,
 * whether the handlers raise GotoFunctionMenu or raise GotoMainMenu with IsImageModified true for
 * OK and false for Cancel. Each handler unhooks both buttons, drops its tool reference, raises the
 * event and then clears the event's delegates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    public partial class FunctionsMenuComp : DrawableGameComponent
    {
        #region PixellateComp

        /// <summary>
        /// StartMozaic Component
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartMozaicComp(Texture2D helpImage = null, string macroName = "")
        {
            // The menu's close animation is started before anything else. Every Start method in
            // this file begins this way, whether or not it runs in demo mode.
            this.StartCloseAnimation(true);

            //Kompon Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            // Demo mode depends only on whether a help image was passed, so macroName has no
            // effect when helpImage is null. IsDemo is a field rather than a local because the
            // click handlers read it later to choose where to navigate.
            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            // In demo mode the tool works on the help image; otherwise it works on the menu's
            // Text2DSource.
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            // scale stays 1 outside demo mode and is then never read, because it only reaches
            // AddTouchMacroComp. Example: without a help image, rect is PlatformSpec.CompRect and
            // scale is 1; with one, both values are replaced by GetDemoRect.
            float scale = 1;
            if (IsDemo)
            {
                // GetDemoRect supplies both the area the demo tool occupies (Item1) and the scale
                // later handed to the touch macro (Item2). Both values must come from the same
                // call so that the tool and the macro agree.
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // IsDisposeSourceAfterUnload follows IsDemo, so only the demo image is flagged for
            // disposal. Text2DSource, the user's picture, is never flagged here and stays with the
            // menu. CornerRadius (PlatformSpec.ItemsCornerRadius) is set only on the pixelate, smooth, whiten and detail
            // tools.
            pixellateComp = new PixellateComp(this.Game, rect, ref texture) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius };
            // As a DrawableGameComponent in Game.Components, the tool is updated and drawn by the
            // game loop from here on. The local texture, passed by ref to the constructor, is not
            // read again after it.
            this.Game.Components.Add(pixellateComp);

            // Both buttons are hooked before Initialize. Each handler unhooks both, so whichever
            // button fires first ends the tool, and the other button can no longer call back into
            // this menu.
            this.pixellateComp.OkButton.Clicked += PixellateCompOkButton_Clicked;
            this.pixellateComp.CancelButton.Clicked += PixellateCompCancelButton_Clicked;

            // Initialize runs only after the component is in the collection and both buttons are
            // hooked.
            pixellateComp.Initialize();

            if (IsDemo)
            {
                // The demo macro receives this tool's Clean method, the macro name, the same rect
                // and scale used for the tool, and the tool's Cancel button. It is attached last,
                // after the tool is initialized.
                AddTouchMacroComp(this.pixellateComp.Clean, macroName, rect, scale, pixellateComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the pixelate tool. The unhooking must come before the field is nulled, because
        /// the buttons are reached through pixellateComp and cannot be reached once it is null.
        /// </summary>
        private void PixellateCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.pixellateComp.OkButton.Clicked -= PixellateCompOkButton_Clicked;
            this.pixellateComp.CancelButton.Clicked -= PixellateCompCancelButton_Clicked;

            // Only the menu's reference is dropped here. This method does not remove the component
            // from Game.Components.
            pixellateComp = null;

            // IsDemo is read at click time, so it must still hold the value set by
            // StartMozaicComp; starting another tool in between would change the branch taken. In
            // demo mode, macro must be non-null at this point.
            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                // A demo run ends in the function menu with null event args, so nothing about
                // image changes is reported.
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    // Delegates are cleared only when the event had a subscriber, and only after
                    // it has been raised, so the subscriber still receives this one notification.
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                // Outside demo mode, OK reports IsImageModified = true to the main menu, and
                // Cancel sends false through the same event.
                if (GotoMainMenu != null)
                {
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Matches the OK handler step for step. The only difference is IsImageModified = false in
        /// the non-demo branch, so a change to one handler usually belongs in the other as well.
        /// </summary>
        private void PixellateCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.pixellateComp.OkButton.Clicked -= PixellateCompOkButton_Clicked;
            this.pixellateComp.CancelButton.Clicked -= PixellateCompCancelButton_Clicked;

            // The field is nulled only after both buttons have been unhooked, in the same order as
            // in the OK handler.
            pixellateComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false marks the image as not modified for the main-menu subscriber.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion

        #region SmoothComponent

        /// <summary>
        /// StartSmooth Component
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartSmoothComponent(Texture2D helpImage = null, string macroName = "")
        {
            // Same setup order as StartMozaicComp: close animation, source and rect, construction,
            // adding, hooking, Initialize, and then the demo macro.
            this.StartCloseAnimation(true);

            //Komponent Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            // Overwrites the shared IsDemo, so from now on any handler reads the smooth tool's
            // mode.
            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                // Demo mode replaces the default CompRect and the scale of 1 with the pair from
                // GetDemoRect.
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // Built with the same properties as the pixelate tool, including CornerRadius.
            // IsDisposeSourceAfterUnload is true exactly when the help image is the source.
            smoothComp = new SmoothComp(this.Game, rect, ref texture) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius };

            this.Game.Components.Add(smoothComp);

            // The handlers are hooked before Initialize, just as for the pixelate tool.
            this.smoothComp.OkButton.Clicked += SmoothCompOkButton_Clicked;
            this.smoothComp.CancelButton.Clicked += SmoothCompCancelButton_Clicked;

            smoothComp.Initialize();

            if (IsDemo)
            {
                // The macro receives the Clean method and Cancel button of the same smoothComp
                // instance that was just initialized.
                AddTouchMacroComp(this.smoothComp.Clean, macroName, rect, scale, smoothComp.CancelButton);
            }
        }

        /// <summary>
        /// Unhooks through smoothComp before nulling it. A later StartSmoothComponent then creates
        /// a fresh instance and hooks its buttons again.
        /// </summary>
        private void SmoothCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.smoothComp.OkButton.Clicked -= SmoothCompOkButton_Clicked;
            this.smoothComp.CancelButton.Clicked -= SmoothCompCancelButton_Clicked;

            smoothComp = null;

            if (IsDemo)
            {
                // Demo mode requires macro to be set; its fade-out starts before the function menu
                // is notified.
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // true: confirming the smooth tool reports a modified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Cancel path for the smooth tool; it differs from OK only in the value of IsImageModified
        /// outside demo mode.
        /// </summary>
        private void SmoothCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.smoothComp.OkButton.Clicked -= SmoothCompOkButton_Clicked;
            this.smoothComp.CancelButton.Clicked -= SmoothCompCancelButton_Clicked;

            smoothComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the smooth tool reports an unmodified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion
        #region  WhitenComponent

        /// <summary>
        /// StartWhiten Component
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartWhitenComponent(Texture2D helpImage = null, string macroName = "")
        {
            // Begins the whiten tool with the same sequence as the other Start methods.
            this.StartCloseAnimation(true);

            //Komponent Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            // The help image alone switches demo mode; an empty macroName does not change it.
            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // Whiten takes the same property set as pixelate, smooth and detail. The make-up tool
            // and the tools after it are configured differently.
            whitenComp = new WhitenComp(this.Game, rect, ref texture) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius };

            this.Game.Components.Add(whitenComp);

            // Hooking has to come after construction, since the buttons belong to the new
            // whitenComp.
            this.whitenComp.OkButton.Clicked += WhitenCompOkButton_Clicked;
            this.whitenComp.CancelButton.Clicked += WhitenCompCancelButton_Clicked;

            whitenComp.Initialize();

            if (IsDemo)
            {
                // Passes the rect and scale taken from GetDemoRect, so the macro works in the same
                // area as the tool.
                AddTouchMacroComp(this.whitenComp.Clean, macroName, rect, scale, whitenComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the whiten tool. It unhooks both buttons so a later click on either cannot
        /// reach this menu again.
        /// </summary>
        private void WhitenCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.whitenComp.OkButton.Clicked -= WhitenCompOkButton_Clicked;
            this.whitenComp.CancelButton.Clicked -= WhitenCompCancelButton_Clicked;

            whitenComp = null;

            // In demo mode both buttons lead to GotoFunctionMenu, so OK and Cancel behave the same
            // there.
            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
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
        /// Cancel path for the whiten tool, in the same order as its OK handler.
        /// </summary>
        private void WhitenCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.whitenComp.OkButton.Clicked -= WhitenCompOkButton_Clicked;
            this.whitenComp.CancelButton.Clicked -= WhitenCompCancelButton_Clicked;

            whitenComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the whiten tool reports an unmodified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion 
        #region DetailComponent

        /// <summary>
        /// StartDetail Component
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartDetailComponent(Texture2D helpImage = null, string macroName = "")
        {
            // Starts the detail tool with the same sequence and shared IsDemo handling as the
            // tools above.
            this.StartCloseAnimation(true);

            //Komponent Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // Like pixelate, smooth and whiten, the detail tool gets CornerRadius and disposes
            // only a demo source.
            detailComp = new DetailComp(this.Game, rect, ref texture) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo, CornerRadius = PlatformSpec.ItemsCornerRadius };

            this.Game.Components.Add(detailComp);

            this.detailComp.OkButton.Clicked += DetailCompOkButton_Clicked;
            this.detailComp.CancelButton.Clicked += DetailCompCancelButton_Clicked;

            // Initialize comes after the component is added and both handlers are attached.
            detailComp.Initialize();

            if (IsDemo)
            {
                AddTouchMacroComp(this.detailComp.Clean, macroName, rect, scale, detailComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the detail tool. Unhooking, nulling and navigation follow the same order as in
        /// the other OK handlers.
        /// </summary>
        private void DetailCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.detailComp.OkButton.Clicked -= DetailCompOkButton_Clicked;
            this.detailComp.CancelButton.Clicked -= DetailCompCancelButton_Clicked;

            detailComp = null;

            if (IsDemo)
            {
                // Fades out the demo macro before the function menu is told to return.
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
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
        /// Cancel path for the detail tool; only IsImageModified differs from OK.
        /// </summary>
        private void DetailCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.detailComp.OkButton.Clicked -= DetailCompOkButton_Clicked;
            this.detailComp.CancelButton.Clicked -= DetailCompCancelButton_Clicked;

            detailComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the detail tool reports an unmodified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion
        #region MakeUpComp

        /// <summary>
        /// Start MakeUp Component
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartMakeUpComp(Texture2D helpImage = null, string macroName = "")
        {
            // Starts the make-up tool with the shared setup sequence.
            this.StartCloseAnimation(true);

            //Kompon Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // Unlike the four tools above, no CornerRadius is assigned to the make-up tool. Only
            // IsDemo and the disposal flag are set.
            this.makeUpComp = new MakeUpComp(this.Game, rect, ref texture) { IsDemo = IsDemo, IsDisposeSourceAfterUnload = IsDemo };
            this.Game.Components.Add(makeUpComp);

            this.makeUpComp.OkButton.Clicked += MakeUpCompOkButton_Clicked;
            this.makeUpComp.CancelButton.Clicked += MakeUpCompCancelButton_Clicked;

            // Initialize comes after the tool is added and hooked.
            makeUpComp.Initialize();

            if (IsDemo)
            {
                // Attaches the demo macro only when a help image was given.
                AddTouchMacroComp(this.makeUpComp.Clean, macroName, rect, scale, makeUpComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the make-up tool. It reports a modified image outside demo mode and returns to
        /// the function menu in demo mode.
        /// </summary>
        private void MakeUpCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.makeUpComp.OkButton.Clicked -= MakeUpCompOkButton_Clicked;
            this.makeUpComp.CancelButton.Clicked -= MakeUpCompCancelButton_Clicked;

            makeUpComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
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
        /// Cancel path for the make-up tool; it mirrors the OK handler.
        /// </summary>
        private void MakeUpCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.makeUpComp.OkButton.Clicked -= MakeUpCompOkButton_Clicked;
            this.makeUpComp.CancelButton.Clicked -= MakeUpCompCancelButton_Clicked;

            makeUpComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the make-up tool reports an unmodified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion
        #region CloneComp

        /// <summary>
        /// Start Clone Component
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartCloneComp(Texture2D helpImage = null, string macroName = "")
        {
            // Starts the clone tool; its setup differs from the earlier tools only in the
            // properties set on construction.
            this.StartCloseAnimation(true);

            //Kompon Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // The clone tool is built with a fade-in (IsInitWithFadeAnimation), a transparent
            // background and control background, a red scale frame, and a scale range from 1 up to
            // PlatformSpec.MaxScale. FadeAnimDuralation is set to 1.
            this.cloneComp = new CloneComp(this.Game, rect, ref texture)
            {
                IsDemo = IsDemo,
                IsDisposeSourceAfterUnload = IsDemo,
                IsInitWithFadeAnimation = true,
                BgColor = Color.Transparent,
                ScaleFrameColor = Color.Red,
                ControlBgColor = Color.Transparent,
                MinScale = 1,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1
            };
            // The component is added before hooking and Initialize, as for every other tool.
            this.Game.Components.Add(cloneComp);

            this.cloneComp.OkButton.Clicked += CloneCompOkButton_Clicked;
            this.cloneComp.CancelButton.Clicked += CloneCompCancelButton_Clicked;

            // Initialize runs with all the properties above already set by the object initializer.
            cloneComp.Initialize();

            if (IsDemo)
            {
                // Passes the clone tool's Clean method and Cancel button to the demo macro.
                AddTouchMacroComp(this.cloneComp.Clean, macroName, rect, scale, cloneComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the clone tool. Both buttons are unhooked before cloneComp is cleared.
        /// </summary>
        private void CloneCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.cloneComp.OkButton.Clicked -= CloneCompOkButton_Clicked;
            this.cloneComp.CancelButton.Clicked -= CloneCompCancelButton_Clicked;

            cloneComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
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
        /// Cancel path for the clone tool; it sends IsImageModified = false outside demo mode.
        /// </summary>
        private void CloneCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.cloneComp.OkButton.Clicked -= CloneCompOkButton_Clicked;
            this.cloneComp.CancelButton.Clicked -= CloneCompCancelButton_Clicked;

            cloneComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the clone tool reports an unmodified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion
        #region BodyComp

        /// <summary>
        /// Start Body Component
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartBodyComp(Texture2D helpImage = null, string macroName = "")
        {
            // Starts the body tool with the shared setup sequence.
            this.StartCloseAnimation(true);

            //Kompon Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // FrameDistance scales with the platform: with PlatformSpec.Scale = 2 it is 10 * 2 =
            // 20. The frame and arrow colors come from PlatformSpec instead of the fixed red used
            // by the clone tool. The frame is rectangular and the brush is white.
            this.bodyComp = new BodyComp(this.Game, rect, ref texture)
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
                FrameDistance = 10 * PlatformSpec.Scale,
                MinScale = 1,
                MaxScale = PlatformSpec.MaxScale,
                FadeAnimDuralation = 1
            };
            // Added to Game.Components so the game loop updates and draws it.
            this.Game.Components.Add(bodyComp);

            this.bodyComp.OkButton.Clicked += BodyCompOkButton_Clicked;
            this.bodyComp.CancelButton.Clicked += BodyCompCancelButton_Clicked;

            // Initialize follows hooking, so both handlers are in place before the tool runs.
            bodyComp.Initialize();

            if (IsDemo)
            {
                AddTouchMacroComp(this.bodyComp.Clean, macroName, rect, scale, bodyComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the body tool. It reports a modified image outside demo mode.
        /// </summary>
        private void BodyCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.bodyComp.OkButton.Clicked -= BodyCompOkButton_Clicked;
            this.bodyComp.CancelButton.Clicked -= BodyCompCancelButton_Clicked;

            bodyComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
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
        /// Cancel path for the body tool, mirroring its OK handler.
        /// </summary>
        private void BodyCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.bodyComp.OkButton.Clicked -= BodyCompOkButton_Clicked;
            this.bodyComp.CancelButton.Clicked -= BodyCompCancelButton_Clicked;

            bodyComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the body tool reports an unmodified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion
        #region BodyCurvesComp

        /// <summary>
        /// Start BodyCurvesComponent
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartBodyCurvesComp(Texture2D helpImage = null, string macroName = "")
        {
            // Starts the body-curves tool with the shared setup sequence.
            this.StartCloseAnimation(true);

            //Kompon Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // The scale cap is halved: if PlatformSpec.MaxScale were 4, this tool would stop at 2
            // while the clone, body and tattoo tools allow 4. FrameDistance is 0, and no FrameType
            // or BrushColor is set here.
            this.bodyCurvesComp = new BodyCurvesComp(this.Game, rect, ref texture)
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
                MaxScale = PlatformSpec.MaxScale / 2,
                FadeAnimDuralation = 1
            };

            // From here the body-curves tool is always reached through this.bodyCurvesComp, but it
            // refers to the same field as elsewhere.
            this.Game.Components.Add(this.bodyCurvesComp);

            this.bodyCurvesComp.OkButton.Clicked += BodyCurvesCompOkButton_Clicked;
            this.bodyCurvesComp.CancelButton.Clicked += BodyCurvesCompCancelButton_Clicked;

            // Initialize comes after the tool is added and hooked.
            this.bodyCurvesComp.Initialize();

            if (IsDemo)
            {
                // The demo macro receives the tool's rect and scale along with its Clean method
                // and Cancel button.
                AddTouchMacroComp(this.bodyCurvesComp.Clean, macroName, rect, scale, this.bodyCurvesComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the body-curves tool. Unhooking still comes before nulling, because the buttons
        /// are reached through bodyCurvesComp.
        /// </summary>
        private void BodyCurvesCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.bodyCurvesComp.OkButton.Clicked -= BodyCurvesCompOkButton_Clicked;
            this.bodyCurvesComp.CancelButton.Clicked -= BodyCurvesCompCancelButton_Clicked;
            bodyCurvesComp = null;

            if (IsDemo)
            {
                // As in every demo branch, macro must already exist when this handler runs.
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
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
        /// Cancel path for the body-curves tool; it differs from OK only in the value of
        /// IsImageModified.
        /// </summary>
        private void BodyCurvesCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.bodyCurvesComp.OkButton.Clicked -= BodyCurvesCompOkButton_Clicked;
            this.bodyCurvesComp.CancelButton.Clicked -= BodyCurvesCompCancelButton_Clicked;
            bodyCurvesComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the body-curves tool reports an unmodified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }
        #endregion
        #region TattooComp

        /// <summary>
        /// Start TattooComponent
        /// </summary>
        /// <param name="helpImage"></param>
        /// <param name="macroName"></param>
        public void StartTattooComp(Texture2D helpImage = null, string macroName = "")
        {
            // Starts the tattoo tool, the last of the tools in this file, with the same setup
            // sequence.
            this.StartCloseAnimation(true);

            //Kompon Rectangle
            Rectanglef rect = PlatformSpec.CompRect;

            IsDemo = helpImage != null;

            //Source
            Texture2D texture;
            if (IsDemo)
                texture = helpImage;
            else
                texture = this.Text2DSource;

            float scale = 1;
            if (IsDemo)
            {
                Tuple<Rectanglef, float> tuple = GetDemoRect();
                rect = tuple.Item1;
                scale = tuple.Item2;
            }

            // Configured like the body tool except that FrameDistance is 15 * PlatformSpec.Scale,
            // which gives 30 at Scale 2 compared with 20 for the body tool.
            this.tattooComp = new TattooComp(this.Game, rect, ref texture)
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
            this.Game.Components.Add(tattooComp);

            this.tattooComp.OkButton.Clicked += TattooCompOkButton_Clicked;
            this.tattooComp.CancelButton.Clicked += TattooCompCancelButton_Clicked;

            // Initialize runs after both handlers are attached.
            tattooComp.Initialize();

            if (IsDemo)
            {
                // Attaches the demo macro with the tattoo tool's Clean method and Cancel button.
                AddTouchMacroComp(this.tattooComp.Clean, macroName, rect, scale, tattooComp.CancelButton);
            }
        }

        /// <summary>
        /// Confirms the tattoo tool. It unhooks both buttons, drops the reference and navigates
        /// according to IsDemo.
        /// </summary>
        private void TattooCompOkButton_Clicked(object sender, EventArgs e)
        {
            this.tattooComp.OkButton.Clicked -= TattooCompOkButton_Clicked;
            this.tattooComp.CancelButton.Clicked -= TattooCompCancelButton_Clicked;

            tattooComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // true: confirming the tattoo tool reports a modified image.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = true });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        /// <summary>
        /// Cancel path for the tattoo tool, in the same order as its OK handler.
        /// </summary>
        private void TattooCompCancelButton_Clicked(object sender, EventArgs e)
        {
            this.tattooComp.OkButton.Clicked -= TattooCompOkButton_Clicked;
            this.tattooComp.CancelButton.Clicked -= TattooCompCancelButton_Clicked;

            tattooComp = null;

            if (IsDemo)
            {
                this.macro.FadeCloseAnimation();
                if (GotoFunctionMenu != null)
                {
                    //Event auslösen - Abbruch
                    GotoFunctionMenu(this, null);
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
            else
            {
                if (GotoMainMenu != null)
                {
                    // false: cancelling the tattoo tool reports an unmodified image, and the
                    // delegates are then cleared.
                    GotoMainMenu(this, new ImageEventArgs() { IsImageModified = false });
                    ClearAllDelegatesOfTheEventHandler();
                }
            }
        }

        #endregion
    }
}
