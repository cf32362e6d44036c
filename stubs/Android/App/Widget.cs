// Stand-in for Android.Widget (Mono.Android): the layouts, text fields and list view that PlatformSpec's native
// text-entry and font-list overlays build (views that hold their children and properties; nothing is drawn on
// this machine, where the game owns the window), and Toast, whose text goes to standard output.
using System;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context)
            : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context)
            : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }

    #region Text
    /// <summary>
    /// A view showing a text.
    /// </summary>
    public class TextView : View
    {
        private string text = "";
        private Android.Graphics.Color textColor;
        private Android.Text.InputTypes inputType;
        private bool cursorVisible = true;

        public TextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// The text; setting it raises AfterTextChanged.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                EventHandler<Android.Text.AfterTextChangedEventArgs> handler = AfterTextChanged;
                if (handler != null)
                {
                    handler(this, new Android.Text.AfterTextChangedEventArgs());
                }
            }
        }

        public ImeAction ImeOptions { get; set; }

        public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;

        /// <summary>
        /// Raised when the input method's action key (Done...) is pressed; there is no input method here.
        /// </summary>
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetTextColor(Android.Graphics.Color color)
        {
            textColor = color;
        }

        public void SetRawInputType(Android.Text.InputTypes type)
        {
            inputType = type;
        }

        public void SetCursorVisible(bool visible)
        {
            cursorVisible = visible;
        }

        /// <summary>
        /// Makes the view exactly that many pixels wide.
        /// </summary>
        public void SetWidth(int pixels)
        {
            Layout(Left, Top, Left + pixels, Bottom);
        }

        public void SetHeight(int pixels)
        {
            Layout(Left, Top, Right, Top + pixels);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId)
            {
                ActionId = actionId;
            }

            public ImeAction ActionId { get; private set; }
            public bool Handled { get; set; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context)
            : base(context)
        {
        }
    }
    #endregion

    #region Lists
    /// <summary>
    /// The items a list shows.
    /// </summary>
    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
    }

    public enum ChoiceMode
    {
        Single = 1
    }

    /// <summary>
    /// A view whose children come from an adapter.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context)
            : base(context)
        {
        }

        public IListAdapter Adapter { get; set; }

        private int selectedPosition = -1;

        /// <summary>
        /// Raised when an item is clicked (a touch on the list; touches go to the game's window here).
        /// </summary>
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public Java.Lang.Object GetItemAtPosition(int position)
        {
            return Adapter == null || position < 0 ? null : Adapter.GetItem(position);
        }

        public void SetSelection(int position)
        {
            selectedPosition = position;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; private set; }
            public View View { get; private set; }
            public int Position { get; private set; }
            public long Id { get; private set; }
        }
    }

    public class ListView : AdapterView
    {
        private int selectorResource;
        private int scrollPosition;

        public ListView(Context context)
            : base(context)
        {
        }

        public ChoiceMode ChoiceMode { get; set; }

        /// <summary>
        /// The drawable resource that marks the pressed or selected row.
        /// </summary>
        public void SetSelector(int resID)
        {
            selectorResource = resID;
        }

        /// <summary>
        /// Scrolls the list until that position shows.
        /// </summary>
        public void SmoothScrollToPosition(int position)
        {
            scrollPosition = position;
        }
    }
    #endregion

    #region Toast
    public enum ToastLength
    {
        Short = 0
    }

    /// <summary>
    /// A short message over the app; Show prints "Toast: text" on standard output.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string text;
        private GravityFlags gravity;

        private Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
            this.gravity = gravity;
        }

        public void Show()
        {
            Console.WriteLine("Toast: " + text);
        }
    }
    #endregion
}
