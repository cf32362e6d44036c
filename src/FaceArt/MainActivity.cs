/*
 * Hosts the game in a full-screen portrait activity and connects it to Android services. OnCreate
 * sizes the window, sets shared static values on PlatformSpec, embeds the game's view and starts
 * the game. The request code, result code and intent from a share intent or from a camera or
 * file-picker result are stored in fields and a game flag is set. ApplyActivityResult later passes
 * them on. A one-time layout callback replaces the screen size measured from display metrics with
 * the measured layout size and reinitialises the game. Helpers resolve content URIs to file paths,
 * check in-app purchases, and control the soft keyboard.
 */
using Android.OS;
using Android.App;
using Android.Net;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Runtime;
using Android.Database;
using System.Globalization;
using Microsoft.Xna.Framework;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using System.Linq;
using SharedClasses;
using Plugin.InAppBilling;
using System;
using FaceArt.Shared;

namespace FaceArt
{
    [Activity(
        Label = "Fotogenic",
        MainLauncher = true,
        Icon = "@drawable/icon",
        Theme = "@style/Theme.Splash",
        AlwaysRetainTaskState = true,
        ResizeableActivity = false,
        Name = "com.zalvotix.fotogenic.MainActivity",
        LaunchMode = LaunchMode.SingleTask,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    public class MainActivity : AndroidGameActivity
    {
        /// <summary>
        /// Created in OnCreate and used by the later callbacks, which assume OnCreate has already
        /// run.
        /// </summary>
        Game1 game;
        private RelativeLayout LayoutRoot;

        /// <summary>
        /// Set in OnCreate from the pixel width: the "EqualAndGreater" flag is set at 1080 px or
        /// more, this one only above 1080 px.
        /// </summary>
        public bool ScreenWidthGreaterThanFullHd = false;
        public bool ScreenWidthEqualAndGreaterThanFullHd = false;

        /// <summary>
        /// These three fields hold a pending image request (share intent, camera or file pick)
        /// until ApplyActivityResult passes them on.
        /// </summary>
        int RequestCode;
        global::Android.App.Result ResultCode;
        global::Android.Content.Intent Data;

        /// <summary>
        /// -1 means the navigation bar height has not been looked up yet; see NavBarHeight.
        /// </summary>
        int navBarHeight = -1;
        /// <summary>
        /// Screen size in density-independent units; 0 means not yet computed by the
        /// ScreenWidth/ScreenHeight getters.
        /// </summary>
        private float screenWidth = 0;
        private float screenHeight = 0;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            LayoutRoot = new RelativeLayout(this);
            LayoutRoot.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            // On API 28 and later the window is full screen and may extend into the display
            // cutout; LayoutRoot_LayoutChange then reads the cutout safe insets.
            Window.SetFormat(Android.Graphics.Format.Rgba8888);
            if ((int)Build.VERSION.SdkInt >= 28) {
                Window.DecorView.SystemUiVisibility = SystemUiFlags.LayoutFullscreen | SystemUiFlags.Fullscreen;
                Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.ShortEdges;
            }
            
            // These shared statics are set before the game is created.
            PlatformSpec.MainActivity = this;
            PlatformSpec.MainView = LayoutRoot;

            SetContentView(LayoutRoot);

            // Fit scale against a 320x568 base, in dp: a 360x780 dp screen gives min(1.125, 1.373)
            // = 1.125.
            PlatformSpec.AddFitScale = Math.Min(ScreenWidth / 320f, ScreenHeight / 568f);
            // These locals are raw pixel counts and hide the dp fields of the same name for the
            // rest of OnCreate.
            int screenWidth = Resources.DisplayMetrics.WidthPixels;
            int screenHeight = Resources.DisplayMetrics.HeightPixels;
            if (screenWidth >= 1080) {
                ScreenWidthEqualAndGreaterThanFullHd = true;
            }

            if (screenWidth > 1080) {
                ScreenWidthGreaterThanFullHd = true;
            }

            // The maximum image size is chosen by pixel height bands; for example, 2340 px falls
            // in the < 2565 band and gives 3264.
            if (screenHeight < 1400) {
                PlatformSpec.MaxImageSize = 1920;
            } else if (screenHeight < 1600) { 
                PlatformSpec.MaxImageSize = 2320;
            } else if (screenHeight < 2250) { 
                PlatformSpec.MaxImageSize = 2710;
            } else if (screenHeight < 2565) { 
                PlatformSpec.MaxImageSize = 3264;
            } else { 
                PlatformSpec.MaxImageSize = 4040;
            }

            // A diagonal of 7 inches or more counts as a tablet.
            if (GetScreenSizeInch() >= 7) {
                PlatformSpec.IsTablet = true;
            }


            // This handler removes itself on first call, so the layout size is checked only once.
            LayoutRoot.LayoutChange += LayoutRoot_LayoutChange;

            game = new Game1();

            // The game exposes its Android view through its service container; it is added as the
            // root layout's child.
            View gameView = (View)game.Services.GetService(typeof(View));
            LayoutRoot.AddView(gameView);

            if ((int)Build.VERSION.SdkInt >= 29) {
                ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
                connectivityManager.RegisterNetworkCallback(new NetworkRequest.Builder().Build(), new AppNetworkCallback());
            }

            // When the app is launched through a share intent, the intent is stored as an OpenWith
            // request. IsGameBeginStartWith marks that the game started with it, so
            // ApplyActivityResult does not call BacktoMainComp.
            if (Intent.Action == Intent.ActionSend) {
                LoaddedEffects.IsPlatformLoadImageStarted = true;
                RequestCode = PlatformSpec.REQUEST_OpenWith;
                ResultCode = global::Android.App.Result.Ok;
                Data = Intent;
                game.IsActivityResult = true;
                game.IsGameBeginStartWith = true;
            }

            game.Run();

            try {
                // The purchase check is skipped only when the user is already Pro and the purchase
                // is already marked older than three days.
                if (!PlatformSpec.IsPro || !PlatformSpec.IsPurchaseDateOld_than_3days) {
                    CheckIsInAppPurchasesValid();
                }
            } catch {

            }
        }

        /// <summary>
        /// Sets PlatformSpec.IsPro from the store's purchase list. Every branch of the loop writes
        /// IsPro, so the last purchase in the list sets the final value. The three-day flag is only
        /// ever set here, never cleared. Any exception from the billing calls is swallowed.
        /// </summary>
        public async void CheckIsInAppPurchasesValid()
        {
            IInAppBilling billing;
            billing = CrossInAppBilling.Current;

            // With no connection the method returns before connecting, so the finally block's
            // disconnect does not run.
            if (!PlatformSpec.InternetConnectionAvailable()) {
                return;
            }

            try {
                var ok = await billing.ConnectAsync(true);
                if (ok) {
                    var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                    if (purchases != null && purchases.Count() > 0) {
                        foreach (var item in purchases) {
                            if (item.State == PurchaseState.Purchased) {
                                // An unacknowledged purchase gets Pro only if acknowledging it
                                // succeeds; otherwise it is treated like a pending payment.
                                if (!item.IsAcknowledged) {
                                    if (await CrossInAppBilling.Current.AcknowledgePurchaseAsync(item.PurchaseToken)) {
                                        PlatformSpec.IsPro = true;
                                    } else {
                                        game.IsPaymentPending = true;
                                        PlatformSpec.IsPro = false;
                                    }
                                } else {
                                    PlatformSpec.IsPro = true;
                                    // Example: a purchase dated four days ago gives
                                    // TransactionDateUtc + 3 days, which is before now, so the
                                    // flag is set.
                                    if (item.TransactionDateUtc.AddDays(3) < DateTime.UtcNow) {
                                        PlatformSpec.IsPurchaseDateOld_than_3days = true;
                                    }
                                }
                            } else if (item.State == PurchaseState.PaymentPending) {
                                game.IsPaymentPending = true;
                                PlatformSpec.IsPro = false;
                            } else {
                                PlatformSpec.IsPro = false;
                            }
                        }
                    } else {
                        // No purchases at all, or a null list, clears Pro.
                        PlatformSpec.IsPro = false;
                    }
                }
            } catch (InAppBillingPurchaseException) {
            } catch (Exception) {
            } finally {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// A share received while the activity is running (SingleTask launch mode) is stored like
        /// the one in OnCreate. It resets LastSesionIndex but leaves IsGameBeginStartWith as it is.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            if (intent.Action == Intent.ActionSend) {
                Android.Content.ClipData clipData = intent.ClipData;
                Android.Content.ClipData.Item item = clipData.GetItemAt(0);

                LoaddedEffects.LastSesionIndex = 0;
                LoaddedEffects.IsPlatformLoadImageStarted = true;
                RequestCode = PlatformSpec.REQUEST_OpenWith;
                ResultCode = global::Android.App.Result.Ok;
                Data = intent;
                game.IsActivityResult = true;
            }
        }

        /// <summary>
        /// Diagonal in inches from pixels over dpi on each axis. Example: 1080x2340 px at 400 dpi
        /// gives 2.7 and 5.85, and sqrt(41.51) ≈ 6.44, so not a tablet.
        /// </summary>
        public double GetScreenSizeInch()
        {
            DisplayMetrics metrics = Resources.DisplayMetrics;
            double x = metrics.WidthPixels / (double)metrics.Xdpi;
            double y = metrics.HeightPixels / (double)metrics.Ydpi;
            return Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
        }

        void LayoutRoot_LayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            // Unsubscribing first makes this a one-time check, even if a later branch returns
            // early.
            LayoutRoot.LayoutChange -= LayoutRoot_LayoutChange;

            var height = LayoutRoot.Height;
            var width = LayoutRoot.Width;
            var scale = ScreenScale;
            // Compares the dp size converted back to pixels with the real layout size. Example:
            // density 3 and display height 2200 px give 733.3 dp, but a 2340 px layout differs, so
            // the height becomes 780 dp.
            if (screenHeight * scale != height || screenWidth * scale != width) {
                // A layout of 1 px or less is treated as not yet measured and ignored.
                if (height > 1 && width > 1) {
                    if ((int)Build.VERSION.SdkInt >= 28 && LayoutRoot.RootWindowInsets != null && LayoutRoot.RootWindowInsets.DisplayCutout != null) {
                        var disCutOut = LayoutRoot.RootWindowInsets.DisplayCutout;

                        // Cutout safe insets arrive in pixels and are divided by density to match
                        // the dp units of the screen size.
                        var left = disCutOut.SafeInsetLeft / Resources.DisplayMetrics.Density;
                        var right = disCutOut.SafeInsetRight / Resources.DisplayMetrics.Density;
                        var top = disCutOut.SafeInsetTop / Resources.DisplayMetrics.Density;
                        var bottom = disCutOut.SafeInsetBottom / Resources.DisplayMetrics.Density;
                        PlatformSpec.CompMargin = new Margin(left, right, top, bottom);
                    }
                    screenHeight = height / scale;
                    screenWidth = width / scale;
                    // Reinitialises the game so it picks up the new dp size and margins.
                    game.ReInit();
                }
            }
        }


        /// <summary>
        /// Builds a diagnostic text of status bar height (in dp), density and heights in pixels,
        /// and stores it in PlatformSpec.Info.
        /// </summary>
        private void DrawTextOnGame()
        {
            var resId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            float statusBarHeight = 0;
            if (resId > 0) {
                statusBarHeight = Resources.GetDimensionPixelSize(resId) / Resources.DisplayMetrics.Density;
            }

            string enter = "\n";
            PlatformSpec.Info = "statusBarHeight = " + statusBarHeight.ToString() + enter +
            "Resources.DisplayMetrics.Density = " + Resources.DisplayMetrics.Density.ToString() + enter +
            "LayoutRoot.Height = " + LayoutRoot.Height.ToString() + enter +
            "DisplayMetrics.HeightPixels = " + Resources.DisplayMetrics.HeightPixels.ToString() + enter;
        }

        /// <summary>
        /// Returns the app label, the current culture's display name, the version name and the
        /// version code. It uses LongVersionCode on API 28 and later. Any exception gives an empty
        /// string.
        /// </summary>
        public string GetAppVersionInfo()
        {
            string appTitle = "";

            try {
                PackageInfo info = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, 0);
                string codeStr = "";
                if (info != null) {
                    if ((int)Build.VERSION.SdkInt >= 28) {
                        codeStr = info.LongVersionCode.ToString();
                    } else {
                        codeStr = info.VersionCode.ToString();
                    }
                }
                appTitle = info.ApplicationInfo.LoadLabel(Android.App.Application.Context.ApplicationContext.PackageManager).ToString() + " " +
                           CultureInfo.CurrentCulture.DisplayName + " " +
                           info.VersionName + " - " + codeStr;

            } catch { }

            return appTitle;
        }

