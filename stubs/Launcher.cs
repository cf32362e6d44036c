// Stand-in for Android's launcher (the home screen app that starts an app's main activity, or the "open with"
// sheet that sends it a photo). The program starts here.
//
// Usage:  FaceArt                 start the app (ACTION_MAIN)
//         FaceArt --send <photo>  "open with": start it with ACTION_SEND carrying the photo
//
// Settings of the stand-in device (environment variables; tests may set AndroidHost's properties instead):
//   FACEART_SCREEN   the screen in pixels, WIDTHxHEIGHT (default 720x1280); the window is this size.
//   FACEART_DENSITY  the screen density, 1 = 160 dpi (default 2): layout units are pixels / density.
//   FACEART_STORAGE  the folder standing for external storage (default ~/FaceArtStorage). Saved pictures go to
//                    its Pictures/Fotogenic/, preferences to .prefs/, the device's Android ID to .android_id.
//   FACEART_PHOTO    the photo file that the gallery and the camera answer with; unset: they answer Canceled.
//
// The mouse is the finger; Escape is Android's Back key. Intents to other apps (store, browser, mail, share
// sheet), toasts and alert dialogs are printed on standard output.
using System;
using System.IO;
using Android.Content;

namespace Android.App
{
    public static class Launcher
    {
        public static void Main(string[] args)
        {
            Launch(args);
        }

        /// <summary>
        /// Starts the main activity on this thread: builds its launch intent, creates it and calls OnCreate, which
        /// on DesktopGL runs the game and returns when the game has ended.
        /// </summary>
        internal static void Launch(string[] args)
        {
            Intent intent = LaunchIntent(args);

            Activity activity = (Activity)Activator.CreateInstance(AndroidHost.MainLauncherType);
            activity.Intent = intent;
            AndroidHost.AppStarting(activity);
            try
            {
                activity.PerformCreate(null);
            }
            finally
            {
                AndroidHost.AppEnded();
            }
        }

        /// <summary>
        /// ACTION_MAIN in the launcher category; or, for --send &lt;photo&gt;, ACTION_SEND with the photo's content URI
        /// in EXTRA_STREAM and in the clip data, as Android sends it.
        /// </summary>
        private static Intent LaunchIntent(string[] args)
        {
            if (args.Length == 0)
            {
                return new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
            }
            if (args.Length == 2 && args[0] == "--send")
            {
                return SendIntent(args[1]);
            }
            throw new ArgumentException("Usage: FaceArt [--send <photo>]");
        }

        private static Intent SendIntent(string photo)
        {
            if (!File.Exists(photo))
            {
                throw new FileNotFoundException("No such photo: " + photo, photo);
            }
            Android.Net.Uri uri = ContentResolver.AddMediaFile(photo);
            Intent send = new Intent(Intent.ActionSend).SetType(ContentResolver.MimeTypeOf(photo));
            send.PutExtra(Intent.ExtraStream, uri);
            send.ClipData = ClipData.NewRawUri("", uri);
            return send;
        }

        /// <summary>
        /// "Open with" while the app runs (tests call it; no second process reaches a running one here): the main
        /// activity is singleTask, so Android hands it the ACTION_SEND intent through OnNewIntent on its UI thread.
        /// </summary>
        public static void SendToRunningApp(string photo)
        {
            Intent send = SendIntent(photo);
            Activity activity = AndroidHost.Activity;
            AndroidHost.Post(() => activity.DispatchNewIntent(send));
        }
    }
}
