/*
 * Shows the codes of one list, named by the "listId" extra, and lets the user add codes by scanner
 * or by typing, change a row's quantity and post the whole list to the server. Each change goes to
 * the database service first. RefreshList then reads the list's rows back into _source, which the
 * adapter holds, so the screen shows what the database returns. A row click enables the quantity
 * box and its button, and a confirm writes the number and disables them again. FindViews,
 * SetAdapter and SetEvents must run in that order, and they run again on each resume.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TaldeLio.Android.Adapters;
using TaldeLio.Android.Dialogs;
using TaldeLio.Android.Events;
using TaldeLio.Core.DTOs;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services;
using TaldeLio.Core.Services.Interface;
using Android.Text;

namespace TaldeLio.Android
{
    /// <summary>
    /// NoHistory removes the activity from the back stack once the user navigates away, so coming
    /// back starts a fresh one that reads the list again.
    /// </summary>
    [Activity(Label = "@string/bill", NoHistory = true, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class BarcodeActivity : Activity
    {
        /// <summary>
        /// Each activity creates its own database service on the shared path from Constants.
        /// </summary>
        private readonly IDbService _dbService = new DbService(Constants.DbPath);

        /// <summary>
        /// The adapter is built on this same list instance, so it must be changed in place and
        /// never replaced.
        /// </summary>
        private List<Barcode> _source = new List<Barcode>();
        private readonly Dictionary<string, Barcode> _toBeUpdated = new Dictionary<string, Barcode>();

        private EditText _barcode;
        private ListView _list;
        private Button _manually;
        private EditText _manuallyInput;

        /// <summary>
        /// Taken from the intent and passed to every database call, so all reads and writes stay
        /// within this one list.
        /// </summary>
        private string _listId;

        private BarcodeAdapter _adapter;

        private Button _confirmQuantity;
        private EditText _quantityInput;

        private Button _exportSingle;
        private Button _saveSingle;

        private LinearLayout _linearLayout;

        /// <summary>
        /// Set by a row click and cleared after a confirmed quantity; while it is null, the confirm
        /// handler does nothing.
        /// </summary>
        private Barcode _selectedBarcode;
        /// <summary>
        /// The last row clicked or reported by the adapter, used to scroll back to it after a
        /// refresh.
        /// </summary>
        private int _currentPosition = 0;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Barcode);

            _listId = Intent.GetStringExtra("listId");

            var title = Intent.GetStringExtra("title");
            if (!string.IsNullOrWhiteSpace(title))
                Title = title;

            FindViews();
            SetAdapter();
            SetEvents();

            await RefreshList();
        }

        protected override async void OnResume()
        {
            base.OnResume();

            FindViews();
            SetAdapter();
            SetEvents();

            await RefreshList();
        }

        /// <summary>
        /// Runs on every create and resume, so the quantity controls start disabled each time until
        /// a row is clicked.
        /// </summary>
        private void FindViews()
        {
            _linearLayout = FindViewById<LinearLayout>(Resource.Id.root);

            _barcode = FindViewById<EditText>(Resource.Id.barcode);
            _barcode.RequestFocus();
            // With a null input type, the soft keyboard is not used for this field and text
            // reaches it through key events.
            _barcode.InputType = global::Android.Text.InputTypes.Null;

            _list = FindViewById<ListView>(Resource.Id.codeList);
            _list.FastScrollEnabled = true;
            _manually = FindViewById<Button>(Resource.Id.manuallyButton);
            _manuallyInput = FindViewById<EditText>(Resource.Id.manuallyBox);

            _confirmQuantity = FindViewById<Button>(Resource.Id.quantityConfirm);
            _quantityInput = FindViewById<EditText>(Resource.Id.quantity);

            _exportSingle = FindViewById<Button>(Resource.Id.exportSingleButton);
            _saveSingle = FindViewById<Button>(Resource.Id.saveSingleButton);

            // Normal transcript mode scrolls to new rows only when the list is already at its
            // bottom.
            _list.TranscriptMode = TranscriptMode.Normal;

            _quantityInput.Enabled = false;
            _confirmQuantity.Enabled = false;
        }

        /// <summary>
        /// Each handler is removed before it is added, so the repeated calls from OnCreate and
        /// OnResume never attach it twice to the same object. _adapter must already exist, or the
        /// first line throws.
        /// </summary>
        private void SetEvents()
        {
            _manually.Click -= OnManuallyClick;
            _manually.Click += OnManuallyClick;

            _adapter.ListChanged -= OnListChanged;
            _adapter.ListChanged += OnListChanged;

            _list.ItemClick -= OnQuantityChanged;
            _list.ItemClick += OnQuantityChanged;

            _confirmQuantity.Click -= OnQuantityConfirm;
            _confirmQuantity.Click += OnQuantityConfirm;

            _barcode.TextChanged -= OnCodeScanned;
            _barcode.TextChanged += OnCodeScanned;

            _saveSingle.Click -= OnSaveSingleClick;
            _saveSingle.Click += OnSaveSingleClick;

            _exportSingle.Click -= OnExportSingleClick;
            _exportSingle.Click += OnExportSingleClick;
        }

        /// <summary>
        /// Posts every row shown for this list as one group. If no user is logged in, it returns
        /// before anything is sent.
        /// </summary>
        private async void OnExportSingleClick(object sender, EventArgs args)
        {
            var apiKey = await _dbService.GetLoggedUserKeyAsync();

            if (apiKey == null) return;

            var rest = new RestService(apiKey.Id, _dbService);

            var codes = new List<List<BarcodeDto>>();
            var resultToBeSend = new List<BarcodeDto>();

            foreach (var item in _source)
            {
                resultToBeSend.Add(new BarcodeDto {Code = item.Code, PartnerId = item.PartnerId, Count = item.Count});
            }

            // The service takes a list of groups, so this list's rows go as a single inner list.
            codes.Add(resultToBeSend);

            var fragment = FragmentManager.BeginTransaction();

            using (var df = new LoadingDialog(GetString(Resource.String.sending), GetString(Resource.String.sendingText)))
            {

                df.Show(fragment, "restProcess");

                try
                {
                    var result = await rest.PostCodesAsync(codes);

                    if (result)
                    {
                        // Only after a successful post are the sent rows removed locally, and then
                        // the screen closes.
                        await _dbService.RemoveBarcodeRangeAsync(_source);

                        RunOnUiThread(() => Toast.MakeText(this, Resource.String.postSuccessful, ToastLength.Short).Show());

                        Finish();
                    }
                    else
                    {
                        RunOnUiThread(() =>
                            Toast.MakeText(this, Resource.String.postFailed, ToastLength.Short).Show());

                        // On a failed post the rows stay, and the refresh shows them unchanged.
                        await RefreshList();
                    }
                }
                catch (Exception)
                {
                    Toast.MakeText(this, "Pri procese nastala chyba!", ToastLength.Short).Show();
                }
                finally
                {
                    df.Dismiss();
                }
            }
        }

        /// <summary>
        /// The task passed in has already started, so the dialog only covers waiting for it. An
        /// exception becomes a toast and a false result.
        /// </summary>
        private async Task<bool> ProcessRest(Task<bool> action)
        {
            var fragment = FragmentManager.BeginTransaction();

            using (var df = new LoadingDialog(GetString(Resource.String.sending), GetString(Resource.String.sendingText)))
            {
                df.Show(fragment, "restProcess");

                try
                {
                    return await action;
                }
                catch (Exception)
                {
                    Toast.MakeText(this, "Pri procese nastala chyba!", ToastLength.Short).Show();
                    return false;
                }
                finally
                {
                    df.Dismiss();
                }
            }
        }

        private void OnSaveSingleClick(object sender, EventArgs args)
        {
            // Goes back without writing anything itself.
            OnBackPressed();
        }

        private async void OnQuantityConfirm(object sender, EventArgs args)
        {
            if (_selectedBarcode == null) return;

            // A blank quantity is passed as -1. Text that is no number or too large leaves the
            // selection and input as they are, so the user can correct it.
            var count = -1;
            if (_quantityInput.Text.Trim() != "" && !int.TryParse(_quantityInput.Text, out count)) return;

            // When the update fails, the method returns and the selection, the typed number and
            // the enabled controls stay for another try. Leading or trailing spaces pass TryParse,
            // so " 5 " sets 5.
            var result = await _dbService.SetQuantityAsync(count, _selectedBarcode.Code, _listId);

            if (!result)
            {
                return;
            }

            // The refresh comes first, so SetSelection applies the stored position to the rows
            // just read.
            await RefreshList();

            var imm = (global::Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
            imm.HideSoftInputFromWindow(_linearLayout.WindowToken, 0);
            // Hides the keyboard and returns focus to the scan field, so the next scan lands
            // there.
            _barcode.RequestFocus();
            _list.SetSelection(_currentPosition);

            // Resets to the state FindViews sets up, with no row selected and the controls
            // disabled.
            _selectedBarcode = null;

            _quantityInput.Text = "";
            _quantityInput.Enabled = false;
            _confirmQuantity.Enabled = false;
        }

        private void OnQuantityChanged(object sender, AdapterView.ItemClickEventArgs args)
        {
            // The row is taken from the adapter by its clicked position, and its current count
            // fills the box as the starting value.
            _selectedBarcode = _adapter[args.Position];

            _currentPosition = args.Position;

            _quantityInput.Text = _selectedBarcode.Count.ToString();
            _quantityInput.Enabled = true;
            _confirmQuantity.Enabled = true;
        }

        /// <summary>
        /// TextChanged fires on every change, including the clear below. The blank check makes that
        /// second call skip adding and only refresh.
        /// </summary>
        private async void OnCodeScanned(object sender, EventArgs e)
        {

            try
            {
                if (!string.IsNullOrWhiteSpace(_barcode.Text))
                {
                    var result = await _dbService.AddCodeAsync(_barcode.Text, _listId);

                    var quantity = result.Item1;
                    var isNew = result.Item2;

                    RunOnUiThread(() =>
                    {
                        // The code is echoed only when both result flags are true. Any other pair
                        // shows the partner error.
                        if (quantity && isNew)
                        {
                            Toast.MakeText(this, _barcode.Text, ToastLength.Short).Show();
                        }
                        else
                        {
                            Toast.MakeText(this, Resource.String.partnerError, ToastLength.Short).Show();
                        }

                        _barcode.RequestFocus();
                        // Clearing the field readies it for the next scan and fires this handler
                        // once more with blank text.
                        _barcode.Text = "";
                    });
                }
            }
            catch (Exception)
            {
                Toast.MakeText(this, "Pri procese nastala chyba!", ToastLength.Short).Show();
                _barcode.Text = "";
            }
            finally
            {
                // The refresh runs on success, on failure and on blank text.
                await RefreshList();
            }
        }

        /// <summary>
        /// The adapter reports a position with its change. The list is reread before scrolling
        /// there, and focus goes back to the scan field.
        /// </summary>
        private async void OnListChanged(object o, ListChangedEventArgs e)
        {
            await RefreshList();

            _currentPosition = e.Position;

            _list.SetSelection(_currentPosition);
            _barcode.RequestFocus();
        }

        private void SetAdapter()
        {
            // The adapter gets the same _source list, the database service and the list id. _list
            // must be found first.
            _adapter = new BarcodeAdapter(this, _source, _dbService, _listId);
            _list.Adapter = _adapter;
        }

        private async Task RefreshList()
        {
            // The rows are read before the list is emptied, so refreshes that overlap never
            // leave it empty or fill it twice.
            var barcodes = await _dbService.GetBarcodesAsync(_listId);

            // Cleared and refilled in place, because the adapter keeps a reference to this list.
            _source.Clear();

            _source.AddRange(barcodes);

            // Assigning the same adapter again makes the ListView rebuild its rows from the
            // changed list.
            _list.Adapter = _adapter;
        }

        /// <summary>
        /// Works like a scan but uses the typed box, which is not cleared. The list is refreshed
        /// and focus returns to the scan field even when the box is blank.
        /// </summary>
        private async void OnManuallyClick(object o, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_manuallyInput.Text))
            {
                var result = await _dbService.AddCodeAsync(_manuallyInput.Text, _listId);

                var quantity = result.Item1;
                var isNew = result.Item2;

                if (quantity && isNew)
                {
                    Toast.MakeText(this, _manuallyInput.Text, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(this, Resource.String.partnerError, ToastLength.Short).Show();
                }
            }

            await RefreshList();
            _barcode.RequestFocus();
        }
    }
}