        public bool IsDiskFull()
        {
            return false;
        }

        /// <summary>
        /// Turns a content, document or file URI into a file system path, or returns "" when the
        /// URI is not recognised or any step throws. Storage documents with id "primary:DCIM/a.jpg"
        /// map to the external storage directory plus "/DCIM/a.jpg"; other volumes fall through to
        /// "".
        /// </summary>
        public string GetActualPathFromFile(Android.Net.Uri uri)
        {
            try {
                bool isKitKat = (int)Build.VERSION.SdkInt >= 19;
                if (isKitKat && DocumentsContract.IsDocumentUri(this, uri)) {
                    if (IsExternalStorageDocument(uri)) {
                        var docId = DocumentsContract.GetDocumentId(uri);
                        var split = docId.Split(':');
                        var type = split[0];

                        if ("primary".Equals(type, StringComparison.OrdinalIgnoreCase)) {
                            return global::Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                        }
                    } else if (IsDownloadsDocument(uri)) {
                        var id = DocumentsContract.GetDocumentId(uri);
                        // The document id must parse as a long; a non-numeric id throws and the
                        // catch returns "".
                        var contentUri = ContentUris.WithAppendedId(Android.Net.Uri.Parse("content://downloads/public_downloads"), long.Parse(id));
                        return GetDataColumn(this, contentUri, null, null);
                    } else if (IsMediaDocument(uri)) {
                        // A media id such as "image:42" selects the images table and queries _id =
                        // 42 for its _data path.
                        var docId = DocumentsContract.GetDocumentId(uri);
                        var split = docId.Split(':');
                        var type = split[0];
                        Android.Net.Uri contentUri = null;
                        if ("image".Equals(type)) {
                            contentUri = MediaStore.Images.Media.ExternalContentUri;
                        } else if ("video".Equals(type)) {
                            contentUri = MediaStore.Video.Media.ExternalContentUri;
                        } else if ("audio".Equals(type)) {
                            contentUri = MediaStore.Audio.Media.ExternalContentUri;
                        }
                        var selection = "_id=?";
                        var selectionArgs = new string[] { split[1] };
                        return GetDataColumn(this, contentUri, selection, selectionArgs);
                    }
                } else if ("content".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase)) {
                    if (IsGooglePhotosUri(uri)) {
                        // For this photos provider the last path segment is returned instead of
                        // querying the _data column.
                        return uri.LastPathSegment;
                    }
                    return GetDataColumn(this, uri, null, null);
                } else if ("file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase)) {
                    return uri.Path;
                }
            } catch {
                return "";
            }

