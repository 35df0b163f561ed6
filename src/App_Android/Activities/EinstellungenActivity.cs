/*
 * Loads the stored server address and both HTTP timeouts into three edit fields, and on Save
 * writes them back through the settings service, then closes the screen once the user confirms the
 * alert. The same service instance, created in OnCreate, is used for reading and for saving, so
 * the fields open with the values last stored.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Shared_Logik.Interfaces;
using Shared_Logik.Services;
using System;

namespace App_Android.Activities
{
    /// <summary>
    /// Settings before sign-in: the server address and both HTTP timeouts.
    /// </summary>
    [Activity(Label = "Einstellungen", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EinstellungenActivity : BaseActivity
    {
        private IEinstellungenService _einstellungenService;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EinstellungenAnonym);

            _einstellungenService = ServiceManager.GetEinstellungenService(Konfiguration.GetSQLiteConnection());

            EditText url = FindViewById<EditText>(Resource.Id.editTextEinstellungenUrl);
            EditText timeout = FindViewById<EditText>(Resource.Id.editTextEinstellungenTimeout);
            EditText readWriteTimeout = FindViewById<EditText>(Resource.Id.editTextEinstellungenReadWriteTimeout);

            // Item1 goes to the first timeout field and Item2 to the read/write field; the save
            // handler builds its tuple in the same order.
            Tuple<int, int> timeouts = _einstellungenService.GetHttpTimeouts();
            url.Text = _einstellungenService.GetApiUrl();
            timeout.Text = timeouts.Item1.ToString();
            readWriteTimeout.Text = timeouts.Item2.ToString();

            FindViewById<Button>(Resource.Id.buttonEinstellungenSpeichern).Click += (sender, e) =>
            {
                // Text that is no number is saved as 0, which removes the setting.
                int timeoutWert, readWriteTimeoutWert;
                int.TryParse(timeout.Text, out timeoutWert);
                int.TryParse(readWriteTimeout.Text, out readWriteTimeoutWert);

                _einstellungenService.SpeichereApiUrl(url.Text);
                _einstellungenService.SpeichereHttpTimeouts(new Tuple<int, int>(timeoutWert, readWriteTimeoutWert));
                // Finish is passed as the alert's callback, so the screen closes only after the
                // user taps OK on the confirmation.
                ShowAlert(Resources.GetString(Resource.String.alertEinstellungenSpeichern), Finish);
            };
        }
    }
}
