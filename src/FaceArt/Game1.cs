using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using SharedClasses;
using XnaUI;
using XNAAnimation;
using Plugin.InAppBilling;

namespace FaceArt
{
    public class Game1 : Game
    {   GraphicsDeviceManager Graphics;
        SpriteBatch SBatch;                
                      
        public Texture2D Text2DSource;
        public Texture2D Text2DOrj;
                
        static bool IsDontDetectTouch = false;        
      
        static bool _isImageOppenned = false;
        static public bool IsImageOppenned { get { return _isImageOppenned; } set { _isImageOppenned = value; } }

        static bool _isImageModified = false;
        static public bool IsImageModified { get { return _isImageModified; } set { _isImageModified = value; } }
                

        float Width = 0;
        float Height = 0;
                        
        public bool IsPaymentPending = false;

        bool IsCaptureTouch = false;
       
        XNAAnimation.FloatAnimation FAnimationForLoad = null;

        UIText textViewGpuInfo = null;

        UIMessageBox MessageBox = null;
        ShowMessageEventArgs CurrentMessage = null;
        ShowMessageEventArgs LastMessage = null;

        ShowMessageEventArgs ShowMessageEventArg = null;
        bool IsShowMessage = false;
        bool IsMessageDialogShowing = false;

        XnaUI.MainMenuComp MainMenuComp = null;
        MainComp mainComp = null;
        FunctionsMenuComp fnctionsMenuComp = null;
        ShareResultComp shareResultComp = null;

        public bool IsActivityResult = false;
        public bool IsGameBeginStartWith = false;

        public Game1()
        {
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            Graphics.IsFullScreen = true;
            Width = PlatformSpec.Resolution.Width;
            Height = PlatformSpec.Resolution.Height;
            
            Graphics.PreferredBackBufferWidth = (int)PlatformSpec.RealResolution.Width;
            Graphics.PreferredBackBufferHeight = (int)PlatformSpec.RealResolution.Height;
            
            Graphics.SupportedOrientations = DisplayOrientation.Portrait;

            TargetElapsedTime = TimeSpan.FromSeconds(1f/60f);
            IsFixedTimeStep = true;

            Graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(Graphics_PreparingDeviceSettings);
        }

        public void ReInit()
        {            
            Width = PlatformSpec.Resolution.Width;
            Height = PlatformSpec.Resolution.Height;

            Graphics.PreferredBackBufferWidth = (int)PlatformSpec.RealResolution.Width;
            Graphics.PreferredBackBufferHeight = (int)PlatformSpec.RealResolution.Height;
        }

