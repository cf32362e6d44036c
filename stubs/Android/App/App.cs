// Stand-in for Android.App (Mono.Android): Activity (its lifecycle calls come from the launcher and from
// AndroidHost, which plays the system's part), Application, AlertDialog (whose texts go to standard output),
// the [Activity] attribute, ActivityManager and ActionBar.LayoutParams.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    /// <summary>
    /// Declares an activity to the system (the manifest entry): the launcher starts the one marked MainLauncher.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool ResizeableActivity { get; set; }
        public string Name { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    /// <summary>
    /// The application's context.
    /// </summary>
    public class Application : Context
    {
        /// <summary>
        /// The running application's context.
        /// </summary>
        public static Context Context
        {
            get { return AndroidHost.Application; }
        }
    }

    /// <summary>
    /// One screen of an app. The system (AndroidHost) calls its lifecycle methods on the UI thread (the game's
    /// thread here).
    /// </summary>
    public class Activity : Context
    {
        private Window window;

        /// <summary>
        /// The intent that started the activity.
        /// </summary>
        public Intent Intent { get; set; }

        public Window Window
        {
            get
            {
                if (window == null)
                {
                    window = new Window(this);
                }
                return window;
            }
        }

        public ComponentName ComponentName
        {
            get { return new ComponentName(PackageName, AndroidHost.ActivityClassName(GetType())); }
        }

        /// <summary>
        /// The view set by SetContentView.
        /// </summary>
        internal View ContentView { get; private set; }

        #region Lifecycle
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// A key was released; true when handled. The activity itself handles no key.
        /// </summary>
        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        internal void DispatchNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }
        #endregion

        #region Calls to the system
        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public void StartActivity(Intent intent)
        {
            AndroidHost.StartActivity(this, intent);
        }

        /// <summary>
        /// Starts an activity whose answer comes back later through OnActivityResult.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidHost.StartActivityForResult(this, intent, requestCode);
        }

        /// <summary>
        /// Runs the action on the UI thread: now when called on it, else queued to it.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.IsUiThread)
            {
                action();
            }
            else
            {
                AndroidHost.Post(action);
            }
        }
        #endregion
    }

    /// <summary>
    /// A dialog with a title, a message and buttons. Shown, it prints "AlertDialog: title / message" on standard
    /// output; nobody is there to press its buttons.
    /// </summary>
    public class AlertDialog : Java.Lang.Object
    {
        private readonly string title;
        private readonly string message;

        private AlertDialog(string title, string message)
        {
            this.title = title;
            this.message = message;
        }

        public void Show()
        {
            Console.WriteLine("AlertDialog: " + title + " / " + message);
        }

        public class Builder : Java.Lang.Object
        {
            private string title;
            private string message;
            private bool cancelable = true;
            private EventHandler<DialogClickEventArgs> positiveButton;
            private EventHandler<DialogClickEventArgs> negativeButton;

            public Builder(Context context, int themeResId)
            {
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positiveButton = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negativeButton = handler;
                return this;
            }

            public AlertDialog Show()
            {
                AlertDialog dialog = new AlertDialog(title, message);
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>
    /// The activity service: the device's memory.
    /// </summary>
    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Fills TotalMem with the memory this machine gives the process.
        /// </summary>
        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            outInfo.TotalMem = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        }

        public class MemoryInfo : Java.Lang.Object
        {
            public long TotalMem { get; set; }
        }
    }

    public abstract class ActionBar : Java.Lang.Object
    {
        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }
}
