using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Java.Nio;
using Android.Graphics;
using Android.Widget;
using Android.Text;
using Android.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using FaceArt;
using XnaUI;
using XNAAnimation;
using FaceArt.Shared;

using Android;
using Android.Content.PM;
using Android.App;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.Views;
using Android.OS;
using Android.Opengl;
using Android.Text.Style;
using Android.Text.Method;
using Color = Microsoft.Xna.Framework.Color;
using Matrix = Android.Graphics.Matrix;
using Path = System.IO.Path;
using Environment = System.Environment;

namespace SharedClasses
{
    /// <summary>
    /// Every member is static, so the class holds one shared state for the whole process. Most
    /// members read MainActivity (screen size, scale, preferences, assets, content resolver) and
    /// throw a NullReferenceException if they are used before it is assigned.
    /// </summary>
    public static class PlatformSpec
    {
        /// <summary>
        /// Parent layout that AddFontList and AddTextBox add their native widgets to. It must be
        /// set before either of them runs for the first time.
        /// </summary>
        private static RelativeLayout mainView;
        /// <summary>
        /// Supplies ScreenWidth, ScreenHeight and ScreenScale for every size property, the context
        /// for preferences and dialogs, and the activity that starts camera, gallery, share and
        /// settings intents.
        /// </summary>
        private static MainActivity mainActivity;
        public static RelativeLayout MainView { get { return mainView; } set { mainView = value; } }
        public static MainActivity MainActivity { get { return mainActivity; } set { mainActivity = value; } }

        /// <summary>
        /// When at least one handler is attached, GotoBack hands the back key to it and skips its
        /// own double-press exit logic, and IsCanGoBack reports true.
        /// </summary>
        public static event EventHandler<SystemBackKeyPressed> BackPressed;
        /// <summary>
        /// Raised by ShowMessageDialog; with no handler attached, no message is shown at all.
        /// </summary>
        public static event EventHandler<ShowMessageEventArgs> ShowMessage;
        /// <summary>
        /// Raised with a null Text2d on cancel, failed decode, missing camera or refused
        /// permission, and with the loaded texture on success, so handlers must check for null.
        /// </summary>
        public static event EventHandler<ImageSelectedEventArgs> ImageSelected;
        /// <summary>
        /// Raised only after Save succeeds, carrying SaveFolder rather than the actual file path.
        /// </summary>
        public static event EventHandler<PathEventArgs> ImageSaved;

        private static string _defaultFontName = "";
        /// <summary>
        /// Filled on first read. DrawText and PaintBrushFromString compare a font name against this
        /// value to choose Typeface.Default instead of Typeface.Create.
        /// </summary>
        public static string DefaultFontName
        {
            get
            {
                if (_defaultFontName == "")
                {
                    _defaultFontName = "sans-serif-condensed";
                }
                return _defaultFontName;
            }
        }

        /// <summary>
        /// Used as the Pictures subfolder name, as the prefix of saved and captured file names, in
        /// the feedback subject and by IsAppFirstTimeInstall to find the app folder.
        /// </summary>
        public static string AppName = "Fotogenic";
        public static string SaveFolder = "Fotogenic";
        /// <summary>
        /// When IsAddDemoScale is true, the scaled size getters multiply by AddDemoScale; otherwise
        /// they multiply by AddFitScale.
        /// </summary>
        public static float AddDemoScale = 1f; //Call: PlatformSpec.AddDemoScale
        public static bool IsAddDemoScale = false; //Call: PlatformSpec.IsAddDemoScale
        public static bool IsDemo = false;  //Call: PlatformSpec.IsDemo
        public static bool IsActiveCompIsMainComp = false;  //Call: PlatformSpec.IsActiveCompIsMainComp
        public static bool IsActiveCompIsMainMenuComp = false; //Call: PlatformSpec.IsActiveCompIsMainMenuComp

        /// <summary>
        /// Position table read by DeviceID: an entry of -1 keeps the template character at that
        /// position, any other entry copies the character at that index of the string from
        /// GetAndroidID. The loop runs over the template's length, so the table must be at least
        /// that long.
        /// </summary>
        private static int[] AndroidIndex = new int[] { -1, -1, -1, 4, -1, 5, -1, 3, -1, 7, -1, 11, -1, 14, -1, -1, 1, -1, 0, -1, 2, -1, 6, -1, 8, -1, 2, -1, 1, -1, 4, -1, 12, -1, 13, 12, 11 };
        private static string deviceID = null;
        private static string tempDeviceID = "0da13810-6655-4b6e-a583-5068cccaf188";
        /// <summary>
        /// Blend state for the sprite batch pass in Save and SaveBackup when a colour-order
        /// conversion is needed.
        /// </summary>
        public static BlendState BlendState = BlendState.AlphaBlend;
        public static Color ScaleArrowColor = Color.White;
        /// <summary>
        /// FromNonPremultiplied takes straight RGBA bytes and premultiplies them, so entries with
        /// alpha 128 end up with their RGB roughly halved.
        /// </summary>
        public static Color ScaleFrameColor = Color.FromNonPremultiplied(187, 206, 236, 255);
        public static Color TestColor = Color.FromNonPremultiplied(157, 157, 157, 255);
        public static Color UIBorderColor = Color.FromNonPremultiplied(157, 157, 157, 128);
        public static Color UINextButtonColor = Color.FromNonPremultiplied(150, 255, 150, 128);
        public static Color UIBackButtonColor = Color.FromNonPremultiplied(180, 50, 50, 128);
        public static Color UIItemsBgColor = Color.FromNonPremultiplied(255, 255, 255, 128);
        public static Color UITextColor = Color.FromNonPremultiplied(50, 50, 50, 255);
        public static Color UIThumbColor = Color.FromNonPremultiplied(122, 171, 214, 255);
        public static Color UIThumbColorDark = Color.FromNonPremultiplied(95, 157, 212, 255);
        public static Color UISliderTextColor = Color.FromNonPremultiplied(0, 0, 0, 128);
        public static Color UIGrayColor = Color.FromNonPremultiplied(84, 80, 79, 255);
        public static Color UIGrayColorOpacity = Color.FromNonPremultiplied(84, 80, 79, 128);
        public static Color OnScreenTextColor = Color.FromNonPremultiplied(230, 230, 230, 200);
        public static Color OnScreenTextBgColor = Color.FromNonPremultiplied(new Vector4(0.1f, 0.1f, 0.1f, 0.4f));
        /// <summary>
        /// Only InApp makes IsPro consult stored data; with any other mode IsPro is always true.
        /// </summary>
        public static MarketingModes MarketingMode = MarketingModes.InApp;

        /// <summary>
        /// Preference key whose stored value must equal DeviceID for IsPro to be true.
        /// </summary>
        private static string isProKey = "UUID";
        /// <summary>
        /// Cache for IsPro; null means not read yet. FreeTryForThisSession sets it directly without
        /// writing the preference.
        /// </summary>
        private static bool? isPro = null;
        public static string PromoAppName = "Create A New Face";

        private static bool? isShowFeedBack = null;
        /// <summary>
        /// Defaults that CheckGpuPerformance overwrites for GPU profiles 0 to 4; for an
        /// unrecognised profile these stay as written here.
        /// </summary>
        public static float MaxPatchBlurSize = 50;
        public static float BrushFlow = 1;
        public static TouchTypes TouchType = TouchTypes.Touch;
        public static float LineHeight = 2f;
        /// <summary>
        /// Raw sizes in logical units. The public getters with capitalised names multiply them by
        /// AddDemoScale or AddFitScale and, for some, by Scale.
        /// </summary>
        static float listViewScroolSliderHeight = 7;
        public static float listViewScroolSliderMargin = 3;
        public static float colorPickerViewThumbWidth = 18;
        public static float colorPickerViewThumbPreviewWidth = 40;
        public static float colorPickerViewThumbPreviewTransformB = -35;
        public static float clickTolerance = 10;
        public static float scaleSFrameSize = 10;
        public static float scaleFrameSize = 40;
        public static bool IsCameraAvailable = true;
        public static bool IsDrawOnlyRenderTarget = false;

        public static bool IsMoreAppsAvailable = false;
        public static bool IsPromoAppAvailable = false;
        public static bool IsShowFps = false;
        public static bool IsShowTouches = false;
        public static bool IsShowDemoValues = false;
        /// <summary>
        /// Upper limit of zoom for the editing view.
        /// </summary>
        public static float MaxScale = 8;
        public static float ItemsCornerRadius = 0.6f;
        public static float AddFitScale = 1f;
        /// <summary>
        /// An image smaller than this in both width and height is scaled up during import so its
        /// longer side reaches MinSize; it is also both sides of MinCropSize.
        /// </summary>
        public static int MinSize = 199;
        static float itemsMargin = 4;
        static float fontListHeight = 110;
        static float sliderHeight = 25;
        static float beforeAfterButtonSize = 42;
        static float panelHeight = 42;
        /// <summary>
        /// Overwritten per GPU profile in CheckGpuPerformance, from 750 for profile 0 to 1500 for
        /// profile 4.
        /// </summary>
        public static float PaintViewMaxSize = 1000;
        /// <summary>
        /// Caps the texture side that PaintBrushFromString derives its glyph size from.
        /// </summary>
        public static float PaintViewBrushMaxSize = 2000;
        public static float SwipeMultiplierModMenu = 2.5f;
        public static float SwipeMultiplier = 5;
        public static float AnimationMinDistance = 10;
        public static float AnimationNearMinDistance = 10;

        public static string Info = null;
        public static bool IsBuiltInShare = false;
        public static bool IsShareSupported = true;

        public static bool IsMoreAppsClosesMainComp = false;
        public static bool IsRateClosesMainComp = false;
        public static bool IsDesktop = false;
        public static bool IsTablet = false;
        public static bool IsBigScreen = false;
        public static bool AnimationBlurEffect = false;

        /// <summary>
        /// Reference size exposed through HelpMacroSize.
        /// </summary>
        private static Sizef _helpMacroSize = new Sizef(320, 568);
        /// <summary>
        /// Read only the first time CompRect is built; later changes to the margin do not move the
        /// cached rectangle.
        /// </summary>
        public static Margin CompMargin = new Margin(0, 0, 0, 0);

        private static Rectanglef? compRect = null;

        /// <summary>
        /// Asset folder prefix: AddFontList strips it for display and ListView_SetSelectedIndex
        /// puts it back for names ending in ttf, so DrawText can load them with CreateFromAsset.
        /// </summary>
        static string FontPath = "Content/AndroidFonts/";
        static string cachePath = null;

        public static float MinimumBrushFlow = 1;
        /// <summary>
        /// Cache for LowMem; null means the memory query has not run yet.
        /// </summary>
        private static bool? lowMem = null;

        public static int AntiAlising = 0;
        public static bool IsGpu_MaliChipset = false;
        /// <summary>
        /// Set by LoadLastSesionStatus on a first install.
        /// </summary>
        public static bool FreeTry = false;

        /// <summary>
        /// Only one of ChoosenImage and ChoosenUri is set by each LoadImageFromCamera call,
        /// depending on API level; FinishedPickingImage and BitmapFromFile_Android9 read whichever
        /// is set to find the captured photo.
        /// </summary>
        private static Java.IO.File ChoosenImage;
        private static Android.Net.Uri ChoosenUri;
        /// <summary>
        /// Save sets LastSavedFile below API 29 and LastSavedFileUri from API 29; Share uses the
        /// file when it is set and the URI otherwise.
        /// </summary>
        private static Java.IO.File LastSavedFile;
        private static Android.Net.Uri LastSavedFileUri;
        private static byte[] OutlineText;

        /// <summary>
        /// Built once per process and cached in deviceID. Each of the template's 36 positions keeps
        /// the template character where the table holds -1, or takes aid[table entry] otherwise;
        /// for example position 0 keeps the template's first character and position 3 takes aid[4].
        /// The result is always as long as the template and is the value IsPro compares with the
        /// stored preference.
        /// </summary>
        public static string DeviceID
        {
            get
            {
                if (deviceID == null)
                {
                    string aid = GetAndroidID();

                    deviceID = "";
                    for (int i = 0; i < tempDeviceID.Length; i++)
                    {
                        if (AndroidIndex[i] == -1)
                        {
                            deviceID += tempDeviceID[i].ToString();
                        }
                        else
                        {
                            deviceID += aid[AndroidIndex[i]].ToString();
                        }
                    }
                }
                return deviceID;
            }
        }

        /// <summary>
        /// Puts the secure Android ID in front of a fixed 42-character suffix. If the lookup
        /// throws, the suffix alone is returned; either way the string is longer than 14, the
        /// largest index in AndroidIndex, so DeviceID never indexes past its end.
        /// </summary>
        private static string GetAndroidID()
        {
            string aid = "dxeb45k9233r97579858k9233r9713431431383534";

            try
            {
                aid = Android.Provider.Settings.Secure.GetString(MainActivity.ContentResolver, Android.Provider.Settings.Secure.AndroidId) + aid;
            }
            catch
            {
                return aid;
            }

            return aid;
        }

        /// <summary>
        /// Constant numeric identifier for the app.
        /// </summary>
        public static int AppId { get { return 1276535246; } }

        /// <summary>
        /// Centre of the area above the bottom panel in logical units; with a 360x640 resolution
        /// and PanelHeight 42 this gives (180, 299).
        /// </summary>
        public static Vector2 Center { get { return new Vector2(Resolution.Width / 2, (Resolution.Height - PanelHeight) / 2); } }

        /// <summary>
        /// Same centre in physical pixels: RealResolution and RealPanelHeight are the logical
        /// values times Scale.
        /// </summary>
        public static Vector2 RealCenter { get { return new Vector2(RealResolution.Width / 2, (RealResolution.Height - RealPanelHeight) / 2); } }

        /// <summary>
        /// Nothing to reset here, since GetTouchCollectionForMacro reads live state each time.
        /// </summary>
        public static void ResetTouchCollectionForMacro()
        {
        }

        /// <summary>
        /// Returns the live touch panel state rather than recorded macro input.
        /// </summary>
        public static TouchCollection GetTouchCollectionForMacro()
        {
            return TouchPanel.GetState();
        }

        /// <summary>
        /// The getter runs the check once and caches it. Outside InApp mode the answer is true. In
        /// InApp mode the stored value is compared with DeviceID: a missing key comes back as the
        /// text "null" from GetStringData and gives false, as does any value that differs from this
        /// device's ID.
        /// </summary>
        public static bool IsPro
        {
            get
            {
                if (isPro == null)
                {
                    isPro = true;
                    if (MarketingMode == MarketingModes.InApp)
                    {
                        string check = GetStringData(isProKey);

                        if (check == "null")
                        {
                            isPro = false;
                        }
                        else if (check == DeviceID)
                        {
                            isPro = true;
                        }
                        else
                        {
                            isPro = false;
                        }
                    }
                }

                return (bool)isPro;
            }
            // Setting true stores DeviceID under the pro key plus a fresh random GUID under
            // "ProKey"; setting false stores the text "null", which the getter treats as not pro.
            // The cache is updated too, so the next read needs no preference lookup.
            set
            {
                if (value)
                {
                    SetStringData(isProKey, DeviceID);
                    SetStringData("ProKey", Guid.NewGuid().ToString());
                    isPro = true;
                }
                else
                {
                    SetStringData(isProKey, "null");
                    isPro = false;
                }
            }
        }

        /// <summary>
        /// Stored flag; reads false until something sets it.
        /// </summary>
        public static bool IsPurchaseDateOld_than_3days
        {
            get
            {
                return GetBoolData("IsPurchaseDateOld_than_3days");
            }
            set
            {
                SetBoolData("IsPurchaseDateOld_than_3days", value);
            }
        }

        /// <summary>
        /// Does not finish the activity: it starts the home screen as a new task, so the app goes
        /// to the background while its process stays alive.
        /// </summary>
        public static void ExitApp()
        {
            Intent startMain = new Intent(Intent.ActionMain);
            startMain.AddCategory(Intent.CategoryHome);
            startMain.SetFlags(ActivityFlags.NewTask);
            MainActivity.StartActivity(startMain);
        }

        /// <summary>
        /// Set true by OpenRateDialog and by LoadLastSesionStatus for an existing install; reads
        /// false by default.
        /// </summary>
        public static bool IsRated
        {
            get
            {
                return GetBoolData("Rated");
            }
            set
            {
                SetBoolData("Rated", value);
            }
        }

        /// <summary>
        /// Always true, whatever is stored.
        /// </summary>
        public static bool IsShowFeedBack
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Pattern used by the scaled getters: the demo factor wins when IsAddDemoScale is set,
        /// else the fit factor applies. With the raw height 7 and AddFitScale 1.5 the result is
        /// 10.5.
        /// </summary>
        public static float ListViewScroolSliderHeight { get { if (IsAddDemoScale) return listViewScroolSliderHeight * AddDemoScale; return listViewScroolSliderHeight * AddFitScale; } }

        public static float ListViewScroolSliderMargin { get { if (IsAddDemoScale) return listViewScroolSliderMargin * AddDemoScale; return listViewScroolSliderMargin * AddFitScale; } }