        public event EventHandler<InAppPriceResultArgs> InAppPriceResult;
        public async void GetProPrice()
        {
            long appPrice = 0;
            string localizedPrice = "";
            string currencyCode = "";

            var billing = Plugin.InAppBilling.CrossInAppBilling.Current;

            if (!PlatformSpec.InternetConnectionAvailable())
            {                
                FireInAppPriceResult(appPrice, localizedPrice, currencyCode);
                return;
            }

            try
            {
                var connected = await billing.ConnectAsync(true);

                if (connected)
                {                    
                    IEnumerable<Plugin.InAppBilling.InAppBillingProduct> productMetas = await billing.GetProductInfoAsync(Plugin.InAppBilling.ItemType.InAppPurchase, new string[] { "fotogenicpro" });
                    if (productMetas != null && productMetas.Count() > 0)
                    {
                        InAppBillingProduct productMeta = productMetas.ElementAt(0);

                        appPrice = productMeta.MicrosPrice;
                        localizedPrice = productMeta.LocalizedPrice;
                        currencyCode = productMeta.CurrencyCode;                                                         
                    }                    
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                System.Diagnostics.Debug.WriteLine("[InApp]: ERROR: " + ex.Message);
#endif
            }
            finally
            {
                await billing.DisconnectAsync();

                FireInAppPriceResult(appPrice, localizedPrice, currencyCode);
            }
        }

        void FireInAppPriceResult(long appPrice, string localizedPriceResult, string currencyCode)
        {
            if (InAppPriceResult != null)
                InAppPriceResult(this, new InAppPriceResultArgs() { PriceResult = appPrice, LocalizedPriceResult = localizedPriceResult, CurrencyCode = currencyCode });
        }

        public event EventHandler<InAppResultArgs> InAppResult;
        public async void PurchaseInApp()
        {
            var billing = CrossInAppBilling.Current;

            bool isReloadRequired = false;

            if (!PlatformSpec.InternetConnectionAvailable())
            {
                PlatformSpec.ShowMessageNative(Strings.GetString("NetworkNotAvailable"), Strings.GetString("CheckNetwork"), Services);
                FireInAppResult(isReloadRequired);
                return;
            }

            try
            {
                var connected = await billing.ConnectAsync(true);

                if (!connected)
                {                
                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Can't connect", Services);

                    FireInAppResult(isReloadRequired);
                    return;
                }

                var purchase = await billing.PurchaseAsync("fotogenicpro", ItemType.InAppPurchase);
                if (purchase != null)
                {
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        if (!purchase.IsAcknowledged)
                        {
                            var acknowledgedResult = await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                            if (acknowledgedResult)
                            {
                                PlatformSpec.IsPro = true;                                

                                isReloadRequired = true;
                            }
                            else
                            {
                                IsPaymentPending = true;
                            }
                        }
                        else
                        {                         
                            PlatformSpec.IsPro = true;                            
                        
                            isReloadRequired = true;
                        }                        
                    }
                    else if (purchase.State == PurchaseState.PaymentPending)
                    {                        
                        PlatformSpec.ShowMessageNative("", Strings.GetString("PaymentPending"), Services);

                        IsPaymentPending = true;
                    }
                }
            }
            catch (Plugin.InAppBilling.InAppBillingPurchaseException purchaseEx)
            {                
                //Daha önce satın alınmış
                if (purchaseEx.PurchaseError == PurchaseError.AlreadyOwned)
                {     
                    var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                    if (purchases != null)
                    {
                        foreach (var purchase in purchases)
                        {
                            if (purchase.State == PurchaseState.Purchased)
                            {
                                if (!purchase.IsAcknowledged)
                                {
                                    var acknowledgedResult = await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                                    if (acknowledgedResult)
                                    {
                                        PlatformSpec.IsPro = true;
                                        isReloadRequired = true;
                                    }
                                }
                                else
                                {
                                    PlatformSpec.IsPro = true;
                                    isReloadRequired = true;
                                }
                            }
                            else if (purchase.State == PurchaseState.PaymentPending)
                            {
                                PlatformSpec.ShowMessageNative("", Strings.GetString("PaymentPending"), Services);

                                IsPaymentPending = true;
                            }
                        }    
                    }                    
                }                                
                //Buraya gelmesi işlemin geçersiz olduğunu gösterir
                else
                {
                    ShowError(purchaseEx.PurchaseError);

                    isReloadRequired = false;
                }
            }
            catch (Exception ex)
            {                
                isReloadRequired = false;

                //Buraya gelmesi işlemin geçersiz olduğunu gösterir
                PlatformSpec.ShowMessageNative(Strings.GetString("Error"), ex.Message, Services);
            }                                
            finally
            {
                await billing.DisconnectAsync();

                FireInAppResult(isReloadRequired);                 
            }
        }

        public async void RestoreInApp()
        {
            var billing = CrossInAppBilling.Current;

            bool isReloadRequired = false;
            
            if (!PlatformSpec.InternetConnectionAvailable())
            {
                PlatformSpec.ShowMessageNative(Strings.GetString("NetworkNotAvailable"), Strings.GetString("CheckNetwork"), Services);
                FireInAppResult(isReloadRequired);
                return;
            }

            try
            {
                var connected = await billing.ConnectAsync(true);

                if (!connected)
                {                              
                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Can't connect", Services);
                    FireInAppResult(isReloadRequired);
                    return;
                }

                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                if (purchases != null)
                {
                    foreach (var purchase in purchases)
                    {
                        if (purchase.State == PurchaseState.Purchased)
                        {
                            if (!purchase.IsAcknowledged)
                            {
                                var acknowledgedResult = await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                                if (acknowledgedResult)
                                {
                                    PlatformSpec.IsPro = true;

                                    isReloadRequired = true;
                                }
                                else
                                {
                                    IsPaymentPending = true;
                                }
                            }
                            else
                            {
                                PlatformSpec.IsPro = true;
                            
                                isReloadRequired = true;
                            }
                        }
                        else if (purchase.State == PurchaseState.PaymentPending)
                        {
                            PlatformSpec.ShowMessageNative("", Strings.GetString("PaymentPending"), Services);

                            IsPaymentPending = true;
                        }
                    }
                }                

            }
            catch (Plugin.InAppBilling.InAppBillingPurchaseException purchaseEx)
            {                
                isReloadRequired = false;

                //Buraya gelmesi işlemin geçersiz olduğunu gösterir
                ShowError(purchaseEx.PurchaseError);
            }
            catch (Exception ex)
            {                
                isReloadRequired = false;

                //Buraya gelmesi işlemin geçersiz olduğunu gösterir
                PlatformSpec.ShowMessageNative(Strings.GetString("Error"), ex.Message, Services);//Do not translate
            }
            finally
            {
                await billing.DisconnectAsync();

                FireInAppResult(isReloadRequired);
            }
        }

