// Stand-in for the Android system's own part (what the device does around the app): the settings of the stand-in
// device (screen, density, storage folder, the photo that the gallery and the camera give), the UI thread's queue
// (the game's thread plays the UI thread), starting and stopping the app for tests, and the answers to the
// intents the app starts: the gallery and the camera answer from PhotoPath; every other intent (store, browser,
// mail, share sheet) is printed on standard output, and the home screen intent ends the program.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Provider;
using Android.Util;
using Microsoft.Xna.Framework;

namespace Android.App
{
    /// <summary>
    /// The stand-in Android system. Settings are read from FACEART_* environment variables (see Launcher.cs) and
    /// may be set directly before starting the app.
    /// </summary>
    public static class AndroidHost
    {
        #region Settings
        /// <summary>Screen width in pixels (FACEART_SCREEN, default 720x1280).</summary>
        public static int ScreenWidth { get; set; }

        /// <summary>Screen height in pixels (FACEART_SCREEN, default 720x1280).</summary>
        public static int ScreenHeight { get; set; }

        /// <summary>Screen density, 1 = 160 dpi (FACEART_DENSITY, default 2).</summary>
        public static float Density { get; set; }

        /// <summary>The folder standing for external storage (FACEART_STORAGE, default ~/FaceArtStorage); saves go
        /// to its Pictures/, preferences to .prefs/.</summary>
        public static string StoragePath { get; set; }

        /// <summary>The photo the gallery and the camera answer with (FACEART_PHOTO); null: they answer Canceled.</summary>
        public static string PhotoPath { get; set; }

        static AndroidHost()
        {
            string screen = System.Environment.GetEnvironmentVariable("FACEART_SCREEN");
            string density = System.Environment.GetEnvironmentVariable("FACEART_DENSITY");
            string storage = System.Environment.GetEnvironmentVariable("FACEART_STORAGE");
            string photo = System.Environment.GetEnvironmentVariable("FACEART_PHOTO");

            string[] size = (string.IsNullOrEmpty(screen) ? "720x1280" : screen).Split('x');
            ScreenWidth = int.Parse(size[0], CultureInfo.InvariantCulture);
            ScreenHeight = int.Parse(size[1], CultureInfo.InvariantCulture);
            Density = string.IsNullOrEmpty(density) ? 2f : float.Parse(density, CultureInfo.InvariantCulture);
            StoragePath = string.IsNullOrEmpty(storage)
                ? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "FaceArtStorage")
                : storage;
            PhotoPath = string.IsNullOrEmpty(photo) ? null : photo;
        }

        /// <summary>
        /// The screen's metrics from the settings (dpi = 160 x density).
        /// </summary>
        internal static DisplayMetrics CreateDisplayMetrics()
        {
            return new DisplayMetrics
            {
                WidthPixels = ScreenWidth,
                HeightPixels = ScreenHeight,
                Density = Density,
                Xdpi = 160f * Density,
                Ydpi = 160f * Density
            };
        }
        #endregion