        /// <summary>
        /// These getters also multiply by Scale, so they return physical pixels; thumb width 18
        /// with AddFitScale 1 and Scale 3 gives 54.
        /// </summary>
        public static float ColorPickerViewThumbWidth { get { if (IsAddDemoScale) return colorPickerViewThumbWidth * AddDemoScale * Scale; return colorPickerViewThumbWidth * AddFitScale * Scale; } }

        public static float ColorPickerViewThumbPreviewWidth { get { if (IsAddDemoScale) return colorPickerViewThumbPreviewWidth * AddDemoScale * Scale; return colorPickerViewThumbPreviewWidth * AddFitScale * Scale; } }

        public static float ColorPickerViewThumbPreviewTransformB { get { if (IsAddDemoScale) return colorPickerViewThumbPreviewTransformB * AddDemoScale * Scale; return colorPickerViewThumbPreviewTransformB * AddFitScale * Scale; } }

        /// <summary>
        /// Uses only Scale and ignores the demo and fit factors, so touch slop stays the same
        /// physical size across layouts.
        /// </summary>
        public static float ClickTolerance { get { return clickTolerance * Scale; } }

        /// <summary>
        /// Applies only the fit factor, even when IsAddDemoScale is set.
        /// </summary>
        public static float SliderMenuItemWidth { get { return 80 * AddFitScale; } }

        public static float ScaleSFrameSize { get { if (IsAddDemoScale) return scaleSFrameSize * AddDemoScale * Scale; return scaleSFrameSize * AddFitScale * Scale; } }

        public static float ScaleFrameSize { get { if (IsAddDemoScale) return scaleFrameSize * AddDemoScale * Scale; return scaleFrameSize * AddFitScale * Scale; } }

        /// <summary>
        /// Same rule as the getters above for any caller-supplied logical size.
        /// </summary>
        public static float GetScaledSizeIfDemo(float value) { if (IsAddDemoScale) return value * AddDemoScale; return value * AddFitScale; }

        public static float ItemsMargin { get { if (IsAddDemoScale) return itemsMargin * AddDemoScale; return itemsMargin * AddFitScale; } }

        public static float FontListHeight { get { if (IsAddDemoScale) return fontListHeight * AddDemoScale; return fontListHeight * AddFitScale; } }

        public static float SliderHeight { get { if (IsAddDemoScale) return sliderHeight * AddDemoScale; return sliderHeight * AddFitScale; } }

        public static float BeforeAfterButtonSize { get { if (IsAddDemoScale) return beforeAfterButtonSize * AddDemoScale; return beforeAfterButtonSize * AddFitScale; } }

        public static float PanelHeight { get { if (IsAddDemoScale) return panelHeight * AddDemoScale; return panelHeight * AddFitScale; } }

        /// <summary>
        /// Panel height in physical pixels, used for RealCenter.
        /// </summary>
        public static float RealPanelHeight { get { return PanelHeight * Scale; } }

        /// <summary>
        /// Base height 12, scaled by both the screen factor and the fit factor.
        /// </summary>
        public static float OnScreenTextHeight { get { return 12 * Scale * AddFitScale; } }

        public static Sizef HelpMacroSize { get { return _helpMacroSize; } }

        /// <summary>
        /// Factor from logical to physical pixels, as RealResolution shows.
        /// </summary>
        public static float Scale { get { return MainActivity.ScreenScale; } }

        /// <summary>
        /// Built on first read from Resolution and CompMargin and then cached, so later resolution
        /// or margin changes do not reach it.
        /// </summary>
        public static Rectanglef CompRect
        {
            get
            {
                if (compRect == null)
                    compRect = new Rectanglef(CompMargin.Left, CompMargin.Top,
                                            Resolution.Width - (CompMargin.Left + CompMargin.Right),
                                            Resolution.Height - (CompMargin.Top + CompMargin.Bottom));
                return (Rectanglef)compRect;
            }
        }


        /// <summary>
        /// Logical size; multiply by Scale for physical pixels.
        /// </summary>
        public static Sizef Resolution
        {
            get
            {
                return new Sizef(MainActivity.ScreenWidth, MainActivity.ScreenHeight);
            }
        }

        public static Sizef RealResolution
        {
            get
            {
                return new Sizef(MainActivity.ScreenWidth * MainActivity.ScreenScale, MainActivity.ScreenHeight * MainActivity.ScreenScale);
            }
        }

        /// <summary>
        /// Base folder for cached images, session backups and the session list file.
        /// </summary>
        public static string GetDocumentsPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
        }

        /// <summary>
        /// Constant false on this platform, so image loads skip any channel reordering.
        /// </summary>
        public static bool IsBgraConvertRequiredForLoad
        {
            get
            {
                return false;
            }
        }



        /// <summary>
        /// Constant false, so Save and SaveBackup read the texture directly instead of drawing it
        /// through the Bgra effect first.
        /// </summary>
        public static bool IsBgraConvertRequiredForSave
        {
            get
            {
                return false;
            }
        }


        public static Vector2 MinCropSize
        {
            get
            {
                return new Vector2(MinSize, MinSize);
            }
        }


        public static bool IsTransparentTextureTwoPassRequired
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Uses 72 points and 96 pixels per inch: 96 pixels give 72 points.
        /// </summary>
        public static double PtFromPx(double pixel)
        {
            return (pixel * 72.0) / 96.0;
        }

        /// <summary>
        /// Inverse of PtFromPx: 12 points give 16 pixels.
        /// </summary>
        public static double PxFromPt(double pt)
        {
            return (pt * 96.0) / 72.0;
        }

        /// <summary>
        /// Diagonal from per-axis DPI, floored to one decimal. For 1080x1920 at 400 DPI: 2.7 and
        /// 4.8 inches, diagonal 5.507, floored to 5.5.
        /// </summary>
        public static float ScreenInch(float resolutionW, float resolutionH, float rawDpiX, float rawDpiY)
        {
            // Pixels divided by dots per inch gives inches.
            float screenWidthInch = resolutionW / rawDpiX;
            float screenHeightInch = resolutionH / rawDpiY;
            return (float)Math.Floor(Math.Sqrt(Math.Pow(screenWidthInch, 2) + Math.Pow(screenHeightInch, 2)) * 10) / 10;
        }

        /// <summary>
        /// Diagonal pixel count divided by one DPI value, not rounded: 1080x1920 at 440 gives about
        /// 2202.9 / 440, roughly 5.01 inches.
        /// </summary>
        public static float ScreenInch(float pixelWidth, float pixelHeight, float logicalDpi)
        {
            return (float)(Math.Sqrt(Math.Pow(pixelWidth, 2) + Math.Pow(pixelHeight, 2)) / logicalDpi);
        }

        /// <summary>
        /// Pixels that span the given centimetres, truncated: 254 DPI is 100 pixels per centimetre,
        /// so 2 cm gives 200.
        /// </summary>
        public static int DpiToCm(float dpi, float centimeters)
        {
            return (int)((dpi / 2.54f) * centimeters);
        }

        /// <summary>
        /// Pixel diagonal over the physical diagonal, truncated: 1080x1920 on 5.5 inches gives
        /// 2202.9 / 5.5, so 400.
        /// </summary>
        public static int Ppi(float pixelWidth, float pixelHeight, float screenSizeInch)
        {
            return (int)(Math.Sqrt(Math.Pow(pixelWidth, 2) + Math.Pow(pixelHeight, 2)) / screenSizeInch);
        }

        /// <summary>
        /// Set by UpdateLayout: the image size once fitted into the display area.
        /// </summary>
        private static Sizef imageUniformSize;
        public static Sizef ImageUniformSize { get { return imageUniformSize; } }

        /// <summary>
        /// Uses the text box created by AddTextBox, so calling it before the first AddTextBox
        /// passes a null view.
        /// </summary>
        public static void RemoveKeyboard()
        {
            MainActivity.RemoveKeyboard(TextView);
        }

        /// <summary>
        /// Callbacks for the overlay widgets. Each Add call replaces them and each Remove call
        /// clears them, so only the latest caller hears changes.
        /// </summary>
        private static Action<string> FontChanged;

        private static List<string> FontList;
        private static string FontName;
        /// <summary>
        /// The overlay widgets are created once, on the first Add call, and then only hidden, moved
        /// and shown again; they stay in MainView for the rest of the process.
        /// </summary>
        private static ListView FontPickerView;
        private static EditText TextView;
        private static Action<string> TextChanged;

        /// <summary>
        /// Hides the text box instead of removing it, and detaches the text handler so the += in
        /// AddTextBox does not stack a second subscription. The box must already exist, or TextView
        /// is null and this throws.
        /// </summary>
        public static void RemoveTextBox()
        {
            TextChanged = null;
            TextView.AfterTextChanged -= TextView_AfterTextChanged;
            TextView.Visibility = ViewStates.Invisible;

        }

        /// <summary>
        /// Hides the list and detaches the click handler, pairing with the += that AddFontList runs
        /// each time it reuses the list. The list must already exist.
        /// </summary>
        public static void RemoveFontList()
        {
            FontChanged = null;
            FontPickerView.ItemClick -= FontPickerView_ItemClick;
            FontPickerView.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Width and height are the view's laid-out size in physical pixels, and the byte array
        /// holds 4 bytes per pixel from CaptureView.
        /// </summary>
        public static Tuple<int, int, byte[]> RenderTextBox()
        {
            return new Tuple<int, int, byte[]>(TextView.Width, TextView.Height, CaptureView(TextView));
        }

        /// <summary>
        /// The measure pass runs with unspecified limits before capture; the tuple still reports
        /// the Width and Height of the last layout, which CaptureView also uses.
        /// </summary>
        public static Tuple<int, int, byte[]> RenderFontList()
        {
            FontPickerView.Measure(View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            return new Tuple<int, int, byte[]>(FontPickerView.Width, FontPickerView.Height, CaptureView(FontPickerView));
        }


        /// <summary>
        /// Posts its work to the UI thread and returns at once, so the list may not exist yet when
        /// the call returns. The rectangle is in logical units and is multiplied by Scale. The font
        /// list is built only on the first call: system family names first, then asset font files
        /// with the folder prefix removed.
        /// </summary>
        internal static void AddFontList(Rectanglef rectFontList, string fontName, Action<string> fontChanged, Microsoft.Xna.Framework.GameServiceContainer services)
        {

            MainActivity.RunOnUiThread(() =>
            {
                FontChanged = fontChanged;
                FontName = fontName;
                if (FontPickerView == null)
                {
                    // GetFiles returns full asset paths such as "Content/AndroidFonts/name.ttf";
                    // the loop below turns that into "name.ttf".
                    FontList = GetFiles("Content/AndroidFonts", false).ToList();
                    FontList.InsertRange(0, new string[] { "sans-serif", "sans-serif-condensed" });
                    for (int i = 0; i < FontList.Count; i++)
                    {
                        FontList[i] = FontList[i].Replace(FontPath, "");
                    }
                }
                // Finds the entry matching the requested font with its folder prefix removed; the
                // last match wins, and with no match the index stays 0, the first system family.
                int fontIndex = 0;
                for (int i = 0; i < FontList.Count; i++)
                {
                    if (FontList[i] == fontName.Replace(FontPath, ""))
                    {
                        fontIndex = i;
                    }
                }

                if (FontPickerView == null)
                {

                    FontPickerView = new ListView(MainActivity);
                    FontPickerView.LayoutParameters = new Android.App.ActionBar.LayoutParams((int)(rectFontList.Width * Scale), (int)(rectFontList.Height * Scale));
                    FontPickerView.SetX(rectFontList.X * Scale);
                    FontPickerView.SetY(rectFontList.Y * Scale);
                    FontPickerView.SetBackgroundColor(Android.Graphics.Color.Argb(180, 255, 255, 255));
                    FontPickerView.SetSelector(Android.Resource.Color.Transparent);
                    FontPickerView.ChoiceMode = ChoiceMode.Single;
                    // The adapter gets the combined screen and fit factor so its row text matches
                    // the rest of the UI.
                    FontPickerView.Adapter = new ListViewModel(MainActivity, FontList.ToArray(), Scale * AddFitScale);

                    FontPickerView.ItemClick += FontPickerView_ItemClick;


                    MainView.AddView(FontPickerView);

                    // Passing true also scrolls to the entry, and ListView_SetSelectedIndex calls
                    // FontChanged, so the callback fires with the current font as soon as the list
                    // opens.
                    ListView_SetSelectedIndex(FontPickerView, fontIndex, true);
                }
                else
                {
                    FontPickerView.Visibility = ViewStates.Visible;
                    FontPickerView.LayoutParameters.Width = (int)(rectFontList.Width * Scale);
                    FontPickerView.LayoutParameters.Height = (int)(rectFontList.Height * Scale);
                    FontPickerView.RequestLayout();
                    FontPickerView.SetX(rectFontList.X * Scale);
                    FontPickerView.SetY(rectFontList.Y * Scale);
                    ListView_SetSelectedIndex(FontPickerView, fontIndex, true);
                    // Re-attaches the handler that RemoveFontList detached.
                    FontPickerView.ItemClick += FontPickerView_ItemClick;
                }
            });
        }

        /// <summary>
        /// Updates the adapter highlight and FontName, then reports the font. Names ending in ttf
        /// get the asset prefix back, so "name.ttf" becomes "Content/AndroidFonts/name.ttf", while
        /// system family names pass through unchanged. The adapter must be a ListViewModel or the
        /// cast gives null and this throws.
        /// </summary>
        private static void ListView_SetSelectedIndex(ListView listView, int pos, bool setSelection = false)
        {
            if (setSelection)
            {
                listView.SetSelection(pos);
                listView.SmoothScrollToPosition(pos);
            }
            (listView.Adapter as ListViewModel).SelectedIndex = pos;
            FontName = (string)listView.GetItemAtPosition(pos);
            if (FontName.EndsWith("ttf"))
            {
                FontName = FontPath + FontName;
            }
            if (FontChanged != null)
            {
                FontChanged(FontName);
            }
        }

        /// <summary>
        /// A tap already shows the item, so no scrolling is requested.
        /// </summary>
        private static void FontPickerView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListView_SetSelectedIndex(e.Parent as ListView, e.Position);
        }

        /// <summary>
        /// Posts its work to the UI thread. The first call builds the EditText; later calls resize,
        /// move, show and refill it. Both paths assign Text before attaching the handler, so
        /// filling in the starting text does not call TextChanged when RemoveTextBox had detached
        /// it.
        /// </summary>
        public static void AddTextBox(Rectanglef rectTextBoxf, string text, Action<string> textChanged, Microsoft.Xna.Framework.GameServiceContainer services, bool selectAll)
        {

            MainActivity.RunOnUiThread(() =>
            {
                TextChanged = textChanged;
                if (TextView == null)
                {

                    TextView = new EditText(MainActivity);
                    TextView.LayoutParameters = new Android.App.ActionBar.LayoutParams((int)(rectTextBoxf.Width * Scale), (int)(rectTextBoxf.Height * Scale));
                    TextView.SetX(rectTextBoxf.X * Scale);
                    TextView.SetY(rectTextBoxf.Y * Scale);
                    // Padding is 5, 1, 2 and 0 logical units, converted with Scale like the rest
                    // of the layout.
                    TextView.SetPadding((int)(5 * Scale), (int)(1 * Scale), (int)(2 * Scale), 0);
                    TextView.Focusable = true;
                    TextView.FocusableInTouchMode = true;
                    TextView.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                    // Plain single-class text input, paired with the Done action above.
                    TextView.SetRawInputType(InputTypes.ClassText);
                    TextView.Text = text;
                    TextView.SetBackgroundColor(Android.Graphics.Color.Argb(255, 255, 255, 255));
                    TextView.SetTextColor(Android.Graphics.Color.Argb(255, 50, 50, 50));
                    TextView.AfterTextChanged += TextView_AfterTextChanged;
                    // Marking the action handled consumes it; on Done the keyboard is hidden and
                    // focus and cursor are dropped, so the box stops taking input until it is
                    // tapped again.
                    TextView.EditorAction += (object sender, Android.Widget.TextView.EditorActionEventArgs e) =>
                   {
                       e.Handled = true;
                       if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
                       {
                           MainActivity.RemoveKeyboard(TextView);
                           TextView.ClearFocus();
                           TextView.SetCursorVisible(false);
                       }
                   };

                    MainView.AddView(TextView);
                }
                else
                {
                    // Both the layout parameters and the view's own width and height are set, then
                    // a layout is requested so the new size applies right away.
                    TextView.LayoutParameters.Width = (int)(rectTextBoxf.Width * Scale);
                    TextView.LayoutParameters.Height = (int)(rectTextBoxf.Height * Scale);
                    TextView.RequestLayout();
                    TextView.SetWidth((int)(rectTextBoxf.Width * Scale));
                    TextView.SetHeight((int)(rectTextBoxf.Height * Scale));
                    TextView.SetX(rectTextBoxf.X * Scale);
                    TextView.SetY(rectTextBoxf.Y * Scale);
                    TextView.Visibility = ViewStates.Visible;
                    TextView.Text = text;
                    TextView.AfterTextChanged += TextView_AfterTextChanged;
                }
            });
        }

        /// <summary>
        /// Sends the trimmed text on every edit, so leading or trailing spaces never reach the
        /// callback.
        /// </summary>
        private static void TextView_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (TextChanged != null)
                TextChanged(TextView.Text.Trim());
        }

