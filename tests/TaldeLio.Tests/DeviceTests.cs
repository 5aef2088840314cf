/*
 * Drives the app's screens on the console Device host. Each test points Constants at fresh
 * database and APK paths and captures Device output. It then launches the splash screen and sends
 * text commands such as type, tap, item and rowtap. Finally it checks the printed screens, toasts
 * and dialogs and the rows left in the database. The server from Api answers every request the app
 * makes, and LogIn stores a logged key for tests that need a session. List ids are a four-digit
 * sequence number with an optional partner code, so a new list after two stored ones is 0003.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Android.Content;
using Android.Host;
using TaldeLio.Android;
using TaldeLio.Android.Dialogs;
using TaldeLio.Core;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services;
using Xunit;

namespace TaldeLio.Tests
{
    /// <summary>
    /// The app's jobs on the console device, started from its launcher against the REST stand-in.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// Collects everything the device prints, including output from background work such as the
        /// update download, which the strings returned by Launch and Do may not contain.
        /// </summary>
        private readonly StringWriter _out = new StringWriter();

        public DeviceTests()
        {
            // Constants and Device.Out are process-wide, which is why the assembly runs tests one
            // at a time; each test sets them again.
            Constants.DbPath = DbServiceTests.NewPath();
            Constants.APKPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".apk");
            Device.Out = _out;
            Assert.NotNull(Api.Data); // the REST stand-in runs before the app's first request
        }

        /// <summary>
        /// Starts the app from its launcher screen and returns the printed text of the screen it
        /// ends on.
        /// </summary>
        private static string Launch() => Device.Start(new Intent(null, typeof(SplashScreenActivity)));

        /// <summary>
        /// Runs each command in order and joins their printed outputs.
        /// </summary>
        private static string Do(params string[] commands) => string.Concat(commands.Select(Device.Do));

        /// <summary>
        /// Opens the current Constants.DbPath, which some tests switch partway through.
        /// </summary>
        private static DbService Db() => new DbService(Constants.DbPath);

        /// <summary>Stores the key as logged in, with a partner list of two codes and a list without partner.</summary>
        private static void LogIn(Guid key, bool lists = true)
        {
            // The key is stored with Logged set, so the launcher skips the login screen.
            Db().CreateApiKeyAsync(new ApiKey { Id = key, Email = "test@firma.sk", Logged = true }).Wait();
            var db = Db();
            db.UpdatePartnerTemplateAsync(new List<Partner> { new Partner { Name = "Acme", Code = "P1", ApiKeyId = key }, new Partner { Name = "Bistro", Code = "P2", ApiKeyId = key } }).Wait();
            db.UpdateBarcodeTemplateAsync(new List<BarcodeList> { new BarcodeList { Code = "C1", SecondaryCode = "S1", Name = "Mlieko", Price = 1, ApiKeyId = key } }).Wait();
            if (lists)
            {
                // X9 is not in the catalogue. List 0001P1 ends up with two codes and list 0002
                // with one.
                db.AddCodeAsync("C1", "0001P1").Wait();
                db.AddCodeAsync("X9", "0001P1").Wait();
                db.AddCodeAsync("C1", "0002").Wait();
            }
        }

        /// <summary>
        /// Lists a list's codes as code, x and count, sorted by code, for example "C1x2 X9x1"; an
        /// empty list gives "".
        /// </summary>
        private static string Codes(string listId) => string.Join(" ", Db().GetBarcodesAsync(listId).Result.OrderBy(b => b.Code).Select(b => b.Code + "x" + b.Count));

        [Fact]
        public void StartShowsLoginOrTheStoredLists()
        {
            // With no logged key, the launcher shows the empty login form.
            Assert.StartsWith("== LoginActivity: Prihlásiť sa\nemailBox EditText \"\"\npassBox EditText \"\"\nloginButton Button", Launch());

            LogIn(Api.Key);
            var overview = Launch();
            Assert.Contains("== BarcodeArrayActivity: TaldeLio", overview);
            Assert.Contains("barcodeArrayList ListView 2 rows", overview);
        }

        [Fact]
        public void UpdateIsDownloadedOnlyForAnotherVersionAndNeverStopsTheStart()
        {
            Launch();
            // The served version matches, so no install intent is printed and no file is written.
            Assert.DoesNotContain("intent:", _out.ToString());
            Assert.False(File.Exists(Constants.APKPath));

            var proxy = HttpClient.DefaultProxy;
            try
            {
                Api.Data.Version = "1.1";
                Launch();
                // The download runs in the background, so the test waits up to ten seconds for the
                // install intent to appear in the captured output.
                Assert.True(SpinWait.SpinUntil(() => _out.ToString().Contains("intent:"), 10000));
                Assert.Contains("intent: android.intent.action.VIEW application/vnd.android.package-archive file://" + Constants.APKPath, _out.ToString());
                Assert.Equal("apk", File.ReadAllText(Constants.APKPath));

                // Sends requests away from the server so the version check fails; the start must
                // still reach the login screen.
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
                Assert.Contains("== LoginActivity", Launch());
            }
            finally
            {
                // The served version and the proxy are shared by all tests, so they are restored
                // even when an assertion fails.
                Api.Data.Version = "1.0";
                HttpClient.DefaultProxy = proxy;
            }
        }

        [Fact]
        public void LoginStoresTheKeyOrTellsItFailed()
        {
            Launch();
            // A wrong password shows the progress dialog and the failure text, and stores no key.
            var failed = Do("type emailBox test@firma.sk", "type passBox zle", "tap loginButton");
            Assert.Contains("dialog: Prihlasovanie", failed);
            Assert.Contains("loginFailed TextView \"Prihlásenie zlyhalo\"", failed);
            Assert.Null(Db().GetLoggedUserKeyAsync().Result);

            Assert.Contains("== BarcodeArrayActivity", Do("type passBox heslo", "tap loginButton"));
            Assert.Equal(Api.Key, Db().GetLoggedUserKeyAsync().Result.Id);

            // Logging in again after logout reuses the same key row instead of adding a second
            // one.
            Do("tap logoutButton", "type emailBox test@firma.sk", "type passBox heslo", "tap loginButton");
            Assert.Equal(Api.Key, new BarcodeDbContext(Constants.DbPath).ApiKeys.Single(k => k.Logged).Id);
            Assert.Single(new BarcodeDbContext(Constants.DbPath).ApiKeys);
        }

        [Fact]
        public void OverviewShowsEachListWithPartnerAndCount()
        {
            LogIn(Api.Key);
            var overview = Launch();
            // The list without a partner shows its numbered name and "Bez partnera". The partner
            // list shows the partner name and "name - code". Their counts are 1 and 2, as LogIn
            // stored them.
            Assert.Contains("nameTextView=\"1. zoznam\" secondaryTextView=\"Bez partnera\" countTextView=\"1\"", overview);
            Assert.Contains("nameTextView=\"Acme\" secondaryTextView=\"Acme - P1\" countTextView=\"2\"", overview);
        }

        [Fact]
        public void CatalogueIsRefreshedOrTheFailureToasted()
        {
            LogIn(Api.Key, false);
            Launch();
            Assert.Contains("toast: Aktualizácia prebehla úspešne", Do("tap barcodeButton"));
            // The server holds 1200 items across three pages, and all of them are stored after the
            // refresh.
            Assert.Equal(1200, new BarcodeDbContext(Constants.DbPath).BarcodeList.Count());

            // A new file and a key the server does not know make the refresh fail; the local
            // single-item catalogue stays as it was.
            Constants.DbPath = DbServiceTests.NewPath();
            LogIn(Guid.NewGuid(), false);
            Launch();
            Assert.Contains("toast: Pri procese nastala chyba!", Do("tap barcodeButton"));
            Assert.Equal("Mlieko", new BarcodeDbContext(Constants.DbPath).BarcodeList.Single().Name);
        }

        [Fact]
        public void PartnersAreRefreshed()
        {
            LogIn(Api.Key, false);
            Db().UpdatePartnerTemplateAsync(new List<Partner> { new Partner { Name = "Starý", Code = "P9", ApiKeyId = Api.Key } }).Wait();
            Launch();
            Assert.Contains("toast: Aktualizácia prebehla úspešne", Do("tap partnerButton"));
            // The old partner P9 is replaced by the server's two partners.
            Assert.Equal(new[] { "Acme", "Bistro" }, Db().GetPartnersAsync().Result.Select(p => p.Name));
        }

        [Fact]
        public void ScannedPartnerCodeStartsTheNextList()
        {
            LogIn(Api.Key);
            Launch();
            // An unknown partner code typed on the overview is toasted and the field is cleared.
            var unknown = Do("type partnerCode P7");
            Assert.Contains("toast: Neznámy kód partnera", unknown);
            Assert.Contains("partnerCode EditText \"\"", unknown);

            Assert.Contains("== BarcodeActivity: Bistro", Do("type partnerCode P2"));
            Do("type barcode C1");
            // LogIn stored lists 0001 and 0002, so the new list for P2 is 0003P2.
            Assert.Equal("C1x1", Codes("0003P2"));
        }

        [Fact]
        public void PartnerPickerStartsListsByTapScanOrWithoutPartner()
        {
            LogIn(Api.Key, false);
            Launch();
            var picker = Do("tap plusButton");
            Assert.Contains("[0] partnerNameTextView=\"Acme\" partnerIdTextView=\"P1\"", picker);
            // Row 0 is Acme. Each new list takes the next number, giving 0001P1, 0002P2 and then
            // 0003 without a partner.
            Assert.Contains("== BarcodeActivity: Acme", Do("item partnerListView 0"));
            Do("type barcode C1", "back", "tap plusButton");
            Assert.Contains("toast: Partner s týmto kódom neexistuje", Do("type partnerCodeEditText P7"));
            Assert.Contains("== BarcodeActivity: Bistro", Do("type partnerCodeEditText P2"));
            Do("type barcode C1", "back", "tap plusButton");
            Assert.Contains("== BarcodeActivity: Doklad", Do("tap withoutPartnerButton"));
            Do("type barcode C1", "back");

            Assert.Equal(("C1x1", "C1x1", "C1x1"), (Codes("0001P1"), Codes("0002P2"), Codes("0003")));
        }

        [Fact]
        public void StoredListOpensWithItsCodes()
        {
            LogIn(Api.Key);
            Launch();
            var list = Do("item barcodeArrayList 1");
            Assert.Contains("== BarcodeActivity: Acme", list);
            Assert.Contains("codeList ListView 2 rows", list);
        }

        [Fact]
        public void CodesAreAddedByScanOrByHand()
        {
            LogIn(Api.Key, false);
            Launch();
            Do("tap plusButton", "tap withoutPartnerButton");
            // A new code is toasted by its code, and a repeat raises its count. S1 is the
            // secondary code of the same item, so it gets its own row with the item's name.
            Assert.Contains("toast: C1", Do("type barcode C1"));
            Assert.Contains("toast: Kód už je v zozname, počet zvýšený", Do("type barcode C1"));
            Do("type barcode S1");
            // 777 is not in the catalogue, so its name is the code itself.
            var manual = Do("type manuallyBox 777", "tap manuallyButton");
            Assert.Contains("toast: 777", manual);
            Assert.Contains("barcodeNameTextView=\"Mlieko\" barcodeDescriptionTextView=\"C1\" barcodeCountTextView=\"2\"", manual);
            Assert.Contains("barcodeNameTextView=\"Mlieko\" barcodeDescriptionTextView=\"S1\" barcodeCountTextView=\"1\"", manual);
            Assert.Contains("barcodeNameTextView=\"777\" barcodeDescriptionTextView=\"777\"", manual);
        }

        [Fact]
        public void QuantitiesChangeByButtonsOrTypedCountAndZeroRemoves()
        {
            LogIn(Api.Key);
            Launch();
            Do("type partnerCode P1", "type barcode C1", "type barcode X9");
            // The expected C1x2 with X9 gone shows that row 1 is C1 and row 0 is X9. The plus
            // raises C1 to 2, and the minus takes X9 from 1 to 0, which removes it.
            Do("rowtap codeList 1 plusBarcodeButton", "rowtap codeList 0 minusBarcodeButton");
            Assert.Equal("C1x2", Codes("0003P1"));

            // Until a row is picked, the quantity field is disabled and typing into it does
            // nothing.
            Assert.Contains("quantity EditText \"\" disabled", Do("type quantity 4"));
            Assert.Contains("quantity EditText \"2\"", Do("item codeList 0"));
            Assert.Contains("barcodeCountTextView=\"4\"", Do("type quantity 4", "tap quantityConfirm"));
            // A number too large for a count leaves the text in the field, causes no crash and
            // keeps the stored count at 4.
            var tooLarge = Do("item codeList 0", "type quantity 99999999999", "tap quantityConfirm");
            Assert.DoesNotContain("crash:", tooLarge);
            Assert.Contains("quantity EditText \"99999999999\"", tooLarge);
            Assert.Equal("C1x4", Codes("0003P1"));
            Assert.Contains("codeList ListView 0 rows", Do("item codeList 0", "type quantity 0", "tap quantityConfirm"));
            Assert.Equal("", Codes("0003P1"));
        }

        [Fact]
        public void SingleListIsExportedAndRemovedOrKept()
        {
            LogIn(Api.Key);
            var before = Api.Data.Uploads.Count;
            Launch();
            Do("type partnerCode P2", "type barcode C1");
            var sent = Do("tap exportSingleButton");
            Assert.Contains("toast: Odoslanie prebehlo úspešne", sent);
            Assert.Contains("== BarcodeArrayActivity", sent);
            // Only this one list is uploaded, as code, count and partner, and it is then removed
            // locally.
            Assert.Equal("C1 1 P2", string.Join(" | ", Api.Data.Uploads.Skip(before).Select(l => string.Join(",", l.Select(c => c.Code + " " + c.Count + " " + c.PartnerId)))));
            Assert.Equal("", Codes("0003P2"));

            Constants.DbPath = DbServiceTests.NewPath();
            // With a key the server does not know, the upload fails and the list stays.
            LogIn(Guid.NewGuid());
            Launch();
            Do("type partnerCode P2", "type barcode C1");
            Assert.Contains("toast: Odoslanie zlyhalo", Do("tap exportSingleButton"));
            Assert.Equal("C1x1", Codes("0003P2"));
        }

        [Fact]
        public void SavedListShowsOnTheOverview()
        {
            LogIn(Api.Key, false);
            Launch();
            Do("type partnerCode P1", "type barcode C1", "type barcode S1");
            var overview = Do("tap saveSingleButton");
            Assert.Contains("== BarcodeArrayActivity", overview);
            // Saving returns to the overview, where the new Acme list holds both codes.
            Assert.Contains("nameTextView=\"Acme\" secondaryTextView=\"Acme - P1\" countTextView=\"2\"", overview);
        }

        [Fact]
        public void AllListsAreExportedOrAllKept()
        {
            LogIn(Guid.NewGuid());
            Launch();
            // A failed export keeps all three stored codes.
            Assert.Contains("toast: Odoslanie zlyhalo", Do("tap exportButton"));
            Assert.Equal(3, Db().GetBarcodesAsync().Result.Count);

            Constants.DbPath = DbServiceTests.NewPath();
            LogIn(Api.Key);
            var before = Api.Data.Uploads.Count;
            Launch();
            var sent = Do("tap exportButton");
            Assert.Contains("toast: Odoslanie prebehlo úspešne", sent);
            Assert.Contains("barcodeArrayList ListView 0 rows", sent);
            // Each list is uploaded separately, 0002 as "C1" and 0001P1 as "C1 X9", and no code is
            // left afterwards.
            Assert.Equal(new[] { "C1", "C1 X9" }, Api.Data.Uploads.Skip(before).Select(l => string.Join(" ", l.Select(c => c.Code).OrderBy(c => c))).OrderBy(l => l));
            Assert.Empty(Db().GetBarcodesAsync().Result);
        }

        [Fact]
        public void LogoutLeavesNoLoggedKeyAndAnOverviewWithoutOneOffersLogin()
        {
            LogIn(Api.Key);
            Launch();
            Assert.Contains("== LoginActivity", Do("tap logoutButton"));
            Assert.Null(Db().GetLoggedUserKeyAsync().Result);

            // Opens the overview directly with an empty list while no key is logged in. Item
            // refresh and export are disabled, and the logout button reads as a login button and
            // leads to the login screen.
            var overview = Device.Start(new Intent(null, typeof(BarcodeArrayActivity)).PutExtra("Array", "[]"));
            Assert.Contains("barcodeButton Button \"Položky\" disabled", overview);
            Assert.Contains("exportButton Button \"Exportovať všetko\" disabled", overview);
            Assert.Contains("logoutButton Button \"Prihlásiť sa\"\n", overview);
            Assert.Contains("== LoginActivity", Do("tap logoutButton"));
        }

        [Fact]
        public void CodeDialogHandsOnTheTypedText()
        {
            Launch();
            string closed = null;
            // The dialog is created and shown on the top activity's UI thread, as Android views
            // require.
            Device.Top.RunOnUiThread(() =>
            {
                var dialog = new CodeDialog();
                dialog.DialogClosed += (o, e) => closed = e.ReturnValue;
                dialog.Show(Device.Top.FragmentManager.BeginTransaction(), "code");
            });
            Do("type dialogCodeEditText 12345");
            // Typing alone does not close the dialog; only the confirm button passes the text to
            // DialogClosed.
            Assert.Null(closed);
            Do("tap dialogCodeConfirmButton");
            Assert.Equal("12345", closed);
        }
    }
}
