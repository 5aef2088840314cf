// Stand-in for the Android host: the members of Android.Widget that the app calls.
using System;
using Android.Content;
using Android.Host;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = "";

        /// <summary>Every change of the text raises TextChanged, as Android's text watchers.</summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public InputTypes InputType { get; set; }

        public event EventHandler TextChanged;

        /// <summary>
        /// Always true and moves no focus here; Android returns whether the view could take focus.
        /// </summary>
        public bool RequestFocus() => true;
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class LinearLayout : ViewGroup { }

    public abstract class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Only Position is kept; the parent, view and id are dropped, unlike Xamarin's, which
            /// exposes them as Parent, View and Id.
            /// </summary>
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }
    }

    public enum TranscriptMode { Normal = 1 }

    /// <summary>
    /// Its rows are asked of the adapter whenever the device shows or taps them.
    /// </summary>
    public class ListView : AdapterView
    {
        public BaseAdapter Adapter { get; set; }
        public bool FastScrollEnabled { get; set; }
        public TranscriptMode TranscriptMode { get; set; }

        public void SetSelection(int position) { }
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public enum ToastLength { Short, Long }

    public class Toast
    {
        private string _text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);

        public void Show() => Device.Print("toast: " + _text);
    }
}