        private static Vector2 imageUniformScale;

        public static Vector2 ImageUniformScale
        {
            get
            {
                return imageUniformScale;
            }
        }

        /// <summary>
        /// Computes the scale that fits the whole image into the display area above the panel.
        /// panelHeight is given in logical units and converted with Scale. For a 2000x1500 image on
        /// a 1080x1920 display with panel 42 and Scale 3: the area is 1080x1794, the candidate
        /// scales are 0.54 and 1.196, so the scale is 0.54 and the fitted size is 1080x810.
        /// </summary>
        public static void UpdateLayout(Sizef imageSize, float panelHeight)
        {
            panelHeight *= Scale;
            float imageWidth = imageSize.Width;
            float imageHeight = imageSize.Height;

            float displayWidth = RealResolution.Width;
            float displayHeight = RealResolution.Height - panelHeight;

            float scale = 0;

            scale = Min(displayWidth / imageWidth, displayHeight / imageHeight);

            float uniformImageWidth = scale * imageWidth;
            float uniformImageHeight = scale * imageHeight;


            imageUniformScale = new Vector2(scale, scale);
            imageUniformSize = new Sizef(uniformImageWidth, uniformImageHeight);
        }



        /// <summary>
        /// Uses LINQ over the argument array; with no arguments and a value type this throws
        /// InvalidOperationException.
        /// </summary>
        public static T Min<T>(params T[] values)
        {
            return values.Min();
        }

        public static T Max<T>(params T[] values)
        {
            return values.Max();
        }

        /// <summary>
        /// Video playback does nothing on this platform.
        /// </summary>
        public static void StartVideo(string videoPath)
        {
        }

        /// <summary>
        /// Replaces the primary clip with plain text under the label "text".
        /// </summary>
        public static void ClipboardSetText(string text)
        {
            var clipboard = (Android.Content.ClipboardManager)MainActivity.GetSystemService(Context.ClipboardService);
            clipboard.PrimaryClip = ClipData.NewPlainText("text", text);
        }

        /// <summary>
        /// Every read changes state: it increments a stored counter and returns the new value, so
        /// the first read ever returns 1 and two reads never give the same number.
        /// </summary>
        public static int GetRandomImgNumber
        {
            get
            {
                int count = GetIntData("GetRandomImgNumber", 0);
                count++;
                SetIntData("GetRandomImgNumber", count);
                SaveSettings();
                return count;
            }
        }


        /// <summary>
        /// Filled on first use with a CachedImages folder under the documents path.
        /// </summary>
        private static string CachePath
        {
            get
            {
                if (cachePath == null)
                {
                    cachePath = Path.Combine(GetDocumentsPath, "CachedImages");
                }
                return cachePath;
            }
        }

        /// <summary>
        /// The cache is keyed only by file name, so two sources with the same name share one entry,
        /// and an existing cached copy is never overwritten. The whole source file is read into
        /// memory before it is written.
        /// </summary>
        public static string CacheImage(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            string cachedFilePath = Path.Combine(CachePath, fileName);
            if (!File.Exists(cachedFilePath))
            {
                if (!Directory.Exists(CachePath))
                {
                    Directory.CreateDirectory(CachePath);
                }
                byte[] data = File.ReadAllBytes(filePath);
                File.WriteAllBytes(cachedFilePath, data);
            }
            return cachedFilePath;
        }

        /// <summary>
        /// Looks only at the file name, the same key CacheImage uses.
        /// </summary>
        public static bool IsCachedImageExits(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            return File.Exists(Path.Combine(CachePath, fileName));
        }

        /// <summary>
        /// Falls back to the original path when no cached copy exists.
        /// </summary>
        public static string GetCachedImagePath(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            string cachedFilePath = Path.Combine(CachePath, fileName);
            if (File.Exists(cachedFilePath))
            {
                return cachedFilePath;
            }
            return filePath;
        }

        /// <summary>
        /// Each key gets its own private preference file named after the key. A missing key returns
        /// the literal text "null", not a C# null, which IsPro depends on.
        /// </summary>
        public static string GetStringData(string key)
        {
            ISharedPreferences pref = MainActivity.GetSharedPreferences(key, FileCreationMode.Private);
            return pref.GetString(key, "null");
        }

