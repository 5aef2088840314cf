using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using TaldeLio.Core;
using TaldeLio.Core.DTOs;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services;
using TaldeLio.Core.Services.Interface;
using TaldeLio.Core.ViewModel;
using Newtonsoft.Json;
using TaldeLio.Android.Dialogs;
using TaldeLio.Android.Adapters;

namespace TaldeLio.Android
{
    /// <summary>
    /// Activity that shows the saved barcode lists, opens a list by partner scan or tap, and runs
    /// catalogue refresh and export against the REST server.
    /// </summary>
    [Activity(Label = "@string/app_name", Icon = "@drawable/icon", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class BarcodeArrayActivity : Activity
    {
        private readonly IDbService _dbService = new DbService(Constants.DbPath);

        private List<BarcodeArray> _source = new List<BarcodeArray>();

        private Button _logout;
        private Button _partner;
        private Button _barcode;
        private Button _export;

        private Button _addList;
        private ListView _list;

        private EditText _partnerCode;

        private IRestService _restService;

        private int _highestId = 0;

        private ApiKey _key;
        private string _name;
        private string _listId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.BarcodeArrayList);

            // Login passes the lists as JSON in the "Array" extra. If the extra is missing, the
            // empty string deserializes to null and AddRange throws, so every caller must supply
            // it.
            _source.AddRange(JsonConvert.DeserializeObject<List<BarcodeArray>>(Intent.GetStringExtra("Array") ?? string.Empty));

            // StartUpThings is async void and is not awaited. It runs after FindViews and
            // SetEvents, because the database call can finish at once and then uses the buttons.
            FindViews();
            SetEvents();
            StartUpThings();

            // The adapter is rebuilt here from the passed lists; OnResume then replaces it with a
            // fresh read from the database.
            BarcodeArrayViewModel barcodeViewModel = new BarcodeArrayViewModel(_source);

            _list.Adapter = new BarcodeArrayAdapter(this, barcodeViewModel);
        }

        /// <summary>
        /// prekonaný onResume event z Android triedy Activity, slúžiaci hlavne na obnovu listov z db
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            await RefreshList();
        }

        /// <summary>
        /// asynchrónna metóda, na získanie API kľúču z databázy v prípade, že je používateľ prihlásený
        /// </summary>
        private async void StartUpThings()
        {
            // A missing logged-in key leaves _restService null, so every REST action button is
            // disabled below and the logout button turns into a login button.
            _key = await _dbService.GetLoggedUserKeyAsync();
            if (_key != null)
            {
                _restService = new RestService(_key.Id, _dbService);
            }
            else
            {
                _barcode.Enabled = false;
                _partner.Enabled = false;
                _export.Enabled = false;
                _addList.Enabled = false;

                _logout.Text = GetString(Resource.String.login);
            }
        }

        /// <summary>
        /// metóda, na nájdenie jednotlivých kontrol zo zobrazenia jedenej aktivity podľa ID
        /// </summary>
        private void FindViews()
        {
            _logout = FindViewById<Button>(Resource.Id.logoutButton);
            _partner = FindViewById<Button>(Resource.Id.partnerButton);
            _barcode = FindViewById<Button>(Resource.Id.barcodeButton);
            _export = FindViewById<Button>(Resource.Id.exportButton);
            _addList = FindViewById<Button>(Resource.Id.plusButton);
            _list = FindViewById<ListView>(Resource.Id.barcodeArrayList);
            _partnerCode = FindViewById<EditText>(Resource.Id.partnerCode);
        }

        private void SetEvents()
        {
            // Null input type keeps the soft keyboard away so the field takes scanner input only;
            // focus makes the next scan land here.
            _partnerCode.InputType = global::Android.Text.InputTypes.Null;
            _partnerCode.RequestFocus();

            // Each handler is detached before it is attached so a repeated SetEvents call never
            // subscribes twice.
            _partnerCode.TextChanged -= OnCodeScanned;
            _partnerCode.TextChanged += OnCodeScanned;

            _logout.Click -= LogoutClicked;
            _logout.Click += LogoutClicked;

            _list.ItemClick -= OnItemClick;
            _list.ItemClick += OnItemClick;

            _addList.Click -= AddListClicked;
            _addList.Click += AddListClicked;

            _barcode.Click -= BarcodeClicked;
            _partner.Click -= PartnerClicked;
            _export.Click -= ExportClicked;

            _barcode.Click += BarcodeClicked;
            _partner.Click += PartnerClicked;
            _export.Click += ExportClicked;
        }

