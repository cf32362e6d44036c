/*
 * Opens one overlay-style editing tool over the current picture and routes its OK or Cancel result
 * back to the menus; a separate method slides this menu's own controls back onto the screen. Each
 * Start method closes this menu, takes either a demo help image or Text2DSource, sizes the tool
 * from PlatformSpec.CompRect or GetDemoRect, creates it, adds it to Game.Components, wires its OK
 * and Cancel buttons and initializes it. In demo mode a touch macro is also attached. The shared
 * IsDemo field is set by whichever Start method ran last and is read again by the button handlers.
 * Each handler unsubscribes both buttons, drops its field and raises GotoFunctionMenu for a demo,
 * or GotoMainMenu with IsImageModified true for OK and false for Cancel.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAAnimation;
using static FaceArt.Background;
using static SharedClasses.ImageEventArgs;
using static XnaUI.UIListView_TextureList_ModMenu;
using static SharedClasses.FunctionsMenuEventArgs;
using SharedClasses;

namespace XnaUI
{
	public partial class FunctionsMenuComp: DrawableGameComponent
	{
        #region Filters
        /// <summary>
        /// Handles OK for the component held in blendComp. Its structure matches every other
        /// handler pair in this file.
        /// </summary>
        void BlenderCompOkButton_Clicked(object sender, EventArgs e)
        {
            // Both buttons are unhooked while the field still references the component; the field
            // is set to null right after, so this must happen first.
            blendComp.OkButton.Clicked -= BlenderCompOkButton_Clicked;
            blendComp.CancelButton.Clicked -= BlenderCompCancelButton_Clicked;

			// Only this menu's reference is dropped here; these lines do not remove the component
			// from Game.Components or dispose it.
			blendComp = null;

			// IsDemo still holds the value set by the Start call that opened the tool, so the mode
			// chosen at start decides where control returns.
			if (IsDemo)
			{
				// The demo branch dereferences macro without a null check, so demo mode relies on
				// it having been set when the tool was started.
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					// Demo returns pass null event args, so no image-modified flag is reported to
					// the function menu.
					GotoFunctionMenu(this,null);
					// ClearAllDelegatesOfTheEventHandler runs only inside the null check, so it is
					// skipped when nothing is subscribed to the event.
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					// IsImageModified = true is the only difference from the Cancel handler below,
					// which reports false.
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = true});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Mirrors the OK handler above step for step, except that it reports IsImageModified =
        /// false on the non-demo path.
        /// </summary>
        void BlenderCompCancelButton_Clicked(object sender, EventArgs e)
        {
            blendComp.OkButton.Clicked -= BlenderCompOkButton_Clicked;
            blendComp.CancelButton.Clicked -= BlenderCompCancelButton_Clicked;

			blendComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = false});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Opens a TextureBlendComp with the lens-flare texture set. The Gradient, Grunge and Light
        /// Leaks starts differ from it only in the menu icon, list item name, texture folder and
        /// thumbnail grid, and all four share one pair of handlers.
        /// </summary>
        void StartLensFlareComp(Texture2D helpImage = null, string macroName = "")
		{
			// This menu's close animation starts before the tool is built, so the two overlap on
			// screen.
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			// A non-null help image switches to demo mode. For example, StartLensFlareComp() with
			// no arguments gives IsDemo false and edits Text2DSource.
			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				// Outside demo mode the tool edits Text2DSource, the image the main menu works on.
				tex = Text2DSource;			
			}

			// The non-demo case keeps scale at 1 and uses the full PlatformSpec.CompRect. In demo
			// mode both values come from GetDemoRect.
			float scale = 1;

			if (IsDemo)
			{
				// GetDemoRect returns a rectangle and a scale; both are also passed to
				// AddTouchMacroComp below, so the macro uses the same geometry as the tool.
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}

            // tex is passed by ref, so the constructor can reassign the local.
            // IsDisposeSourceAfterUnload follows IsDemo, so only a demo help image is marked for
            // disposal, never Text2DSource. The thumbnail grid is 5 × 5 = 25 items, and
            // ThumbsCount matches it.
            textureBlendComp = new TextureBlendComp(Game, realRect, ref tex)
            {
				IsDemo = IsDemo,
				IsDisposeSourceAfterUnload = IsDemo,

				SelectMenuIcon = "Content/ComponentIcons/LensFlareMenu.png",
				CornerRadius = PlatformSpec.ItemsCornerRadius,

				ListItemName = "LF",
				TexturesPath = "Content/Textures/LensFlare",
				ThumbsCol = 5,
				ThumbsRow = 5,
				ThumbsCount = 25
            };

			// The component is registered and both handlers are attached before Initialize runs.
			Game.Components.Add(textureBlendComp);
            textureBlendComp.OkButton.Clicked += TextureBlendCompOkButton_Clicked;
            textureBlendComp.CancelButton.Clicked += TextureBlendCompCancelButton_Clicked;

			// Initialize is called directly here rather than left to the component collection.
			textureBlendComp.Initialize();

			if(IsDemo)
			{
				// The macro receives the tool's Clean method, the same rectangle and scale, and
				// its CancelButton.
				AddTouchMacroComp(textureBlendComp.Clean, macroName, realRect,scale,  textureBlendComp.CancelButton);
			}
		}
		/// <summary>
		/// Same flow as the lens-flare start, with the gradient texture folder.
		/// </summary>
		void StartGradientComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}	

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}

            // The grid is 8 columns × 7 rows = 56, equal to ThumbsCount.
            textureBlendComp = new TextureBlendComp(Game, realRect, ref tex)
            {
				IsDemo = IsDemo,
				IsDisposeSourceAfterUnload = IsDemo,

				SelectMenuIcon = "Content/ComponentIcons/GradientMenu.png",
				CornerRadius = PlatformSpec.ItemsCornerRadius,

				ListItemName = "GR",
				TexturesPath = "Content/Textures/Gradient",
				ThumbsCol = 8,
				ThumbsRow = 7,
				ThumbsCount = 56
            };

			Game.Components.Add(textureBlendComp);
            textureBlendComp.OkButton.Clicked += TextureBlendCompOkButton_Clicked;
            textureBlendComp.CancelButton.Clicked += TextureBlendCompCancelButton_Clicked;

			textureBlendComp.Initialize();

			if(IsDemo)
			{
				AddTouchMacroComp(textureBlendComp.Clean, macroName, realRect, scale, textureBlendComp.CancelButton);
			}
		}
		/// <summary>
		/// Same flow as the lens-flare start, with the grunge texture folder.
		/// </summary>
		void StartGrungeComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}	

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}

            // The grid is 4 × 7 = 28, equal to ThumbsCount.
            textureBlendComp = new TextureBlendComp(Game, realRect, ref tex)
            {
				IsDemo = IsDemo,
				IsDisposeSourceAfterUnload = IsDemo,

				SelectMenuIcon = "Content/ComponentIcons/GrungeMenu.png",
				CornerRadius = PlatformSpec.ItemsCornerRadius,

				ListItemName = "GG",
				TexturesPath = "Content/Textures/Grunge",
				ThumbsCol = 4,
				ThumbsRow = 7,
				ThumbsCount = 28
            };

			Game.Components.Add(textureBlendComp);
            textureBlendComp.OkButton.Clicked += TextureBlendCompOkButton_Clicked;
            textureBlendComp.CancelButton.Clicked += TextureBlendCompCancelButton_Clicked;

			textureBlendComp.Initialize();

			if(IsDemo)
			{
				AddTouchMacroComp(textureBlendComp.Clean, macroName, realRect, scale, textureBlendComp.CancelButton);
			}
		}
		/// <summary>
		/// Same flow as the lens-flare start, with the light-leaks texture folder.
		/// </summary>
		void StartLightLeaksComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}		

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}

            // The grid is 4 × 8 = 32, equal to ThumbsCount.
            textureBlendComp = new TextureBlendComp(Game, realRect, ref tex)
            {
				IsDemo = IsDemo,
				IsDisposeSourceAfterUnload = IsDemo,

				SelectMenuIcon = "Content/ComponentIcons/LightLeaksMenu.png",
				CornerRadius = PlatformSpec.ItemsCornerRadius,

				ListItemName = "LL",
				TexturesPath = "Content/Textures/LightLeaks",
				ThumbsCol = 4,
				ThumbsRow = 8,
				ThumbsCount = 32
            };

			Game.Components.Add(textureBlendComp);
            textureBlendComp.OkButton.Clicked += TextureBlendCompOkButton_Clicked;
            textureBlendComp.CancelButton.Clicked += TextureBlendCompCancelButton_Clicked;

			textureBlendComp.Initialize();

			if(IsDemo)
			{
				AddTouchMacroComp(textureBlendComp.Clean, macroName, realRect,scale,textureBlendComp.CancelButton);
			}
		}

        /// <summary>
        /// Shared by all four texture-blend starts, because each of them stores its component in
        /// textureBlendComp.
        /// </summary>
        void TextureBlendCompOkButton_Clicked(object sender, EventArgs e)
        {
            // Unhooking must happen before textureBlendComp is set to null on the next step.
            textureBlendComp.OkButton.Clicked -= TextureBlendCompOkButton_Clicked;
            textureBlendComp.CancelButton.Clicked -= TextureBlendCompCancelButton_Clicked;

			textureBlendComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = true});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Cancel counterpart for every texture-blend tool; it reports IsImageModified = false on
        /// the non-demo path.
        /// </summary>
        void TextureBlendCompCancelButton_Clicked(object sender, EventArgs e)
        {
            textureBlendComp.OkButton.Clicked -= TextureBlendCompOkButton_Clicked;
            textureBlendComp.CancelButton.Clicked -= TextureBlendCompCancelButton_Clicked;

			textureBlendComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = false});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
	
        /// <summary>
        /// Opens a VignetteComp with transparent backgrounds, a fade-in of length 1 and zoom
        /// limited from 1 up to PlatformSpec.MaxScale. The setup sequence and handler pattern match
        /// the texture-blend starts.
        /// </summary>
        public void StarVignetteComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}		

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}

			// Both background colors are transparent, so the picture underneath stays visible
			// around the controls.
			vignetteComp = new VignetteComp(Game, realRect, ref tex)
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

			Game.Components.Add(vignetteComp);
            vignetteComp.OkButton.Clicked += VignetteCompOkButton_Clicked;
            vignetteComp.CancelButton.Clicked += VignetteCompCancelButton_Clicked;

			vignetteComp.Initialize();

			if(IsDemo)
			{
				AddTouchMacroComp(vignetteComp.Clean, macroName, realRect, scale, vignetteComp.CancelButton);
			}
		}
        /// <summary>
        /// OK handler for the vignette tool; it reports IsImageModified = true outside demo mode.
        /// </summary>
        void VignetteCompOkButton_Clicked(object sender, EventArgs e)
        {
            vignetteComp.OkButton.Clicked -= VignetteCompOkButton_Clicked;
            vignetteComp.CancelButton.Clicked -= VignetteCompCancelButton_Clicked;

			vignetteComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = true});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Cancel handler for the vignette tool; it reports IsImageModified = false outside demo
        /// mode.
        /// </summary>
        void VignetteCompCancelButton_Clicked(object sender, EventArgs e)
        {
            vignetteComp.OkButton.Clicked -= VignetteCompOkButton_Clicked;
            vignetteComp.CancelButton.Clicked -= VignetteCompCancelButton_Clicked;

			vignetteComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = false});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        
		/// <summary>
		/// Opens a MaskComp with a rectangular frame, a white brush and the platform's scale-arrow
		/// and scale-frame colors.
		/// </summary>
		void StartMaskComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}		

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}

            // FrameDistance scales with PlatformSpec.Scale. For example, a Scale of 2 gives 15 × 2
            // = 30.
            maskComp = new MaskComp(Game, realRect, ref tex)
            {
				IsDemo = IsDemo,
				IsDisposeSourceAfterUnload = IsDemo,
				IsInitWithFadeAnimation = true,

				FrameType = SharedClasses.FrameTypes.Rectangle,
				BgColor = Color.Transparent,
				ControlBgColor = Color.Transparent,
				BrushColor = Color.White,
				ScaleArrowColor = PlatformSpec.ScaleArrowColor,
				ScaleFrameColor = PlatformSpec.ScaleFrameColor,
				FrameDistance = 15f * PlatformSpec.Scale,
				
				MinScale = 1f,
				MaxScale = PlatformSpec.MaxScale,
				FadeAnimDuralation = 1f
            };

			Game.Components.Add(maskComp);
            maskComp.OkButton.Clicked += MaskCompOkButton_Clicked;
            maskComp.CancelButton.Clicked += MaskCompCancelButton_Clicked;

			maskComp.Initialize();

			if(IsDemo)
			{
				AddTouchMacroComp(maskComp.Clean, macroName, realRect,scale, maskComp.CancelButton);
			}
		}
        /// <summary>
        /// OK handler for the mask tool; it reports IsImageModified = true outside demo mode.
        /// </summary>
        void MaskCompOkButton_Clicked(object sender, EventArgs e)
        {
            maskComp.OkButton.Clicked -= MaskCompOkButton_Clicked;
            maskComp.CancelButton.Clicked -= MaskCompCancelButton_Clicked;

			maskComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = true});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Cancel handler for the mask tool; it reports IsImageModified = false outside demo mode.
        /// </summary>
        void MaskCompCancelButton_Clicked(object sender, EventArgs e)
        {
            maskComp.OkButton.Clicked -= MaskCompOkButton_Clicked;
            maskComp.CancelButton.Clicked -= MaskCompCancelButton_Clicked;

			maskComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = false});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        
		/// <summary>
		/// Opens a FramesComp with the same display settings as the vignette tool.
		/// </summary>
		void StarFramesComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}		

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}
			framesComp = new FramesComp(Game, realRect, ref tex)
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

			// Here Initialize runs before the handlers are wired and before the component joins
			// Game.Components. The other starts use the reverse order, so keep this in mind when
			// reordering.
			framesComp.Initialize();
            framesComp.OkButton.Clicked += FramesCompOkButton_Clicked;
            framesComp.CancelButton.Clicked += FramesCompCancelButton_Clicked;
			Game.Components.Add(framesComp);

			if(IsDemo)
			{
				AddTouchMacroComp(framesComp.Clean, macroName, realRect, scale, framesComp.CancelButton);
			}
		}
        /// <summary>
        /// OK handler for the frames tool; it reports IsImageModified = true outside demo mode.
        /// </summary>
        void FramesCompOkButton_Clicked(object sender, EventArgs e)
        {
            framesComp.OkButton.Clicked -= FramesCompOkButton_Clicked;
            framesComp.CancelButton.Clicked -= FramesCompCancelButton_Clicked;

			framesComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = true});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Cancel handler for the frames tool; it reports IsImageModified = false outside demo
        /// mode.
        /// </summary>
        void FramesCompCancelButton_Clicked(object sender, EventArgs e)
        {
            framesComp.OkButton.Clicked -= FramesCompOkButton_Clicked;
            framesComp.CancelButton.Clicked -= FramesCompCancelButton_Clicked;

			framesComp = null;
			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = false});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }

		/// <summary>
		/// Opens a BordersComp. It is the only tool here created with IsShowValues = true;
		/// otherwise it is set up like the vignette tool.
		/// </summary>
		public void StarBordersComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}		

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}
			bordersComp = new BordersComp(Game, realRect, ref tex)
			{
				IsDemo = IsDemo,
				IsDisposeSourceAfterUnload = IsDemo,
				IsShowValues = true,
				IsInitWithFadeAnimation = true,

				BgColor = Color.Transparent,
				ControlBgColor = Color.Transparent,
				MinScale = 1f,
				MaxScale = PlatformSpec.MaxScale,
				FadeAnimDuralation = 1f
			};

			Game.Components.Add(bordersComp);
            bordersComp.OkButton.Clicked += BordersCompOkButton_Clicked;
            bordersComp.CancelButton.Clicked += BordersCompCancelButton_Clicked;

			bordersComp.Initialize();

			if(IsDemo)
			{
				AddTouchMacroComp(bordersComp.Clean, macroName, realRect, scale, bordersComp.CancelButton);
			}
		}
        /// <summary>
        /// OK handler for the borders tool; it reports IsImageModified = true outside demo mode.
        /// </summary>
        void BordersCompOkButton_Clicked(object sender, EventArgs e)
        {
            bordersComp.OkButton.Clicked -= BordersCompOkButton_Clicked;
            bordersComp.CancelButton.Clicked -= BordersCompCancelButton_Clicked;

			bordersComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = true});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Cancel handler for the borders tool; it reports IsImageModified = false outside demo
        /// mode.
        /// </summary>
        void BordersCompCancelButton_Clicked(object sender, EventArgs e)
        {
            bordersComp.OkButton.Clicked -= BordersCompOkButton_Clicked;
            bordersComp.CancelButton.Clicked -= BordersCompCancelButton_Clicked;

			bordersComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = false});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }

		/// <summary>
		/// Opens a DoddleComicComp with a rectangular frame and IsClickForSelectToTexture turned
		/// off. Its frame distance is computed the same way as the mask tool's.
		/// </summary>
		void StartDoddleComp(Texture2D helpImage = null, string macroName = "")
		{
			StartCloseAnimation(true);

			Rectanglef realRect = PlatformSpec.CompRect;

			IsDemo = helpImage != null;

			Texture2D tex = null;

			if (IsDemo)
			{
				tex = helpImage;
			}
			else
			{
				tex = Text2DSource;			
			}		

			float scale = 1;

			if (IsDemo)
			{
				var tuple = GetDemoRect();
				realRect = tuple.Item1;
				scale = tuple.Item2;
			}
			doddleComicComp = new DoddleComicComp(Game, realRect, ref tex)
			{
				IsDemo = IsDemo,
				IsDisposeSourceAfterUnload = IsDemo,
				IsClickForSelectToTexture = false,
				IsInitWithFadeAnimation = true,
				FrameType = SharedClasses.FrameTypes.Rectangle,
				BgColor = Color.Transparent,
				ControlBgColor = Color.Transparent,
				ScaleArrowColor = PlatformSpec.ScaleArrowColor,
				ScaleFrameColor = PlatformSpec.ScaleFrameColor,
				FrameDistance = 15f * PlatformSpec.Scale,
				
				MinScale = 1f,
				MaxScale = PlatformSpec.MaxScale,
				FadeAnimDuralation = 1f
			};

			// As in the frames start, Initialize comes before handler wiring and before the
			// component is added to Game.Components.
			doddleComicComp.Initialize();
            doddleComicComp.OkButton.Clicked += DoddleComicCompOkButton_Clicked;
            doddleComicComp.CancelButton.Clicked += DoddleComicCompCancelButton_Clicked;
			Game.Components.Add(doddleComicComp);

			if(IsDemo)
			{
				AddTouchMacroComp(doddleComicComp.Clean, macroName, realRect, scale, doddleComicComp.CancelButton);
			}
		}
        /// <summary>
        /// OK handler for the DoddleComicComp; it reports IsImageModified = true outside demo mode.
        /// </summary>
        void DoddleComicCompOkButton_Clicked(object sender, EventArgs e)
        {
            doddleComicComp.OkButton.Clicked -= DoddleComicCompOkButton_Clicked;
            doddleComicComp.CancelButton.Clicked -= DoddleComicCompCancelButton_Clicked;

			doddleComicComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = true});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        /// <summary>
        /// Cancel handler for the DoddleComicComp; it reports IsImageModified = false outside demo
        /// mode.
        /// </summary>
        void DoddleComicCompCancelButton_Clicked(object sender, EventArgs e)
        {
            doddleComicComp.OkButton.Clicked -= DoddleComicCompOkButton_Clicked;
            doddleComicComp.CancelButton.Clicked -= DoddleComicCompCancelButton_Clicked;

			doddleComicComp = null;

			if (IsDemo)
			{
				macro.FadeCloseAnimation();
				if(GotoFunctionMenu != null)
				{
					GotoFunctionMenu(this,null);
					ClearAllDelegatesOfTheEventHandler();
				}
			}
			else
			{
				if (GotoMainMenu != null)
				{
					GotoMainMenu(this, new ImageEventArgs{IsImageModified = false});
					ClearAllDelegatesOfTheEventHandler();
				}
			}
        }
        #endregion

        /// <summary>
        /// Re-enables this menu and starts all of its controls moving up from below the screen,
        /// using a Circular ease-out of length 0.25 after Delay.
        /// </summary>
        void StartOpenAnimation()
        {
            // IsEnabled is this class's own flag, while Enabled and Visible are the game-component
            // switches; all three are turned on before the animations begin.
            IsEnabled = true;

            Enabled = true;
            Visible = true;

            // Movement and opacity each get their own AnimationFunction, even though both use
            // Circular.EaseOut.
            var ease = new AnimationFunction(Circular.EaseOut);
            var easeOpacity = new AnimationFunction(Circular.EaseOut);
			float duralation = 0.25f;

            // Opacity runs from 0 to 1. The start offset is the screen height minus the control's
            // Y, moving to Vector2.Zero. For example, a height of 1080 and a button at Y = 980
            // give a start offset of 100.
            BtnClose.SetMatrixAnimation(ease, easeOpacity,
                                        0f, 1f,
                                        new Vector2(0f, PlatformSpec.RealResolution.Height - BtnClose.Rectf.Y), Vector2.Zero,
                                        duralation, Delay, false, false);

            BtnQuickMenu.SetMatrixAnimation(ease, easeOpacity,
                                            0f, 1f,
                                            new Vector2(0f, PlatformSpec.RealResolution.Height - BtnQuickMenu.Rectf.Y), Vector2.Zero,
                                            duralation, Delay, false, false);
			// Play buttons animate only when IsPlayButtonEnabled is true. Is2Demo then chooses
			// between the single BtnPlay and the pair BtnPlayDemo_1 and BtnPlayDemo_2.
			if (IsPlayButtonEnabled)
			{
				if (!Is2Demo)
				{
					BtnPlay.SetMatrixAnimation(ease, easeOpacity,
						0f, 1f,
						new Vector2(0f, PlatformSpec.RealResolution.Height - BtnPlay.Rectf.Y), Vector2.Zero,
						duralation, Delay, false, false);
				}
				else
				{
					BtnPlayDemo_1.SetMatrixAnimation(ease, easeOpacity,
						0f, 1f,
						new Vector2(0f, PlatformSpec.RealResolution.Height - BtnPlayDemo_1.Rectf.Y), Vector2.Zero,
						duralation, Delay, false, false);
					BtnPlayDemo_2.SetMatrixAnimation(ease, easeOpacity,
						0f, 1f,
						new Vector2(0f, PlatformSpec.RealResolution.Height - BtnPlayDemo_2.Rectf.Y), Vector2.Zero,
						duralation, Delay, false, false);
				}
			}

            // The slider menu and the function switch buttons use the same offset formula and
            // timing as the buttons above.
            SliderMenu.SetMatrixAnimation(ease, easeOpacity,
                                            0f, 1f,
                                            new Vector2(0f, PlatformSpec.RealResolution.Height - SliderMenu.Rectf.Y), Vector2.Zero,
                                            duralation, Delay, false, false);
                                            
            SwitchFuncButtons.SetMatrixAnimation(ease, easeOpacity,
                                            0f, 1f,
                                            new Vector2(0f, PlatformSpec.RealResolution.Height - SwitchFuncButtons.Rectf.Y), Vector2.Zero,
                                            duralation, Delay, false, false);

            // The help image starts below the screen at height + saved Y + scaled height and ends
            // at HelpImagePosBackup. For example, 1080 + 200 + 300 starts it at 1580 and ends it
            // at 200.
            TransformAnimationText2dHelpImage.Init(new Vector2(HelpImagePosBackup.X, PlatformSpec.RealResolution.Height + HelpImagePosBackup.Y + HelpImageScaledSize.Height), HelpImagePosBackup,
															ease, duralation, false, false, Delay);

            // The title and description texture follows the same path, using its own height in
            // place of the help image's scaled height.
            TransformAnimationRt2DTitleAndDes.Init(new Vector2(Rt2DTitleAndDesPosBackup.X, PlatformSpec.RealResolution.Height + Rt2DTitleAndDesPosBackup.Y + Rt2DTitleAndDes.Height), Rt2DTitleAndDesPosBackup,
     															ease, duralation, false, false, Delay);
        }
    }
}
