// Stand-in for Android.Views and Android.Views.InputMethods (Mono.Android): a view tree that holds its children,
// bounds and properties and raises LayoutChange when laid out; the activity's Window; key events; the input
// method service (there is no soft keyboard on this machine).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.Views
{
    #region Enums
    [Flags]
    public enum SystemUiFlags
    {
        Fullscreen = 0x4,
        LayoutFullscreen = 0x400
    }

    public enum LayoutInDisplayCutoutMode
    {
        ShortEdges = 1
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4
    }

    [Flags]
    public enum GravityFlags
    {
        CenterVertical = 0x10
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000)
    }

    public enum Keycode
    {
        Back = 4
    }

    public enum KeyEventActions
    {
        Up = 1
    }
    #endregion

    /// <summary>
    /// A key press or release.
    /// </summary>
    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; private set; }
        public Keycode KeyCode { get; private set; }
    }

    #region View
    /// <summary>
    /// A rectangle of the screen: bounds set by layout, layout parameters, position, visibility, background.
    /// </summary>
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewGroup Parent { get; internal set; }

        #region Bounds
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }

        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }

        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }

        /// <summary>
        /// Sets the bounds relative to the parent; LayoutChange is raised when they change.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            int oldLeft = Left, oldTop = Top, oldRight = Right, oldBottom = Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            if (l != oldLeft || t != oldTop || r != oldRight || b != oldBottom)
            {
                EventHandler<LayoutChangeEventArgs> handler = LayoutChange;
                if (handler != null)
                {
                    handler(this, new LayoutChangeEventArgs(l, t, r, b));
                }
            }
        }

        /// <summary>
        /// Lays the view out again at its layout parameters' size (match-parent takes the parent's size, wrap-content
        /// the measured size).
        /// </summary>
        public void RequestLayout()
        {
            int width = Width, height = Height;
            if (LayoutParameters != null)
            {
                width = SizeFor(LayoutParameters.Width, Parent == null ? 0 : Parent.Width, MeasuredWidth);
                height = SizeFor(LayoutParameters.Height, Parent == null ? 0 : Parent.Height, MeasuredHeight);
            }
            Layout(Left, Top, Left + width, Top + height);
        }

        private static int SizeFor(int layoutSize, int parentSize, int measuredSize)
        {
            if (layoutSize == ViewGroup.LayoutParams.MatchParent)
            {
                return parentSize;
            }
            if (layoutSize == ViewGroup.LayoutParams.WrapContent)
            {
                return measuredSize;
            }
            return layoutSize;
        }

        /// <summary>
        /// Measures the view: an exact spec gives its size; otherwise the layout parameters' fixed size (at most the
        /// spec's size for AtMost).
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = MeasureOne(widthMeasureSpec, LayoutParameters == null ? Width : LayoutParameters.Width);
            MeasuredHeight = MeasureOne(heightMeasureSpec, LayoutParameters == null ? Height : LayoutParameters.Height);
        }

        private static int MeasureOne(int spec, int wanted)
        {
            int size = MeasureSpec.GetSize(spec);
            switch (MeasureSpec.GetMode(spec))
            {
                case MeasureSpecMode.Exactly:
                    return size;
                case MeasureSpecMode.AtMost:
                    return wanted >= 0 ? Math.Min(wanted, size) : size;
                default:
                    return wanted >= 0 ? wanted : 0;
            }
        }

        /// <summary>
        /// Moves the view to x, y in its parent, keeping its size.
        /// </summary>
        public void SetX(float x)
        {
            int width = Width;
            Layout((int)x, Top, (int)x + width, Bottom);
        }

        public void SetY(float y)
        {
            int height = Height;
            Layout(Left, (int)y, Right, (int)y + height);
        }

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public int Left { get; private set; }
            public int Top { get; private set; }
            public int Right { get; private set; }
            public int Bottom { get; private set; }
        }

        /// <summary>
        /// Packs a size and a mode into one int, as Android's measure specs.
        /// </summary>
        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & ~ModeMask) | ((int)mode & ModeMask);
            }

            public static int GetSize(int measureSpec)
            {
                return measureSpec & ~ModeMask;
            }

            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ModeMask);
            }
        }
        #endregion

        #region Look
        public ViewStates Visibility { get; set; } = ViewStates.Visible;

        private Android.Graphics.Color backgroundColor;
        private int[] padding = new int[4];

        public void SetBackgroundColor(Android.Graphics.Color color)
        {
            backgroundColor = color;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            padding = new[] { left, top, right, bottom };
        }

        /// <summary>
        /// The system UI flags (status and navigation bars) the view asks for.
        /// </summary>
        public SystemUiFlags SystemUiVisibility { get; set; }

        /// <summary>
        /// Draws the view into the canvas: the view itself, then its children.
        /// </summary>
        public void Draw(Android.Graphics.Canvas canvas)
        {
            OnDraw(canvas);
        }

        protected virtual void OnDraw(Android.Graphics.Canvas canvas)
        {
        }
        #endregion

        #region Focus and window
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        /// <summary>
        /// Gives up the focus. Views never take it here (touches go to the game's window), so there is none to give.
        /// </summary>
        public void ClearFocus()
        {
        }

        /// <summary>
        /// The view's root: the top of its parent chain.
        /// </summary>
        private View Root
        {
            get
            {
                View view = this;
                while (view.Parent != null)
                {
                    view = view.Parent;
                }
                return view;
            }
        }

        /// <summary>
        /// The token of the window the view is in; null when it is in none.
        /// </summary>
        public IBinder WindowToken
        {
            get
            {
                Android.App.Activity activity = Context as Android.App.Activity;
                return activity != null && activity.ContentView == Root ? activity.Window.Token : null;
            }
        }

        /// <summary>
        /// The insets of the window the view is in (the stand-in screen has no cutout); null when it is in none.
        /// </summary>
        public WindowInsets RootWindowInsets
        {
            get { return WindowToken == null ? null : new WindowInsets(); }
        }
        #endregion
    }

    /// <summary>
    /// A view holding child views.
    /// </summary>
    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Adds a child and lays it out. The game's view (which DesktopGL's Game does not register, so it arrives
        /// null: the game draws into its own window) attaches the activity's host to the game instead.
        /// </summary>
        public void AddView(View child)
        {
            if (child == null)
            {
                Microsoft.Xna.Framework.AndroidGameActivity activity = Context as Microsoft.Xna.Framework.AndroidGameActivity;
                if (activity != null)
                {
                    activity.AttachToGame();
                }
                return;
            }
            child.Parent = this;
            children.Add(child);
            child.RequestLayout();
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            foreach (View child in children)
            {
                if (child.Visibility == ViewStates.Visible)
                {
                    child.Draw(canvas);
                }
            }
        }

        /// <summary>
        /// How big a view wants to be in its parent, in pixels or MatchParent / WrapContent.
        /// </summary>
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }
    #endregion

    #region Window
    /// <summary>
    /// The activity's window: its decor view, attributes and pixel format.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        private sealed class WindowToken : Java.Lang.Object, IBinder
        {
        }

        internal Window(Context context)
        {
            DecorView = new View(context);
            Attributes = new WindowManagerLayoutParams();
            Token = new WindowToken();
        }

        public View DecorView { get; private set; }
        public WindowManagerLayoutParams Attributes { get; private set; }
        internal IBinder Token { get; private set; }

        private Android.Graphics.Format format;

        public void SetFormat(Android.Graphics.Format format)
        {
            this.format = format;
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams()
            : base(MatchParent, MatchParent)
        {
        }

        public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
    }

    /// <summary>
    /// The window's insets; DisplayCutout is null when the screen has no cutout (as here).
    /// </summary>
    public class WindowInsets : Java.Lang.Object
    {
        public DisplayCutout DisplayCutout
        {
            get { return null; }
        }
    }

    /// <summary>
    /// The screen's cutout (a notch) and the safe insets around it.
    /// </summary>
    public class DisplayCutout : Java.Lang.Object
    {
        public int SafeInsetLeft { get; private set; }
        public int SafeInsetRight { get; private set; }
        public int SafeInsetTop { get; private set; }
        public int SafeInsetBottom { get; private set; }
    }
    #endregion
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Done = 6
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        ImplicitOnly = 1,
        NotAlways = 2
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1
    }

    /// <summary>
    /// The input method (soft keyboard) service. This machine types on a real keyboard, so no soft keyboard is
    /// ever shown.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Hides the soft keyboard; false, since none is shown.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            return false;
        }

        /// <summary>
        /// Asks for the soft keyboard for the view; false, since none is shown here.
        /// </summary>
        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags)
        {
            return false;
        }
    }
}
