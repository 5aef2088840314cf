/*
 * Logs a user in with email and password through the REST service and records the returned key as
 * logged in in the local database. It then opens the list screen and passes it the stored lists as
 * JSON. LoginAsync shows a loading dialog for the whole exchange and turns every failure into
 * false, so the click handler only has to choose between moving on and showing one error text.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using System.Threading.Tasks;
using TaldeLio.Android.Dialogs;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services;
using TaldeLio.Core.Services.Interface;
using Newtonsoft.Json;
using Android.Content;

namespace TaldeLio.Android
{
    /// <summary>
    /// NoHistory removes the login screen from the back stack once the list screen opens over it.
    /// </summary>
    [Activity(Label = "@string/login", Icon = "@drawable/icon", NoHistory = true, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class LoginActivity : Activity
    {
        private readonly IDbService _dbService = new DbService(Constants.DbPath);

        private TextView _loginFailed;

        private Button _login;

        private EditText _email;
        private EditText _password;

        private IRestService _restService;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Login);

            _loginFailed = FindViewById<TextView>(Resource.Id.loginFailed);

            _login = FindViewById<Button>(Resource.Id.loginButton);

            _email = FindViewById<EditText>(Resource.Id.emailBox);
            _password = FindViewById<EditText>(Resource.Id.passBox);

            // The handler is removed before it is added, so it is never attached twice.
            _login.Click -= LoginClicked;
            _login.Click += LoginClicked;
        }

        /// <summary>
        /// udalosť na stlačenie tlačidla "Prihlásiť sa", metóda na prihlásenie sa, odchytí sa udalosť od požiadavky pre prihlásenie na REST server a prípadné uloženie prihlásenia do lokálnej databázy
        /// </summary>
        private async void LoginClicked(object o, EventArgs e)
        {
            var result = await LoginAsync();

            if (result)
            {
                // The lists go in the "Array" extra, which the next screen deserializes into its
                // source.
                var getLists = await _dbService.GetBarcodeArraysAsync();

                var json = JsonConvert.SerializeObject(getLists);

                var intent = new Intent(this, typeof(BarcodeArrayActivity));
                intent.PutExtra("Array", json);
                StartActivity(intent);
            }
            else
            {
                // On any failure the user stays here and only this text changes.
                _loginFailed.Text = GetString(Resource.String.loginFailed);
            }
        }

        /// <summary>
        /// asynchrónna požiadavka na prihlásenie sa, spolu aj s vygenerovaním načítavacieho dialógového okna pre ošetrenie asynchrónnej simultánnosti
        /// </summary>
        private async Task<bool> LoginAsync()
        {
            var fragment = FragmentManager.BeginTransaction();

            using (var df = new LoadingDialog(GetString(Resource.String.loggingIn), GetString(Resource.String.sendingText)))
            {
                df.Show(fragment, "loginProcess");

                try
                {
                    // No key exists yet, so the service starts with null. The key is read back
                    // through ReturnApiKey after the call, not from its result.
                    _restService = new RestService(null, _dbService);
                    await _restService.GetKeyAsync(_email.Text, _password.Text);
                    var apiKey = _restService.ReturnApiKey();

                    // An empty Guid means no key was obtained and counts as a failed login.
                    if (apiKey.Equals(Guid.Empty))
                    {
                        return false;
                    }

                    // A key already stored is reused and marked as logged. Otherwise a new row is
                    // created with the typed email, so logging in again with a known key updates
                    // that row instead of adding another.
                    var key = await _dbService.GetApiKeyAsync(apiKey);

                    if (key != null)
                    {
                        key.Logged = true;
                        await _dbService.UpdateApiKeyAsync(key);
                    }
                    else
                    {
                        key = new ApiKey() { Id = apiKey, Email = _email.Text, Logged = true };
                        await _dbService.CreateApiKeyAsync(key);
                    }

                    return true;
                }
                catch (Exception)
                {
                    // Any exception from the service or the database becomes false, and the
                    // finally block dismisses the dialog in every case.
                    return false;
                }
                finally
                {
                    df.Dismiss();
                }
            }
        }   
    }
}