        /// <summary>
        /// udalosť na načítanie obsahu skenovaného polia, kde asynchrónnym spôsobom sa hodnota overí v databáze
        /// </summary>
        private async void OnCodeScanned(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_partnerCode.Text))
                {
                    var partnerCheck = await CheckPartnerAsync(_partnerCode.Text);

                    if (partnerCheck)
                    {
                        // Clearing the field raises TextChanged again; the blank-text guard above
                        // makes that second call a no-op apart from the refresh.
                        _partnerCode.Text = "";

                        ChangeToBarcodePage();
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, Resource.String.partnerCheck,
                                ToastLength.Short).Show();
                            _partnerCode.Text = "";
                            _partnerCode.RequestFocus();
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Refresh runs even after a failed lookup or a swallowed exception, which also
                // resets _highestId to the stored list count.
                await RefreshList();
            }
        }

        /// <summary>
        /// metóda na prechod na nasledujúcu aktivitu z aktivity partnera
        /// </summary>
        private void ChangeToBarcodePage()
        {
            var barcodePage = new Intent(this, typeof(BarcodeActivity));
            barcodePage.PutExtra("listId", _listId);
            barcodePage.PutExtra("title", _name);
            StartActivity(barcodePage);
        }

        /// <summary>
        /// metóda overujúca validitu partnera, kde sa uchováva v pamäti posledné id, pre prípadné vytvorenie totožnéh záznamu
        /// </summary>
        private async Task<bool> CheckPartnerAsync(String code)
        {
            var partnerId = await _dbService.GetPartnerIdAsync(code);

            // A partner code that is not in the local catalogue is rejected and leaves _name and
            // _listId unchanged.
            if (partnerId == null) return false;

            _name = await _dbService.GetPartnerNameAsync(code);

            // The list id is a 4-digit sequence followed by the partner id. With 3 stored lists
            // and partner id "P7", it becomes "0004P7". The sequence is padded, not capped, so a
            // count of 10000 or more gives 5 or more digits.
            _listId = (++_highestId).ToString("D4") + partnerId;

            return true;
        }

        /// <summary>
        /// Udalosť na kliknutie na prvok v ListView, vráti sa aktuálny prvok, kde pozícia je aktuálny stav vo liste
        /// </summary>
        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var newIntent = new Intent(this, typeof(BarcodeActivity));
            // The position indexes _source, which matches the adapter only because RefreshList
            // rebuilds both from the same list.
            newIntent.PutExtra("listId", _source[e.Position].Id);
            newIntent.PutExtra("title", _source[e.Position].PartnerName);

            StartActivity(newIntent);
        }

        /// <summary>
        /// metóda na uvoľnenie listu a opätovné načítanie, z dôvodu synchronizácie pri simultáných requestoch
        /// </summary>
        private async Task RefreshList()
        {
            // The lists are read before _source is emptied, so refreshes that overlap never leave
            // it empty or fill it twice.
            var arrays = await _dbService.GetBarcodeArraysAsync();

            _source.Clear();

            _source.AddRange(arrays);

            var barcodeViewModel = new BarcodeArrayViewModel(_source);

            _list.Adapter = new BarcodeArrayAdapter(this, barcodeViewModel);

            // The next list number comes from the list count, not the highest stored id. If a list
            // in the middle is removed, a new list can reuse an existing sequence number.
            _highestId = _source.Count;
        }

        /// <summary>
        /// udalosť na stlačenie tlačidla pre odhlásenie rovnako z používateľa ako aj odstránenie všetkých údajov lokálne a otvorením prihlasovacej stránky
        /// </summary>
        private async void LogoutClicked(object o, EventArgs e)
        {
            var result = await _dbService.LogOutAsync(_key);

            if (result)
            {
                StartActivity(new Intent(this, typeof(LoginActivity)));
                Finish();
            }
        }

        /// <summary>
        /// udalosť na komunikáciu s REST serverom na získanie kódov partnerov a následne uložených do lokálnej databázy
        /// </summary>
        private async void BarcodeClicked(object o, EventArgs e)
        {
            await ProcessRest(UpdateBarcodes());
        }

        /// <summary>
        /// udalosť na komunikáciu s REST serverom na získanie partnerov a následne uložených do lokálnej databázy
        /// </summary>
        private async void PartnerClicked(object o, EventArgs e)
        {
            await ProcessRest(UpdatePartners());
        }

        /// <summary>
        /// udalosť na komunikáciu s REST serverom na odoslanie všetkých záznamov lokálne uložených a následne v prípade úspechu vymazanie záznamov z lokálnej databázy
        /// </summary>
        private async void ExportClicked(object o, EventArgs e)
        {
            await ProcessRest(ExportData());
        }

        /// <summary>
        /// udalosť na prechod na ďalšiu aktivitu, kde sa uchováva posledný ID partnera, z dôvodu možnosti overenia
        /// </summary>
        private void AddListClicked(object o, EventArgs e)
        {
            var newIntent = new Intent(this, typeof(PartnerActivity));
            // Pre-increments the counter so the partner page gets the next 4-digit sequence, for
            // example "0004" with three lists stored.
            newIntent.PutExtra("listId", (++_highestId).ToString("D4"));
            StartActivity(newIntent);
        }

        /// <summary>
        /// Prehodenie requestu do asynchrónnej metódy s načítavacím oknom a ošetrením prípadnej chyby
        /// </summary>
        private async Task<bool> ProcessRest(Task<bool> action)
        {
            // Shows a loading dialog while the REST task runs. Any exception ends as a toast and
            // false, and the dialog is dismissed on every path.
            var fragment = FragmentManager.BeginTransaction();

            // The action task is already running when it is passed in, so the dialog only covers
            // the await, not the start of the call.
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

        /// <summary>
        /// Metóda na update partnerov
        /// </summary>
        private async Task<bool> UpdatePartners()
        {
            var result = await _restService.GetPartnerTemplatesAsync();

            var text = result ? Resource.String.updatedSuccessfully : Resource.String.updatedFailed;

            Toast.MakeText(this, text, ToastLength.Short).Show();

            return result;
        }

        /// <summary>
        /// Metóda na update kódov
        /// </summary>
        private async Task<bool> UpdateBarcodes()
        {
            var result = await _restService.GetBarcodeTemplatesAsync();

            var text = result ? Resource.String.updatedSuccessfully : Resource.String.updatedFailed;

            Toast.MakeText(this, text, ToastLength.Short).Show();

            return result;
        }

        /// <summary>
        /// metóda na export dát, kde sa rozdelia do grupovacích listov (z dôvodu pridanie REST identifikátoru)
        /// </summary>
        private async Task<bool> ExportData()
        {
            var records = await _dbService.GetBarcodesAsync();

            // Codes are grouped by list id so the server gets one inner list per scanning list.
            var grouped = records.GroupBy(p => p.ListId).ToList();

            var resultingList = new List<List<BarcodeDto>>();

            foreach (var item in grouped)
            {
                var toResult = new List<BarcodeDto>();

                foreach (var i in item)
                {
                    toResult.Add(new BarcodeDto{ Code = i.Code, Count = i.Count, PartnerId = i.PartnerId});
                }

                resultingList.Add(toResult);
            }

            var result = await _restService.PostCodesAsync(resultingList);

            if (result)
            {
                // The whole local database is cleared only after the server confirms the upload. A
                // failed post keeps every record for a retry.
                await _dbService.DeleteDatabaseAsync();
                await RefreshList();
            }

            var text = result ? Resource.String.postSuccessful : Resource.String.postFailed;

            Toast.MakeText(this, text, ToastLength.Short).Show();

            return result;
        }

    }
}
