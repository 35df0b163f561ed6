/*
 * Collects a complaint for the signed-in employee's open tour and stores it before returning to
 * the main menu: a description, a photo, a delivery note number and the service's current time.
 * OnCreate starts InitActivity on a background task. InitActivity opens the services, reads the
 * photo settings and the open tour, and then wires every view on the UI thread. The text watchers
 * and the photo callbacks write straight into the shared _reklamation object. The menu button
 * validates that object and saves it on another background task. Without an open tour of the Tour
 * activity, the screen closes again after an alert.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using App_Android.Logiken;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Shared_Logik.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Text;

namespace App_Android.Activities
{
    [Activity(Label = "Reklamation", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ReklamationActivity : BaseActivity
    {
        /// <summary>
        /// Created in RegisterFoto once the background load has finished; OnActivityResult hands
        /// camera and gallery results to it.
        /// </summary>
        private FotoLogik _fotoLogik;

        /// <summary>
        /// The complaint being edited, filled field by field by the view handlers and passed whole
        /// to SpeichereReklamation.
        /// </summary>
        private BD_Reklamation _reklamation;

        private IReklamationService _service;
        private IZeiterfassungService _serviceTouren;
        private IFotoService _fotoService;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ReklamationLayout);

            ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
            // Opening the services and reading the tour happen off the UI thread; InitActivity
            // switches back with RunOnUiThread before it touches any view.
            Task reklamationTask = new Task(InitActivity);
            reklamationTask.ConfigureAwait(false);
            reklamationTask.Start();

            HideKeyBoard();
        }

        private void InitActivity()
        {
            try
            {
                _service = ServiceManager.GetReklamationService(Konfiguration.GetSQLiteConnection());
                _serviceTouren = ServiceManager.GetZeiterfassungService(Konfiguration.GetSQLiteConnection());
                _service.ShowError = error => ShowAlert(error);
                _serviceTouren.ShowError = error => ShowAlert(error);

                // The timestamp comes from the service clock rather than the device clock and
                // stays fixed for the life of the screen.
                _reklamation = new BD_Reklamation() { Zeitstempel = _service.DateTimeNow };

                _fotoService = ServiceManager.GetFotoService(Konfiguration.GetSQLiteConnection());
                Dictionary<string, int> einstellungenFoto = _fotoService.GetEinstellungenFoto();

                // Read here on the background thread and checked later in SetTourdaten, which can
                // close the screen.
                TourModel tour = _serviceTouren.GetOffeneTour(_signInService.MitarbeiterId);

                // Views are wired only after all data has loaded, so no handler can fire against a
                // half-built complaint.
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    RegisterNavigationButtons();
                    RegisterDatePickerDatum();
                    RegisterFoto(einstellungenFoto);
                    RegisterBeschreibung();
                    RegisterLieferschein();
                    BarcodeHelper.RegisterBarcodeScanner(this, Resource.Id.reklamationAnpassenLieferscheinButton, Resource.Id.reklamationAnpassenLieferscheinnummer);
                    SetTourdaten(tour);
                });
            }
            catch (Exception e)
            {
                // On failure only the progress dialog is closed and no buttons are wired, so the
                // alert is all the user gets.
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                });
                ShowAlert(e.Message);
            }
        }

        private void RegisterNavigationButtons()
        {
            Button menuButton = FindViewById<Button>(Resource.Id.reklamationAnpassenMenueButton);
            // The menu button saves first: it goes through validation and returns to the main menu
            // only after SpeichereReklamation succeeds.
            menuButton.Click += (sender, e) => StartMainActivity(true);
        }

        private void RegisterLieferschein()
        {
            EditText lieferscheinnummer = FindViewById<EditText>(Resource.Id.reklamationAnpassenLieferscheinnummer);
            // AfterTextChanged fires after every edit, so the model always holds the field's
            // current text.
            lieferscheinnummer.AfterTextChanged += delegate(object sender, AfterTextChangedEventArgs e)
            {
                _reklamation.Lieferscheinnummer = (sender as EditText).Text;
            };
        }

        private void RegisterBeschreibung()
        {
            EditText beschreibung = FindViewById<EditText>(Resource.Id.reklamationAnpassenBeschreibung);
            beschreibung.AfterTextChanged += delegate(object sender, AfterTextChangedEventArgs e)
            {
                _reklamation.Beschreibung = (sender as EditText).Text;
            };
        }

        /// <summary>
        /// With true, the save path runs and navigates by itself on success; with false, the main
        /// menu opens at once, brought to the front if it already exists.
        /// </summary>
        private void StartMainActivity(bool speichern)
        {
            if (speichern)
            {
                Speichern();
            }
            else
            {
                Intent intent = new Intent(this, typeof(MainActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
            }
        }

        private void Speichern()
        {
            // Validation runs on the UI thread and shows its own alert; when it fails, nothing is
            // started and the input stays.
            bool erfolgreich = ValidiereDaten();
            if (erfolgreich)
            {
                ShowProgressDialog("Daten werden gespeichert.", "Bitte warten...");

                Task reklamationTask = new Task(() =>
                {
                    try
                    {
                        // Until saving, the photo is kept only as a file name; its bytes are read
                        // here on the background thread, just before the complaint is stored.
                        if (!string.IsNullOrEmpty(_reklamation.Fotoname))
                            _reklamation.Foto = ActivityHelper.GetFotoData(_reklamation.Fotoname);

                        erfolgreich = _service.SpeichereReklamation(_reklamation);
                    }
                    catch (Exception e)
                    {
                        // An exception counts as a failed save, the same as a false return from
                        // the service.
                        _service.ProcessError(e);
                        erfolgreich = false;
                    }

                    // The outcome is shown on the UI thread: success leaves for the main menu, and
                    // failure keeps the screen and its input for another try.
                    RunOnUiThread(() =>
                    {
                        CloseProgressDialog();
                        if (erfolgreich)
                            StartMainActivity(false);
                        else
                            ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_SpeichernFehlgeschlagen));
                    });
                });
                reklamationTask.ConfigureAwait(false);
                reklamationTask.Start();
            }
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first gap, so at most one alert appears:
        /// description, then photo, then delivery note number, then timestamp.
        /// </summary>
        private bool ValidiereDaten()
        { 
            if (string.IsNullOrEmpty(_reklamation.Beschreibung))
            {
                ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_ReklamationBeschreibungFehlt));
                return false;
            }
            else if (string.IsNullOrEmpty(_reklamation.Fotoname))
            {
                ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_ReklamationFotoFehlt));
                return false;
            }
            else if (string.IsNullOrEmpty(_reklamation.Lieferscheinnummer))
            {
                ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_ReklamationLieferscheinFehlt));
                return false;
            }
            else if (_reklamation.Zeitstempel == DateTime.MinValue)
            {
                ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_BelieferungZeitFehlt));
                return false;
            }
            return true;
        }

        private void RegisterFoto(Dictionary<string, int> einstellungenFoto)
        {
            // The error callback records the exception through the tour service and then shows its
            // message.
            _fotoLogik = new FotoLogik(this, Konfiguration.FOTO_NAME_REKLAMATION, einstellungenFoto, ex => 
            {
                _serviceTouren.ProcessError(ex);
                ShowAlert(ex.Message);
            });

            // FotoLogik receives both buttons and StartActivityForResult so it can start the
            // picker; the result comes back through OnActivityResult below.
            _fotoLogik.RegisterFotoButton(
                FindViewById<Button>(Resource.Id.reklamationAnpassenLinkeButton),
                FindViewById<Button>(Resource.Id.reklamationAnpassenRechteButton),
                StartActivityForResult);

            ImageView foto = FindViewById<ImageView>(Resource.Id.reklamationAnpassenImagePreview);
            // A long press asks before deleting; confirming clears the file name, so validation
            // will demand a new photo, and shows the placeholder image.
            foto.LongClick += (sender, e) =>
            {
                ShowQuestion("Soll das Foto gelöscht werden?", doIt =>
                    {
                        if (doIt)
                        {
                            _reklamation.Fotoname = null;
                            foto.SetImageResource(Resource.Drawable.NoPhoto);
                        }
                    });
            };
        }

        /// <summary>
        /// Camera and gallery results go to FotoLogik, which shows the photo in the preview and
        /// hands back its file name for the complaint.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            _fotoLogik.OnActivityResult(FindViewById<ImageView>(Resource.Id.reklamationAnpassenImagePreview), SendBroadcast, fotoname => _reklamation.Fotoname = fotoname, requestCode, resultCode, data);
        }

        private void RegisterDatePickerDatum()
        {
            TextView reklamationAnpassenDatumTextView = FindViewById<TextView>(Resource.Id.reklamationAnpassenDatum);
            // The date is only displayed, as day.month.four-digit year; this screen offers no way
            // to change it.
            reklamationAnpassenDatumTextView.Text = _reklamation.Zeitstempel.ToString("dd.MM.yyyy");
        }

        private void SetTourdaten(TourModel tour)
        {
            // Only an open tour of the Tour activity is accepted; otherwise the screen closes
            // back to the main menu after the alert.
            if (tour == null || tour.TätigkeitMitarbeiter.Taetigkeiten_Id != (int)TaetigkeitEnum.Tour)
                ShowAlert("Es konnten keine Tourdaten ermittelt werden.", () => StartMainActivity(false));
            else
                _reklamation.BD_Touren_Id = tour.Tour.Id;
        }
    }
}
