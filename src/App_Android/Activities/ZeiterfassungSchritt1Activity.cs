/*
 * Runs the first step of time recording, where the employee picks an activity, a customer, a tour
 * and, for the Tour activity, a vehicle. OnCreate starts InitActivity on a background task, which
 * loads or creates the tour in AktuelleTour and fetches the lists; the spinners and the vehicle
 * field are then filled on the UI thread. Choosing an activity or a customer reloads the tour list
 * in the background through LadeTouren, serialized by a shared lock. Before moving on,
 * ValidiereDaten checks the entries, and RueckfrageTourAnlegen asks for confirmation when the tour
 * has no BDTourId yet.
 */
namespace App_Android.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Widget;

    using App_Android.Adapter;
    using App_Android.Logiken;


    using Shared_Logik.Models;

    [Activity(Label = "Stammdaten zur Tour", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
    public class ZeiterfassungSchritt1Activity : ZeiterfassungBaseActivity
    {
        /// <summary>
        /// FahrzeugId of the tour as loaded in InitActivity, captured before any list is bound.
        /// </summary>
        private int? _fahrzeugAlteAuswahlId;

        /// <summary>
        /// Plate of the vehicle last chosen or restored in the vehicle field; the TextChanged
        /// handler compares the typed text against it.
        /// </summary>
        string _letztesFahrzeug = null;

        /// <summary>
        /// Shared by the activity and customer handlers, so that only one LadeTouren call runs at a
        /// time even when both spinners fire their first selection together.
        /// </summary>
        private object _lockLadeTouren = new object();
        
        /// <summary>
        /// Hands RueckfrageTourAnlegen to the base class as the step that receives the action which
        /// opens the next activity.
        /// </summary>
        protected override System.Action<System.Action> RueckfrageNextActivity => RueckfrageTourAnlegen;

        /// <summary>
        /// The progress dialog stays open until InitActivity, running on a background task, closes
        /// it on the UI thread, whether loading succeeds or fails.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ZeiterfassungSchritt1);
            ShowProgressDialog("Synchronisierung", "Daten werden geladen...");

            var initTask = new Task(InitActivity);
            initTask.ConfigureAwait(false);
            initTask.Start();
            HideKeyBoard();
        }

        /// <summary>
        /// Does the service calls off the UI thread, then binds the views on the UI thread. No open
        /// tour for the employee means a fresh TourModel is initialized with the employee id and
        /// the service's current time, and is stored as both the last tour data and the last
        /// vehicle.
        /// </summary>
        private void InitActivity()
        {
            try
            {
                AktuelleTour = new TourViewModel();
                var tourModel = ServiceZeit.GetOffeneTour(_signInService.MitarbeiterId);
                if (tourModel == null)
                {
                    AktuelleTour.SetTourdaten(new TourModel());
                    AktuelleTour.Init(_signInService.MitarbeiterId, this.ServiceZeit.DateTimeNow);
                    ServiceZeit.SetLetzteTourdaten(AktuelleTour.GetTourdaten());
                    ServiceFahrzeug.SetLetztesFahrzeug(AktuelleTour.GetTourdaten());
                }
                else
                {
                    AktuelleTour.SetTourdaten(tourModel);
                }

                // Read after SetTourdaten, so it reflects either the open tour or the freshly
                // initialized one.
                _fahrzeugAlteAuswahlId = AktuelleTour.FahrzeugId;
                var fahrzeuge = ServiceFahrzeug.GetFahrzeuge(AktuelleTour.BDTourId);
                var taetigkeiten = ServiceZeit.GetTätigkeitsartenTourErfassung();
                var kunden = ServiceZeit.GetKunden();

                // Activities are bound before customers, so the activity spinner's handler sees
                // the tour's current KundenId when it triggers LadeTouren.
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    LadeTaetigkeiten(taetigkeiten);
                    LadeKunden(kunden);
                    LadeFahrzeuge(fahrzeuge);
                    RegisterNavigationButtons(Resource.Id.ButtonWeiter, typeof(ZeiterfassungSchritt2Activity), true, true);
                    RegisterDatePickerDatum();
                    HideKeyBoard();
                });
            }
            catch (Exception ex)
            {
                // Only the dialog close is posted to the UI thread; the error is reported and
                // shown from the background thread.
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                });
                ServiceZeit.ProcessError(ex);
                ShowAlert(ex.Message);
            }
        }

        /// <summary>
        /// Binds the vehicle list to the plate autocomplete field, keeps AktuelleTour.FahrzeugId in
        /// step with what the user picks or types, and restores the tour's current vehicle.
        /// </summary>
        private void LadeFahrzeuge(IList<SD_Fuhrpark> fahrzeuge)
        {
            int? fahrzeugAlteAuswahlId = AktuelleTour.FahrzeugId;

            AutoCompleteTextView autocomplete = FindViewById<AutoCompleteTextView>(Resource.Id.Kennzeichen);
            FuhrparkAdapter arrAdapter = new FuhrparkAdapter(this, Resource.Id.Kennzeichen, fahrzeuge);
            arrAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            autocomplete.Adapter = arrAdapter;

            // A pick from the dropdown is the only path here that sets a non-null FahrzeugId, and
            // it also records the plate for the TextChanged check.
            autocomplete.ItemClick += (s, e) =>
            {
                SD_Fuhrpark selFahrzeug = arrAdapter.GetItem(e.Position);
                _letztesFahrzeug = selFahrzeug?.Kennzeichen;
                AktuelleTour.FahrzeugId = selFahrzeug?.Id;
            };

            // Empty text clears the vehicle. Once a plate has been chosen, any edit that makes the
            // text differ from it drops the choice and empties the field; for example, deleting
            // one letter of a chosen plate resets FahrzeugId to null and clears the text.
            autocomplete.TextChanged += (s, e) =>
            {
                if (e.Text == null || string.IsNullOrEmpty(autocomplete.Text))
                {
                    AktuelleTour.FahrzeugId = null;
                }
                else
                {
                    StringBuilder bld = new StringBuilder();
                    foreach (char x in e.Text)
                    {
                        bld.Append(x);
                    }
                    if (!bld.ToString().Equals(_letztesFahrzeug) && !string.IsNullOrEmpty(_letztesFahrzeug))
                    {
                        AktuelleTour.FahrzeugId = null;
                        // Clearing the text raises TextChanged again; with empty text that pass
                        // only sets FahrzeugId to null.
                        autocomplete.Text = null;
                        _letztesFahrzeug = null;
                    }
                }
            };

            // Looks up the tour's vehicle by Id in the loaded list; if it is not found the field
            // stays empty.
            if (fahrzeugAlteAuswahlId != null)
            {
                for (var i = 0; i < fahrzeuge.Count; i++)
                {
                    if (fahrzeuge[i].Id == (fahrzeugAlteAuswahlId ?? 0))
                    {
                        // The text is set before _letztesFahrzeug, so the TextChanged it raises
                        // still sees the old value (null on first load) and does not clear the
                        // restored choice.
                        autocomplete.Text = fahrzeuge[i].Kennzeichen;
                        _letztesFahrzeug = fahrzeuge[i].Kennzeichen;
                        break;
                    }
                }
            }
            autocomplete.RequestFocus();
        }

        /// <summary>
        /// Fills the activity spinner with a placeholder at index 0 followed by the loaded
        /// activities. Each selection updates TätigkeitId, shows or hides the vehicle and tour
        /// views, and reloads the tour list.
        /// </summary>
        private void LadeTaetigkeiten(IList<SD_Taetigkeiten> taetigkeiten)
        {
            var taetigkeitAlteAuswahlId = AktuelleTour.TätigkeitId;

            // The placeholder is inserted into the list that was passed in; its Id of -1 makes
            // LadeTouren treat it as no activity.
            taetigkeiten.Insert(0, new SD_Taetigkeiten { Id = -1, Name = Resources.GetString(Resource.String.Dialog_SelectDefaultValue) });

            Spinner taetigkeitenSpinner = FindViewById<Spinner>(Resource.Id.scnTaetigkeiten);
            TaetigkeitAdapter taetigkeitenAdapter = new TaetigkeitAdapter(this, Resource.Id.scnTaetigkeiten, taetigkeiten);
            taetigkeitenAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            taetigkeitenSpinner.Adapter = taetigkeitenAdapter;

            // Reads the item at SelectedItemPosition; a null item gives TätigkeitId 0.
            taetigkeitenSpinner.ItemSelected += (sender, e) =>
            {
                SD_Taetigkeiten selTaetigkeit = taetigkeitenAdapter.GetItem(taetigkeitenSpinner.SelectedItemPosition);
                // The Tour activity is the one where the vehicle and tour fields are visible.
                // For it, LadeTouren offers tour definitions plus the special trip; otherwise it
                // offers running tours.
                AktuelleTour.TätigkeitId = selTaetigkeit?.Id ?? 0;

                TextView fahrzeugLabel = FindViewById<TextView>(Resource.Id.labFahrzeug);
                TextView tourLabel = FindViewById<TextView>(Resource.Id.labBDTour);
                ImageView searchImage = FindViewById<ImageView>(Resource.Id.searchBDTour);
                AutoCompleteTextView fahrzeugAutoComplete = FindViewById<AutoCompleteTextView>(Resource.Id.Kennzeichen);
                // The vehicle field and its label, the tour label and the tour search icon are
                // visible only while the Tour activity is selected, and collapsed for every other
                // choice.
                ViewStates newState = AktuelleTour.TätigkeitId == (int)TaetigkeitEnum.Tour ? ViewStates.Visible : ViewStates.Gone;
                fahrzeugLabel.Visibility = newState;
                fahrzeugAutoComplete.Visibility = newState;
                tourLabel.Visibility = newState;
                searchImage.Visibility = newState;
                // LadeTouren closes this dialog on the UI thread after it rebinds the tour
                // spinner, or in its catch block.
                ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
                var ladeTask = new Task(() =>
                {
                    lock (_lockLadeTouren)
                    {
                        // Uses the tour's stored KundenId, because this handler fires on an
                        // activity change and does not know the customer spinner's position.
                        LadeTouren(AktuelleTour.KundenId);
                    }
                });
                ladeTask.ConfigureAwait(false);
                ladeTask.Start();
            };

            //  select item
            var isSelected = false;
            // Selects the tour's saved activity by Id and falls back to the placeholder when it is
            // not in the list.
            for (var i = 0; i < taetigkeiten.Count; i++)
            {
                if (taetigkeiten[i].Id == taetigkeitAlteAuswahlId)
                {
                    isSelected = true;
                    taetigkeitenSpinner.SetSelection(i);
                    break;
                }
            }
            if (!isSelected) taetigkeitenSpinner.SetSelection(0);
            // With a BDTourId above 0, the activity can no longer be changed on this screen.
            if ((AktuelleTour.BDTourId ?? 0) > 0) taetigkeitenSpinner.Enabled = false;
        }

        /// <summary>
        /// Mirrors LadeTaetigkeiten for customers: a placeholder with Id -1 at index 0, restoration
        /// of the saved customer, and a tour reload on every selection.
        /// </summary>
        private void LadeKunden(IList<SD_Kunden_Kostentraeger> kunden)
        {
            var kundenAlteAuswahlId = AktuelleTour.KundenId;

            kunden.Insert(0, new SD_Kunden_Kostentraeger { Id = -1, Name = Resources.GetString(Resource.String.Dialog_SelectDefaultValue) });

            Spinner kundenSpinner = FindViewById<Spinner>(Resource.Id.scnKunden);
            KundeAdapter kundenAdapter = new KundeAdapter(this, Resource.Id.scnKunden, kunden);
            kundenAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            kundenSpinner.Adapter = kundenAdapter;

            kundenSpinner.ItemSelected += (sender, e) =>
            {
                SD_Kunden_Kostentraeger selKunde = kundenAdapter.GetItem(kundenSpinner.SelectedItemPosition);
                // A null item from the adapter yields 0; the placeholder yields -1, and either
                // value makes LadeTouren offer only the placeholder tour.
                AktuelleTour.KundenId = selKunde?.Id ?? 0;

                ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
                var ladeTask = new Task(() =>
                {
                    lock (_lockLadeTouren)
                    {
                        LadeTouren(selKunde?.Id ?? 0);
                    }
                });
                ladeTask.ConfigureAwait(false);
                ladeTask.Start();
            };

            //  select item
            bool isSelected = false;
            for (int i = 0; i < kunden.Count; i++)
            {
                if (kunden[i].Id == kundenAlteAuswahlId)
                {
                    isSelected = true;
                    kundenSpinner.SetSelection(i);
                    break;
                }
            }
            //  select default
            if (!isSelected) kundenSpinner.SetSelection(0);
        }

        /// <summary>
        /// Builds the tour choices for a customer and the current activity on a background thread,
        /// then rebinds the tour spinner on the UI thread and restores the previous choice.
        /// </summary>
        private void LadeTouren(int kundenId)
        {
            try
            {
                IList<SD_Touren> touren = null;
                int? aktuelleAuswahlId = null;

                // Both ids must be positive; for instance, with customer 5 but the activity
                // placeholder (-1) selected, the list holds only the placeholder added below.
                if (kundenId > 0 && AktuelleTour.TätigkeitId > 0)
                {
                    if (AktuelleTour.TätigkeitId == (int)TaetigkeitEnum.Tour)
                    {
                        aktuelleAuswahlId = AktuelleTour.TourId;
                        touren = ServiceZeit.GetTourdefinitionen(kundenId, AktuelleTour.TourDatum.DayOfWeek, AktuelleTour.BDTourId);
                        // The entry with Id -99 stands for a special trip; choosing it sends the
                        // Weiter button to the Sonderfahrt screen.
                        touren.Add(new SD_Touren { Id = -99, Tourname = "Sonderfahrt" });
                    }
                    else
                    {
                        // For activities other than Tour, the tour's Id field holds the BDTourId of
                        // a running tour, not a tour definition.
                        aktuelleAuswahlId = AktuelleTour.BDTourId;
                        // Running tours are mapped to SD_Touren entries whose Id carries the
                        // BDTourId, so the spinner can show both kinds of list.
                        var touren_aktuell = ServiceZeit.GetLaufendeTouren(kundenId);
                        touren = new List<SD_Touren>();
                        foreach (var touren_item in touren_aktuell)
                        {
                            touren.Add(new SD_Touren { Id = touren_item.BDTourId, Tourname = touren_item.Tourname });
                        }
                    }
                }
                else
                {
                    touren = new List<SD_Touren>();
                }
                // Inserted after the -99 entry was appended, so the placeholder is at index 0 and
                // the special trip is last.
                touren.Insert(0, new SD_Touren { Id = -1, Tourname = Resources.GetString(Resource.String.Dialog_SelectDefaultValue) });

                RunOnUiThread(() =>
                {
                    CloseProgressDialog();

                    Spinner tourSpinner = FindViewById<Spinner>(Resource.Id.scnTouren);
                    // The adapter and its ItemSelected handler are created only on the first call;
                    // later calls just swap the list, so the handler is not registered twice.
                    TourAdapter tourenAdapter = tourSpinner.Adapter as TourAdapter;
                    if (tourenAdapter == null)
                    {
                        tourenAdapter = new TourAdapter(this, Resource.Id.scnTouren, touren);
                        tourenAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                        tourSpinner.Adapter = tourenAdapter;

                        tourSpinner.ItemSelected += (sender, e) =>
                        {
                            SD_Touren selTour = tourenAdapter.GetItem(tourSpinner.SelectedItemPosition);
                            // The same position means a TourId for the Tour activity but a
                            // BDTourId for every other activity, matching how the list was built.
                            if (AktuelleTour.TätigkeitId == (int)TaetigkeitEnum.Tour)
                            {
                                AktuelleTour.TourId = selTour?.Id;
                                // A null item leaves the navigation target as it was.
                                if (selTour != null)
                                    ChangeMenuButtonTarget(selTour.Id == -99 ? typeof(ZeiterfassungSonderfahrtActivity) : typeof(ZeiterfassungSchritt2Activity));
                            }
                            else
                            {
                                AktuelleTour.BDTourId = selTour?.Id;
                                // Picking a running tour leads on to the working-time screen
                                // rather than step 2.
                                if (selTour != null) ChangeMenuButtonTarget(typeof(ZeiterfassungArbeitszeitActivity));
                            }
                        };
                    }
                    
                    tourenAdapter.ChangeList(touren);
                    // When there is no previous id (customer or activity not set), no SetSelection
                    // call is made here.
                    if (aktuelleAuswahlId != null)
                    {
                        bool isSelected = false;
                        for (int i = 0; i < touren.Count; i++)
                        {
                            if (touren[i].Id == (aktuelleAuswahlId ?? 0))
                            {
                                isSelected = true;
                                tourSpinner.SetSelection(i);
                                break;
                            }
                        }
                        //  select default
                        if (!isSelected) tourSpinner.SetSelection(0);
                    }
                });
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                });
                ServiceZeit.ProcessError(ex);
                ShowAlert(ex.Message);
            }
        }

        /// <summary>
        /// Checks step 1 through IsValidSchritt1, which gets both services and the progress dialog
        /// callbacks, and maps each failure code to its resource message. With fehlerausgabe false
        /// the check runs without any alert.
        /// </summary>
        protected override bool ValidiereDaten(bool fehlerausgabe = true)
        {
            // The flag is reset before every check, so a value left over from earlier does not
            // count in this validation.
            AktuelleTour.BDTourAbgeschlossen = false;
            var result = AktuelleTour.IsValidSchritt1(ServiceZeit, ServiceFahrzeug, ShowProgressDialog, CloseProgressDialog);
            if (fehlerausgabe)
            {
                switch (result)
                {
                    case ErgebnisValidierung.KeineTaetigkeitPerson:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitPersonVergabe));
                        break;
                    case ErgebnisValidierung.KeinTaetigkeitMitarbeiter:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitMitarbeiter));
                        break;
                    case ErgebnisValidierung.KeineBDTour:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineBewegungsdaten));
                        break;
                    case ErgebnisValidierung.KeineTaetigkeitFahrzeug:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitFahrzeug));
                        break;
                    case ErgebnisValidierung.KeineTaetigkeitTour:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitTour));
                        break;
                    case ErgebnisValidierung.BDTourDatumUngueltig:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineBewegungsdatenAktuell), null);
                        break;
                    case ErgebnisValidierung.TaetigkeitFahrzeugDatumUngueltig:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitFahrzeugAktuell));
                        break;
                    case ErgebnisValidierung.TaetigkeitTourDatumUngueltig:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitTourAktuell));
                        break;
                    case ErgebnisValidierung.KeineFahrzeugIDTaetigkeit:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineFahrzeugIDTaetigkeit));
                        break;
                    case ErgebnisValidierung.KeineFahrzeugIDBDTour:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineFahrzeugIDBDTour));
                        break;
                    case ErgebnisValidierung.KeineSDTourIDTaetigkeit:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineSDTourIDTaetigkeit));
                        break;
                    case ErgebnisValidierung.KeineBDTourIDTaetigkeit:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineBDTourIDTaetigkeit));
                        break;
                    case ErgebnisValidierung.KeinKunde:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeinKunde));
                        break;
                    case ErgebnisValidierung.TaetigkeitMitarbeiterDatumUngueltig:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineTaetigkeitMitarbeiterAktuell));
                        break;
                    case ErgebnisValidierung.KeineMitarbeiterIDTätigkeit:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineMitarbeiterIDTätigkeit));
                        break;
                    case ErgebnisValidierung.FahrzeugBlockiert:
                        ShowAlert(Resources.GetString(Resource.String.Messages_ResourceLocked_Fahrzeug));
                        break;
                    case ErgebnisValidierung.SDTourBlockiert:
                        ShowAlert(Resources.GetString(Resource.String.Messages_ResourceLocked_SDTour));
                        break;
                    case ErgebnisValidierung.OK:
                        break;
                    default:
                        // Codes without their own message are shown as the technical error text
                        // followed by the enum's number, in the form "<text>: <number>".
                        ShowAlert(string.Format("{0}: {1}", Resources.GetString(Resource.String.Meldung_TechnischerFehler), (int)result));
                        break;
                }
            }

            return result == ErgebnisValidierung.OK;
        }

		/// <summary>
		/// Runs before the next screen opens. With no BDTourId yet, the user must confirm that a
		/// new tour is to be created; otherwise the next activity starts at once.
		/// </summary>
		private void RueckfrageTourAnlegen(System.Action startNextActivity)
        {
            if ((AktuelleTour.BDTourId ?? 0) <= 0)
            {
                ShowProgressDialog("Bewegungsdaten", "Daten werden geladen...");
                string keineBDFrage;
                // Counts the employee's BD tours for today and picks the first-tour question when
                // the count is 0, otherwise the question for a further tour today.
                if (ServiceZeit.GetAnzahlBDTouren(_signInService.MitarbeiterId, DateTime.Today) == 0)
                    keineBDFrage = Resources.GetString(Resource.String.Dialog_FirstBDTour);
                else
                    keineBDFrage = Resources.GetString(Resource.String.Dialog_TodayBDTour);
                CloseProgressDialog();

                string bestaetigungButton = Resources.GetString(Resource.String.Dialog_QuestionBestaetigung);
                string ablehnungsButton = Resources.GetString(Resource.String.Dialog_QuestionAblehnung);
                // Declining does nothing, so the user stays on this screen.
                ShowQuestion(keineBDFrage, bestaetigungButton, ablehnungsButton, ausführen =>
                {
                    if (ausführen) startNextActivity();
                });
            }
            else
            {
                startNextActivity();
            }
        }
    }
}