            return "";
        }

        /// <summary>
        /// Queries only the _data column and returns it from the first row, or null when there is
        /// no row. The cursor is closed in every case. Exceptions from the query are not caught
        /// here; GetActualPathFromFile catches them.
        /// </summary>
        public static string GetDataColumn(Context context, Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            ICursor cursor = null;
            var column = "_data";
            var projection = new string[] { column };
            try {
                cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst()) {
                    return cursor.GetString(cursor.GetColumnIndexOrThrow(column));
                }
            } finally {
                if (cursor != null)
                    cursor.Close();
            }
            return null;
        }


        public static bool IsExternalStorageDocument(Android.Net.Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }

        public static bool IsDownloadsDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }

        public static bool IsMediaDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }

        public static bool IsGooglePhotosUri(Android.Net.Uri uri)
        {
            return "com.google.android.apps.photos.content".Equals(uri.Authority);
        }

        /// <summary>
        /// True when at least one installed activity can handle the image-capture intent.
        /// </summary>
        public bool IsCameraAvailable()
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            return PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly).Count > 0;
        }

        /// <summary>
        /// Key releases are ignored and reported as unhandled unless a macro is playing or more
        /// than 25 ticks of LastTouchReleasedTimer have passed. That resets the timer, so a fast
        /// second key press is dropped. Back goes to PlatformSpec.GotoBack and still returns false.
        /// </summary>
        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (LoaddedEffects.IsMacroPlaying || LoaddedEffects.LastTouchReleasedTimer > 25) {
                LoaddedEffects.LastTouchReleasedTimer = 0;
                switch (keyCode) {
                    case Keycode.Back:
                        PlatformSpec.GotoBack(PlatformSpec.IsDemo);
                        return false;
                    default:
                        return base.OnKeyUp(keyCode, e);
                }
            }
            return false;
        }

        /// <summary>
        /// Each known request code retries its action with false, whatever grantResults contains;
        /// other codes are ignored.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == PlatformSpec.PHOTOLIB_PERMISSION) {
                PlatformSpec.LoadImageFromLibrary(false);
            } else if (requestCode == PlatformSpec.SAVE_PERMISSION) {
                PlatformSpec.Save(false);
            } else if (requestCode == PlatformSpec.CAMERA_PERMISSION) {
                PlatformSpec.LoadImageFromCamera(false);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] global::Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only camera and file-select results are stored for ApplyActivityResult; other
            // request codes are ignored.
            if (requestCode == PlatformSpec.REQUEST_CAMERA || requestCode == PlatformSpec.SELECT_FILE) {
                RequestCode = requestCode;
                ResultCode = resultCode;
                Data = data;
                game.IsActivityResult = true;
            }
        }

        public void ApplyActivityResult()
        {
            // An OpenWith request that did not arrive at launch, such as one from OnNewIntent,
            // first returns the game to its main view.
            if (RequestCode == PlatformSpec.REQUEST_OpenWith && !game.IsGameBeginStartWith) {
                game.BacktoMainComp();
            }
            PlatformSpec.FinishedPickingImage(RequestCode, ResultCode, Data);
        }

        public void RemoveKeyboard(TextView textView)
        {
            InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            // NotAlways keeps a keyboard that was shown with the forced flag.
            inputMethodManager.HideSoftInputFromWindow(textView.WindowToken, HideSoftInputFlags.NotAlways);
        }

        public void ShowKeyboard(TextView textView)
        {
            InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            // Implicit marks the keyboard as not explicitly requested by the user.
            inputMethodManager.ShowSoftInput(textView, ShowFlags.Implicit);
        }

        /// <summary>
        /// Navigation bar height in pixels (not dp), looked up once and cached. It stays 0 below
        /// API 19 or when the system dimension is missing.
        /// </summary>
        private int NavBarHeight {
            get {
                if (navBarHeight == -1) {
                    navBarHeight = 0;
                    if ((int)Build.VERSION.SdkInt >= 19) {
                        var resId = Resources.GetIdentifier("navigation_bar_height", "dimen", "android");
                        if (resId > 0) {
                            navBarHeight = Resources.GetDimensionPixelSize(resId);
                        }
                    }
                }
                return navBarHeight;
            }
        }

        /// <summary>
        /// Density multiplier from display metrics; it converts dp to pixels, for example 360 dp ×
        /// 3 = 1080 px.
        /// </summary>
        public float ScreenScale {
            get {
                return Resources.DisplayMetrics.Density;
            }
        }

        /// <summary>
        /// Computed lazily from display metrics in dp, for example 1080 px / 2.75 ≈ 392.7.
        /// LayoutRoot_LayoutChange may overwrite it with the measured layout size.
        /// </summary>
        public float ScreenWidth {
            get {
                if (screenWidth == 0) {
                    screenWidth = Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density;
                }
                return screenWidth;
            }
        }

        public float ScreenHeight {
            get {
                if (screenHeight == 0) {
                    screenHeight = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
                }
                return screenHeight;
            }
        }

    }
}
