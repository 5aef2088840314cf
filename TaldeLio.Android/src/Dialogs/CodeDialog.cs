/*
 * A dialog that collects one line of text and reports it through DialogClosed when it is
 * dismissed, whether by its confirm button or any other way.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TaldeLio.Android.Events;

namespace TaldeLio.Android.Dialogs
{
    public class CodeDialog : DialogFragment
    {
        public event EventHandler<DialogCodeEventArgs> DialogClosed;

        private EditText _input;
        private Button _confirm;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.CodeDialogView, container, false);
            _input = view.FindViewById<EditText>(Resource.Id.dialogCodeEditText);
            _confirm = view.FindViewById<Button>(Resource.Id.dialogCodeConfirmButton);

            // Confirm only dismisses; the text is delivered from OnDismiss.
            _confirm.Click += (o, e) => Dismiss();
            return view;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            DialogClosed?.Invoke(this,
                new DialogCodeEventArgs()
                {
                    ReturnValue = _input.Text
                });
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // The no-title feature is requested before base.OnActivityCreated, which sets the
            // dialog's content, because window features must be requested before content is added.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
        }
    }
}
