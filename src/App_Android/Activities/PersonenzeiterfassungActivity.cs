/*
 * Loads the personal time entry, the activity list and the customer list on a background task,
 * then fills the form on the UI thread. The form has two spinners with a placeholder at index 0,
 * the night-shift box, the start and end time pickers and the pause picker. Every control writes
 * straight into the shared _personenzeit model, so nothing is copied back at save time. Next
 * refuses an entry without an activity; otherwise it saves on a background task and returns to the
 * main menu only when the service hands back a saved model. The Menu button returns without
 * saving.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using App_Android.Adapter;
using App_Android.Fragments;
using App_Android.Logiken;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Shared_Logik.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace App_Android.Activities
{
    /// <summary>
    /// The employee's personal working time: the open entry of today or yesterday, or a new one.
    /// Activity, customer, night shift, working start, pause and end; Next saves it and returns to
    /// the main menu.
    /// </summary>
    [Activity(Label = "Arbeitszeit", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
    public class PersonenzeiterfassungActivity : BaseActivity
    {
        private IZeiterfassungService _zeitService;
        /// <summary>
        /// Created by GetPersonenzeiten and edited in place by every handler; it is null until the
        /// background load finishes, and the handlers that use it are registered only after that.
        /// </summary>
        private ZeiterfassungModel _personenzeit;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.PersonenzeiterfassungSchritt1);

            ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
            // InitActivity runs off the UI thread, so it may call the service but must post every
            // view change through RunOnUiThread.
            Task initTask = new Task(InitActivity);
            initTask.ConfigureAwait(false);
            initTask.Start();

            HideKeyBoard();
        }

        private void InitActivity()
        {
            try
            {
                _zeitService = ServiceManager.GetZeiterfassungService(Konfiguration.GetSQLiteConnection());
                // Service errors are routed to ShowAlert, which posts to the UI thread itself, so
                // the background task can raise them.
                _zeitService.ShowError = error => ShowAlert(error);

                _personenzeit = _zeitService.GetPersonenzeiten();
                IList<SD_Taetigkeiten> taetigkeiten = _zeitService.GetTätigkeitsartenZeitErfassung();
                IList<SD_Kunden_Kostentraeger> kunden = _zeitService.GetKunden();

                // All three lists are fetched before switching threads, so the UI block only binds
                // data and makes no service calls.
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    FindViewById<TextView>(Resource.Id.textViewPZEDatum).Text = _personenzeit.Arbeitszeit.Datum.ToString("dd.MM.yyyy");
                    LadeTaetigkeiten(taetigkeiten);
                    LadeKunden(kunden);
                    RegisterNachtschicht();
                    RegisterZeiten();
                    RegisterNavigationButtons();
                });
            }
            catch (Exception e)
            {
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                });
                _zeitService.ProcessError(e);
                ShowAlert(e.Message);
            }
        }

        private void LadeTaetigkeiten(IList<SD_Taetigkeiten> taetigkeiten)
        {
            // Placeholder at position 0 with id -1, as in the tour's step 1.
            taetigkeiten.Insert(0, new SD_Taetigkeiten { Id = -1, Name = Resources.GetString(Resource.String.Dialog_SelectDefaultValue) });

            Spinner spinner = FindViewById<Spinner>(Resource.Id.spinnerPZETaetigkeit);
            TaetigkeitAdapter adapter = new TaetigkeitAdapter(this, Resource.Id.spinnerPZETaetigkeit, taetigkeiten);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = adapter;

            int auswahl = 0;
            for (int i = 0; i < taetigkeiten.Count; i++)
            {
                // Without a match, for example a new entry whose activity id is 0, auswahl stays 0
                // and the placeholder is selected; if several items share the id, the last
                // matching index wins.
                if (taetigkeiten[i].Id == _personenzeit.Tätigkeit.Taetigkeiten_Id)
                    auswahl = i;
            }
            spinner.SetSelection(auswahl);

            spinner.ItemSelected += (sender, e) =>
            {
                // Selecting the placeholder (id -1) stores Math.Max(-1, 0) = 0, and a null item
                // also gives 0; SpeicherePersonenzeit treats 0 as no activity chosen.
                _personenzeit.Tätigkeit.Taetigkeiten_Id = Math.Max(adapter.GetItem(spinner.SelectedItemPosition)?.Id ?? 0, 0);
            };
        }

        private void LadeKunden(IList<SD_Kunden_Kostentraeger> kunden)
        {
            kunden.Insert(0, new SD_Kunden_Kostentraeger { Id = -1, Name = Resources.GetString(Resource.String.Dialog_SelectDefaultValue) });

            Spinner spinner = FindViewById<Spinner>(Resource.Id.spinnerPZEKunde);
            KundeAdapter adapter = new KundeAdapter(this, Resource.Id.spinnerPZEKunde, kunden);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = adapter;

            int auswahl = 0;
            for (int i = 0; i < kunden.Count; i++)
            {
                // The customer id is nullable, so an entry without a customer matches no item and
                // the placeholder at index 0 stays selected.
                if (kunden[i].Id == _personenzeit.Tätigkeit.KundenKostentraeger_Id)
                    auswahl = i;
            }
            spinner.SetSelection(auswahl);

            spinner.ItemSelected += (sender, e) =>
            {
                // The placeholder leaves the entry without a customer.
                int id = adapter.GetItem(spinner.SelectedItemPosition)?.Id ?? -1;
                // For example, id 17 is stored as 17, while the placeholder's -1, or the -1 used
                // for a null item, becomes null.
                _personenzeit.Tätigkeit.KundenKostentraeger_Id = id > 0 ? id : (int?)null;
            };
        }

        private void RegisterNachtschicht()
        {
            CheckBox nachtschicht = FindViewById<CheckBox>(Resource.Id.checkboxPZENachtschicht);
            nachtschicht.Checked = _personenzeit.Nachtschicht;
            nachtschicht.CheckedChange += (sender, e) => _personenzeit.Nachtschicht = e.IsChecked;
        }

        /// <summary>
        /// A tap on working start or end opens the time picker, a tap on the pause the pause
        /// picker, as in the tour steps.
        /// </summary>
        private void RegisterZeiten()
        {
            // The getters and setters below all close over this one object, so the pickers edit
            // the model directly.
            BD_Arbeitszeiten arbeitszeit = _personenzeit.Arbeitszeit;

            RegisterTimePicker(Resource.Id.textViewPZEArbeitsbeginnValue, () => arbeitszeit.Arbeitsbeginn, zeit => arbeitszeit.Arbeitsbeginn = zeit);
            RegisterTimePicker(Resource.Id.textViewPZEArbeitsendeValue, () => arbeitszeit.Arbeitsende, zeit => arbeitszeit.Arbeitsende = zeit);

            TextView pauseTextView = FindViewById<TextView>(Resource.Id.textViewPZEPauseValue);
            // A null pause leaves the text empty, unlike the start and end views, which are
            // formatted through TimespanToString.
            pauseTextView.Text = arbeitszeit.Pause?.ToString();
            pauseTextView.Click += (sender, e) =>
                ActivityHelper.NumberPickerDialogPause(this, Resource.Id.textViewPZEPauseValue, () => arbeitszeit.Pause, pause => arbeitszeit.Pause = pause);
        }

        private void RegisterNavigationButtons()
        {
            FindViewById<Button>(Resource.Id.buttonPZEMenu).Click += (sender, e) => ZeigeMenu();
            FindViewById<Button>(Resource.Id.buttonPZESchritt1Weiter).Click += (sender, e) => SpeicherePersonenzeit();
        }

        private void SpeicherePersonenzeit()
        {
            // An id of 0 or below means the placeholder is still selected; the service is not
            // called in that case.
            if (_personenzeit.Tätigkeit.Taetigkeiten_Id <= 0)
            {
                ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitPersonVergabe));
                return;
            }

            ShowProgressDialog("Daten werden gespeichert.", "Bitte warten...");

            Task speichernTask = new Task(() =>
            {
                ZeiterfassungModel gespeichert;

                try
                {
                    // A thrown exception is reported through ProcessError and then treated like a
                    // null result, so both cases end in the same failure alert.
                    gespeichert = _zeitService.SpeicherePersonenzeiten(_personenzeit);
                }
                catch (Exception e)
                {
                    _zeitService.ProcessError(e);
                    gespeichert = null;
                }

                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    if (gespeichert != null)
                        ZeigeMenu();
                    else
                        ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_SpeichernFehlgeschlagen));
                });
            });
            speichernTask.ConfigureAwait(false);
            speichernTask.Start();
        }

        private void ZeigeMenu()
        {
            Intent intent = new Intent(this, typeof(MainActivity));
            // ReorderToFront brings an existing main menu forward instead of creating a new one;
            // this screen is not finished here.
            intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
            StartActivity(intent);
        }
    }
}
