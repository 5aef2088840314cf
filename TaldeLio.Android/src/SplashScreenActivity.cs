/*
 * Launch screen that routes to login when no logged-in user key is stored, and otherwise to the
 * barcode-array screen with all arrays serialized to JSON. After routing it checks for a newer app
 * version. If one exists, it downloads the APK to a fixed path and opens the system installer on
 * it. Failures in the update check or download are swallowed and leave the app as is.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using TaldeLio.Core.Services;
using TaldeLio.Core.Services.Interface;
using Android.OS;
using TaldeLio.Core.ViewModel;
using Newtonsoft.Json;
using Java.IO;
using Android.Net;

namespace TaldeLio.Android
{
    [Activity(Label = "@string/app_name"
        , MainLauncher = true
        , Theme = "@style/RalralinSplashScreen"
        , NoHistory = true
        , ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashScreenActivity : Activity
    {
        readonly IDbService _dbService = new DbService(Constants.DbPath);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // StartupTasks is started on a thread-pool task on each resume rather than run inline.
            var startupWork = new Task(StartupTasks);
            startupWork.Start();
        }

        /// <summary>
        /// Back does nothing here; routing happens only through StartupTasks.
        /// </summary>
        public override void OnBackPressed() { }

        private async void StartupTasks()
        {
            var logged = await _dbService.GetLoggedUserKeyAsync();

            if (logged == null)
            {
                StartActivity(new Intent(this, typeof(LoginActivity)));
            }
            else
            {
                var getLists = await _dbService.GetBarcodeArraysAsync();
                var json = JsonConvert.SerializeObject(getLists);
                var intent = new Intent(this, typeof(BarcodeArrayActivity));
                // The arrays travel as a JSON string in the Array extra.
                intent.PutExtra("Array", json);
                StartActivity(intent);
            }

            try
            {
                await CheckForUpdate();
            }
            catch (Exception) { }
        }

        private async Task CheckForUpdate()
        {
            string version = Application.Context.ApplicationContext.PackageManager
                .GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0).VersionName;

            IRestService rService = new RestService(null, _dbService);

            // The installed VersionName is sent for comparison; a false result ends the check with
            // no download.
            if (!await rService.CheckForNewVersion(version)) return;

            var apkUri = await rService.GetNewApkUrlAsync();

            await UpdateApp(apkUri);
        }

        private async Task UpdateApp(string baseUrl)
        {
            var path = Constants.APKPath;
            try
            {
                var url = new Java.Net.URL(baseUrl);
                var connection = url.OpenConnection();
                connection.Connect();

                var input = new Java.IO.BufferedInputStream(connection.InputStream);

                Java.IO.OutputStream output = new FileOutputStream(path);

                var data = new byte[1024];

                int count;
                // Copies in 1024-byte chunks until ReadAsync returns -1 at end of stream, writing
                // only the count actually read.
                while ((count = await input.ReadAsync(data)) != -1)
                {
                    await output.WriteAsync(data, 0, count);
                }

                output.Flush();
                output.Close();
                input.Close();
            }
            catch (Exception)
            {
                // Any failure in connecting, reading or writing returns before the installer is
                // opened.
                return;
            }

            var i = new Intent();
            i.SetAction("android.intent.action.VIEW");
            // The APK MIME type marks the file for the package installer.
            i.SetDataAndType(global::Android.Net.Uri.FromFile(new Java.IO.File(path)), "application/vnd.android.package-archive");
            StartActivity(i);
        }
    }
}
