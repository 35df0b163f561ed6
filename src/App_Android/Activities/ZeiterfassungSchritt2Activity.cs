/*
 * Collects the tour's start data. OnCreate shows a progress dialog and starts InitActivity on a
 * background task. That task restores the tour, asks whether the customer counts units and reads
 * the photo settings, then binds every view on the UI thread. Each input writes straight into
 * AktuelleTour through change handlers. FotoLogik creates loading photos from the camera or
 * gallery, a long press deletes one, and each new photo's file data is read only when saving.
 * Validation marks the tour as not closed before IsValidSchritt2 checks it.
 */
namespace App_Android.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using App_Android.Adapter;
    using App_Android.Logiken;

    using Shared_Logik.Models;
    using Shared_Logik.Services;

    /// <summary>
    /// The tour's start: working start, tour start, km at start, customers, units, night trip and
    /// loading photos. Next saves the tour and continues to ZeiterfassungSchritt3Activity.
    /// </summary>
    [Activity(Label = "Tourbeginn", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ZeiterfassungSchritt2Activity : ZeiterfassungBaseActivity
    {
        /// <summary>
        /// Set only once InitActivity reaches the UI thread; OnActivityResult relies on it being
        /// set.
        /// </summary>
        private FotoLogik _fotoLogik;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ZeiterfassungSchritt2);
            // Stays open until InitActivity closes it, on success or on error.
            ShowProgressDialog("Synchronisierung", "Daten werden geladen...");

            // The database reads in InitActivity run off the UI thread; the views are touched only
            // inside RunOnUiThread.
            var initTask = new Task(InitActivity);
            initTask.ConfigureAwait(false);
            initTask.Start();
            // Runs right after the task starts, without waiting for initialisation.
            HideKeyBoard();
        }

        private void InitActivity()
        {
            try
            {
                // Runs on the background thread, so AktuelleTour exists before the UI part below
                // reads it.
                RestoreObjectsFromIntent(null);
                bool showEinheiten = ServiceZeit.ShowVerladeeinheiten(AktuelleTour.KundenId);
                Dictionary<string, int> einstellungenFoto = ServiceManager.GetFotoService(Konfiguration.GetSQLiteConnection()).GetEinstellungenFoto();

                // All view lookups and bindings happen here, because views may only be touched on
                // the UI thread.
                RunOnUiThread(() =>
                {
                    // Next continues to step 3; both flags are true, so the tour is saved on Next
                    // and on the menu button.
                    RegisterNavigationButtons(Resource.Id.buttonZESchritt2Weiter, typeof(ZeiterfassungSchritt3Activity), true, true);
                    RegisterDatePickerDatum();
                    // Each time picker gets a getter and a setter on AktuelleTour, so a chosen
                    // time goes straight into the view model.
                    RegisterTimePicker(Resource.Id.textViewZEArbeitsbeginnValue, () => AktuelleTour.ArbeitszeitBeginn, zeit => AktuelleTour.ArbeitszeitBeginn = zeit);
                    RegisterTimePicker(Resource.Id.textViewZETourbeginnValue, () => AktuelleTour.TourBeginn, zeit => AktuelleTour.TourBeginn = zeit);
                    RegisterEingaben(showEinheiten);
                    RegisterBeladefotos(einstellungenFoto);
                    CloseProgressDialog();
                });
            }
            catch (Exception ex)
            {
                // The dialog is closed on the UI thread; the error is then passed to the service
                // and shown.
                RunOnUiThread(() => CloseProgressDialog());
                ServiceZeit.ProcessError(ex);
                ShowAlert(ex.Message);
            }
        }

        private void RegisterEingaben(bool showEinheiten)
        {
            var kmTourbeginn = FindViewById<EditText>(Resource.Id.editTextZEKMTourbeginn);
            // A tour without a reading shows an empty field.
            kmTourbeginn.Text = AktuelleTour.KilometerStandStart?.ToString();
            // Empty or non-numeric input clears the reading, so the check reports it missing.
            kmTourbeginn.AfterTextChanged += (s, e) =>
            {
                int wert;
                // For example, "12a" or an empty field sets null, not 0.
                AktuelleTour.KilometerStandStart = int.TryParse(kmTourbeginn.Text, out wert) ? wert : (int?)null;
            };

            var kundenanzahl = FindViewById<EditText>(Resource.Id.editTextZEKundenanzahl);
            // A count of 0 or less shows an empty field instead of a number.
            kundenanzahl.Text = AktuelleTour.Kundenanzahl > 0 ? AktuelleTour.Kundenanzahl.ToString() : string.Empty;
            kundenanzahl.AfterTextChanged += (s, e) =>
            {
                int wert;
                // Unlike the kilometre reading, bad or empty input becomes 0, not null.
                AktuelleTour.Kundenanzahl = int.TryParse(kundenanzahl.Text, out wert) ? wert : 0;
            };

            // Units are asked only for customers that count them.
            var einheiten = FindViewById<EditText>(Resource.Id.editTextZEEinheiten);
            // Gone removes the field from the layout, but its handler stays attached and the tour
            // keeps its stored value.
            einheiten.Visibility = showEinheiten ? ViewStates.Visible : ViewStates.Gone;
            einheiten.Text = AktuelleTour.Einheiten > 0 ? AktuelleTour.Einheiten.ToString() : string.Empty;
            einheiten.AfterTextChanged += (s, e) =>
            {
                int wert;
                AktuelleTour.Einheiten = int.TryParse(einheiten.Text, out wert) ? wert : 0;
            };

            var nachtfahrt = FindViewById<CheckBox>(Resource.Id.checkboxZENachtfahrt);
            nachtfahrt.Checked = AktuelleTour.Nachtfahrt;
            nachtfahrt.CheckedChange += (s, e) => AktuelleTour.Nachtfahrt = e.IsChecked;
        }

        private void RegisterBeladefotos(Dictionary<string, int> einstellungenFoto)
        {
            // Photo errors are handed to the service and then shown, the same way InitActivity
            // handles its errors.
            _fotoLogik = new FotoLogik(this, Konfiguration.FOTO_NAME_BELADEN, einstellungenFoto, ex =>
            {
                ServiceZeit.ProcessError(ex);
                ShowAlert(ex.Message);
            });
            // StartActivityForResult is passed so that camera and gallery start from this activity
            // and their results arrive in OnActivityResult.
            _fotoLogik.RegisterFotoButton(FindViewById<Button>(Resource.Id.buttonZEFoto), FindViewById<Button>(Resource.Id.buttonZEGalerie), StartActivityForResult);

            var fotoListView = FindViewById<ListView>(Resource.Id.listviewZEBeladefotos);
            // The adapter shows the list it is given, not a copy, so adding and removing through
            // AktuelleTour appear once the list view is sized again.
            var adapter = new BeladefotoAdapter(this, Resource.Id.listviewZEBeladefotos, AktuelleTour.Beladefotos);
            fotoListView.Adapter = adapter;

            fotoListView.ItemLongClick += (s, e) =>
            {
                // The name is looked up by position, but the delete uses e.Id, which
                // BeladefotoAdapter.GetItemId gives as the photo's Id.
                ShowQuestion(string.Format("Soll das Foto \"{0}\" gelöscht werden?", AktuelleTour.Beladefotos[e.Position].Name), loeschen =>
                {
                    if (loeschen)
                    {
                        AktuelleTour.RemoveBeladefoto(e.Id);
                        // Sized again after each change to the list, as it is at setup and after a
                        // photo result.
                        ActivityHelper.SetListViewSize(fotoListView, fotoListView.Adapter as BeladefotoAdapter);
                    }
                });
            };
            ActivityHelper.SetListViewSize(fotoListView, adapter);
        }

        protected override bool ValidiereDaten(bool fehlerausgabe = true)
        {
            // Step 2 always saves an open tour; only step 3 sets the flag to true.
            AktuelleTour.BDTourAbgeschlossen = false;
            // The check gets the service and both dialog callbacks; PruefeErgebnis turns its
            // result into true or false and an optional alert.
            return PruefeErgebnis(AktuelleTour.IsValidSchritt2(ServiceZeit, ShowProgressDialog, CloseProgressDialog), fehlerausgabe);
        }

        /// <summary>
        /// SpeichereTour refuses a new photo without data, so each one is read from its file just
        /// before saving.
        /// </summary>
        protected override TourModel SpeichereDaten(TourModel model)
        {
            // A model without a list of new photos is saved as it is.
            if (model.BeladefotoNeuDateien != null)
            {
                foreach (var datei in model.BeladefotoNeuDateien)
                    datei.FileData = ActivityHelper.GetFotoData(datei.FileName);
            }
            return base.SpeichereDaten(model);
        }

        /// <summary>
        /// Camera and gallery results go to FotoLogik, whose file becomes a new loading photo. On
        /// return from step 3 the list shows the tour that came back.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The base runs first, so the view model it may restore from a step-3 result is in
            // place before the list is touched.
            base.OnActivityResult(requestCode, resultCode, data);

            var fotoListView = FindViewById<ListView>(Resource.Id.listviewZEBeladefotos);
            var adapter = fotoListView.Adapter as BeladefotoAdapter;
            // The adapter still holds the list it was built with, so after a return from step 3 it
            // is pointed at AktuelleTour's current list.
            if (requestCode == RESULT_CODE_BACKSTEP)
                adapter.ChangeList(AktuelleTour.Beladefotos);

            // Every result, including the step-3 return, goes to FotoLogik, which tells camera and
            // gallery results apart by their request codes; each new file name becomes a loading
            // photo.
            _fotoLogik.OnActivityResult(SendBroadcast, fotoname => AktuelleTour.AddBeladefoto(fotoname), requestCode, resultCode, data);
            // Sized on every result, since the list may have changed through either path.
            ActivityHelper.SetListViewSize(fotoListView, adapter);
        }
    }
}
