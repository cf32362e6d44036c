/*
 * Rebuilds and redraws the functions menu for the current selection, and handles its buttons.
 * SelectedGroup and the per-group SelectedFunc index into LstFuncs. UpdateHelpImageAndDesc can
 * refill the slider items, then calls LoadHelpImage and DrawTextAndDesc. DrawTextAndDesc reads
 * SliderMenu.LstTextures, so the slider must be initialised for the current group before it runs.
 * The button handlers open the quick menu, close either the quick menu or the whole component, and
 * start demo playback.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using MgInput = Microsoft.Xna.Framework.Input;
using MgTouch = Microsoft.Xna.Framework.Input.Touch; 


namespace XnaUI {
    public partial class FunctionsMenuComp : DrawableGameComponent
    {

        #region Private Methods
        /// <summary>
        /// With reInit the slider items are rebuilt for the selected group; otherwise only the help
        /// image and the title and description are refreshed. SelectedFunc is indexed by group, so
        /// each group keeps its own selection.
        /// </summary>
        void UpdateHelpImageAndDesc(bool reInit = false, bool animated = true)
        {
            // Set on every call, so it tracks IsSliderMenuNeverClicked even when the items are not
            // rebuilt.
            SliderMenu.IsClickAnimation = IsSliderMenuNeverClicked;
            if (reInit) { 
                List<string> TexturesString = new List<string>();
                TexturesPath = new List<string>();
                

                // Texture paths are the function names with spaces removed, e.g. "Foo Bar" becomes
                // "FooBar". The captions in the next loop are looked up with the unstripped names.
                for (int i = 0; i < LstFuncs[SelectedGroup].Value.Length; i++)
                {
                    TexturesPath.Add(LstFuncs[SelectedGroup].Value[i].Replace(" ", ""));                    
                }
                for (int i = 0; i < LstFuncs[SelectedGroup].Value.Length; i++)
                    TexturesString.Add(SharedClasses.Strings.GetString(LstFuncs[SelectedGroup].Value[i]));

                // Each slider item is 1.25 times as tall as it is wide.
                var IconSizef = new SharedClasses.Sizef(SliderMenuItemWidth, SliderMenuItemWidth * 1.25f, SharedClasses.PlatformSpec.Scale);
                SliderMenu.ReInit(SliderMenu.GetRectf(), IconSizef, TexturesString, TexturesPath, SelectedFunc[SelectedGroup], animated, GetTextureMap());


                // LstPros refers to the array stored in LstPro, so in pro mode setting its entries
                // to false changes the stored array too.
                var LstPros = LstPro[SelectedGroup].Value;
                if(!SharedClasses.PlatformSpec.IsPro)
                    SliderMenu.IsShowProIcon = LstPros;
                else
                {
                    for (int i = 0; i < LstPros.Length; i++)
                        LstPros[i] = false;
                    SliderMenu.IsShowProIcon = LstPros;
                }
                    
            }
            LoadHelpImage();
            
            DrawTextAndDesc();
        }

        void LoadHelpImage()
        {
            // The content animation is stopped and its progress reset before the images are
            // swapped.
            FAnimationForContent.Stop();
            contentTrasformAnimationProgress = 0f;
            var fileName = LstFuncs[SelectedGroup].Value[SelectedFunc[SelectedGroup]];
            // Only when CheckBtnPlayStatus returns false is the previous animated texture
            // disposed, the "Anim.jpg" variant loaded and the looping content animation started.
            if (!CheckBtnPlayStatus(fileName))
            {
                if (Text2dHelpImageEff != null)
                {
                    Text2dHelpImageEff.Dispose();
                    Text2dHelpImageEff = null;
                }
                SharedClasses.XnaHelper.LoadTexture(out Text2dHelpImageEff, @"Content/HelpImages/HelpImage-" + fileName.Replace(" ", "") + "Anim.jpg", true, false, false, false, true, false);
                FAnimationForContent.Init(0f, 1f, XNAAnimation.Linear.EaseNone, 1f, true, true, 1f);
            }

            // Disposed without a null check, so Text2dHelpImage must already hold a texture when
            // this runs.
            Text2dHelpImage.Dispose();
            Text2dHelpImage = null;
            SharedClasses.XnaHelper.LoadTexture(out Text2dHelpImage, @"Content/HelpImages/HelpImage-" + fileName.Replace(" ", "") + ".jpg", true, false, false, false, true, false);
        }
        void DrawTextAndDesc()
        {
            textTrasformAnimationProgress = 0f;
            FAnimationForText.Stop();
                        
            // Scales the icon so its drawn height is MaxCompIconWidth * Scale * AddFitScale. For
            // example, 100 * 2 * 1 over a 400-pixel-tall texture gives scaleObj 0.5, drawn 200
            // pixels tall.
            float scaleObj = (MaxCompIconWidth * SharedClasses.PlatformSpec.Scale) * AddFitScale / SliderMenu.LstTextures[SelectedFunc[SelectedGroup]].Height;
            SharedClasses.Sizef sizeTx = new SharedClasses.Sizef(SliderMenu.LstTextures[SelectedFunc[SelectedGroup]].Width * scaleObj, SliderMenu.LstTextures[SelectedFunc[SelectedGroup]].Height * scaleObj);
            Vector2 CompPos = new Vector2(LeftMargin * SharedClasses.PlatformSpec.Scale, TopMargin * SharedClasses.PlatformSpec.Scale);

            // Both font factors map the measured height of FullText to a target height. For
            // example, TitleFontHeight 30 at Scale 2 targets 60 pixels; a measured height of 120
            // gives a factor of 0.5.
            Vector2 size = FontTitle.MeasureString(FullText);
            var fontFactorTitle = (TitleFontHeight * SharedClasses.PlatformSpec.Scale) / size.Y;
            float targetHeightDesc = DescFontHeight * SharedClasses.PlatformSpec.Scale;
            size = FontDesc.MeasureString(FullText);
            var fontFactorDesc = targetHeightDesc / size.Y;

            string _szTitle = SharedClasses.Strings.GetString(LstFuncs[SelectedGroup].Value[SelectedFunc[SelectedGroup]]).Replace("\n", " ");
            // The description key is the function name plus "Desc". It is wrapped to the component
            // width less a left margin on each side.
            string _szDesc = WordWrap(SharedClasses.Strings.GetString(LstFuncs[SelectedGroup].Value[SelectedFunc[SelectedGroup]] + "Desc"), ItemsRectf.Width - LeftMargin * SharedClasses.PlatformSpec.Scale * 2, fontFactorDesc * AddFitScale);

            Vector2 TextSize = (FontTitle.MeasureString(FullText) * fontFactorTitle * AddFitScale);
            // The title sits one margin to the right of the icon and is centred on it vertically:
            // Y = CompPos.Y + (icon height - title height) / 2.
            Vector2 TitlePos = new Vector2(CompPos.X + sizeTx.Width + LeftMargin * SharedClasses.PlatformSpec.Scale, CompPos.Y + (sizeTx.Height - TextSize.Y) / 2);
            // The description starts one top margin below the icon.
            Vector2 TextDescPos = new Vector2(LeftMargin * SharedClasses.PlatformSpec.Scale, CompPos.Y + sizeTx.Height + TopMargin * SharedClasses.PlatformSpec.Scale);
                         
                  
            #region        
            // The current title render target is first copied into Rt2DTitleAndDesEff, so the
            // previous content is kept before it is cleared and redrawn.
            GraphicsDevice.SetRenderTarget(Rt2DTitleAndDesEff);
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState);
            SBatch.Draw(Rt2DTitleAndDes, Vector2.Zero, Color.White);                    
            SBatch.End();
            
            GraphicsDevice.SetRenderTarget(Rt2DTitleAndDes);            
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState);
            SBatch.Draw(SliderMenu.LstTextures[SelectedFunc[SelectedGroup]], CompPos, null, Color.White, 0f, Vector2.Zero, scaleObj, SpriteEffects.None, 0f);
            SBatch.End();

            SBatch.Begin(SpriteSortMode.Immediate, SharedClasses.PlatformSpec.BlendState);
            SBatch.DrawString(FontTitle, _szTitle, TitlePos, TitleColor, 0, Vector2.Zero, fontFactorTitle * AddFitScale, SpriteEffects.None, 0);
            SBatch.DrawString(FontDesc, _szDesc, TextDescPos, TextColor, 0, Vector2.Zero, fontFactorDesc * AddFitScale, SpriteEffects.None, 0);
            SBatch.End();

            // Switching back to the back buffer ends drawing into the render target.
            GraphicsDevice.SetRenderTarget(null);
            #endregion

            // Starts the 0.6-second text animation after the new content is in place.
            FAnimationForText.Init(0f, 1f, XNAAnimation.Linear.EaseNone, .6f, false, false, 0f);
        }
        
        void BtnQuickMenu_Clicked(object sender, EventArgs e)
        {           
            IsQuickMenuActive = true;
            // The quick menu's texture map and component are created only on the first click;
            // later clicks just replay the opening animation.
            if (TextureMapQuickMenu == null)
            {
                TextureMapQuickMenu = new SharedClasses.TexturesMap(new SharedClasses.TextureMap_QMenu());               
                AddQuickMenuComp(); //Have to be called after init the FuncMenu.
            }
            StartQuickMenuStartAnimation();

            // The thumb stays hidden while the quick menu is open; closing it shows the thumb
            // again.
            SwitchFuncButtons.IsHideThumb = true;                        
        }

        void BtnClose_Clicked(object sender, EventArgs e)
        {            
            // A close while the quick menu is open dismisses only the quick menu. If the args are
            // a SystemBackKeyPressed with IsForceExit, the button fires again, and because
            // IsQuickMenuActive is now false that second click closes the component.
            if (IsQuickMenuActive)
            {
                IsQuickMenuActive = false;
                SwitchFuncButtons.IsHideThumb = false;
                #region First Close Quick Menu
                StartQuickMenuCloseAnimation();
                var argf = e as SharedClasses.SystemBackKeyPressed;
                if (argf != null && argf.IsForceExit)
                {
                    BtnClose.FireButtonClicked(true);
                }
                #endregion

            }
            else
            {
                // A full close runs only when there is no in-app dialog or it is disposing. The
                // handler is unsubscribed first, so clicks during the close animation do nothing.
                if (uIInAppDialog == null || uIInAppDialog.IsDisposing)
                {
                    BtnClose.Clicked -= BtnClose_Clicked;
                    StartCloseAnimation(true);
                    if (GotoMainMenu != null)
                    {
                        // GotoMainMenu is raised with IsImageModified false, and the event
                        // delegates are then cleared. This happens only when GotoMainMenu has
                        // subscribers.
                        GotoMainMenu(this, new SharedClasses.ImageEventArgs { IsImageModified = false });
                        ClearAllDelegatesOfTheEventHandler();
                    }
                }
            }
        }

        /// <summary>
        /// The main play button plays the same demo as the first demo button.
        /// </summary>
        void BtnPlay_Clicked(object sender, EventArgs e)
        {
            PlayDemo(1);
        }

        void BtnPlayDemo_1_Clicked(object sender, EventArgs e)
        {
            PlayDemo(1);
        }

        void BtnPlayDemo_2_Clicked(object sender, EventArgs e)
        {
            PlayDemo(2);
        }

        #endregion Private Methods;
    }
}
