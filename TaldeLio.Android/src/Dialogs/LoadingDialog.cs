/*
 * A title-less dialog showing a title and description passed in through its constructor. It wires
 * no buttons or events, so closing it is left to the caller.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace TaldeLio.Android.Dialogs
{
    public class LoadingDialog : DialogFragment
    {
        private readonly string _title;
        private readonly string _description;

        /// <summary>
        /// The strings are only stored here and copied into the text views once the layout is
        /// inflated.
        /// </summary>
        public LoadingDialog (string title, string description)
        {
            _title = title;
            _description = description;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.LoadingDialogView, container, false);
            view.FindViewById<TextView>(Resource.Id.dialogDescriptionTextView).Text = _description;
            view.FindViewById<TextView>(Resource.Id.dialogTitleTextView).Text = _title;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
        }
    }
}
