using Android.Content;
using Android.Widget;

namespace SharedClasses
{
    /// <summary>
    /// The adapter of PlatformSpec's font list: one row per font name, and the row the user
    /// picked (SelectedIndex), which the list shows as selected.
    /// </summary>
    public class ListViewModel : BaseAdapter
    {
        private readonly Context context;
        private readonly string[] items;

        /// <summary>
        /// The rows' text size factor (PlatformSpec.Scale * AddFitScale at the caller), for the row
        /// views built with context.
        /// </summary>
        private readonly float textScale;

        public int SelectedIndex { get; set; }

        public ListViewModel(Context context, string[] items, float textScale)
        {
            this.context = context;
            this.items = items;
            this.textScale = textScale;
        }

        public override int Count
        {
            get
            {
                return items.Length;
            }
        }

        /// <summary>
        /// The row's font name; ListView.GetItemAtPosition hands it on, read back as a string.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return new Item(items[position]);
        }

        /// <summary>
        /// A row's text as a Java object, as Android's adapters return items.
        /// </summary>
        private class Item : Java.Lang.Object
        {
            private readonly string text;

            public Item(string text)
            {
                this.text = text;
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
