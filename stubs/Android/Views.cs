// Stand-in for the Android host: the members of Android.Views that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;

namespace Android.Views
{
    public class View
    {
        public int Id { get; internal set; }
        /// <summary>The name of the view's id in the layout, for the device's commands and screen.</summary>
        internal string IdName { get; set; }

        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public object WindowToken => this;

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public T FindViewById<T>(int id) where T : View => All().FirstOrDefault(v => v.Id == id) as T;

        /// <summary>This view and every view below it, in layout order.</summary>
        internal IEnumerable<View> All()
            => new[] { this }.Concat((this as ViewGroup)?.Children.SelectMany(c => c.All()) ?? Enumerable.Empty<View>());
    }

    public class ViewGroup : View
    {
        internal List<View> Children { get; } = new List<View>();
    }

    public class LayoutInflater
    {
        public View Inflate(int resource, ViewGroup root) => AppResources.Inflate(resource);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => AppResources.Inflate(resource);
    }

    public enum WindowFeatures { NoTitle = 1 }

    public class Window
    {
        public bool RequestFeature(WindowFeatures featureId) => true;
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(object windowToken, int flags) => true;
    }
}