        #region The app
        private static readonly PropertyInfo gameInstance = typeof(Game).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic);
        private static Type mainLauncherType;
        private static Application application;

        /// <summary>
        /// The running activity (set when the app starts, null after it ended).
        /// </summary>
        public static Activity Activity { get; private set; }

        /// <summary>
        /// The activity's game, once it has created it (null after the app ended).
        /// </summary>
        public static Game Game { get; private set; }

        /// <summary>
        /// MonoGame's current game (its internal static Game.Instance).
        /// </summary>
        internal static Game CurrentGame
        {
            get { return (Game)gameInstance.GetValue(null); }
        }

        internal static Application Application
        {
            get
            {
                if (application == null)
                {
                    application = new Application();
                }
                return application;
            }
        }

        /// <summary>
        /// The activity class marked [Activity(MainLauncher = true)].
        /// </summary>
        internal static Type MainLauncherType
        {
            get
            {
                if (mainLauncherType == null)
                {
                    mainLauncherType = typeof(AndroidHost).Assembly.GetTypes().Single(t =>
                    {
                        ActivityAttribute attribute = t.GetCustomAttribute<ActivityAttribute>();
                        return attribute != null && attribute.MainLauncher;
                    });
                }
                return mainLauncherType;
            }
        }

        /// <summary>
        /// The app's package: the main activity's Name without its class part (com.example.MainActivity gives
        /// com.example).
        /// </summary>
        internal static string PackageName
        {
            get
            {
                string name = ActivityClassName(MainLauncherType);
                return name.Substring(0, Math.Max(0, name.LastIndexOf('.')));
            }
        }

        /// <summary>
        /// The app's label: the main activity's Label.
        /// </summary>
        internal static string AppLabel
        {
            get { return MainLauncherType.GetCustomAttribute<ActivityAttribute>().Label; }
        }

        /// <summary>
        /// An activity's Java class name: its [Activity] Name, else its full type name.
        /// </summary>
        internal static string ActivityClassName(Type activityType)
        {
            ActivityAttribute attribute = activityType.GetCustomAttribute<ActivityAttribute>();
            return attribute != null && attribute.Name != null ? attribute.Name : activityType.FullName;
        }
        #endregion

        #region UI thread
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static Thread uiThread;

        /// <summary>
        /// Queues an action to the UI thread (the game's thread); it runs at the start of a coming frame.
        /// </summary>
        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        internal static bool IsUiThread
        {
            get { return Thread.CurrentThread == uiThread; }
        }

        /// <summary>
        /// Runs the actions queued before this call (those they queue run in the next frame).
        /// </summary>
        internal static void RunPosted()
        {
            int count = posted.Count;
            Action action;
            for (int i = 0; i < count && posted.TryDequeue(out action); i++)
            {
                action();
            }
        }
        #endregion

        #region Start and stop
        private static Thread appThread;
        private static readonly BlockingCollection<Action> launches = new BlockingCollection<Action>();
        private static ManualResetEventSlim appEnded;
        private static Exception appError;
        private static ManualResetEventSlim started;
        private static bool isFirstFrameRun;

        private static readonly FieldInfo monoGameUiThread = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetField("_mainThreadId", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Called by the launcher on the thread that starts the activity, before OnCreate: that thread becomes the
        /// UI thread, for the host and for MonoGame (its internal Threading._mainThreadId, which it otherwise takes
        /// from the first thread that touches it, so that a game could not be made on a later start's thread).
        /// </summary>
        internal static void AppStarting(Activity activity)
        {
            uiThread = Thread.CurrentThread;
            monoGameUiThread.SetValue(null, System.Environment.CurrentManagedThreadId);
            Action stale;
            while (posted.TryDequeue(out stale))
            {
            }
            isFirstFrameRun = false;
            application = new Application();
            Activity = activity;
            Game = null;
            // The app's private files folder, which .NET's MyDocuments (PlatformSpec.GetDocumentsPath: the
            // session backups) is on Android; .NET on Linux takes it from XDG_DOCUMENTS_DIR.
            string files = Path.Combine(StoragePath, "Android", "data", PackageName, "files");
            Directory.CreateDirectory(files);
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
        }

        internal static void GameCreated(Game game)
        {
            Game = game;
        }

        internal static void FirstFrameRunning()
        {
            isFirstFrameRun = true;
            ManualResetEventSlim signal = started;
            if (signal != null)
            {
                signal.Set();
            }
        }

        /// <summary>
        /// Called by the launcher when OnCreate has returned (the game has ended). The game is not disposed: on
        /// DesktopGL that shuts SDL down, after which the process could make no other game. Its window stays open,
        /// under the next game's.
        /// </summary>
        internal static void AppEnded()
        {
            Activity = null;
            Game = null;
        }

        /// <summary>
        /// Starts the app as the launcher does (args: none, or --send &lt;photo&gt;) on a new thread, which becomes the
        /// UI and game thread, and returns the activity once the game runs its first frame. Throws when the app
        /// ends or fails before that, or does not get there within a minute.
        /// </summary>
        public static Activity StartOnThread(string[] args)
        {
            if (appEnded != null)
            {
                throw new InvalidOperationException("The app is already started; Stop it first.");
            }
            ManualResetEventSlim signal = new ManualResetEventSlim();
            ManualResetEventSlim ended = new ManualResetEventSlim();
            started = signal;
            appEnded = ended;
            appError = null;
            if (appThread == null)
            {
                // One thread for every start, as a phone's process keeps its main thread: the graphics driver keeps
                // per-thread state for the contexts made on it, which a new thread for each start would leave behind.
                appThread = new Thread(() =>
                {
                    foreach (Action launch in launches.GetConsumingEnumerable())
                    {
                        launch();
                    }
                });
                appThread.Name = "Android UI thread";
                appThread.IsBackground = true;
                appThread.Start();
            }
            launches.Add(() =>
            {
                try
                {
                    Launcher.Launch(args);
                }
                catch (Exception e)
                {
                    appError = e;
                }
                finally
                {
                    signal.Set();
                    ended.Set();
                }
            });

            if (!signal.Wait(TimeSpan.FromMinutes(1)))
            {
                throw new TimeoutException("The app did not run its first frame within a minute.");
            }
            if (!isFirstFrameRun)
            {
                ended.Wait();
                appEnded = null;
                throw new InvalidOperationException("The app ended before its first frame.", appError);
            }
            return Activity;
        }

        /// <summary>
        /// Ends the app started by StartOnThread: Game.Exit on the game's thread, then waits for the thread to end.
        /// Rethrows (wrapped) what the app threw on its thread.
        /// </summary>
        public static void Stop()
        {
            ManualResetEventSlim ended = appEnded;
            if (ended == null)
            {
                return;
            }
            Post(() =>
            {
                if (Game != null)
                {
                    Game.Exit();
                }
            });
            ended.Wait();
            appEnded = null;
            started = null;
            Exception error = appError;
            appError = null;
            if (error != null)
            {
                throw new InvalidOperationException("The app failed on its thread.", error);
            }
        }
        #endregion

        #region Other apps
        /// <summary>
        /// Whether an app on the stand-in device answers the action for a result: the gallery and the camera.
        /// </summary>
        internal static bool AnswersForResult(string action)
        {
            return action == Intent.ActionPick || action == Intent.ActionGetContent || action == MediaStore.ActionImageCapture;
        }

        /// <summary>
        /// Other apps are not here: the intent is printed ("Intent: action=... data=... type=... extras={...}").
        /// The home screen intent (ACTION_MAIN, CATEGORY_HOME) ends the program.
        /// </summary>
        internal static void StartActivity(Activity activity, Intent intent)
        {
            Console.WriteLine("Intent: " + intent);
            if (intent.Action == Intent.ActionMain && intent.Categories.Contains(Intent.CategoryHome))
            {
                Post(() =>
                {
                    if (Game != null)
                    {
                        Game.Exit();
                    }
                });
            }
        }

        /// <summary>
        /// The gallery (ACTION_PICK / ACTION_GET_CONTENT, also inside a chooser) answers Ok with the photo's media
        /// store URI as data; the camera (ACTION_IMAGE_CAPTURE) copies the photo to the file its EXTRA_OUTPUT URI
        /// names and answers Ok. Without a photo, or for any other intent, the answer is Canceled. The answer
        /// arrives later on the UI thread, through OnActivityResult.
        /// </summary>
        internal static void StartActivityForResult(Activity activity, Intent intent, int requestCode)
        {
            Console.WriteLine("Intent: " + intent);
            Intent target = intent;
            if (intent.Action == Intent.ActionChooser && intent.GetParcelableExtra(Intent.ExtraIntent) is Intent)
            {
                target = (Intent)intent.GetParcelableExtra(Intent.ExtraIntent);
            }

            string photo = PhotoPath;
            if (photo != null && !File.Exists(photo))
            {
                Console.Error.WriteLine("FACEART_PHOTO: no such file: " + photo);
                photo = null;
            }

            Result result = Result.Canceled;
            Intent data = null;
            if (photo != null && (target.Action == Intent.ActionPick || target.Action == Intent.ActionGetContent))
            {
                data = new Intent().SetData(ContentResolver.AddMediaFile(photo));
                result = Result.Ok;
            }
            else if (photo != null && target.Action == MediaStore.ActionImageCapture)
            {
                Android.Net.Uri output = target.GetParcelableExtra(MediaStore.ExtraOutput) as Android.Net.Uri;
                if (output != null)
                {
                    using (Stream source = File.OpenRead(photo))
                    using (Stream destination = activity.ContentResolver.OpenOutputStream(output))
                    {
                        source.CopyTo(destination);
                    }
                    result = Result.Ok;
                }
            }

            Post(() => activity.DispatchActivityResult(requestCode, result, data));
        }
        #endregion
    }
}
