/*
 * Launcher screen that first checks the stored sign-in on a background task behind a progress
 * dialog. It then either shows the main menu or hands over to the sign-in screen and finishes
 * itself. Each of the five menu buttons starts one screen, and the options menu signs out or
 * compares the app's version code with the server's. Both background tasks return to the UI thread
 * through RunOnUiThread before touching views or dialogs. _signInService is set in
 * BaseActivity.OnCreate, so base.OnCreate must run before either task starts.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using App_Android.Logiken;
using System;
using System.Threading.Tasks;

namespace App_Android.Activities
{
    /// <summary>
    /// The launcher and the main menu every screen returns to. On start the stored sign-in is
    /// checked with the server; without a signed-in user the sign-in screen takes its place.
    /// </summary>
    [Activity(Label = "Hauptmenü", MainLauncher = true, Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The dialog opens before the task starts and is closed only in the UI callback, so it
            // covers the whole check.
            ShowProgressDialog("Anmeldung", "Anmeldung wird geprüft...");
            Task signInTask = new Task(() =>
            {
                // A token the server no longer knows, or no answer at all, removes the user.
                _signInService.CheckSignInState();

                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    // IsSignIn is read only after CheckSignInState has returned on the background
                    // task, so it reflects the result of that check.
                    if (_signInService.IsSignIn)
                    {
                        // The layout is set only on this branch, so the menu buttons exist only
                        // here and RegisterMenuButtons must follow SetContentView.
                        SetContentView(Resource.Layout.Main);
                        RegisterMenuButtons();
                    }
                    else
                    {
                        StartActivity(typeof(SignInActivity));
                        // On this branch no layout was set, and finishing removes this activity
                        // instead of leaving it below the sign-in screen.
                        Finish();
                    }
                });
            });
            signInTask.ConfigureAwait(false);
            signInTask.Start();
        }

        private void RegisterMenuButtons()
        {
            FindViewById<Button>(Resource.Id.buttonTourZeiterfassung).Click += (sender, e) => StartActivity(typeof(ZeiterfassungSchritt1Activity));
            FindViewById<Button>(Resource.Id.buttonTanken).Click += (sender, e) => StartActivity(typeof(TankenActivity));
            FindViewById<Button>(Resource.Id.buttonReklamation).Click += (sender, e) => StartActivity(typeof(ReklamationActivity));
            FindViewById<Button>(Resource.Id.buttonWocheneubersicht).Click += (sender, e) => StartActivity(typeof(WochenuebersichtActivity));
            FindViewById<Button>(Resource.Id.buttonPersonalZeiterfassung).Click += (sender, e) => StartActivity(typeof(PersonenzeiterfassungActivity));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Layout.AppMenu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Handled items return true; any other id falls through to the base implementation.
            switch (item.ItemId)
            {
                case Resource.Id.menuItemSignOut:
                    SignOut();
                    return true;
                case Resource.Id.menuItemVersion:
                    ZeigeVersion();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Signing out also deletes the credentials saved for the fingerprint sign-in.
        /// </summary>
        private void SignOut()
        {
            _signInService.SignOut();
            new AndroidAccountStore(this).Delete();
            StartActivity(typeof(SignInActivity));
            Finish();
        }

        /// <summary>
        /// The manifest's version code beside the one the server expects.
        /// </summary>
        private void ZeigeVersion()
        {
            // The local version code is read on the UI thread before the task starts; only the
            // server's value is fetched inside the task.
            int versionCode = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;

            ShowProgressDialog("Version", "Daten werden geladen...");
            Task versionTask = new Task(() =>
            {
                int versionCodeServer = _signInService.AppVersionCode;
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    ShowAlert(string.Format("Version der App: {0}\nVersion auf dem Server: {1}", versionCode, versionCodeServer));
                });
            });
            versionTask.ConfigureAwait(false);
            versionTask.Start();
        }
    }
}
