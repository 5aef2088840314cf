// Stand-in for the Android host: the members of Android.App that the app calls, run by the
// console device (Device.cs) instead of Android.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        internal View Content { get; private set; }

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public LayoutInflater LayoutInflater { get; } = new LayoutInflater();
        public FragmentManager FragmentManager => new FragmentManager { Activity = this };

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnResume() { }
        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResID) => Content = AppResources.Inflate(layoutResID);
        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);
        public void StartActivity(Intent intent) => Device.StartActivity(intent);
        public void Finish() => Device.Finish(this);
        public void RunOnUiThread(Action action) => Device.RunOnUiThread(action);
        /// <summary>
        /// Names other than InputMethodService give null here, unlike Android, which returns a
        /// manager for every system service it knows.
        /// </summary>
        public object GetSystemService(string name) => name == InputMethodService ? new InputMethodManager() : null;
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Dialog : IDialogInterface
    {
        public Window Window { get; } = new Window();
    }

    public class FragmentManager
    {
        internal Activity Activity;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction { Activity = Activity };
    }

    public class FragmentTransaction
    {
        internal Activity Activity;
    }

    /// <summary>
    /// Show builds the view and lists the dialog on the device until Dismiss.
    /// </summary>
    public class DialogFragment : IDisposable
    {
        internal View View { get; private set; }

        public Dialog Dialog { get; private set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnDismiss(IDialogInterface dialog) { }

        /// <summary>
        /// The tag is ignored and the view is built at once, unlike Android, where Show commits a
        /// transaction adding the fragment under the tag and creates its view later.
        /// </summary>
        public void Show(FragmentTransaction transaction, string tag)
        {
            Dialog = new Dialog();
            View = OnCreateView(transaction.Activity.LayoutInflater, null, null);
            OnActivityCreated(null);
            Device.Dialogs.Add(this);
            Device.Print("dialog: " + string.Join(" | ", View.All().OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t))));
        }

        public void Dismiss()
        {
            if (Device.Dialogs.Remove(this))
            {
                OnDismiss(Dialog);
            }
        }

        public void Dispose() { }
    }
}