        /// <summary>
        /// Commit writes synchronously, so the value is on disk when this returns.
        /// </summary>
        public static void SetStringData(string key, string value)
        {
            ISharedPreferences pref = MainActivity.GetSharedPreferences(key, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutString(key, value);
            editor.Commit();
        }

        /// <summary>
        /// The default is returned when the key has never been written.
        /// </summary>
        public static int GetIntData(string key, int defaultValue = 0)
        {
            ISharedPreferences pref = MainActivity.GetSharedPreferences(key, FileCreationMode.Private);
            return pref.GetInt(key, defaultValue);
        }

        public static void SetIntData(string key, int value)
        {
            ISharedPreferences pref = MainActivity.GetSharedPreferences(key, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutInt(key, value);
            editor.Commit();
        }

        /// <summary>
        /// An unwritten key reads as false.
        /// </summary>
        public static bool GetBoolData(string key)
        {
            ISharedPreferences pref = MainActivity.GetSharedPreferences(key, FileCreationMode.Private);
            return pref.GetBoolean(key, false);
        }

        public static void SetBoolData(string key, bool value)
        {
            ISharedPreferences pref = MainActivity.GetSharedPreferences(key, FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            editor.PutBoolean(key, value);
            editor.Commit();
        }

        /// <summary>
        /// Does nothing here, because every setter above already commits.
        /// </summary>
        public static void SaveSettings()
        {
        }

        /// <summary>
        /// If any BackPressed handler is attached, it gets the key and nothing else happens.
        /// Otherwise a forced exit does nothing; the first normal press starts a 2-second timer
        /// animation and shows a toast, and a second press while that animation is still running
        /// sends the app home through ExitApp.
        /// </summary>
        internal static void GotoBack(bool isForceExit)
        {
            if (BackPressed != null)
            {
                BackPressed.Invoke(null, new SystemBackKeyPressed() { IsForceExit = isForceExit });
                return;
            }
            if (isForceExit)
            {
                return;
            }
            if (UIMouse2.FAnimationForTimer.IsAnimation)
            {
                ExitApp();
                return;
            }

            // Runs from 0 to 1 over 2 seconds; IsAnimation stays true during that window, which is
            // what allows the second press to exit.
            UIMouse2.FAnimationForTimer.Init(0.0f, 1.0f, Linear.EaseNone, 2f, false, false, 0);


            var toast = Toast.MakeText(MainActivity, Strings.GetString("BackAgain"), ToastLength.Short);
            toast.SetGravity(GravityFlags.CenterVertical, 0, 0);

            toast.Show();
        }

        internal static bool IsCanGoBack()
        {
            return BackPressed != null;
        }

        /// <summary>
        /// Tries the store app's URI scheme first; if StartActivity throws because nothing handles
        /// it, the same listing opens as a web page instead.
        /// </summary>
        internal static void GotoPromoApp()
        {
            Intent intent = null;
            string appPackageName = "com.zalvotix.fotogenic";
            try
            {
                string url = "market://details?id=" + appPackageName;
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                intent.AddFlags(ActivityFlags.NewTask);
                MainActivity.StartActivity(intent);
            }
            catch
            {
                string url = "http://play.google.com/store/apps/details?id=" + appPackageName;
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                intent.AddFlags(ActivityFlags.NewTask);
                MainActivity.StartActivity(intent);
            }

        }

        /// <summary>
        /// Opens the developer page built from devID; there is no fallback, so if no app handles
        /// the view intent the exception reaches the caller.
        /// </summary>
        internal static void OpenMoreApps()
        {
            string devID = "DevID";
            string moreAppsUrl = "https://play.google.com/store/apps/dev?id=" + devID;
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(moreAppsUrl));
            intent.AddFlags(ActivityFlags.NewTask);
            MainActivity.StartActivity(intent);
        }

        /// <summary>
        /// Builds a body of device model, app version, renderer text with "-Pf" and the stored GPU
        /// profile, and screen size with scale, then a separator and a request for details in
        /// Turkish when the current culture is Turkish, or in English otherwise. Stored values that
        /// were never written show as 0 for the profile and "null" for the renderer.
        /// </summary>
        public static void SendFeedBack()
        {
            string deviceInfo = Build.Manufacturer + " " + Build.Model + " Android " + Build.VERSION.Release;
            string buildInfo = MainActivity.GetAppVersionInfo();
            string screenInfo = string.Format("{0} {1}x", Resolution, Scale);
            string gpu = GetIntData(gpuPrflKey).ToString();
            string renderer = GetStringData(rendererInfoKey);

            string body = deviceInfo + System.Environment.NewLine + buildInfo + System.Environment.NewLine + renderer + "-Pf" + gpu + System.Environment.NewLine + screenInfo + System.Environment.NewLine;

            Intent email = new Intent(Intent.ActionSend);
            email.PutExtra(Intent.ExtraEmail, new string[] { "support@feedback.example" });
            email.PutExtra(Intent.ExtraSubject, AppName + " Feedback");

            string bodyPrint = "";
            if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "tr")
            {
                bodyPrint = body + "------------------------------------------" + Environment.NewLine + "Lütfen yaşadığınız sorunu ayrıntılı olarak açıklayın." + Environment.NewLine + "\u00A0";
            }
            else
            {
                bodyPrint = body + "------------------------------------------" + Environment.NewLine + "Please describe in detail the problem you are experiencing." + Environment.NewLine + "\u00A0";
            }

            // If no mail app can take the intent, StartActivity throws and a message is shown
            // instead.
            try
            {
                email.PutExtra(Intent.ExtraText, bodyPrint);
                email.SetType("message/rfc822");
                MainActivity.StartActivity(email);
            }
            catch
            {
                ShowMessageDialog("", "There is no email client installed.", 4f);
            }
        }

        /// <summary>
        /// IsRated is set before launching, so it stays true even if the store page never opens.
        /// The first attempt also clears the target task; the web fallback does not.
        /// </summary>
        public static void OpenRateDialog()
        {
            IsRated = true;
            Intent intent = null;

            string appPackageName = MainActivity.PackageName;
            try
            {
                string url = "market://details?id=" + appPackageName;
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                MainActivity.StartActivity(intent);
            }
            catch
            {
                string url = "http://play.google.com/store/apps/details?id=" + appPackageName;
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                intent.AddFlags(ActivityFlags.NewTask);
                MainActivity.StartActivity(intent);
            }
        }

        /// <summary>
        /// Does nothing on this platform.
        /// </summary>
        public static void ShowSaveDialog()
        {
        }

        /// <summary>
        /// The OK button only closes the dialog; the dialog cannot be cancelled, so the user must
        /// press OK. The title is shown in upper case.
        /// </summary>
        public static void ShowMessageNative(object title, object message, Microsoft.Xna.Framework.GameServiceContainer services)
        {
            new AlertDialog.Builder(MainActivity, AlertDialogStyle)
                .SetPositiveButton("OK", (sender, args) =>
                {
                })
                .SetMessage(message.ToString())
                .SetTitle(title.ToString().ToUpper())
                .SetCancelable(false)
                .Show();
        }

        /// <summary>
        /// Reads the whole stream into memory and checks the first three bytes against two fixed
        /// signatures. On a match the bytes go through CG.Dct and the output is decoded from a
        /// memory stream; otherwise the stream is rewound and decoded as it is. The stream must be
        /// seekable and hold at least three bytes.
        /// </summary>
        public static Texture2D LoadTexture2DFromStream(Stream stream, bool isRenderTarget, bool isFlatten)
        {
            Texture2D text2d = null;
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            bool isDctAvailable = (bytes[0] == 0xBD && bytes[1] == 0xAD && bytes[2] == 0xDF) ||
                                (bytes[0] == 0xCB && bytes[1] == 0x25 && bytes[2] == 0x6E);

            stream.Seek(0, SeekOrigin.Begin);

            if (isDctAvailable)
            {
                using (MemoryStream unCompressedStream = new MemoryStream())
                {
                    // Writes bytes.Length bytes from the CG.Dct output, so that output must be at
                    // least as long as the input.
                    unCompressedStream.Write(CG.Dct(bytes), 0, bytes.Length);
                    unCompressedStream.Flush();
                    unCompressedStream.Seek(0, SeekOrigin.Begin);
                    text2d = Texture2D_FromStream(LoaddedEffects.GraphicsDevice, unCompressedStream, isRenderTarget);
                }
            }
            else
            {
                text2d = Texture2D_FromStream(LoaddedEffects.GraphicsDevice, stream, isRenderTarget);
            }
            return text2d;
        }

        /// <summary>
        /// Decodes unscaled into a mutable ARGB8888 bitmap, creates a texture or render target of
        /// the same size and copies the pixels in. Recycle frees the native pixel memory at once,
        /// before the using block disposes the wrapper.
        /// </summary>
        static Texture2D Texture2D_FromStream(GraphicsDevice graphicsDevice, Stream stream, bool isRenderTarget)
        {

            var bitmap = BitmapFactory.DecodeStream(stream, null, new BitmapFactory.Options { InScaled = false, InDither = false, InPurgeable = true, InInputShareable = true, InJustDecodeBounds = false, InPreferredConfig = Bitmap.Config.Argb8888, InMutable = true });
            using (bitmap)
            {

                Texture2D text2d = null;
                if (isRenderTarget)
                {
                    text2d = XnaHelper.CreateRenderTarget(graphicsDevice, bitmap.Width, bitmap.Height);
                }
                else
                {
                    text2d = XnaHelper.CreateTexture2d(graphicsDevice, bitmap.Width, bitmap.Height);
                }
                text2d.FromBitmap(bitmap);
                bitmap.Recycle();
                return text2d;
            }
        }

        /// <summary>
        /// Maps the EXIF orientation tag to 0, 90, 180 or 270 degrees; any other tag value and any
        /// exception, for example from an unreadable path, give 0.
        /// </summary>
        private static int GetOrientation(string path)
        {
            int result = 0;
            try
            {
                var exif = new ExifInterface(path);
                if (exif != null)
                {
                    var orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);
                    switch (orientation)
                    {
                        case (int)Android.Media.Orientation.Rotate90:
                            result = 90;
                            break;
                        case (int)Android.Media.Orientation.Rotate180:
                            result = 180;
                            break;
                        case (int)Android.Media.Orientation.Rotate270:
                            result = 270;
                            break;
                        case (int)Android.Media.Orientation.Normal:
                            result = 0;
                            break;
                        default:
                            result = 0;
                            break;
                    }
                }
                return result;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// Queried once per process and cached in lowMem.
        /// </summary>
        private static bool LowMem
        {
            get
            {
                if (lowMem == null)
                {
                    try
                    {
                        var am = MainActivity.GetSystemService(Android.Content.Context.ActivityService) as Android.App.ActivityManager;
                        ActivityManager.MemoryInfo mi = new ActivityManager.MemoryInfo();
                        am.GetMemoryInfo(mi);
                        // TotalMem is total device memory in bytes, not available memory, converted
                        // to MB below.
                        // Devices under 1536 MB of total RAM count as low memory. If the query
                        // fails, the device counts as not low memory.
                        lowMem = (mi.TotalMem / 1024 / 1024) < 1536;
                    }
                    catch
                    {
                        lowMem = false;
                    }
                }
                return (bool)lowMem;
            }
        }

        /// <summary>
        /// Decodes only the header to get the size. The options come back, with OutWidth and
        /// OutHeight set, only when a side exceeds MaxImageSize; null means either that no
        /// downsampling is needed or that the check failed, and callers then decode at full size.
        /// </summary>
        private static BitmapFactory.Options InSampleBitmap(Android.Net.Uri uri)
        {
            try
            {
                var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                var fd = MainActivity.ContentResolver.OpenInputStream(uri);
                BitmapFactory.DecodeStream(fd, null, options);
                fd.Dispose();
                if (options.OutWidth > MaxImageSize || options.OutHeight > MaxImageSize)
                    return options;
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same bounds-only check as the URI overload, reading from a file path.
        /// </summary>
        private static BitmapFactory.Options InSampleBitmap(string path)
        {
            try
            {
                var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                BitmapFactory.DecodeFile(path, options);
                if (options.OutWidth > MaxImageSize || options.OutHeight > MaxImageSize)
                    return options;
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Decodes a content URI with power-of-two downsampling when the image is too large, then
        /// scales to the given box or up to MinSize, and applies the EXIF rotation in the same
        /// step. The rotation is read before the try block. Any exception inside the try, including
        /// a failed decode that leaves photo null, returns null.
        /// </summary>
        private static Bitmap BitmapFromUri(Android.Net.Uri uri, int maxWidth, int maxHeight)
        {
            int orientation = GetOrientation(MainActivity.GetActualPathFromFile(uri));
            try
            {
                var fd = MainActivity.ContentResolver.OpenInputStream(uri);
                var sampleBitmap = InSampleBitmap(uri);
                var options = new BitmapFactory.Options { InScaled = false, InDither = false, InPurgeable = true, InInputShareable = true, InJustDecodeBounds = false, InPreferredConfig = Bitmap.Config.Argb8888 };
                if (sampleBitmap != null)
                {
                    int halfHeight = sampleBitmap.OutHeight / 2;
                    int halfWidth = sampleBitmap.OutWidth / 2;
                    int inSampleSize = 1;
                    // Doubles the sample size until both half-sides divided by it fall under
                    // MaxImageSize. For 8000x6000 with MaxImageSize 2710: halves are 4000 and
                    // 3000, size 2 gives 2000 and 1500, so the decode is 4000x3000.
                    while (halfHeight / inSampleSize >= MaxImageSize || halfWidth / inSampleSize >= MaxImageSize)
                    {
                        inSampleSize *= 2;
                    }
                    options.InSampleSize = inSampleSize;
                }
                Bitmap photo = BitmapFactory.DecodeStream(fd, null, options);
                fd.Dispose();
                
                int photoWidth = photo.Width;
                int photoHeight = photo.Height;
                int setWidth = photoWidth;
                int setHeight = photoHeight;
                bool hasToScale = false;
                // Larger than the box in either side means scale down; smaller than MinSize in
                // both sides means scale up, with the box set to MinSize. A 150x100 image
                // therefore becomes 199 wide and 132 high.
                if (photoWidth > maxWidth || photoHeight > maxHeight)
                {
                    hasToScale = true;
                }
                else if (photoWidth < MinSize && photoHeight < MinSize)
                {
                    hasToScale = true;
                    maxWidth = MinSize;
                    maxHeight = MinSize;
                }
                if (hasToScale || orientation != 0)
                {
                    float ratio = 1f;
                    if (hasToScale)
                    {
                        // A landscape image is fitted by width and a portrait or square one by
                        // height. For 4000x3000 in a 2710 box: ratio 1.333, width 2710, height
                        // 2032.
                        if (photoWidth > photoHeight)
                        {
                            hasToScale = true;
                            ratio = (float)photoWidth / (float)photoHeight;
                            setWidth = maxWidth;
                            setHeight = (int)(setWidth / ratio);
                        }
                        else
                        {
                            hasToScale = true;
                            ratio = (float)photoHeight / (float)photoWidth;
                            setHeight = maxHeight;
                            setWidth = (int)(setHeight / ratio);
                        }
                    }
                    bool hasToRotate = false;
                    if (orientation != 0)
                    {
                        hasToRotate = true;
                    }
                    Bitmap resultBitmap = null;
                    if (!hasToRotate)
                    {
                        resultBitmap = Bitmap.CreateScaledBitmap(photo, setWidth, setHeight, true);
                    }
                    else
                    {
                        // Scale and rotation go into one matrix so only one new bitmap is made;
                        // for 90 or 270 degrees the result has its width and height swapped.
                        Matrix matrix = new Matrix();
                        if (hasToScale)
                        {
                            matrix.PostScale((float)setWidth / (float)photoWidth, (float)setHeight / (float)photoHeight);
                        }
                        matrix.PostRotate(orientation);
                        resultBitmap = Bitmap.CreateBitmap(photo, 0, 0, photoWidth, photoHeight, matrix, true);
                    }
                    // The source bitmap is freed once the new one exists; when nothing changes,
                    // the decoded bitmap itself is returned.
                    photo.Recycle();
                    photo.Dispose();
                    photo = null;
                    return resultBitmap;
                }
                return photo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// ImageDecoder path for API 28 and later; the listener sets the target size. There is no
        /// try block here, so a decode failure propagates to the caller.
        /// </summary>
        private static Bitmap BitmapFromUri_Android9(Android.Net.Uri uri, int maxWidth, int maxHeight)
        {
            var source = ImageDecoder.CreateSource(MainActivity.ContentResolver, uri);
            var bitmap = ImageDecoder.DecodeBitmap(source, new OnHeaderDecodedListener(maxWidth, maxHeight));
            source.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Reads the photo LoadImageFromCamera pointed the camera at: the media store URI when it
        /// is set, otherwise the file. One of the two must have been set by that call.
        /// </summary>
        private static Bitmap BitmapFromFile_Android9(int maxWidth, int maxHeight)
        {
            ImageDecoder.Source source = null;
            if (ChoosenUri != null)
            {
                source = ImageDecoder.CreateSource(Android.App.Application.Context.ContentResolver, ChoosenUri);
            }
            else
            {
                source = ImageDecoder.CreateSource(ChoosenImage);
            }
            var bitmap = ImageDecoder.DecodeBitmap(source, new OnHeaderDecodedListener(maxWidth, maxHeight));
            source.Dispose();
            source = null;
            return bitmap;
        }

        /// <summary>
        /// Same sampling, scaling and rotation rules as BitmapFromUri, reading from a file path;
        /// null on any exception.
        /// </summary>
        private static Bitmap BitmapFromFile(string path, int maxWidth, int maxHeight)
        {
            int orientation = GetOrientation(path);
            try
            {
                var options = new BitmapFactory.Options { InScaled = false, InDither = false, InPurgeable = true, InInputShareable = true, InJustDecodeBounds = false, InPreferredConfig = Bitmap.Config.Argb8888 };
                var sampleBitmap = InSampleBitmap(path);
                if (sampleBitmap != null)
                {
                    int halfHeight = sampleBitmap.OutHeight / 2;
                    int halfWidth = sampleBitmap.OutWidth / 2;
                    int inSampleSize = 1;
                    while (halfHeight / inSampleSize >= MaxImageSize || halfWidth / inSampleSize >= MaxImageSize)
                    {
                        inSampleSize *= 2;
                    }
                    options.InSampleSize = inSampleSize;
                }
                Bitmap photo = BitmapFactory.DecodeFile(path, options);
                
                int photoWidth = photo.Width;
                int photoHeight = photo.Height;
                int setWidth = photoWidth;
                int setHeight = photoHeight;
                bool hasToScale = false;
                if (photoWidth > maxWidth || photoHeight > maxHeight)
                {
                    hasToScale = true;
                }
                else if (photoWidth < MinSize && photoHeight < MinSize)
                {
                    hasToScale = true;
                    maxWidth = MinSize;
                    maxHeight = MinSize;
                }
                if (hasToScale || orientation != 0)
                {
                    float ratio = 1f;
                    if (hasToScale)
                    {
                        if (photoWidth > photoHeight)
                        {
                            hasToScale = true;
                            ratio = (float)photoWidth / (float)photoHeight;
                            setWidth = maxWidth;
                            setHeight = (int)(setWidth / ratio);
                        }
                        else
                        {
                            hasToScale = true;
                            ratio = (float)photoHeight / (float)photoWidth;
                            setHeight = maxHeight;
                            setWidth = (int)(setHeight / ratio);
                        }
                    }
                    bool hasToRotate = false;
                    if (orientation != 0)
                    {
                        hasToRotate = true;
                    }
                    Bitmap resultBitmap = null;
                    if (!hasToRotate)
                    {
                        resultBitmap = Bitmap.CreateScaledBitmap(photo, setWidth, setHeight, true);
                    }
                    else
                    {
                        Matrix matrix = new Matrix();
                        if (hasToScale)
                        {
                            matrix.PostScale((float)setWidth / (float)photoWidth, (float)setHeight / (float)photoHeight);
                        }
                        matrix.PostRotate(orientation);
                        resultBitmap = Bitmap.CreateBitmap(photo, 0, 0, photoWidth, photoHeight, matrix, true);
                    }
                    photo.Recycle();
                    photo.Dispose();
                    photo = null;
                    return resultBitmap;
                }
                return photo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Scales only down, with no sampling or rotation. The choice differs from the import
        /// paths: a width over the limit fits by width, otherwise by height. For 3000x1000 in a
        /// 2710 box: ratio 3, giving 2710x903.
        /// </summary>
        private static Bitmap BitmapFromStream(Stream stream, int maxWidth, int maxHeight)
        {
            var orginalBitmap = BitmapFactory.DecodeStream(stream, null, new BitmapFactory.Options { InScaled = false, InDither = false, InPurgeable = true, InInputShareable = true, InJustDecodeBounds = false, InPreferredConfig = Bitmap.Config.Argb8888 });

            int orginalWidth = orginalBitmap.Width;
            int orginalHeight = orginalBitmap.Height;
            int setWidth = orginalWidth;
            int setHeight = orginalHeight;

            if (orginalWidth > maxWidth
                || orginalHeight > maxHeight)
            {
                float ratio = 1f;
                if (orginalWidth > maxWidth)
                {
                    ratio = (float)orginalWidth / (float)orginalHeight;
                    setWidth = maxWidth;
                    setHeight = (int)(setWidth / ratio);
                }
                else
                {
                    ratio = (float)orginalHeight / (float)orginalWidth;
                    setHeight = maxHeight;
                    setWidth = (int)(setHeight / ratio);
                }

                Bitmap scaled = Bitmap.CreateScaledBitmap(orginalBitmap, setWidth, setHeight, true);
                orginalBitmap.Recycle();
                orginalBitmap.Dispose();
                orginalBitmap = null;
                return scaled;
            }

            return orginalBitmap;
        }

        /// <summary>
        /// Sizes the buffer at 4 bytes per pixel, so the bitmap must be ARGB8888 or a format with
        /// the same size per pixel.
        /// </summary>
        private static IntPtr IntPtrFromBitmap(Bitmap bitmap)
        {
            var buffer = ByteBuffer.AllocateDirect(bitmap.Width * bitmap.Height * 4);
            bitmap.CopyPixelsToBuffer(buffer);
            buffer.Rewind();
            buffer.Position(0);
            return buffer.GetDirectBufferAddress();
        }

        /// <summary>
        /// Returns the filled direct buffer rewound to position 0, ready to read.
        /// </summary>
        private static ByteBuffer ByteBufferFromBitmap(Bitmap bitmap)
        {
            var buffer = ByteBuffer.AllocateDirect(bitmap.Width * bitmap.Height * 4);
            bitmap.CopyPixelsToBuffer(buffer);
            buffer.Rewind();
            buffer.Position(0);
            return buffer;
        }

        /// <summary>
        /// Reads the pixels into a managed array of 4 bytes per pixel and returns it.
        /// </summary>
        private static byte[] ArrayFromBitmap(Bitmap bitmap)
        {
            int len = bitmap.Width * bitmap.Height * 4;
            var buffer = ByteBuffer.AllocateDirect(len);
            bitmap.CopyPixelsToBuffer(buffer);
            buffer.Rewind();
            buffer.Position(0);
            byte[] pixel = new byte[len];
            buffer.Get(pixel, 0, pixel.Length);
            IntPtr pointer = buffer.GetDirectBufferAddress();
            System.Runtime.InteropServices.Marshal.Copy(pixel, 0, pointer, pixel.Length);
            return pixel;
        }

        /// <summary>
        /// The original is rewound before copying and after it, so its position is 0 afterward;
        /// Flip sets the clone's limit to the copied length and its position to 0.
        /// </summary>
        private static ByteBuffer Clone(ByteBuffer original)
        {
            ByteBuffer clone = ByteBuffer.AllocateDirect(original.Capacity());
            original.Rewind();//copy from the beginning
            clone.Put(original);
            original.Rewind();
            clone.Flip();
            return clone;
        }

        /// <summary>
        /// Decodes an asset at its stored size in ARGB8888 with no downsampling.
        /// </summary>
        private static Bitmap BitmapFromAssets(string path)
        {
            using (var stream = MainActivity.Assets.Open(path))
            {
                return BitmapFactory.DecodeStream(stream, null, new BitmapFactory.Options { InScaled = false, InDither = false, InPurgeable = true, InInputShareable = true, InJustDecodeBounds = false, InPreferredConfig = Bitmap.Config.Argb8888 });
            }
        }

        /// <summary>
        /// Request codes that tell results apart in the activity's result and permission callbacks.
        /// The permission codes also suffix the "IsAskedForPermissionBefore" preference keys.
        /// </summary>
        public static int REQUEST_OpenWith { get { return 987654422; } }
        public static int REQUEST_CAMERA { get { return 987654421; } }
        public static int SELECT_FILE { get { return 987654420; } }
        public static int PHOTOLIB_PERMISSION { get { return 987654419; } }
        public static int SAVE_PERMISSION { get { return 987654418; } }
        public static int CAMERA_PERMISSION { get { return 987654417; } }
        /// <summary>
        /// Picks one of two dialog theme values depending on whether the API level is below 22.
        /// </summary>
        private static int AlertDialogStyle
        {
            get
            {
                if ((int)Build.VERSION.SdkInt < 22)
                    return 4;
                return 16974545;
            }
        }

        /// <summary>
        /// From API 30 the messages speak of photos instead of external storage, matching the
        /// permission PermissionWriteExternalStorage returns there.
        /// </summary>
        private static string GetString_PermissionRequiredExternalStorageAndCamera { get { if ((int)Build.VERSION.SdkInt < 30) return Strings.GetString("PermissionRequiredExternalStorageAndCamera"); return Strings.GetString("PermissionRequiredPhotosAndCamera"); } }

        private static string GetString_PermissionRequiredExternalStorage { get { if ((int)Build.VERSION.SdkInt < 30) return Strings.GetString("PermissionRequiredExternalStorage"); return Strings.GetString("PermissionRequiredPhotos"); } }

        private static string PermissionCamera = Manifest.Permission.Camera;
        /// <summary>
        /// Despite the name, the permission depends on API level: write storage below 29, read
        /// storage from 29 to 32, and read media images from 33. All storage checks and requests in
        /// this file use it.
        /// </summary>
        private static string PermissionWriteExternalStorage
        {
            get
            {
                if ((int)Build.VERSION.SdkInt < 29)
                    return Manifest.Permission.WriteExternalStorage;
                else if ((int)Build.VERSION.SdkInt <= 32)
                    return Manifest.Permission.ReadExternalStorage;
                return Manifest.Permission.ReadMediaImages;
            }
        }

        /// <summary>
        /// From API 24 a file must be shared as a content URI through FileProvider, and the
        /// authority string must match a provider declared in the manifest; older versions use a
        /// plain file URI.
        /// </summary>
        static Android.Net.Uri GetUriFromFile(Java.IO.File file)
        {
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                return AndroidX.Core.Content.FileProvider.GetUriForFile(MainActivity, "com.zalvotix.fotogenic.fileprovider", file);
            }
            else
            {
                return Android.Net.Uri.FromFile(file);
            }
        }

        /// <summary>
        /// Without a camera the caller gets a null image at once. From API 23, with
        /// checkPermissions set and a permission missing, the request flow takes over and this call
        /// ends. With checkPermissions false and a permission still missing, the caller gets a null
        /// image and a message. Otherwise an output target is prepared and the camera opens; its
        /// result reaches FinishedPickingImage with REQUEST_CAMERA.
        /// </summary>
        public static void LoadImageFromCamera(bool checkPermissions = true)
        {
            if (!MainActivity.IsCameraAvailable())
            {
                if (ImageSelected != null)
                    ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
                return;
            }
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if (checkPermissions && !IsCameraPermissionOK)
                {
                    RequestCameraPermission();
                    return;
                }

                // These flags are true when the permission is missing.
                bool isStorageDenied = CheckSelfPermission(PermissionWriteExternalStorage) != Android.Content.PM.Permission.Granted;
                bool isCameraDenied = CheckSelfPermission(PermissionCamera) != Android.Content.PM.Permission.Granted;
                if (isStorageDenied || isCameraDenied)
                {
                    if (ImageSelected != null)
                        ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });

                    string message = "";
                    if (isCameraDenied && isStorageDenied)
                    {
                        message = GetString_PermissionRequiredExternalStorageAndCamera;
                    }
                    else if (isCameraDenied)
                    {
                        message = Strings.GetString("PermissionRequiredCamera");
                    }
                    else
                    {
                        message = GetString_PermissionRequiredExternalStorage;
                    }

                    // As for the library: a permission asked before that shows no rationale was
                    // refused for good. The longer message, with the Permissions hint, is shown
                    // only when both come out true.
                    bool isStorageDeniedForGood = GetBoolData("IsAskedForPermissionBefore" + PHOTOLIB_PERMISSION) && !ShouldShowRequestPermissionRationale(PermissionWriteExternalStorage);
                    bool isCameraDeniedForGood = GetBoolData("IsAskedForPermissionBefore" + CAMERA_PERMISSION) && !ShouldShowRequestPermissionRationale(PermissionCamera);
                    
                    if (isStorageDeniedForGood && isCameraDeniedForGood)
                    {
                        ShowMessageDialog(Strings.GetString("PermissionRequired"), message + System.Environment.NewLine + Strings.GetString("PermissionToProceed") + System.Environment.NewLine + Strings.GetString("Permissions"), 5f);
                    }
                    else
                    {
                        ShowMessageDialog(Strings.GetString("PermissionRequired"), message + System.Environment.NewLine + Strings.GetString("PermissionToProceed"), 5f);
                    }

                    return;
                }
            }
            var intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            // From API 29 the output is a new media store entry in Pictures under the app folder;
            // earlier versions write a JPEG file into that folder, creating it if needed. Either
            // way a GUID in the name keeps captures from colliding.
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                var resolver = Android.App.Application.Context.ContentResolver;
                var contentValues = new ContentValues();
                contentValues.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, AppName + "_" + Guid.NewGuid().ToString());
                contentValues.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, "image/jpeg");
                contentValues.Put(Android.Provider.MediaStore.IMediaColumns.RelativePath, Android.OS.Environment.DirectoryPictures + "/" + AppName);
                ChoosenUri = resolver.Insert(Android.Provider.MediaStore.Images.Media.ExternalContentUri, contentValues);

                intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, ChoosenUri);
                ChoosenImage = null;
            }
            else
            {
                var srcDir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), AppName);
                if (!srcDir.Exists())
                {
                    srcDir.Mkdirs();
                }

                ChoosenImage = new Java.IO.File(srcDir, AppName + "_" + Guid.NewGuid().ToString() + ".jpg");

                intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, GetUriFromFile(ChoosenImage));
                ChoosenUri = null;
            }
            // Started for a result, so the captured photo comes back through the activity's result
            // callback.
            intent.SetFlags(ActivityFlags.SingleTop);
            MainActivity.StartActivityForResult(intent, REQUEST_CAMERA);
        }

