/*
 * Fills the user name from the last stored user, then signs in either from the Login button or
 * from a fingerprint match that reuses the saved account. Both paths meet in Login, which disables
 * the button and runs the sign-in on a background task. On success it refreshes the photo
 * settings, saves the entered credentials for the next fingerprint sign-in and replaces itself
 * with the main menu. On failure it shows the service's message, the exception text or a default
 * text in the error view. The options menu leads to the settings screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using App_Android.Logiken;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Shared_Logik.Services;
using System;
using System.Threading.Tasks;

namespace App_Android.Activities
{
    /// <summary>
    /// Sign-in by user name and password, or by fingerprint with the credentials saved at the last
    /// password sign-in. Its options menu opens the settings.
    /// </summary>
    [Activity(Label = "Anmeldung", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class SignInActivity : BaseActivity
    {
        /// <summary>
        /// Stays null when no account is saved, because InitFingerabdruck returns before creating
        /// it.
        /// </summary>
        private FingerprintAuthentication _fingerprintAuthentication;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SignIn);

            IEinstellungenService einstellungenService = ServiceManager.GetEinstellungenService(Konfiguration.GetSQLiteConnection());
            EditText benutzername = FindViewById<EditText>(Resource.Id.editTextSignInBenutzername);
            EditText passwort = FindViewById<EditText>(Resource.Id.editTextSignInPasswort);
            benutzername.Text = einstellungenService.GetLetztenBenutzer();

            // Both status views start hidden; Login and ZeigeFehler switch them on as needed.
            FindViewById<TextView>(Resource.Id.textViewSignInFehlgeschlagen).Visibility = ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.textViewSignInProzess).Visibility = ViewStates.Gone;

            FindViewById<CheckBox>(Resource.Id.checkboxSignInPasswortSichtbar).CheckedChange += (sender, e) =>
            {
                // Checked shows the password as plain text, and unchecked masks it again.
                passwort.InputType = e.IsChecked ? InputTypes.ClassText | InputTypes.TextVariationVisiblePassword : InputTypes.ClassText | InputTypes.TextVariationPassword;
            };

            FindViewById<Button>(Resource.Id.buttonLogin).Click += (sender, e) => Login(benutzername.Text, passwort.Text);

            InitFingerabdruck();
            HideKeyBoard();
        }

        /// <summary>
        /// The sensor listens only when credentials were saved at an earlier password sign-in.
        /// </summary>
        private void InitFingerabdruck()
        {
            LoginRequestModel account = new AndroidAccountStore(this).GetAccount();
            if (account == null)
                return;

            _fingerprintAuthentication = new FingerprintAuthentication();
            // Both callbacks are wrapped in RunOnUiThread because Login and ZeigeFehler change
            // views.
            _fingerprintAuthentication.Login = () => RunOnUiThread(() => Login(account.username, account.password));
            _fingerprintAuthentication.ShowError = meldung => RunOnUiThread(() => ZeigeFehler(meldung));
            _fingerprintAuthentication.InitFingerabdruckAuthentifizierung(this);
        }

        private void Login(string benutzername, string passwort)
        {
            HideKeyBoard();
            FindViewById<TextView>(Resource.Id.textViewSignInFehlgeschlagen).Visibility = ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.textViewSignInProzess).Visibility = ViewStates.Visible;
            // Disabling the button stops a second tap from starting another sign-in task while one
            // runs; the UI callback enables it again on every outcome.
            FindViewById<Button>(Resource.Id.buttonLogin).Enabled = false;

            Task loginTask = new Task(() =>
            {
                string fehler = null;
                bool erfolgreich;
                try
                {
                    // A new service, so that a server address changed in the settings is used.
                    _signInService = ServiceManager.GetSignInService(Konfiguration.GetSQLiteConnection());
                    // The message is captured into fehler instead of being shown, so the UI
                    // callback can put it into the error view.
                    _signInService.ShowError = error => fehler = error;
                    erfolgreich = _signInService.SignIn(benutzername, passwort);
                    if (erfolgreich)
                    {
                        IFotoService fotoService = ServiceManager.GetFotoService(Konfiguration.GetSQLiteConnection());
                        fotoService.RefreshEinstellungen();
                        // Credentials are saved only after a successful sign-in, so the
                        // fingerprint path reuses a pair that worked here.
                        new AndroidAccountStore(this).Save(new LoginRequestModel { username = benutzername, password = passwort });
                    }
                }
                catch (Exception ex)
                {
                    // erfolgreich is assigned on every path, so the UI callback can read it.
                    _signInService.ProcessError(ex);
                    fehler = ex.Message;
                    erfolgreich = false;
                }

                RunOnUiThread(() =>
                {
                    FindViewById<TextView>(Resource.Id.textViewSignInProzess).Visibility = ViewStates.Gone;
                    FindViewById<Button>(Resource.Id.buttonLogin).Enabled = true;
                    if (erfolgreich)
                    {
                        StartActivity(typeof(MainActivity));
                        Finish();
                    }
                    else
                    {
                        // fehler comes from ShowError or from the exception; when neither set it,
                        // the default failure text is shown.
                        ZeigeFehler(fehler ?? Resources.GetString(Resource.String.labelSignInFehlgeschlagen));
                    }
                });
            });
            loginTask.ConfigureAwait(false);
            loginTask.Start();
        }

        private void ZeigeFehler(string meldung)
        {
            TextView fehlgeschlagen = FindViewById<TextView>(Resource.Id.textViewSignInFehlgeschlagen);
            fehlgeschlagen.Text = meldung;
            fehlgeschlagen.Visibility = ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Layout.SignInMenu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the settings item is handled here; other ids go to the base implementation.
            if (item.ItemId == Resource.Id.menuItemEinstellungen)
            {
                StartActivity(typeof(EinstellungenActivity));
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
