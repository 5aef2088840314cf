/*
 * Lets the user pick a partner for a barcode list in one of three ways: by scanning a partner code
 * into a text field, by tapping a partner in the list, or by continuing without one. Each path
 * ends in ChangePages, which opens BarcodeActivity with the list id and a title, then closes this
 * screen. The list id comes in as the listId extra. A chosen partner extends it, while continuing
 * without one passes it unchanged with an empty title.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using TaldeLio.Android.Adapters;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services;
using TaldeLio.Core.Services.Interface;

namespace TaldeLio.Android
{
    [Activity(Label = "@string/refreshPartner"
        , NoHistory = true
        , ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class PartnerActivity : Activity
    {
        private readonly IDbService _dbService = new DbService(Constants.DbPath);
        private EditText _barcode;
        private List<Partner> _source = new List<Partner>();
        private Button _without;
        private ListView _list;
        private string _listId;
        private string _name = string.Empty;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PatnerView);
            // Taken from the intent as given; a chosen partner's code is later appended to the
            // intent's value.
            _listId = Intent.GetStringExtra("listId");

            FindViews();
            SetEvents();
            await RefreshList();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
        }

        private void FindViews()
        {
            _barcode = FindViewById<EditText>(Resource.Id.partnerCodeEditText);
            _list = FindViewById<ListView>(Resource.Id.partnerListView);
            _list.FastScrollEnabled = true;
            _without = FindViewById<Button>(Resource.Id.withoutPartnerButton);
        }

        private void SetEvents()
        {
            // The code field is focused so scanned text lands in it; each text change is handled
            // by OnCodeScanned.
            _barcode.InputType = InputTypes.Null;
            _barcode.RequestFocus();
            // Removing before adding keeps these two handlers from being attached twice if
            // SetEvents runs again.
            _barcode.TextChanged -= OnCodeScanned;
            _barcode.TextChanged += OnCodeScanned;
            _list.ItemClick -= OnItemClick;
            _list.ItemClick += OnItemClick;
            _without.Click += (o, e) => { ChangePages(); };
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Indexes _source, the same list the adapter shows, so the tapped position maps to
            // that partner. For example, list id L1 and partner code P7 give L1P7.
            Partner partner = _source[e.Position];
            // The partner code is appended to the incoming list id.
            _listId = Intent.GetStringExtra("listId") + partner.Code;
            _name = partner.Name;
            ChangePages();
        }

        private async void OnCodeScanned(object sender, EventArgs e)
        {
            try
            {
                // Every text change arrives here, so blank text, such as after the field is
                // cleared below, is skipped.
                if (!string.IsNullOrWhiteSpace(_barcode.Text))
                {
                    bool result = await CheckPartnerAsync(_barcode.Text);
                    
                    if (result)
                    {
                        // On a match CheckPartnerAsync has already set _listId and _name. The
                        // finally block still runs RefreshList after this return.
                        ChangePages();
                        return;
                    }

                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, Resource.String.noAssignedPartner, ToastLength.Short)
                            .Show();
                        _barcode.Text = "";
                        _barcode.RequestFocus();
                    });
                }
            }
            catch (Exception) {}
            finally
            {
                await RefreshList();
            }
        }

        private void ChangePages()
        {
            var intent = new Intent(this, typeof(BarcodeActivity));
            intent.PutExtra("listId", _listId);
            intent.PutExtra("title", _name);
            StartActivity(intent);
            Finish();
        }

        private async Task RefreshList()
        {
            List<Partner> list = await _dbService.GetPartnersAsync();
            // The same _source instance is cleared and refilled rather than replaced, because
            // OnItemClick reads partners from it by position.
            _source.Clear();
            _source.AddRange(list);
            var adapter = new PartnerArrayAdapter(this, _source);
            _list.Adapter = adapter;
        }

        /// <summary>
        /// Returns false when the code matches no partner. On a match it sets the name, and _listId
        /// to the intent's list id with the partner id appended, as side effects.
        /// </summary>
        private async Task<bool> CheckPartnerAsync(string code)
        {
            string partnerId = await _dbService.GetPartnerIdAsync(code);
            if (partnerId == null)
            {
                return false;
            }

            _name = await _dbService.GetPartnerNameAsync(code);
            // Unlike a list tap, which appends the partner's Code, this appends the id returned by
            // the database lookup.
            _listId = Intent.GetStringExtra("listId") + partnerId;
            return true;
        }
    }
}