        /// <summary>
        /// Follows the same permission pattern as LoadImageFromCamera with the single storage
        /// permission, then opens a picker whose result reaches FinishedPickingImage with
        /// SELECT_FILE.
        /// </summary>
        public static void LoadImageFromLibrary(bool checkPermissions = true)
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                var result = IsStoragePermissionOK;
                if (checkPermissions && !result)
                {
                    SaveToStoragePermission(PHOTOLIB_PERMISSION);
                    return;
                }

                if (!result)
                {
                    if (ImageSelected != null)
                        ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
                    if (GetBoolData("IsAskedForPermissionBefore" + PHOTOLIB_PERMISSION) &&
                       !ShouldShowRequestPermissionRationale(PermissionWriteExternalStorage))
                    {
                        ShowMessageDialog(Strings.GetString("PermissionRequired"), GetString_PermissionRequiredExternalStorage + System.Environment.NewLine + Strings.GetString("PermissionToProceed") + System.Environment.NewLine + Strings.GetString("Permissions"), 5f);

                    }
                    else
                    {
                        ShowMessageDialog(Strings.GetString("PermissionRequired"), GetString_PermissionRequiredExternalStorage + System.Environment.NewLine + Strings.GetString("PermissionToProceed"), 5f);
                    }
                    return;
                }
            }
            var intent = new Intent(Android.Content.Intent.ActionPick, Android.Provider.MediaStore.Images.Media.ExternalContentUri);

            // SetType clears the data URI set by the constructor, and SetAction replaces
            // ActionPick, so the chooser receives a get-content request for any image type.
            intent.SetType("image/*");

            intent.SetAction(Intent.ActionGetContent);
            intent.SetFlags(ActivityFlags.SingleTop);
            MainActivity.StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), SELECT_FILE);
        }

        /// <summary>
        /// Opens this app's system settings page, where permissions can be granted by hand;
        /// NoHistory and ExcludeFromRecents keep that page out of the back stack and the recents
        /// list.
        /// </summary>
        public static void GotoAppPermissionPage()
        {
            Intent intent = new Intent();
            intent.SetAction(Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent.AddCategory(Intent.CategoryDefault);
            intent.SetData(Android.Net.Uri.Parse("package:" + "com.zalvotix.fotogenic"));
            intent.AddFlags(ActivityFlags.NewTask);
            intent.AddFlags(ActivityFlags.NoHistory);
            intent.AddFlags(ActivityFlags.ExcludeFromRecents);
            MainActivity.StartActivity(intent);
        }

        /// <summary>
        /// Returns the stored size when one exists. Otherwise it queries the GL limit: values over
        /// 1023 are kept, capped at 6000, and stored, so 8192 becomes 6000 and 4096 stays 4096. A
        /// limit of 1023 or less leaves the stored 4040 in place. Any exception returns the current
        /// GpuMaxImageSize.
        /// </summary>
        public static int CheckGpuMaxTextureSize()
        {
            try
            {
                string key = "GpuMaxTextureSize";
                GpuMaxImageSize = GetIntData(key, -1);
                if (GpuMaxImageSize != -1)
                    return GpuMaxImageSize;

                // 4040 is stored and used before the GL query. If the query crashes the process, the
                // next start reads 4040 and skips the query.
                int sizeCommon = 4040;
                SetIntData(key, sizeCommon);
                GpuMaxImageSize = sizeCommon;

                int[] maxTexSize = new int[1];
                GLES20.GlGetIntegerv(GLES20.GlMaxTextureSize, maxTexSize, 0);
                int maxSize = maxTexSize[0];
                if (maxSize > 1023)
                {
                    if (maxSize > 6000)
                    {
                        GpuMaxImageSize = 6000;
                    }
                    else
                    {
                        GpuMaxImageSize = maxSize;
                    }
                    SetIntData(key, GpuMaxImageSize);
                }

                return GpuMaxImageSize;
            }
            catch
            {
                return GpuMaxImageSize;
            }
        }

        /// <summary>
        /// Preference keys: one for the run-once detection flag, one for the renderer text shown in
        /// feedback, one for the detected profile.
        /// </summary>
        private static string chkGpuPrflKey = "CheckGpuProfile_v230";
        private static string rendererInfoKey = "RendererInfo_v2";
        private static string gpuPrflKey = "GpuProfile";

        /// <summary>
        /// -1 means an unrecognised GPU; the switch in CheckGpuPerformance has no case for it, so
        /// the defaults of the limits stay.
        /// </summary>
        public static int GpuProfile = -1;
        public static int MaxImageSize = 2710;
        public static int GpuMaxImageSize = 4094;

        /// <summary>
        /// Returns brand, renderer, profile and MaxImageSize on separate lines; it needs a current
        /// GL context to read the renderer.
        /// </summary>
        public static string GetGlRendererInfo()
        {
            string name = GLES20.GlGetString(GLES20.GlRenderer).ToLower();
            string brand = Android.OS.Build.Brand.ToLower();
            return brand + '\n' + name + "\nprofile : " + GpuProfile.ToString() + "\nMaxImageSize : " + MaxImageSize.ToString();
        }

        /// <summary>
        /// Detection runs once per install: the flag is written before the GL queries, so if the
        /// process dies during detection the next start reads the profile instead, and an unwritten
        /// profile reads as 0, the lowest tier. The profile from 0 to 4 then sets MaxImageSize,
        /// MaxPatchBlurSize and PaintViewMaxSize, with profile 4 using the GPU texture limit. Any
        /// exception leaves the values as they were.
        /// </summary>
        public static void CheckGpuPerformance()
        {
            try
            {
                if (!GetBoolData(chkGpuPrflKey))
                {
                    SetBoolData(chkGpuPrflKey, true);

                    string rendererName = GLES20.GlGetString(GLES20.GlRenderer).ToLower();
                    string vendorName = GLES20.GlGetString(GLES20.GlVendor).ToLower();

                    string rendererInfo = Android.OS.Build.Board.ToLower() + " - " + Android.OS.Build.Hardware.ToLower() + " - " + vendorName + " - " + rendererName;
                    SetStringData(rendererInfoKey, rendererInfo);

                    // Only two renderer families are recognised; any other renderer keeps
                    // GpuProfile at -1, which is then stored.
                    if (rendererName.Contains("mali"))
                    {
                        GpuProfile = CheckMali(vendorName, rendererName);
                    }
                    else if (rendererName.Contains("adreno"))
                    {
                        System.Diagnostics.Debug.WriteLine("2115 ->" + "GpuName = " + rendererName + "\n");
                        GpuProfile = CheckAdrenoList(rendererName);
                    }
                    SetIntData(gpuPrflKey, GpuProfile);
                }
                else
                {
                    GpuProfile = GetIntData(gpuPrflKey);
                }

                switch (GpuProfile)
                {
                    case 0:
                        MaxImageSize = 1920;
                        MaxPatchBlurSize = 50;
                        PaintViewMaxSize = 750;
                        break;
                    case 1:
                        MaxImageSize = 2320;
                        MaxPatchBlurSize = 60;
                        PaintViewMaxSize = 850;
                        break;
                    case 2:
                        MaxImageSize = 2710;
                        MaxPatchBlurSize = 70;
                        PaintViewMaxSize = 1000;
                        break;
                    case 3:
                        MaxImageSize = 3264;
                        MaxPatchBlurSize = 100;
                        PaintViewMaxSize = 1250;
                        break;
                    case 4:
                        MaxImageSize = CheckGpuMaxTextureSize();
                        MaxPatchBlurSize = 150;
                        PaintViewMaxSize = 1500;
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// True when any of the values occurs as a substring.
        /// </summary>
        static bool CheckStringMultiContains(string contain, params string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (contain.Contains(values[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A renderer string that names a core count is matched directly, with dashes turned into
        /// spaces so it lines up with the list entries. Otherwise board, hardware and vendor text
        /// picks one of three board tables by keyword; the GPU name found there must equal a list
        /// entry exactly. No table or no row gives -1.
        /// </summary>
        private static int CheckMali(string vendor, string renderer)
        {
            if (renderer.Contains("mp"))
            {
                return CheckMaliList(renderer.Replace("-", " "), false);
            }

            string gpuName = null;
            string boardInfo = Android.OS.Build.Board.ToLower() + " " + Android.OS.Build.Hardware.ToLower() + " " + vendor;
            if (CheckStringMultiContains(boardInfo, "universal", "samsung", "exynos"))
            {
                gpuName = GetGpuNameFromBoard(GetExynosBoardList(), boardInfo);
            }
            else if (CheckStringMultiContains(boardInfo, "mediatek", "dimensity", "helio", "unknown"))
            {
                gpuName = GetGpuNameFromBoard(GetMediatekBoardList(), boardInfo);
            }
            else if (CheckStringMultiContains(boardInfo, "hisilicon", "kirin"))
            {
                gpuName = GetGpuNameFromBoard(GetHiSiliconKirinBoardList(), boardInfo);
            }

            if (gpuName == null)
            {
                return -1;
            }
            return CheckMaliList(gpuName, true);
        }

        /// <summary>
        /// Tiers are tested from lowest to highest and the first tier with any substring hit wins,
        /// so an entry in a lower tier takes priority over any higher-tier entry also found in the
        /// name. Returns 0 to 4, or -1 on no match.
        /// </summary>
        private static int CheckAdrenoList(string name)
        {
            string[] high = new string[] { "740", "730", "660", "650", "644", "642", "640", "630", "540", "620", "530", "619", "618", "616", "615" };
            string[] midHigh = new string[] { "430", "512", "612", "610" };
            string[] mid = new string[] { "509", "420", "418", "510", "508" };
            string[] midLow = new string[] { "330", "506", "505", "504", "405", "320" };
            string[] low = new string[] { "308", "305", "306", "304", "225", "302", "203", "220", "205", "200" };

            if (CheckContainsFromArr(low, name))
                return 0;
            if (CheckContainsFromArr(midLow, name))
                return 1;
            if (CheckContainsFromArr(mid, name))
                return 2;
            if (CheckContainsFromArr(midHigh, name))
                return 3;
            if (CheckContainsFromArr(high, name))
                return 4;
            return -1;
        }

        /// <summary>
        /// Same lowest-first order and return values as CheckAdrenoList; isEqual picks exact
        /// matching for names from the board tables and substring matching for raw renderer text.
        /// </summary>
        private static int CheckMaliList(string name, bool isEqual)
        {
            string[] high = new string[] { "g710 m", "g610 m", "g78 m", "g77 m", "g76 m", "g710 mp10", "g710 mp7", "g710 mc10", "g610 mp6", "g610 mc6", "g78 mp22", "g78 mp20", "g78 mp10", "g78 mp24", "g78 mp14", "g77 mc9", "g77 mc7", "g77 mc5", "g77 mp12", "g77 mp8", "g77 mp16", "g77 mp5", "g77 mp9", "g77 mp7", "g77 mp8", "g77 mp11", "g76 mp14", "g76 3eemc4", "g76 mp16", "g76 mp12", "g76 mp10", "g76 mp5", "g76 mp4", "g72 mp18", "g72 mp12", "g71 mp20", "g71 mp8", "g68 mp4", "g57 mc3", "g57 mc4", "g57 mc5", "g57 mp5", "g57 mp6", "g57 mp4", "g57 mp3", "g52 mc2", "g52 mp6", "t880 mp12" };
            string[] midHigh = new string[] { "g72 mp3", "g52 mp2", "g57 mp3", "t760 mp8" };
            string[] mid = new string[] { "t830 mp3", "g68 mp2", "g57 mp1", "g52 mp1", "t760 mp6", "g51 mp4", "t880 mp4", "t860 mp4" };
            string[] midLow = new string[] { "g71 mp1", "g71 mp2", "t880 mp2", "t830 mp2", "t760 mp4", "t860 mp2", "t628 mp4", "t628 mp6", "t830 mp1" };
            string[] low = new string[] { "t760 mp2", "t720 mp3", "t720 mp4", "t624", "t624 mp3", "t720 mp2", "t720", "t720 mp1", "400 mp2", "450 mp4", "t604 mp4", "400 mp4", "400 mp", "400 mp1", "200" };

            Func<string[], string, bool> check = null;
            if (isEqual)
            {
                check = CheckEquals;
            }
            else
            {
                check = CheckContainsFromArr;
            }

            if (check(low, name))
                return 0;
            if (check(midLow, name))
                return 1;
            if (check(mid, name))
                return 2;
            if (check(midHigh, name))
                return 3;
            if (check(high, name))
                return 4;
            return -1;
        }

        /// <summary>
        /// Rows pair a board number fragment with a GPU name. GetGpuNameFromBoard returns the first
        /// row whose key occurs in the board text, so row order decides when more than one key
        /// matches.
        /// </summary>
        private static string[,] GetExynosBoardList()
        {
            return new string[,] {
                { "3470", "400 mp4" }, { "4210", "400 mp4" }, { "4212", "400 mp4" }, { "4412", "400 mp4" },
                { "5250", "t604 mp4" }, { "5260", "t624 mp3" }, { "7872", "g71 mp1" }, { "5420", "t628 mp6" },
                { "5422", "t628 mp6" }, { "5430", "t628 mp6" }, { "5800", "t628 mp6" }, { "5433", "t760 mp6" },
                { "7410", "t760 mp6" }, { "7420", "t760 mp8" }, { "7580", "t720 mp2" }, { "7870", "t830 mp1" },
                { "7880", "t830 mp3" }, { "7570", "t720 mp1" }, { "3475", "t720 mp1" }, { "7885", "g71 mp2" },
                { "9610", "g72 mp3" }, { "8890", "t880 mp12" }, { "880", "g76 mp5" }, { "8895", "g71 mp20" },
                { "980", "g76 mp5" }, { "990", "g77 mp11" }, { "9810", "g72 mp18" }, { "9820", "g76 mp12" },
                { "9825", "g76 mp12" }
            };
        }

        /// <summary>
        /// Keys contain a space; GetGpuNameFromBoard also tries each key with the space removed, so
        /// board text written either way matches.
        /// </summary>
        private static string[,] GetMediatekBoardList()
        {
            return new string[,] {
                { "mt 6873", "g57 mp4" }, { "dimensity 800", "g57 mp4" }, { "mt 6875", "g57 mp5" }, { "dimensity 820", "g57 mp5" },
                { "mt 6885", "g77 mp9" }, { "dimensity 1000", "g77 mp9" }, { "mt 6889", "g77 mp7" }, { "dimensity 1000l", "g77 mp7" },
                { "mt 5890", "t624 mp3" }, { "mt 5595", "t624 mp3" }, { "mt 5596", "t860 mp2" }, { "mt 5891", "t860 mp2" },
                { "mt 6571", "400 mp1" }, { "mt 6572", "400 mp1" }, { "mt 6580", "400 mp1" }, { "mt 6582", "400 mp2" },
                { "mt 6588", "450 mp4" }, { "mt 6591", "450 mp4" }, { "mt 6592", "450 mp4" }, { "mt 8127", "450 mp4" },
                { "mt 6732", "t760 mp2" }, { "mt 6752", "t760 mp2" }, { "mt 6735", "t720 mp2" }, { "mt 6737", "t720 mp2" },
                { "mt 6750", "t860 mp2" }, { "mt 6753", "t720 mp3" }, { "mt 6755", "t860 mp2" }, { "p 10", "t860 mp2" },
                { "mt 6757", "t880 mp2" }, { "p 20", "t880 mp2" }, { "mt 6797", "t880 mp4" }, { "mt 8735", "t720 mp2" },
                { "g 90", "g76 mp4" }, { "p 23", "g71 mp2" }, { "mt 6763", "g71 mp2" }, { "p 25", "t880 mp2" },
                { "mt 6757", "t880 mp2" }, { "p 30", "g71 mp2" }, { "mt 6758", "g71 mp2" }, { "p 35", "g71 mp2" },
                { "mt 6765", "g71 mp2" }, { "p 60", "g72 mp3" }, { "mt 6771", "g72 mp3" }, { "p 70", "g72 mp3" }
            };
        }

        private static string[,] GetHiSiliconKirinBoardList()
        {
            return new string[,] {
                { "620", "450 mp4" }, { "650", "t830 mp2" }, { "655", "t830 mp2" }, { "658", "t830 mp2" },
                { "659", "t830 mp2" }, { "710", "g51 mp4" }, { "810", "g52 mp6" }, { "820", "g57 mp6" },
                { "910", "450 mp4" }, { "920", "t628 mp4" }, { "925", "t628 mp4" }, { "928", "t628 mp4" },
                { "930", "t628 mp4" }, { "935", "t628 mp4" }, { "950", "t880 mp4" }, { "955", "t880 mp4" },
                { "960", "g71 mp8" }, { "970", "g72 mp12" }, { "980", "g76 mp10" }, { "985", "g77 mp8" },
                { "990", "g76 mp16" }, { "9000", "g78 mp24" }
            };
        }

        /// <summary>
        /// Substring test of each entry against the given text; the first hit returns true.
        /// </summary>
        private static bool CheckContainsFromArr(string[] array, string contain)
        {
            foreach (string value in array)
            {
                if (contain.Contains(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Exact string equality against each entry.
        /// </summary>
        private static bool CheckEquals(string[] array, string contain)
        {
            foreach (string value in array)
            {
                if (contain == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries each key as written and with spaces removed, returning the GPU name of the first
        /// row that matches, or null when none does.
        /// </summary>
        private static string GetGpuNameFromBoard(string[,] array, string contain)
        {
            for (int i = 0; i < array.GetLength(0); i++)
            {
                if (contain.Contains(array[i, 0]) || contain.Contains(array[i, 0].Replace(" ", "")))
                {
                    return array[i, 1];
                }
            }
            return null;
        }

        /// <summary>
        /// Handles activity results for camera, gallery and open-with requests. A success decodes
        /// the image (with ImageDecoder from API 28), turns it into a texture and raises
        /// ImageSelected; a null bitmap raises it with a null texture. Canceled raises a null image
        /// only when a handler is attached, and any other result code raises nothing.
        /// </summary>
        public static void FinishedPickingImage(int requestCode, Android.App.Result resultCode, Intent data)
        {
            Texture2D text2d = null;
            bool isOpenWith = false;
            if (resultCode == Android.App.Result.Ok)
            {
                Bitmap bitmap = null;
                if (requestCode == REQUEST_CAMERA)
                {
                    string path = "";
                    // From API 28 the camera file is read by BitmapFromFile_Android9 through
                    // ChoosenUri or ChoosenImage; below it only the file path exists, since
                    // LoadImageFromCamera sets ChoosenImage there.
                    if ((int)Build.VERSION.SdkInt >= 28)
                    {
                        bitmap = BitmapFromFile_Android9(MaxImageSize, MaxImageSize);
                        if (ChoosenUri != null)
                        {
                            path = ChoosenUri.Path;
                        }
                        else
                        {
                            path = ChoosenImage.AbsolutePath;
                        }
                    }
                    else
                    {
                        path = ChoosenImage.AbsolutePath;
                        bitmap = BitmapFromFile(path, MaxImageSize, MaxImageSize);
                    }
                    // Asks the media scanner to index the new photo so the gallery shows it.
                    MediaScannerConnection.ScanFile(Android.App.Application.Context, new string[] { path }, null, null);
                }
                else if (requestCode == SELECT_FILE)
                {
                    if ((int)Build.VERSION.SdkInt >= 28)
                    {
                        bitmap = BitmapFromUri_Android9(data.Data, MaxImageSize, MaxImageSize);
                    }
                    else
                    {
                        bitmap = BitmapFromUri(data.Data, MaxImageSize, MaxImageSize);
                    }
                }
                else if (requestCode == REQUEST_OpenWith)
                {
                    isOpenWith = true;
                    // Open-with results carry the image as the first ClipData item; data and its
                    // ClipData must be present.
                    Android.Net.Uri uri = data.ClipData.GetItemAt(0).Uri;
                    if ((int)Build.VERSION.SdkInt >= 28)
                    {
                        bitmap = BitmapFromUri_Android9(uri, MaxImageSize, MaxImageSize);
                    }
                    else
                    {
                        bitmap = BitmapFromUri(uri, MaxImageSize, MaxImageSize);
                    }
                }

                if (bitmap == null)
                {
                    if (ImageSelected != null)
                        ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null, IsOpenWith = isOpenWith });
                    return;
                }

                // LoadTexture copies 4 bytes per pixel, so bitmaps in other formats are copied to
                // ARGB8888 first and the original is freed.
                if (bitmap.GetConfig() != Bitmap.Config.Argb8888)
                {
                    Bitmap converted = bitmap.Copy(Bitmap.Config.Argb8888, false);
                    LoadTexture(out text2d, converted);
                    bitmap.Recycle();
                    bitmap.Dispose();
                    bitmap = null;
                }
                else
                {
                    LoadTexture(out text2d, bitmap);
                }

                if (ImageSelected != null)
                    ImageSelected(null, new ImageSelectedEventArgs() { Text2d = text2d, IsOpenWith = isOpenWith });
            }
            else if (resultCode == Android.App.Result.Canceled && ImageSelected != null)
            {
                ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
            }
        }

        /// <summary>
        /// Same conversion as the result handler, for a URI passed in directly; ImageSelected does
        /// not set IsOpenWith here.
        /// </summary>
        public static void FinishedPickingImage(Android.Net.Uri uri)
        {
            Texture2D text2d = null;
            Bitmap bitmap = null;
            if ((int)Build.VERSION.SdkInt >= 28)
            {
                bitmap = BitmapFromUri_Android9(uri, MaxImageSize, MaxImageSize);
            }
            else
            {
                bitmap = BitmapFromUri(uri, MaxImageSize, MaxImageSize);
            }

            if (bitmap == null)
            {
                if (ImageSelected != null)
                    ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
                return;
            }

            if (bitmap.GetConfig() != Bitmap.Config.Argb8888)
            {
                Bitmap converted = bitmap.Copy(Bitmap.Config.Argb8888, false);
                LoadTexture(out text2d, converted);
                bitmap.Recycle();
                bitmap.Dispose();
                bitmap = null;
            }
            else
            {
                LoadTexture(out text2d, bitmap);
            }

            if (ImageSelected != null)
                ImageSelected(null, new ImageSelectedEventArgs() { Text2d = text2d });
        }

        /// <summary>
        /// Camera capture needs both the storage-type permission and the camera permission.
        /// </summary>
        private static bool IsCameraPermissionOK
        {
            get
            {
                return CheckSelfPermission(PermissionWriteExternalStorage) == Android.Content.PM.Permission.Granted
                    && CheckSelfPermission(PermissionCamera) == Android.Content.PM.Permission.Granted;
            }
        }

        private static bool IsStoragePermissionOK
        {
            get
            {
                return CheckSelfPermission(PermissionWriteExternalStorage) == Android.Content.PM.Permission.Granted;
            }
        }

        /// <summary>
        /// Builds the list of missing permissions. If the system would show a rationale for either,
        /// both asked flags are set and an explanation dialog requests the missing ones. Otherwise
        /// permissions never asked before are requested directly. Once both have been asked, a
        /// dialog offers the settings page or cancel, and either button raises ImageSelected with a
        /// null image.
        /// </summary>
        private static void RequestCameraPermission()
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                bool isStorageDenied = false;
                bool isCameraDenied = false;
                List<string> requiredPermissions = new List<string>();
                if (CheckSelfPermission(PermissionWriteExternalStorage) != Android.Content.PM.Permission.Granted)
                {
                    isStorageDenied = true;
                    requiredPermissions.Add(PermissionWriteExternalStorage);
                }
                if (CheckSelfPermission(PermissionCamera) != Android.Content.PM.Permission.Granted)
                {
                    isCameraDenied = true;
                    requiredPermissions.Add(PermissionCamera);
                }

                if (isCameraDenied || isStorageDenied)
                {
                    string message = "";
                    if (isCameraDenied && isStorageDenied)
                    {
                        message = GetString_PermissionRequiredExternalStorageAndCamera;
                    }
                    else if (isCameraDenied)
                    {
                        message = Strings.GetString("PermissionRequiredCamera");
                    }
                    else
                    {
                        message = GetString_PermissionRequiredExternalStorage;
                    }

                    if (ShouldShowRequestPermissionRationale(PermissionWriteExternalStorage) || ShouldShowRequestPermissionRationale(PermissionCamera))
                    {
                        SetBoolData("IsAskedForPermissionBefore" + CAMERA_PERMISSION, true);
                        SetBoolData("IsAskedForPermissionBefore" + PHOTOLIB_PERMISSION, true);
                        new AlertDialog.Builder(MainActivity, AlertDialogStyle)
                            .SetPositiveButton("OK", (sender, args) =>
                            {
                                AndroidX.Core.App.ActivityCompat.RequestPermissions(MainActivity, requiredPermissions.ToArray(), CAMERA_PERMISSION);
                            })
                            .SetMessage(Strings.GetString("PermissionToProceed"))
                            .SetTitle(Strings.GetString("PermissionRequired"))
                            .SetCancelable(false)
                            .Show();
                        return;
                    }

                    // The request list is rebuilt from the asked-before flags rather than from the
                    // permissions found missing above.
                    requiredPermissions.Clear();
                    bool isRequestNeeded = false;
                    if (!GetBoolData("IsAskedForPermissionBefore" + CAMERA_PERMISSION))
                    {
                        isRequestNeeded = true;
                        requiredPermissions.Add(PermissionCamera);
                    }
                    if (!GetBoolData("IsAskedForPermissionBefore" + PHOTOLIB_PERMISSION))
                    {
                        isRequestNeeded = true;
                        requiredPermissions.Add(PermissionWriteExternalStorage);
                    }

                    if (isRequestNeeded)
                    {
                        AndroidX.Core.App.ActivityCompat.RequestPermissions(MainActivity, requiredPermissions.ToArray(), CAMERA_PERMISSION);
                        return;
                    }

                    new AlertDialog.Builder(MainActivity, AlertDialogStyle)
                        .SetPositiveButton(Strings.GetString("GotoSettings"), (sender, args) =>
                        {
                            GotoAppPermissionPage();
                            if (ImageSelected != null)
                                ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
                        })
                        .SetNegativeButton(Strings.GetString("Cancel"), (sender, args) =>
                        {
                            if (ImageSelected != null)
                                ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
                            ShowMessageDialog(Strings.GetString("PermissionRequired"), message + System.Environment.NewLine + Strings.GetString("PermissionToProceed") + System.Environment.NewLine + Strings.GetString("Permissions"), 5f);
                        })
                        .SetTitle(Strings.GetString("PermissionRequired"))
                        .SetMessage(message)
                        .SetCancelable(false)
                        .Show();
                }
            }
        }

        /// <summary>
        /// Single-permission version of the camera flow; requestCode tells the permission callback
        /// whether this came from the gallery or from Save. Below API 23 it does nothing.
        /// </summary>
        private static void SaveToStoragePermission(int requestCode)
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                string[] requiredPermissions = new string[] { PermissionWriteExternalStorage };
                if (ShouldShowRequestPermissionRationale(PermissionWriteExternalStorage))
                {
                    SetBoolData("IsAskedForPermissionBefore" + PHOTOLIB_PERMISSION, true);
                    new AlertDialog.Builder(MainActivity, AlertDialogStyle)
                        .SetPositiveButton("OK", (sender, args) =>
                        {
                            AndroidX.Core.App.ActivityCompat.RequestPermissions(MainActivity, requiredPermissions, requestCode);
                        })
                        .SetTitle(Strings.GetString("PermissionRequired"))
                        .SetMessage(Strings.GetString("PermissionToProceed"))
                        .SetCancelable(false)
                        .Show();
                    return;
                }

                if (!GetBoolData("IsAskedForPermissionBefore" + PHOTOLIB_PERMISSION))
                {
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(MainActivity, requiredPermissions, requestCode);
                    return;
                }

                new AlertDialog.Builder(MainActivity, AlertDialogStyle)
                    .SetPositiveButton(Strings.GetString("GotoSettings"), (sender, args) =>
                    {
                        GotoAppPermissionPage();
                        if (ImageSelected != null)
                            ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
                    })
                    .SetNegativeButton(Strings.GetString("Cancel"), (sender, args) =>
                    {
                        if (ImageSelected != null)
                            ImageSelected(null, new ImageSelectedEventArgs() { Text2d = null });
                        ShowMessageDialog(Strings.GetString("PermissionRequired"), GetString_PermissionRequiredExternalStorage + System.Environment.NewLine + Strings.GetString("PermissionToProceed") + System.Environment.NewLine + Strings.GetString("Permissions"), 5f);
                    })
                    .SetTitle(Strings.GetString("PermissionRequired"))
                    .SetMessage(GetString_PermissionRequiredExternalStorage)
                    .SetCancelable(false)
                    .Show();
            }
        }

        /// <summary>
        /// True when the system would show a rationale, which is false both before the first
        /// request and after the user refuses for good.
        /// </summary>
        private static bool ShouldShowRequestPermissionRationale(string permissionCode)
        {
            return AndroidX.Core.App.ActivityCompat.ShouldShowRequestPermissionRationale(MainActivity, permissionCode);
        }

        /// <summary>
        /// Compat wrapper, so the check also works on API levels below 23.
        /// </summary>
        private static Android.Content.PM.Permission CheckSelfPermission(string permissionCode)
        {
            return AndroidX.Core.Content.ContextCompat.CheckSelfPermission(MainActivity, permissionCode);
        }

        /// <summary>
        /// Copies the bitmap's pixels at 4 bytes per pixel into a direct buffer and uploads them
        /// into a new render target. While a platform image load is in progress the bitmap also
        /// goes to StartNewBackup, which recycles it after compressing, so the caller must not use
        /// the bitmap after this returns.
        /// </summary>
        private static void LoadTexture(out Texture2D text2d, Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            int length = width * height * 4;
            var buffer = ByteBuffer.AllocateDirect(length);
            bitmap.CopyPixelsToBuffer(buffer);
            buffer.Rewind();
            buffer.Position(0);
            IntPtr pointer = buffer.GetDirectBufferAddress();
            text2d = XnaHelper.CreateRenderTarget(LoaddedEffects.GraphicsDevice, width, height);
            text2d.SetDataUnmanaged(new Rectangle(0, 0, width, height), pointer, 0, length);
            if (LoaddedEffects.IsPlatformLoadImageStarted)
            {
                StartNewBackup(bitmap);
            }
            buffer.Dispose();
        }

        /// <summary>
        /// Only forwards the values to ShowMessage handlers; with none attached nothing is shown.
        /// </summary>
        public static void ShowMessageDialog(string title, string message, float duralation)
        {
            if (ShowMessage != null)
                ShowMessage(null, new ShowMessageEventArgs() { Title = title, Message = message, Duralation = duralation });
        }

        /// <summary>
        /// Any exception from opening the asset counts as missing.
        /// </summary>
        public static bool IsAssetsExits(string path)
        {
            try
            {
                MainActivity.Assets.OpenFd(path).Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asset text is split on both CR and LF with empty entries removed, so blank lines are
        /// dropped; the file path branch keeps blank lines.
        /// </summary>
        public static string[] ReadAllLines(string path, bool isAsset = true)
        {
            if (isAsset)
            {
                using (var stream = MainActivity.Assets.Open(path))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            return File.ReadAllLines(path);
        }

        /// <summary>
        /// Asset content is copied into memory so the returned stream is seekable and rewound. The
        /// caller owns the returned stream and must dispose it.
        /// </summary>
        public static Stream ReadFile(string path, bool isAsset = true)
        {
            if (isAsset)
            {
                MemoryStream memoryStream = new MemoryStream();
                using (var stream = MainActivity.Assets.Open(path))
                {
                    stream.CopyTo(memoryStream);
                }
                memoryStream.Seek(0, SeekOrigin.Begin);
                return memoryStream;
            }
            return new FileStream(path, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Bytes that do not start with the three MGF signature characters go through CG.Dct before
        /// the effect is built.
        /// </summary>
        public static Effect LoadEffectFromStream(Stream stream)
        {
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            bool isMgfx = bytes[0] == 'M' && bytes[1] == 'G' && bytes[2] == 'F';
            if (!isMgfx)
            {
                bytes = CG.Dct(bytes);
            }
            return new Effect(LoaddedEffects.GraphicsDevice, bytes);
        }

        /// <summary>
        /// Empties the backup list, resets the index and rewrites the list file empty.
        /// </summary>
        public static void CloseLastSesion()
        {
            LoaddedEffects.LastSesionIndex = 0;
            LoaddedEffects.LastSesionBackupFiles.Clear();
            SaveLastSesionStatus();
        }

        /// <summary>
        /// A missing file or a failed decode yields a blank 480x640 render target, so callers
        /// always get a texture.
        /// </summary>
        public static void LoadBackup(ref Texture2D text2d, string fileName)
        {
            string filePath = Path.Combine(GetDocumentsPath, fileName);
            if (!File.Exists(filePath))
            {
                text2d = XnaHelper.CreateRenderTarget(LoaddedEffects.GraphicsDevice, 480, 640);
                return;
            }

            var bitmap = BitmapFactory.DecodeFile(filePath, new BitmapFactory.Options { InScaled = false, InDither = false, InPurgeable = true, InInputShareable = true, InJustDecodeBounds = false, InPreferredConfig = Bitmap.Config.Argb8888 });
            using (bitmap)
            {
                if (bitmap != null)
                {
                    text2d = XnaHelper.CreateRenderTarget(LoaddedEffects.GraphicsDevice, bitmap.Width, bitmap.Height);
                    text2d.FromBitmap(bitmap);
                    bitmap.Recycle();
                    return;
                }
                text2d = XnaHelper.CreateRenderTarget(LoaddedEffects.GraphicsDevice, 480, 640);
            }
        }

        /// <summary>
        /// Rewrites the list file, one backup file name per line.
        /// </summary>
        public static void SaveLastSesionStatus()
        {
            File.WriteAllLines(Path.Combine(GetDocumentsPath, "LastSesion_V1"), LoaddedEffects.LastSesionBackupFiles.ToArray());
        }

        /// <summary>
        /// Only the cached flag changes; the stored preference does not, so pro access lasts until
        /// the process restarts.
        /// </summary>
        public static void FreeTryForThisSession()
        {
            isPro = true;
        }

        /// <summary>
        /// When the list file does not exist, an empty one is created and the install is
        /// classified: a first install sets FreeTry, since the day check covers every DayOfWeek
        /// value, and an existing install is marked rated. The list is then loaded and the index
        /// points at the last entry, or -1 when the list is empty.
        /// </summary>
        public static void LoadLastSesionStatus()
        {
            string filePath = Path.Combine(GetDocumentsPath, "LastSesion_V1");
            if (!File.Exists(filePath))
            {
                using (new FileStream(filePath, FileMode.OpenOrCreate))
                {
                }
                if (IsAppFirstTimeInstall)
                {
                    DayOfWeek dayOfWeek = DateTime.Now.DayOfWeek;
                    if (dayOfWeek >= DayOfWeek.Sunday && dayOfWeek <= DayOfWeek.Saturday)
                    {
                        FreeTry = true;
                    }
                }
                else
                {
                    IsRated = true;
                }
            }

            string[] lines = File.ReadAllLines(filePath);
            LoaddedEffects.LastSesionBackupFiles.Clear();
            foreach (string line in lines)
            {
                LoaddedEffects.LastSesionBackupFiles.Add(line);
            }
            LoaddedEffects.LastSesionIndex = LoaddedEffects.LastSesionBackupFiles.Count - 1;
        }

        /// <summary>
        /// Each StartNewBackup overload resets the list to the single entry LastSesion_0.jpg, so
        /// starting a backup replaces any earlier session.
        /// </summary>
        public static void StartNewBackup(byte[] data, int width, int height)
        {
            LoaddedEffects.LastSesionBackupFiles.Clear();
            LoaddedEffects.LastSesionIndex = 0;
            string fileName = "LastSesion_" + LoaddedEffects.LastSesionIndex.ToString() + ".jpg";
            LoaddedEffects.LastSesionBackupFiles.Add(fileName);
            string filePath = Path.Combine(GetDocumentsPath, fileName);
            SaveBackupAsJpeg(width, height, data, filePath, 97);
        }

        /// <summary>
        /// The pointer must reach width times height times 4 readable bytes.
        /// </summary>
        public static void StartNewBackup(IntPtr data, int width, int height)
        {
            LoaddedEffects.LastSesionBackupFiles.Clear();
            LoaddedEffects.LastSesionIndex = 0;
            string fileName = "LastSesion_" + LoaddedEffects.LastSesionIndex.ToString() + ".jpg";
            LoaddedEffects.LastSesionBackupFiles.Add(fileName);
            string filePath = Path.Combine(GetDocumentsPath, fileName);
            SaveBackupAsJpeg(width, height, data, filePath, 97);
        }

        /// <summary>
        /// The async lambda runs synchronously up to the first await and finishes later, so this
        /// returns before the JPEG is written. The bitmap becomes owned by this method: it is
        /// recycled after compression.
        /// </summary>
        public static void StartNewBackup(Bitmap bitmap)
        {
            new Action(async () =>
            {
                LoaddedEffects.LastSesionBackupFiles.Clear();
                LoaddedEffects.LastSesionIndex = 0;
                string fileName = "LastSesion_" + LoaddedEffects.LastSesionIndex.ToString() + ".jpg";
                LoaddedEffects.LastSesionBackupFiles.Add(fileName);
                string filePath = Path.Combine(GetDocumentsPath, fileName);
                using (var output = new FileStream(filePath, FileMode.Create))
                {
                    await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, output);
                }
                bitmap.Recycle();
                bitmap.Dispose();
                SaveLastSesionStatus();
            }).Invoke();
        }

        /// <summary>
        /// Copies the stream's bytes as they are into the .jpg-named file.
        /// </summary>
        public static void StartNewBackup(Stream inputStream)
        {
            LoaddedEffects.LastSesionBackupFiles.Clear();
            LoaddedEffects.LastSesionIndex = 0;
            string fileName = "LastSesion_" + LoaddedEffects.LastSesionIndex.ToString() + ".jpg";
            LoaddedEffects.LastSesionBackupFiles.Add(fileName);
            using (var output = new FileStream(Path.Combine(GetDocumentsPath, fileName), FileMode.Create))
            {
                inputStream.CopyTo(output);
            }
            SaveLastSesionStatus();
        }

        /// <summary>
        /// Reads the texture's pixels into a direct buffer and writes them through
        /// SaveBackupAsJpeg. That method's async lambda copies the buffer into its bitmap before
        /// its first await, so the buffer is already consumed when the call returns and can be
        /// disposed here.
        /// </summary>
        public static void SaveBackup(ref Texture2D text2d, string fileName, int quality = 97)
        {
            int width = text2d.Width;
            int height = text2d.Height;
            var buffer = ByteBuffer.AllocateDirect(width * height * 4);
            IntPtr pointer = buffer.GetDirectBufferAddress();
            if (IsBgraConvertRequiredForSave)
            {
                RenderTarget2D renderTarget = XnaHelper.CreateRenderTarget(LoaddedEffects.GraphicsDevice, width, height);
                LoaddedEffects.GraphicsDevice.SetRenderTarget(renderTarget);
                LoaddedEffects.GraphicsDevice.Clear(Color.Transparent);
                LoaddedEffects.SBatch.Begin(SpriteSortMode.Immediate, BlendState);
                LoaddedEffects.Bgra.CurrentTechnique.Passes[0].Apply();
                LoaddedEffects.SBatch.Draw(text2d, text2d.Bounds, Color.White);
                LoaddedEffects.SBatch.End();
                LoaddedEffects.GraphicsDevice.SetRenderTarget(null);
                renderTarget.GetDataUnmanaged(new Rectangle(0, 0, width, height), pointer);
                renderTarget.Dispose();
                renderTarget = null;
            }
            else
            {
                text2d.GetDataUnmanaged(new Rectangle(0, 0, width, height), pointer);
            }
            SaveBackupAsJpeg(width, height, buffer, fileName, quality);
            buffer.Dispose();
        }

        /// <summary>
        /// The JPEG write finishes after this returns; SaveLastSesionStatus runs only once it is
        /// done.
        /// </summary>
        private static void SaveBackupAsJpeg(int width, int height, ByteBuffer byteBuffer, string fileName, int quality)
        {
            new Action(async () =>
            {
                string filePath = Path.Combine(GetDocumentsPath, fileName);
                Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
                bitmap.CopyPixelsFromBuffer(byteBuffer);
                using (var output = new FileStream(filePath, FileMode.Create))
                {
                    await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, output);
                }
                bitmap.Recycle();
                bitmap.Dispose();
                SaveLastSesionStatus();
            }).Invoke();
        }

        /// <summary>
        /// Copies width times height times 4 bytes from the pointer into a fresh direct buffer,
        /// then writes the JPEG and the list synchronously.
        /// </summary>
        private static unsafe void SaveBackupAsJpeg(int width, int height, IntPtr data, string fileName, int quality)
        {
            string filePath = Path.Combine(GetDocumentsPath, fileName);
            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            int length = width * height * 4;
            var buffer = ByteBuffer.AllocateDirect(length);
            byte* source = (byte*)data.ToPointer();
            byte* destination = (byte*)buffer.GetDirectBufferAddress().ToPointer();
            System.Buffer.MemoryCopy(source, destination, length, length);
            bitmap.CopyPixelsFromBuffer(buffer);
            using (var output = new FileStream(filePath, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, output);
            }
            bitmap.Recycle();
            bitmap.Dispose();
            bitmap = null;
            SaveLastSesionStatus();
            buffer.Dispose();
            buffer = null;
        }

        /// <summary>
        /// Wrap shares the array without copying; it must hold at least width times height times 4
        /// bytes.
        /// </summary>
        private static void SaveBackupAsJpeg(int width, int height, byte[] data, string fileName, int quality)
        {
            string filePath = Path.Combine(GetDocumentsPath, fileName);
            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            var buffer = ByteBuffer.Wrap(data);
            bitmap.CopyPixelsFromBuffer(buffer);
            using (var output = new FileStream(filePath, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, output);
            }
            buffer.Dispose();
            buffer = null;
            bitmap.Recycle();
            bitmap.Dispose();
            bitmap = null;
            SaveLastSesionStatus();
        }

        /// <summary>
        /// Does nothing on this platform; Save and Share are called separately.
        /// </summary>
        public static void SaveAndShare()
        {
        }

        /// <summary>
        /// Judged only by whether the app's Pictures folder exists, so a user who never saved or
        /// captured anything also counts as a first install. Any exception counts as a first
        /// install.
        /// </summary>
        public static bool IsAppFirstTimeInstall
        {
            get
            {
                try
                {
                    var appDir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), AppName);
                    if (appDir.Exists())
                    {
                        return false;
                    }
                    return true;
                }
                catch
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns false when the storage permission is missing, either starting the request flow
        /// or showing a message. Otherwise it reads the result texture into a bitmap and writes a
        /// JPEG: to a new media store entry from API 29, or to a new file in the app folder below
        /// it. Errors show their message and return false; success shows a message and raises
        /// ImageSaved.
        /// </summary>
        public static bool Save(bool checkPermissions = true)
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                var result = IsStoragePermissionOK;
                if (checkPermissions && !result)
                {
                    SaveToStoragePermission(SAVE_PERMISSION);
                    return false;
                }
                if (!result)
                {
                    ShowMessageDialog(Strings.GetString("PermissionRequired"), GetString_PermissionRequiredExternalStorage + System.Environment.NewLine + Strings.GetString("PermissionToProceed") + System.Environment.NewLine + Strings.GetString("Permissions"), 5f);
                    return false;
                }
            }

            bool isSaved = true;
            Texture2D resultTexture = LoaddedEffects.Text2DResult;
            int width = resultTexture.Width;
            int height = resultTexture.Height;
            var buffer = ByteBuffer.AllocateDirect(width * height * 4);
            IntPtr pointer = buffer.GetDirectBufferAddress();
            if (IsBgraConvertRequiredForSave)
            {
                RenderTarget2D renderTarget = XnaHelper.CreateRenderTarget(LoaddedEffects.GraphicsDevice, width, height);
                LoaddedEffects.GraphicsDevice.SetRenderTarget(renderTarget);
                LoaddedEffects.GraphicsDevice.Clear(Color.Transparent);
                LoaddedEffects.SBatch.Begin(SpriteSortMode.Immediate, BlendState);
                LoaddedEffects.Bgra.CurrentTechnique.Passes[0].Apply();
                LoaddedEffects.SBatch.Draw(resultTexture, resultTexture.Bounds, Color.White);
                LoaddedEffects.SBatch.End();
                LoaddedEffects.GraphicsDevice.SetRenderTarget(null);
                renderTarget.GetDataUnmanaged(new Rectangle(0, 0, width, height), pointer);
                renderTarget.Dispose();
                renderTarget = null;
            }
            else
            {
                resultTexture.GetDataUnmanaged(new Rectangle(0, 0, width, height), pointer);
            }

            // CopyPixelsFromBuffer reads from the buffer's current position, which is 0 because
            // the buffer was only written through its raw address.
            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            bitmap.CopyPixelsFromBuffer(buffer);
            try
            {
                string savedPath = "";
                if ((int)Build.VERSION.SdkInt >= 29)
                {
                    var resolver = Android.App.Application.Context.ContentResolver;
                    var contentValues = new ContentValues();
                    contentValues.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, AppName + "_" + Guid.NewGuid().ToString());
                    contentValues.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, "image/jpeg");
                    contentValues.Put(Android.Provider.MediaStore.IMediaColumns.RelativePath, Android.OS.Environment.DirectoryPictures + "/" + AppName);
                    Android.Net.Uri uri = resolver.Insert(Android.Provider.MediaStore.Images.Media.ExternalContentUri, contentValues);
                    using (Stream output = resolver.OpenOutputStream(uri))
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, output);
                        output.Flush();
                    }
                    LastSavedFileUri = uri;
                    savedPath = uri.Path;
                }
                else
                {
                    var srcDir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), AppName);
                    if (!srcDir.Exists())
                    {
                        srcDir.Mkdirs();
                    }
                    LastSavedFile = new Java.IO.File(srcDir, AppName + "_" + Guid.NewGuid().ToString() + ".jpg");
                    savedPath = LastSavedFile.AbsolutePath;
                    using (var output = new FileStream(savedPath, FileMode.OpenOrCreate))
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, output);
                    }
                }
                // Lets the gallery pick up the new image.
                MediaScannerConnection.ScanFile(Android.App.Application.Context, new string[] { savedPath }, null, null);
            }
            catch (Exception ex)
            {
                isSaved = false;
                ShowMessageDialog(Strings.GetString("SaveFailedMessage"), ex.Message, 4f);
            }

            if (isSaved)
            {
                ShowMessageDialog("", Strings.GetString("SaveSuccessfulMessage"), 2f);
                if (ImageSaved != null)
                    ImageSaved(null, new PathEventArgs() { Path = SaveFolder });
            }

            buffer.Dispose();
            buffer = null;
            bitmap.Recycle();
            bitmap.Dispose();
            bitmap = null;
            return isSaved;
        }

        /// <summary>
        /// Shares the last saved image, preferring the file over the URI, so it should follow a
        /// successful Save. From API 24 this app's own activity is excluded from the chooser so it
        /// cannot share to itself.
        /// </summary>
        public static void Share()
        {
            Intent share = new Intent(Intent.ActionSend);
            share.SetType("image/jpeg");
            if (LastSavedFile == null)
            {
                share.PutExtra(Intent.ExtraStream, (IParcelable)LastSavedFileUri);
            }
            else
            {
                share.PutExtra(Intent.ExtraStream, (IParcelable)GetUriFromFile(LastSavedFile));
            }
            Intent chooser = Intent.CreateChooser(share, "Share Image");
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                ComponentName component = MainActivity.ComponentName;
                if (component != null)
                {
                    chooser.PutExtra(Intent.ExtraExcludeComponents, new IParcelable[] { component });
                }
            }
            MainActivity.StartActivity(chooser);
        }

        /// <summary>
        /// Entries without a dot count as folders. They are optionally sorted in natural order and
        /// returned with the parent path in front.
        /// </summary>
        public static string[] GetFolders(string path, bool sort = false)
        {
            string[] items = MainActivity.Assets.List(path);
            List<string> folders = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                if (!items[i].Contains("."))
                {
                    folders.Add(items[i]);
                }
            }
            if (sort)
            {
                using (NaturalComparer comparer = new NaturalComparer())
                {
                    folders.Sort(comparer);
                }
            }
            for (int i = 0; i < folders.Count; i++)
            {
                folders[i] = path + "/" + folders[i];
            }
            return folders.ToArray();
        }

        /// <summary>
        /// Without a pattern, entries containing a dot count as files. A pattern is split at its
        /// first dot and its stars removed, so "*.ttf" keeps any entry whose last extension
        /// contains "ttf"; "a.b.ttf" is tested with name "a" and extension "ttf". A pattern without
        /// a dot makes patternParts[1] throw.
        /// </summary>
        public static string[] GetFiles(string path, bool sort = false, string searchPattern = null)
        {
            string[] items = MainActivity.Assets.List(path);
            List<string> files = new List<string>();
            if (searchPattern == null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i].Contains("."))
                    {
                        files.Add(items[i]);
                    }
                }
            }
            else
            {
                string[] patternParts = searchPattern.Split('.');
                string namePattern = patternParts[0].Replace("*", "");
                string extensionPattern = patternParts[1].Replace("*", "");
                for (int i = 0; i < items.Length; i++)
                {
                    string[] itemParts = items[i].Split('.');
                    if (itemParts.Length > 1)
                    {
                        string name = itemParts[0];
                        string extension = itemParts[itemParts.Length - 1];
                        if ((namePattern == "" || name.Contains(namePattern)) &&
                            (extensionPattern == "" || extension.Contains(extensionPattern)))
                        {
                            files.Add(items[i]);
                        }
                    }
                }
            }
            if (sort)
            {
                using (NaturalComparer comparer = new NaturalComparer())
                {
                    files.Sort(comparer);
                }
            }
            for (int i = 0; i < files.Count; i++)
            {
                files[i] = path + "/" + files[i];
            }
            return files.ToArray();
        }

        public static string[] GetFiles(string path, string searchPattern, bool sort = false)
        {
            return GetFiles(path, sort, searchPattern);
        }

        /// <summary>
        /// Renders the text into a box of exactly the requested size.
        /// </summary>
        public static Tuple<int, int, byte[]> GetBubbleText(string font, string text, int alignment, int width, int height, bool outline, Microsoft.Xna.Framework.GameServiceContainer gameServices)
        {
            return new Tuple<int, int, byte[]>(width, height, DrawText(text, font, alignment, outline, width, height));
        }

        /// <summary>
        /// Draws the view into an ARGB8888 bitmap of its laid-out size and returns the pixels at 4
        /// bytes per pixel in the bitmap's memory order.
        /// </summary>
        public static byte[] CaptureView(View view)
        {
            Bitmap bitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            view.Draw(canvas);
            var buffer = ByteBuffer.AllocateDirect(bitmap.Width * bitmap.Height * 4);
            bitmap.CopyPixelsToBuffer(buffer);
            buffer.Rewind();
            buffer.Position(0);
            byte[] pixels = new byte[bitmap.Width * bitmap.Height * 4];
            System.Runtime.InteropServices.Marshal.Copy(buffer.GetDirectBufferAddress(), pixels, 0, pixels.Length);
            buffer.Dispose();
            bitmap.Recycle();
            bitmap.Dispose();
            return pixels;
        }

        /// <summary>
        /// Ascent is negative, so descent minus ascent gives the full line height.
        /// </summary>
        private static float GetTextHeight(Paint textPaint)
        {
            Paint.FontMetricsInt metrics = textPaint.GetFontMetricsInt();
            return metrics.Descent - metrics.Ascent;
        }

        /// <summary>
        /// Empty text returns a zeroed, fully transparent array of the box size. Alignment 0, 1 and
        /// 2 map to normal, centre and opposite; any other value stays centred. The text size is
        /// found in stages: make one line as wide as the box, shrink if that line is taller than
        /// the box, then grow one step at a time while the wrapped layout stays within the height.
        /// </summary>
        public static byte[] DrawText(string text, string fontName, int alignment, bool isOutline, int width, int height)
        {
            if (text == "")
            {
                return new byte[width * height * 4];
            }

            Android.Text.Layout.Alignment layoutAlignment = Android.Text.Layout.Alignment.AlignCenter;
            switch (alignment)
            {
                case 0:
                    layoutAlignment = Android.Text.Layout.Alignment.AlignNormal;
                    break;
                case 1:
                    layoutAlignment = Android.Text.Layout.Alignment.AlignCenter;
                    break;
                case 2:
                    layoutAlignment = Android.Text.Layout.Alignment.AlignOpposite;
                    break;
            }

            TextPaint textPaint = new TextPaint(PaintFlags.AntiAlias | PaintFlags.LinearText);
            textPaint.SetStyle(Paint.Style.Fill);
            if (fontName.EndsWith("ttf"))
            {
                textPaint.SetTypeface(Typeface.CreateFromAsset(MainActivity.Assets, fontName));
            }
            else
            {
                Typeface typeface = null;
                if (fontName == DefaultFontName)
                {
                    typeface = Typeface.Default;
                }
                else
                {
                    typeface = Typeface.Create(fontName, TypefaceStyle.Normal);
                }
                textPaint.SetTypeface(typeface);
            }
            textPaint.Color = Android.Graphics.Color.White;

            // Two proportional passes: the first rescales from the paint's starting size and the
            // second corrects it against a real measurement, so the single-line width ends close
            // to the box width.
            float textWidth = textPaint.MeasureText(text);
            float textSize = width / textWidth * 100f;
            textPaint.TextSize = textSize;
            textWidth = textPaint.MeasureText(text);
            textSize = width / textWidth * textSize;
            textPaint.TextSize = textSize;

            float textHeight = GetTextHeight(textPaint);
            if (textHeight > height)
            {
                textSize = (int)(textSize * (height / textHeight));
                textPaint.TextSize = textSize;
            }

            // Grows the size by one until the wrapped layout reaches the box height, then steps
            // back one. If sizes up to 41 stay under the height and 42 reaches it, the final size
            // is 41.
            textHeight = 0f;
            textSize--;
            while (textHeight < height)
            {
                textSize++;
                textPaint.TextSize = textSize;
                textHeight = new StaticLayout(text, textPaint, width, layoutAlignment, 1f, 0f, false).Height;
            }
            textSize--;

            // Stroke width is one fiftieth of the size, so size 50 gives a 1-pixel outline; with
            // isOutline only the stroke is drawn, not the fill.
            textPaint.StrokeWidth = textSize / 50f;
            textPaint.Color = Android.Graphics.Color.White;
            if (isOutline)
            {
                textPaint.SetStyle(Paint.Style.Stroke);
            }
            else
            {
                textPaint.SetStyle(Paint.Style.Fill);
            }
            textPaint.TextSize = textSize;

            StaticLayout layout = new StaticLayout(text, textPaint, width, layoutAlignment, 1f, 0f, false);
            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            // The layout is centred vertically in the bitmap.
            float offsetY = (bitmap.Height - layout.Height) / 2;
            canvas.Translate(0f, offsetY);
            layout.Draw(canvas);

            var buffer = ByteBuffer.AllocateDirect(bitmap.Width * bitmap.Height * 4);
            byte[] pixels = new byte[bitmap.Width * bitmap.Height * 4];
            bitmap.CopyPixelsToBuffer(buffer);
            buffer.Rewind();
            buffer.Position(0);
            System.Runtime.InteropServices.Marshal.Copy(buffer.GetDirectBufferAddress(), pixels, 0, pixels.Length);

            buffer.Dispose();
            bitmap.Recycle();
            bitmap.Dispose();
            textPaint.Dispose();
            canvas.Dispose();
            return pixels;
        }

        /// <summary>
        /// Glyph size is the shorter texture side, capped at PaintViewBrushMaxSize, divided by 31:
        /// a 3100x2000 texture gives 64.5, so 64-pixel glyphs. The text size is fitted so a "Q"
        /// fills the glyph width, then shrunk if the line is too tall.
        /// </summary>
        public static UIPaintBrush PaintBrushFromString(Sizef textureSize, string text, string fontName)
        {
            float brushSize = Math.Min(textureSize.Width, textureSize.Height);
            if (brushSize > PaintViewBrushMaxSize)
            {
                brushSize = PaintViewBrushMaxSize;
            }
            brushSize /= 31f;
            int glyphWidth = (int)brushSize;
            int glyphHeight = (int)brushSize;

            TextPaint textPaint = new TextPaint(PaintFlags.AntiAlias | PaintFlags.LinearText);
            textPaint.SetStyle(Paint.Style.Fill);
            if (fontName.EndsWith("ttf"))
            {
                textPaint.SetTypeface(Typeface.CreateFromAsset(MainActivity.Assets, fontName));
            }
            else
            {
                Typeface typeface = null;
                if (fontName == DefaultFontName)
                {
                    typeface = Typeface.Default;
                }
                else
                {
                    typeface = Typeface.Create(fontName, TypefaceStyle.Normal);
                }
                textPaint.SetTypeface(typeface);
            }
            textPaint.Color = Android.Graphics.Color.White;

            float charWidth = textPaint.MeasureText("Q");
            float textSize = glyphWidth / charWidth * 100f;
            textPaint.TextSize = textSize;
            charWidth = textPaint.MeasureText("Q");
            textSize = glyphWidth / charWidth * textSize;
            textPaint.TextSize = textSize;

            float textHeight = GetTextHeight(textPaint);
            if (textHeight > glyphHeight)
            {
                textSize = (int)(textSize * (glyphHeight / textHeight));
                textPaint.TextSize = textSize;
            }

            // Four spaces are appended, then each distinct character gets one texture while
            // textureMap keeps the sequence. "abca" becomes "abca    ", with unique characters
            // "abc " and map 0,1,2,0,3,3,3,3.
            text += "    ";
            string uniqueChars = "";
            List<int> textureMap = new List<int>();
            int textureIndex = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                if (!uniqueChars.Contains(character))
                {
                    uniqueChars += character.ToString();
                    textureMap.Add(textureIndex);
                    textureIndex++;
                }
                else
                {
                    textureMap.Add(uniqueChars.IndexOf(character));
                }
            }

            Texture2D[] textures = new Texture2D[uniqueChars.Length];
            Bitmap bitmap = Bitmap.CreateBitmap(glyphWidth, glyphHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            var buffer = ByteBuffer.AllocateDirect(bitmap.Width * bitmap.Height * 4);
            byte[] pixels = new byte[bitmap.Width * bitmap.Height * 4];
            for (int i = 0; i < uniqueChars.Length; i++)
            {
                char character = uniqueChars[i];
                // Drawing transparent in Multiply mode clears the previous glyph, so every texture
                // holds only its own character.
                canvas.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Multiply);
                textPaint.SetStyle(Paint.Style.Fill);
                textPaint.Color = Android.Graphics.Color.White;
                Rect bounds = new Rect();
                textPaint.GetTextBounds(character.ToString(), 0, 1, bounds);
                // Centres the glyph bounds horizontally and puts the baseline so the bounds sit
                // about the middle vertically.
                int x = (glyphWidth - bounds.Width()) / 2;
                int y = (glyphHeight + bounds.Height()) / 2;
                canvas.DrawText(character.ToString(), x, y, textPaint);

                bitmap.CopyPixelsToBuffer(buffer);
                buffer.Rewind();
                buffer.Position(0);
                System.Runtime.InteropServices.Marshal.Copy(buffer.GetDirectBufferAddress(), pixels, 0, pixels.Length);

                Texture2D texture = XnaHelper.CreateTexture2d(LoaddedEffects.GraphicsDevice, glyphWidth, glyphHeight);
                texture.SetData(pixels);
                textures[i] = texture;
            }

            textPaint.Dispose();
            bitmap.Recycle();
            bitmap.Dispose();
            buffer.Dispose();
            canvas.Dispose();

            // The brush draws the glyph textures in the order of textureMap, with random colours
            // from 50 to 255 per channel; restarting the map after each touch-up begins every
            // stroke at the first character.
            UIPaintBrush brush = new UIPaintBrush(new RGBColor(255, 255, 255), 255, 1f, 1f, 0f, 0.6f, (int)brushSize, -1, -1, textureMap.ToArray(), textures)
            {
                MinimumBrushFlow = 1f * Scale,
                BlendState = BlendState.AlphaBlend,
                IsColorSpaceHsv = false,
                IsSizeAdjustmentSupported = true,
                IsHardnessAdjustmentSupported = false,
                IsColorAdjustmentSupported = false,
                IsBrushAlphaAdjustmentSupported = true,
                ColorAdjustmentMode = ColorAdjustmentModes.Rgb,
                IsResetTextureMapIndexAfterTouchUp = true,
                SizeAdjustmentStart = 0.5f,
                SizeAdjustmentEnd = 2.5f,
                BrushAlphaAdjustmentStart = 100f,
                BrushAlphaAdjustmentEnd = 255f,
                IsCalcSummingDistance = false
            };
            brush.SetSpriteEffects(SpriteEffects.FlipHorizontally);
            brush.SetPointToPointRotation();
            brush.SetStaticScale(1f);
            brush.SetStaticAlpha(255);
            brush.SetRandomRGBColor(50, 255);
            return brush;
        }

        /// <summary>
        /// XORs the key's UTF-8 bytes with DeviceID's bytes, repeating DeviceID as needed, to find
        /// the stored entry, then XORs the stored value the same way to recover it. A value stored
        /// on another device, with a different DeviceID, does not come back.
        /// </summary>
        public static string GetEncryptSetting(string key)
        {
            byte[] deviceBytes = System.Text.Encoding.UTF8.GetBytes(DeviceID);
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            for (int i = 0; i < keyBytes.Length; i++)
            {
                keyBytes[i] = (byte)(keyBytes[i] ^ deviceBytes[i % deviceBytes.Length]);
            }

            string storedValue = GetStringData(System.Text.Encoding.UTF8.GetString(keyBytes));
            string value = "";
            if (storedValue != null && storedValue.Length > 0)
            {
                byte[] valueBytes = System.Text.Encoding.UTF8.GetBytes(storedValue);
                for (int i = 0; i < valueBytes.Length; i++)
                {
                    valueBytes[i] = (byte)(valueBytes[i] ^ deviceBytes[i % deviceBytes.Length]);
                }
                value = System.Text.Encoding.UTF8.GetString(valueBytes);
            }
            return value;
        }

        /// <summary>
        /// Mirror of GetEncryptSetting: key and value are XORed with the DeviceID bytes and stored
        /// as strings.
        /// </summary>
        public static void SetEncryptSetting(string key, string value)
        {
            byte[] deviceBytes = System.Text.Encoding.UTF8.GetBytes(DeviceID);
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] valueBytes = System.Text.Encoding.UTF8.GetBytes(value);
            for (int i = 0; i < keyBytes.Length; i++)
            {
                keyBytes[i] = (byte)(keyBytes[i] ^ deviceBytes[i % deviceBytes.Length]);
            }
            for (int i = 0; i < valueBytes.Length; i++)
            {
                valueBytes[i] = (byte)(valueBytes[i] ^ deviceBytes[i % deviceBytes.Length]);
            }

            string encryptedKey = System.Text.Encoding.UTF8.GetString(keyBytes);
            string encryptedValue = System.Text.Encoding.UTF8.GetString(valueBytes);
            SetStringData(encryptedKey, encryptedValue);
            SaveSettings();
        }

        /// <summary>
        /// From API 29 it reads the flag kept by AppNetworkCallback; earlier versions ask
        /// ConnectivityManager for the active network.
        /// </summary>
        public static bool InternetConnectionAvailable()
        {
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                return AppNetworkCallback.IsNetworkAvailable;
            }
            var connectivityManager = (ConnectivityManager)MainActivity.GetSystemService(Context.ConnectivityService);
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            return networkInfo != null && networkInfo.IsConnected;
        }

        /// <summary>
        /// Applies the same bounds as BitmapFromUri through ImageDecoder: scale down to the box, or
        /// up to MinSize when both sides are smaller, always in sRGB and mutable. The MinSize case
        /// overwrites the fields, so each decode needs a new listener, as the callers create.
        /// </summary>
        private class OnHeaderDecodedListener : Java.Lang.Object, ImageDecoder.IOnHeaderDecodedListener
        {
            private int MaxWidth;
            private int MaxHeight;

            public OnHeaderDecodedListener(int maxWidth, int maxHeight)
            {
                MaxWidth = maxWidth;
                MaxHeight = maxHeight;
            }

            public void OnHeaderDecoded(ImageDecoder decoder, ImageDecoder.ImageInfo info, ImageDecoder.Source source)
            {
                decoder.MutableRequired = true;
                ColorSpace srgb = ColorSpace.Get(ColorSpace.Named.Srgb);
                // Pixels are converted to sRGB whenever the source colour space is another one.
                if (info.ColorSpace != srgb)
                {
                    decoder.SetTargetColorSpace(srgb);
                }

                int photoWidth = info.Size.Width;
                int photoHeight = info.Size.Height;
                int setWidth = photoWidth;
                int setHeight = photoHeight;
                bool hasToScale = false;
                if (photoWidth > MaxWidth || photoHeight > MaxHeight)
                {
                    hasToScale = true;
                }
                else if (photoWidth < PlatformSpec.MinSize && photoHeight < PlatformSpec.MinSize)
                {
                    hasToScale = true;
                    MaxWidth = PlatformSpec.MinSize;
                    MaxHeight = PlatformSpec.MinSize;
                }

                if (hasToScale)
                {
                    float ratio = 1f;
                    // Landscape images are fitted by width and portrait or square ones by height;
                    // SetTargetSize makes the decoder produce that size directly.
                    if (photoWidth > photoHeight)
                    {
                        ratio = (float)photoWidth / (float)photoHeight;
                        setWidth = MaxWidth;
                        setHeight = (int)(setWidth / ratio);
                    }
                    else
                    {
                        ratio = (float)photoHeight / (float)photoWidth;
                        setHeight = MaxHeight;
                        setWidth = (int)(setHeight / ratio);
                    }
                    decoder.SetTargetSize(setWidth, setHeight);
                }
            }
        }
    }
}