        void FireInAppResult(bool isReloadRequired)
        {
            if (InAppResult != null)
                InAppResult(this, new InAppResultArgs() { IsReloadRequired = isReloadRequired });
        }

        void ShowError(PurchaseError purchaseError)
        {            
            switch(purchaseError)
            {
                case PurchaseError.BillingUnavailable:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Billing Unavailable", Services);
                    return;
                case PurchaseError.DeveloperError:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Developer Error", Services);
                    return;
                case PurchaseError.ItemUnavailable:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Item Unavailable", Services);
                    return;
                case PurchaseError.ServiceUnavailable:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Service Unavailable", Services);
                    return;

                case PurchaseError.AppStoreUnavailable:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "AppStore Unavailable", Services);
                    return;
                case PurchaseError.PaymentNotAllowed:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Payment Not Allowed", Services);
                    return;
                case PurchaseError.PaymentInvalid:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Payment Invalid", Services);
                    return;
                case PurchaseError.InvalidProduct:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Invalid Product", Services);
                    return;
                case PurchaseError.ProductRequestFailed:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Product Request Failed", Services);
                    return;
                case PurchaseError.RestoreFailed:

                    PlatformSpec.ShowMessageNative(Strings.GetString("Error"), "Restore Failed", Services);
                    return;
                                
                case PurchaseError.GeneralError:
                case PurchaseError.UserCancelled:
                default:                    
                    return;
            }                        
        }

        
        void Graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;                        
        }

        void Game1_Deactivated(Object sender, EventArgs e)
        {
            IsCaptureTouch = false;            
        }

        void Game1_Activated(Object sender, EventArgs e)
        {
            IsCaptureTouch = true;            
        }
        
        protected override void Initialize()
        {                       
            base.Initialize();
        }

        #region  Load And Unload                              

        protected override void LoadContent()
        {             
            //Load texture batch
            SBatch = new SpriteBatch(GraphicsDevice);
            Services.AddService(typeof(SpriteBatch), SBatch);

            SharedClasses.LoaddedEffects.Services = this.Services;
            SharedClasses.LoaddedEffects.Content = Content;
            SharedClasses.LoaddedEffects.GraphicsDevice = GraphicsDevice;
            SharedClasses.LoaddedEffects.SBatch = SBatch;
                                           
            PlatformSpec.ShowMessage += new EventHandler<ShowMessageEventArgs>(Platform_ShowMessage);
            PlatformSpec.ImageSelected += new EventHandler<ImageSelectedEventArgs>(Platform_ImageSelected);            
           
            SharedClasses.LoaddedEffects.Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
            SharedClasses.LoaddedEffects.Text2dPoint.SetData(new[]{ unchecked((int)0xffffffff)});

            Microsoft.Xna.Framework.Graphics.Texture2D text2dRoundedRect = null;
            XnaHelper.LoadTexture(out text2dRoundedRect, "Content/ComponentIcons/RoundedRect.png", true);
            SharedClasses.LoaddedEffects.Text2dRoundedRect = text2dRoundedRect;
            SharedClasses.LoaddedEffects.Text2dRoundedRectOrigin = new Vector2(text2dRoundedRect.Width / 2f, text2dRoundedRect.Height / 2f);
               
            FAnimationForLoad = new FloatAnimation();
            if (!IsGameBeginStartWith)
            {
                FAnimationForLoad.Init(0, 0.3f, new AnimationFunction(Linear.EaseNone), 0.7f, false, false, 0f);
                FAnimationForLoad.Finished += new EventHandler(Loaded);
            }
              
            BGComp bgComp = new BGComp(this);
            bgComp.DrawOrder = 0;
            Components.Add(bgComp);
            bgComp.Initialize();

            if (PlatformSpec.CompMargin.Left > 0 || PlatformSpec.CompMargin.Right > 0 || PlatformSpec.CompMargin.Top > 0 || PlatformSpec.CompMargin.Bottom > 0)
            {
                BgMarginComp bgmarginComp = new BgMarginComp(this);
                bgmarginComp.DrawOrder = 999;
                Components.Add(bgmarginComp);
                bgmarginComp.Initialize();
            }

            UIMouse2 mousecomp = new UIMouse2(this);
            mousecomp.DrawOrder = 1000;
            Components.Add(mousecomp);
            mousecomp.Initialize();

            if (PlatformSpec.IsShowFps)
            {
                UIFPSCounter fpsCounter = new UIFPSCounter(this);
                fpsCounter.DrawOrder = 1001;
                Components.Add(fpsCounter);
                fpsCounter.Initialize();
            }

            PlatformSpec.CheckGpuPerformance();
        }

        
        void TouchMacroComp_MacroFinished(object sender, EventArgs e)
        {
            IsDontDetectTouch = false;
        }

        void TouchMacroComp_MacroStarted(object sender, EventArgs e)
        {
            IsDontDetectTouch = true;
        }
        
        void LoadTestImage()
        {
            IsImageOppenned = true;
            IsImageModified = false;

            Microsoft.Xna.Framework.Graphics.Texture2D text2DSource = null;
            XnaHelper.LoadTexture(out text2DSource, "Content/Textures/DemoImages/11.jpg", false, true, true);
          
            SharedClasses.LoaddedEffects.Text2DResult = Text2DSource = text2DSource;

            CreateOrjImageClone();
        }

        void Loaded(Object sender, EventArgs e)
        {
            StartWithMenu();
        }

        #endregion        

        #region Functionality

        public void BacktoMainComp()
        {
            if (PlatformSpec.IsActiveCompIsMainComp)
            {
                mainComp.ForceExit();
            }                    
            else if (PlatformSpec.IsActiveCompIsMainMenuComp)
                MainMenuComp.ForceExit();            
            else
                PlatformSpec.GotoBack(true);
        }

        void Platform_ImageSelected(object sender, ImageSelectedEventArgs e)
        {
            if (SharedClasses.LoaddedEffects.IsPlatformLoadImageStarted)
            {
                if (textViewGpuInfo != null)
                    textViewGpuInfo.Unload();

                SharedClasses.LoaddedEffects.IsPlatformLoadImageStarted = false;
                if (e.Text2d != null)
                {
                    if (IsImageOppenned)
                    {
                        SharedClasses.LoaddedEffects.Text2DResult.Dispose();
                        SharedClasses.LoaddedEffects.Text2DResult = null;
                        SharedClasses.LoaddedEffects.Text2DOrj.Dispose();
                        SharedClasses.LoaddedEffects.Text2DOrj = null;
                    }

                    IsImageOppenned = true;
                    IsImageModified = false;

                    SharedClasses.LoaddedEffects.Text2DResult = Text2DSource = e.Text2d;
                    
                    CreateOrjImageClone();

                    if (!e.IsOpenWith)
                    {
                        AddMainComp();
                    }
                    else
                    {
                        if (!IsGameBeginStartWith)
                        {
                            AddMainComp();
                        }
                        else
                        {
                            IsGameBeginStartWith = false;
                            PlatformSpec.LoadLastSesionStatus();
                            
                            AddMainComp();//Go to main comp

                            MainComp.ImageChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
                            PerspectiveComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
                            CropComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
                            BlenderComp.GotoFunctionMenu += new EventHandler(BlenderComp_GotoFunctionMenu);
                            StretchComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
                            RotateComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
                            SquareFitComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
                        }
                    }
                }
                else
                {
                    if (e.IsOpenWith)
                    {
                        AddMainComp();
                    }
                    else
                    {
                        AddMainMenuComp();
                    }
                }
            }
        }

        void Platform_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            ShowMessageEventArg = e;
            IsShowMessage = true;
        }

        void ShowMessageBox()
        {
            ShowMessageEventArgs e = ShowMessageEventArg;

            if (IsMessageDialogShowing)
            {
                if (CurrentMessage.Title != e.Title || CurrentMessage.Message != e.Message)                
                    LastMessage = e;
            }
            else
            {
                CurrentMessage = e;
                IsMessageDialogShowing = true;

                string message = e.Message;

                string title = e.Title;
                if (title != "")
                    message = title + "\n\n" + message;
                
                float FontSize = 18f * PlatformSpec.AddFitScale;                
                
                Microsoft.Xna.Framework.Graphics.SpriteFont spriteFont = SharedClasses.LoaddedEffects.GetFont(FontSize);

                string[] lines = message.Split(new char[] { '\n' });
                int lineCount = lines.Length;
                float textWidth = 0;

                foreach (string line in lines)
                {                    
                    float lineWidth = spriteFont.MeasureString(line).X;
                    if (lineWidth > textWidth)
                        textWidth = lineWidth;
                }                

                if (textWidth > Width - PlatformSpec.ItemsMargin * 3.0f)
                    textWidth = Width - PlatformSpec.ItemsMargin * 3.0f;
                
                Rectanglef rect = new Rectanglef(Width / 2f - textWidth / 2f, Height / 4f, textWidth, FontSize * lineCount);
            
                MessageBox = new UIMessageBox(this, rect) { Text = message, Delay = e.Duralation, DuralationShow = 1f, DuralationHide = 0.2f, BorderThickness = 1f * PlatformSpec.Scale, CornerRadius = 0f, BgColor = Color.Black, BorderColor = PlatformSpec.UIBorderColor, TextColor = Color.White };
                MessageBox.Initialize();
                MessageBox.DrawOrder = 500;
                Components.Add(MessageBox);
                MessageBox.Finished += new EventHandler(MessageBox_Finished);

#if DEBUG
                System.Diagnostics.Debug.WriteLine(e.Message + " - " + e.Title);
#endif
            }
        }

        void MessageBox_Finished(object sender, EventArgs e)
        {
            IsMessageDialogShowing = false;

            MessageBox.Finished -= new EventHandler(MessageBox_Finished);
            MessageBox.Enabled = false;

            MessageBox.Unload();
            MessageBox = null;

            if (LastMessage != null)
            {
                Platform_ShowMessage(this, LastMessage);
                LastMessage = null;
            }
        }

        #endregion

        #region Menu Functions
             
        void StartWithMenu()
        {
            LoadLastSesion();

            if (IsImageOppenned)
                AddMainComp();
            else
                AddMainMenuComp();

            MainComp.ImageChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);            
            PerspectiveComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
            CropComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
            BlenderComp.GotoFunctionMenu += new EventHandler(BlenderComp_GotoFunctionMenu);
            StretchComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
            RotateComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);
            SquareFitComp.ImageSizeChanged += new EventHandler<ImageSizeChangedEventArgs>(ImageSizeChanged);            
        }

        void BlenderComp_GotoFunctionMenu(object sender, EventArgs e)
        {
            FuncsMenuClicked(null, null);
        }

        void ImageSizeChanged(object sender, ImageSizeChangedEventArgs e)
        {
            SharedClasses.LoaddedEffects.Text2DResult = Text2DSource = e.Text2dResult;
        }

        void ImageCropped(Object sender, ImageCroppedEventArgs e)
        {
            SharedClasses.LoaddedEffects.Text2DResult = Text2DSource = e.Text2dResult;

            Sizef newSize = e.NewSize;

            RenderTarget2D cropResult = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)newSize.Width, (int)newSize.Height, RenderTargetUsage.DiscardContents);

            GraphicsDevice.SetRenderTarget(cropResult);

            GraphicsDevice.Clear(Color.Transparent);

            SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState, SamplerState.PointClamp);
            SBatch.Draw(SharedClasses.LoaddedEffects.Text2DOrj, -new Vector2(e.CropRect.X, e.CropRect.Y), Color.White);
            SBatch.End();

            GraphicsDevice.SetRenderTarget(null);

            SharedClasses.LoaddedEffects.Text2DOrj.Dispose();
            SharedClasses.LoaddedEffects.Text2DOrj = null;

            SharedClasses.LoaddedEffects.Text2DOrj = Text2DOrj = cropResult;
        }
                              
        void AddTrialImageComp()
        {
            Sizef screenSize = PlatformSpec.Resolution;
            Sizef imageSize = new Sizef(300, 400);

            Rectanglef rect = new Rectanglef(screenSize.Width / 2f - imageSize.Width / 2f, screenSize.Height / 2f - imageSize.Height / 2f, imageSize.Width, imageSize.Height);

            OpenImageTrialComp imageComp = new OpenImageTrialComp(this, rect) { Padding = new Margin(0, 0, 0, 0, PlatformSpec.Scale) };
            Components.Add(imageComp);
            imageComp.Initialize();

            imageComp.TryWithDemoClicked += new EventHandler<PathEventArgs>(TrialImageComp_TryADemoClicked);
            imageComp.BuyFullVerClicked += new EventHandler(TrialImageComp_BuyFullVerClicked);
            imageComp.CloseClicked += new EventHandler(TrialImageComp_CloseClicked);            
        }

        void TrialImageComp_CloseClicked(object sender, EventArgs e)
        {
            AddMainMenuComp();
        }

        void TrialImageComp_BuyFullVerClicked(object sender, EventArgs e)
        {
            AddMainMenuComp();
        }

        void TrialImageComp_TryADemoClicked(object sender, PathEventArgs e)
        {            
            if (IsImageOppenned)
            {
                SharedClasses.LoaddedEffects.Text2DResult.Dispose();
                SharedClasses.LoaddedEffects.Text2DResult = null;
                SharedClasses.LoaddedEffects.Text2DOrj.Dispose();
                SharedClasses.LoaddedEffects.Text2DOrj = null;
            }

            IsImageOppenned = true;
            IsImageModified = false;

            Microsoft.Xna.Framework.Graphics.Texture2D text2DSource = null;
            XnaHelper.LoadTexture(out text2DSource, e.Path, false, true, true);
            
            SharedClasses.LoaddedEffects.Text2DResult = Text2DSource = text2DSource;
            
            CreateOrjImageClone();

            AddMainComp();
        }

        void CreateOrjImageClone()
        {                        
            Microsoft.Xna.Framework.Graphics.Texture2D text2DOrj = null;            
            XnaHelper.FastClone(SharedClasses.LoaddedEffects.Text2DResult, ref text2DOrj, false);

            SharedClasses.LoaddedEffects.Text2DOrj = Text2DOrj = text2DOrj;
        }

        void AddMainMenuComp()
        {            
            Rectanglef bgRect = PlatformSpec.CompRect;
            
            MainMenuComp = new MainMenuComp(this, bgRect, ref Text2DSource) { Padding = new Margin(0, 0, 0, 0, PlatformSpec.Scale), IsImageOpenned = IsImageOppenned };
            Components.Add(MainMenuComp);

            MainMenuComp.CameraClicked += new EventHandler(MainMenuComp_CameraClicked);
            MainMenuComp.LibraryClicked += new EventHandler(MainMenuComp_LibraryClicked);
            MainMenuComp.CloseImageClicked += new EventHandler(MainMenuComp_CloseImageClicked);
            MainMenuComp.RateClicked += new EventHandler(MainMenuComp_RateClicked);
            MainMenuComp.MoreAppsClicked += new EventHandler(MainMenuComp_MoreAppsClicked);
            MainMenuComp.CloseClicked += new EventHandler(MainMenuComp_CloseClicked);

            MainMenuComp.Initialize();
        }

        void MainMenuComp_CloseImageClicked(object sender, EventArgs e)
        {
            PlatformSpec.CloseLastSesion();

            IsImageOppenned = false;
            IsImageModified = false;

            SharedClasses.LoaddedEffects.Text2DResult.Dispose();
            SharedClasses.LoaddedEffects.Text2DResult = null;
            SharedClasses.LoaddedEffects.Text2DOrj.Dispose();
            SharedClasses.LoaddedEffects.Text2DOrj = null;

            AddMainMenuComp();
        }

        void MainMenuComp_CloseClicked(object sender, EventArgs e)
        {
            AddMainComp();
        }

        void MainMenuComp_RateClicked(object sender, EventArgs e)
        {   
            if (PlatformSpec.IsRateClosesMainComp)
            {
                if (IsImageOppenned)
                    AddMainComp();
                else
                    AddMainMenuComp();
            }
            
            PlatformSpec.OpenRateDialog();
        }

        void MainMenuComp_MoreAppsClicked(object sender, EventArgs e)
        {
            if (PlatformSpec.IsMoreAppsClosesMainComp)
            {
                if (IsImageOppenned)
                    AddMainComp();
                else
                    AddMainMenuComp();
            }

            PlatformSpec.OpenMoreApps();
        }

        void MainMenuComp_LibraryClicked(object sender, EventArgs e)
        {         
            SharedClasses.LoaddedEffects.IsPlatformLoadImageStarted = true;
            PlatformSpec.LoadImageFromLibrary(true);
        }

        void MainMenuComp_CameraClicked(object sender, EventArgs e)
        {            
            SharedClasses.LoaddedEffects.IsPlatformLoadImageStarted = true;
            PlatformSpec.LoadImageFromCamera(true);
        }

        void ImageSelected()
        {
            if (IsImageOppenned)
            {
                SharedClasses.LoaddedEffects.Text2DResult.Dispose();
                SharedClasses.LoaddedEffects.Text2DResult = null;
                SharedClasses.LoaddedEffects.Text2DOrj.Dispose();
                SharedClasses.LoaddedEffects.Text2DOrj = null;
            }
            LoadTestImage();
            
            AddMainComp();
        }

        void ImageSelectCanceled()
        {
            AddMainMenuComp();
        }

        #region Main Menu Over

        void AddMainComp()
        {            
            GC.Collect();

            Rectanglef bgRect = PlatformSpec.CompRect;
            
            mainComp = new MainComp(this, bgRect, ref Text2DSource, ref Text2DOrj) { Padding = new Margin(0, 0, 0, 0, PlatformSpec.Scale), IsImageOpenned = IsImageOppenned, IsImageModified = IsImageModified };
            Components.Add(mainComp);
            
            mainComp.MainMenuClicked += new EventHandler(MainMenuClicked);
            mainComp.FuncsMenuClicked += new EventHandler(FuncsMenuClicked);
            mainComp.SaveMenuClicked += new EventHandler(SaveMenuClicked);

            mainComp.Initialize();
        }

        void MainMenuClicked(object sender, EventArgs e)
        {            
            mainComp.MainMenuClicked -= new EventHandler(MainMenuClicked);
            mainComp.FuncsMenuClicked -= new EventHandler(FuncsMenuClicked);
            mainComp.SaveMenuClicked -= new EventHandler(SaveMenuClicked);

            AddMainMenuComp();
        }

        void FuncsMenuClicked(object sender, EventArgs e)
        {            
            mainComp.MainMenuClicked -= new EventHandler(MainMenuClicked);
            mainComp.FuncsMenuClicked -= new EventHandler(FuncsMenuClicked);
            mainComp.SaveMenuClicked -= new EventHandler(SaveMenuClicked);
                        
            Rectanglef bgRect = PlatformSpec.CompRect;
                       
            Microsoft.Xna.Framework.Graphics.Texture2D text2dResult = SharedClasses.LoaddedEffects.Text2DResult;
            Microsoft.Xna.Framework.Graphics.Texture2D text2dOrj = SharedClasses.LoaddedEffects.Text2DOrj;

            fnctionsMenuComp = new FunctionsMenuComp(this, bgRect, ref text2dResult, ref text2dOrj) { FullText = "123456", CornerRadius = 0.5f, Padding = new Margin(0, 0, 0, 0, PlatformSpec.Scale), TextColor = PlatformSpec.UITextColor, TitleColor = PlatformSpec.UITextColor, Duralation = 1.5f };
            Components.Add(fnctionsMenuComp);

            fnctionsMenuComp.GotoMainMenu += new EventHandler<ImageEventArgs>(FnctionsMenuComp_GotoMainMenu);
            fnctionsMenuComp.GotoFunctionMenu += new EventHandler(FnctionsMenuComp_GotoFunctionMenu);
            
            fnctionsMenuComp.Initialize();
        }

        void SaveMenuClicked(object sender, EventArgs e)
        {            
            mainComp.MainMenuClicked -= new EventHandler(MainMenuClicked);
            mainComp.FuncsMenuClicked -= new EventHandler(FuncsMenuClicked);
            mainComp.SaveMenuClicked -= new EventHandler(SaveMenuClicked);
                        
            Rectanglef bgRect = PlatformSpec.CompRect;

            Microsoft.Xna.Framework.Graphics.Texture2D text2dResult = SharedClasses.LoaddedEffects.Text2DResult;

            shareResultComp = new ShareResultComp(this, bgRect, ref text2dResult) { Padding = new Margin(0, 0, 0, 0, PlatformSpec.Scale) };
            Components.Add(shareResultComp);
            shareResultComp.DrawOrder = 99;

            shareResultComp.HomeMenuClicked += new EventHandler(ShareResultComp_HomeMenuClicked);

            shareResultComp.Initialize();
        }

        void ShareResultComp_HomeMenuClicked(object sender, EventArgs e)
        {            
            shareResultComp.HomeMenuClicked -= new EventHandler(ShareResultComp_HomeMenuClicked);
            
            SystemBackKeyPressed sysBackKey = e as SystemBackKeyPressed;
            if (sysBackKey == null || !sysBackKey.IsForceExit)            
                AddMainComp();            
        }

        void FnctionsMenuComp_GotoFunctionMenu(object sender, EventArgs e)
        {            
            fnctionsMenuComp.GotoFunctionMenu -= new EventHandler(FnctionsMenuComp_GotoFunctionMenu);
            fnctionsMenuComp.GotoMainMenu -= new EventHandler<ImageEventArgs>(FnctionsMenuComp_GotoMainMenu);            
                        
            if (!SharedClasses.LoaddedEffects.IsPlatformLoadImageStarted)
                FuncsMenuClicked(null, null);
            else
                FnctionsMenuComp_GotoMainMenu(null, new ImageEventArgs() { IsImageModified = false });            
        }

        void FnctionsMenuComp_GotoMainMenu(object sender, ImageEventArgs e)
        {
            if (e.IsImageModified)
                SaveLastSesionBackup();            
           
            fnctionsMenuComp.GotoFunctionMenu -= new EventHandler(FnctionsMenuComp_GotoFunctionMenu);
            fnctionsMenuComp.GotoMainMenu -= new EventHandler<ImageEventArgs>(FnctionsMenuComp_GotoMainMenu);
            
            IsImageModified = IsImageModified ? IsImageModified : e.IsImageModified;

            if (!SharedClasses.LoaddedEffects.IsPlatformLoadImageStarted)
                AddMainComp();                
        }

        #endregion        
        
        #region Last Sesion
        void LoadLastSesion()
        {
            PlatformSpec.LoadLastSesionStatus();

            if (SharedClasses.LoaddedEffects.LastSesionBackupFiles.Count == 0)
            {             
                return;
            }

            IsImageOppenned = true;
            IsImageModified = true;
            
            string filename = "LastSesion_0.jpg";
            PlatformSpec.LoadBackup(ref Text2DOrj, filename);
            SharedClasses.LoaddedEffects.Text2DOrj = Text2DOrj;

            Microsoft.Xna.Framework.Graphics.Texture2D last = null;

            if (SharedClasses.LoaddedEffects.LastSesionIndex != 0)
            {
                filename = "LastSesion_" + SharedClasses.LoaddedEffects.LastSesionIndex.ToString() + ".jpg";
                PlatformSpec.LoadBackup(ref last, filename);
                SharedClasses.LoaddedEffects.Text2DResult = Text2DSource = last;
            }
            else
            {
                XnaHelper.FastClone(Text2DOrj, ref Text2DSource);
                SharedClasses.LoaddedEffects.Text2DResult = Text2DSource;
            }

            GC.Collect();
        }

        void SaveLastSesionBackup()
        {
            if (SharedClasses.LoaddedEffects.LastSesionIndex < SharedClasses.LoaddedEffects.LastSesionBackupFiles.Count)
            {
                for (int i = SharedClasses.LoaddedEffects.LastSesionBackupFiles.Count - 1; i >= SharedClasses.LoaddedEffects.LastSesionIndex + 1; --i)                
                    SharedClasses.LoaddedEffects.LastSesionBackupFiles.RemoveAt(i);                
            }

            SharedClasses.LoaddedEffects.LastSesionIndex += 1;

            string filename = "LastSesion_" + SharedClasses.LoaddedEffects.LastSesionIndex.ToString() + ".jpg";
            
            SharedClasses.LoaddedEffects.LastSesionBackupFiles.Add(filename);
                        
            Microsoft.Xna.Framework.Graphics.Texture2D cur = SharedClasses.LoaddedEffects.Text2DResult;
            PlatformSpec.SaveBackup(ref cur, filename, 97);

            GC.Collect();
        }

        #endregion        
        #endregion
        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);                        
            
            if (IsShowMessage)
            {
                IsShowMessage = false;
                ShowMessageBox();
            }

            if (FAnimationForLoad.IsAnimation)            
                FAnimationForLoad.Update(gameTime);            

            if (IsDontDetectTouch)            
                return;
            
            if (TouchPanel.IsTouchStatusChanged)            
                LoaddedEffects.TCollectionIndex++;            

            if (!LoaddedEffects.IsMacroPlaying && TouchPanel.IsTouchStatusChanged)
            {
                LoaddedEffects.TCollection = TouchPanel.GetState();
                                
                if (TouchPanel.TouchesCount > TouchPanel.NativeTouchesCount)
                {
                    TouchPanel.ResetAllTouches();
                    
                    LoaddedEffects.TCollection = TouchPanel.GetState();                    
                }
            }

            if (LoaddedEffects.TCollection.Count == 0)
            {
                LoaddedEffects.LastTouchReleasedTimer++;
            }
            else
            {
                LoaddedEffects.LastTouchReleasedTimer = 0;
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (IsActivityResult)
            {
                IsActivityResult = false;
                PlatformSpec.MainActivity.ApplyActivityResult();
            }
        }
    }
}
