/*
 * Drives the shared part of the tour time entry steps. OnCreate builds the time entry and vehicle
 * services, with their errors shown as alerts in this screen. Steps must run
 * RestoreObjectsFromIntent before any Register helper or validation, because all of them read
 * AktuelleTour. A step's check runs through its own ValidiereDaten, and PruefeErgebnis turns the
 * result into an alert text. Saving passes the tour to ServiceZeit.SpeichereTour, loads the saved
 * model back into AktuelleTour and records the last tour data and vehicle.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using App_Android.Fragments;
using App_Android.Logiken;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Shared_Logik.Services;
using System;

namespace App_Android.Activities
{
    /// <summary>
    /// Base of the tour time entry steps. AktuelleTour is the screens' view of DataModel: it is
    /// taken over from DataModel whenever a model arrives (intent, next step, save) and handed
    /// back to DataModel before the model leaves (next step, back, save).
    /// </summary>
    public abstract class ZeiterfassungBaseActivity : SchrittAssistentBaseActivity<TourModel>
    {
        /// <summary>
        /// Request code of the next step; it differs from FotoLogik's 1000 and 2000.
        /// </summary>
        protected const int RESULT_CODE_BACKSTEP = 100;

        /// <summary>
        /// Null until RestoreObjectsFromIntent runs. OnBackPressed checks for that, but the
        /// Register helpers and SpeichereDaten dereference it without a check.
        /// </summary>
        protected TourViewModel AktuelleTour { get; set; }

        /// <summary>
        /// Set only in OnCreate, after base.OnCreate; members that call it before then would find
        /// null.
        /// </summary>
        protected IZeiterfassungService ServiceZeit { get; private set; }

        protected IFahrzeugeService ServiceFahrzeug { get; private set; }

        protected override int ResultCodeBackStep => RESULT_CODE_BACKSTEP;

        protected override string IntentExtraKey => Konfiguration.AKTUELLETOUR;

        /// <summary>
        /// The lambda reads ServiceZeit when it runs, not when the property is read, so it uses the
        /// service that OnCreate created.
        /// </summary>
        protected override Action<Exception> ProcessError => ex => ServiceZeit.ProcessError(ex);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Android requires the base OnCreate to run first; the services are built only after
            // it.
            base.OnCreate(savedInstanceState);
            ServiceZeit = ServiceManager.GetZeiterfassungService(Konfiguration.GetSQLiteConnection());
            // Service errors reach the user through this activity's alert instead of being
            // returned to the caller.
            ServiceZeit.ShowError = error => ShowAlert(error);
            ServiceFahrzeug = ServiceManager.GetFahrzeugeService(Konfiguration.GetSQLiteConnection());
            ServiceFahrzeug.ShowError = error => ShowAlert(error);
        }

        /// <summary>
        /// The steps' menu button (buttonZEMenu) leaves for the main menu.
        /// </summary>
        protected void RegisterNavigationButtons(int weiterButtonId, Type naechsteActivity, bool speichern = true, bool speichernMenuButton = true)
        {
            // Fills in the menu button id shared by all steps and forwards the other arguments
            // unchanged to the five-argument overload.
            RegisterNavigationButtons(weiterButtonId, Resource.Id.buttonZEMenu, naechsteActivity, speichern, speichernMenuButton);
        }

        /// <summary>
        /// Accepts everything unless a step overrides it; steps override this one-flag overload.
        /// </summary>
        protected virtual bool ValidiereDaten(bool fehlerausgabe = true)
        {
            return true;
        }

        /// <summary>
        /// Drops vollständigeValidierung, so the base's full and partial checks both run the step's
        /// one-flag check.
        /// </summary>
        protected override bool ValidiereDaten(bool fehlerausgabe = true, bool vollständigeValidierung = true)
        {
            return ValidiereDaten(fehlerausgabe);
        }

        /// <summary>
        /// True for OK; otherwise, with fehlerausgabe, the result's message is shown.
        /// </summary>
        protected bool PruefeErgebnis(ErgebnisValidierung result, bool fehlerausgabe)
        {
            // With fehlerausgabe false the check stays silent: for example, KeinKMTourBeginn
            // returns false without an alert.
            if (fehlerausgabe && result != ErgebnisValidierung.OK)
                ShowAlert(MeldungValidierung(result));

            return result == ErgebnisValidierung.OK;
        }

        /// <summary>
        /// The message for a result of IsValidArbeitszeit, IsValidSchritt2 or IsValidSchritt3. An
        /// unknown result gives the technical error text with the enum's number.
        /// </summary>
        private string MeldungValidierung(ErgebnisValidierung result)
        {
            // Holds a string resource id, not the text; it is resolved once after the switch.
            int meldung;
            switch (result)
            {
                case ErgebnisValidierung.ArbeitszeitObjektFehlt:
                    meldung = Resource.String.alertValidierungArbeitszeitObjektFehlt;
                    break;
                case ErgebnisValidierung.ArbeitszeitDatumUngueltig:
                    meldung = Resource.String.alertValidierungArbeitszeitDatumUngueltig;
                    break;
                case ErgebnisValidierung.KeinArbeitszeitBeginn:
                    meldung = Resource.String.alertValidierungKeinArbeitszeitBeginn;
                    break;
                case ErgebnisValidierung.ArbeitszeitBeginnUngueltig:
                    meldung = Resource.String.alertValidierungArbeitszeitBeginnUngueltig;
                    break;
                case ErgebnisValidierung.ArbeitszeitKeineMitarbeiterID:
                    meldung = Resource.String.alertValidierungArbeitszeitKeineMitarbeiterID;
                    break;
                case ErgebnisValidierung.ArbeitszeitAnfangKleinerEnde:
                    meldung = Resource.String.alertValidierungArbeitszeitAnfangKleinerEnde;
                    break;
                case ErgebnisValidierung.ArbeitszeitEndeKleinerAnfang:
                    meldung = Resource.String.alertValidierungArbeitszeitEndeKleinerAnfang;
                    break;
                case ErgebnisValidierung.KeinDatumTourBeginn:
                    meldung = Resource.String.alertValidierungKeinDatumTourBeginn;
                    break;
                case ErgebnisValidierung.DatumTourBeginnUngueltig:
                    meldung = Resource.String.alertValidierungDatumTourBeginnUngueltig;
                    break;
                case ErgebnisValidierung.DatumTourBeginnKleinerArbeitszeitBeginn:
                    meldung = Resource.String.alertValidierungDatumTourBeginnKleinerArbeitszeitBeginn;
                    break;
                case ErgebnisValidierung.KeinKMTourBeginn:
                    meldung = Resource.String.alertValidierungKeinKMTourBeginn;
                    break;
                case ErgebnisValidierung.KMTourBeginnUngueltig:
                    meldung = Resource.String.alertValidierungKMTourBeginnUngueltig;
                    break;
                case ErgebnisValidierung.KundenanzahlUngueltig:
                    meldung = Resource.String.alertValidierungKundenanzahlUngueltig;
                    break;
                case ErgebnisValidierung.BeladefotoListeFehlt:
                    meldung = Resource.String.alertValidierungBeladefotoListeFehlt;
                    break;
                case ErgebnisValidierung.KeineBeladefotos:
                    meldung = Resource.String.alertValidierungKeineBeladefotos;
                    break;
                case ErgebnisValidierung.KeinArbeitszeitEnde:
                    meldung = Resource.String.alertValidierungKeinArbeitszeitEnde;
                    break;
                case ErgebnisValidierung.ArbeitszeitEndeUngueltig:
                    meldung = Resource.String.alertValidierungArbeitszeitEndeUngueltig;
                    break;
                case ErgebnisValidierung.KeinDatumTourEnde:
                    meldung = Resource.String.alertValidierungKeinDatumTourEnde;
                    break;
                case ErgebnisValidierung.DatumTourEndeUngueltig:
                    meldung = Resource.String.alertValidierungDatumTourEndeUngueltig;
                    break;
                case ErgebnisValidierung.DatumTourEndeGroesserArbeitszeitEnde:
                    meldung = Resource.String.alertValidierungDatumTourEndeGroesserArbeitszeitEnde;
                    break;
                case ErgebnisValidierung.DatumTourBeginnKleinerTourEnde:
                    meldung = Resource.String.alertValidierungDatumTourBeginnKleinerTourEnde;
                    break;
                case ErgebnisValidierung.DatumTourEndeKleinerTourBeginn:
                    meldung = Resource.String.alertValidierungDatumTourEndeKleinerTourBeginn;
                    break;
                case ErgebnisValidierung.KeinKMTourEnde:
                    meldung = Resource.String.alertValidierungKeinKMTourEnde;
                    break;
                case ErgebnisValidierung.KMTourEndeUngültig:
                    meldung = Resource.String.alertValidierungKMTourEndeUngültig;
                    break;
                case ErgebnisValidierung.KMTourEndeKleinerKMTourBeginn:
                    meldung = Resource.String.alertValidierungKMTourEndeKleinerKMTourBeginn;
                    break;
                default:
                    // The cast gives the enum's number, not its name: a value of 42 without a case
                    // shows the technical error text, then ": 42".
                    return string.Format("{0}: {1}", Resources.GetString(Resource.String.Meldung_TechnischerFehler), (int)result);
            }
            return Resources.GetString(meldung);
        }

        /// <summary>
        /// Shows the tour date in textViewZEDatum; a tap opens the date picker on it.
        /// </summary>
        protected void RegisterDatePickerDatum()
        {
            TextView datumTextView = FindViewById<TextView>(Resource.Id.textViewZEDatum);
            // Day and month always have two digits and the year four, with dots between them.
            datumTextView.Text = AktuelleTour.TourDatum.ToString("dd.MM.yyyy");
            datumTextView.Click += (sender, e) =>
            {
                // The first callback writes the chosen date to both the tour and the view. The
                // second is read each time the dialog opens, so the picker starts on the current
                // tour date and not on the date at registration.
                DatePickerFragment fragment = DatePickerFragment.NewInstance(datum =>
                {
                    AktuelleTour.TourDatum = datum;
                    datumTextView.Text = datum.ToString("dd.MM.yyyy");
                }, () => AktuelleTour.TourDatum);
                fragment.Show(FragmentManager, DatePickerFragment.TAG);
            };
        }

        /// <summary>
        /// Shows the pause in textViewZEPauseValue; a tap opens the pause picker on it.
        /// </summary>
        protected void RegisterPausePicker()
        {
            TextView pause = FindViewById<TextView>(Resource.Id.textViewZEPauseValue);
            // The view shows PauseInMinuten, while the picker reads and writes Pause; these are
            // two separate properties of the view model.
            pause.Text = AktuelleTour.PauseInMinuten.ToString();
            // The text view's id is passed so that the picker helper can find the view and update
            // its text after a choice.
            pause.Click += (sender, e) => ActivityHelper.NumberPickerDialogPause(this, Resource.Id.textViewZEPauseValue, () => AktuelleTour.Pause, wert => AktuelleTour.Pause = wert);
        }

        protected override TourModel SpeichereDaten(TourModel model)
        {
            // A null result means nothing was saved. AktuelleTour and the remembered last tour and
            // vehicle stay untouched, and the null is returned to the base.
            TourModel gespeichert = ServiceZeit.SpeichereTour(model);
            if (gespeichert != null)
            {
                // Reloads the view model from the saved model, so the next calls use its values
                // rather than the ones entered before saving.
                AktuelleTour.SetTourdaten(gespeichert);
                ServiceZeit.SetLetzteTourdaten(AktuelleTour.TätigkeitId, AktuelleTour.KundenId, AktuelleTour.TourId);
                // The last vehicle is recorded only when the tour has one; a tour without a
                // vehicle leaves the stored one as it was.
                if (AktuelleTour.FahrzeugId.HasValue)
                    ServiceFahrzeug.SetLetztesFahrzeug(AktuelleTour.FahrzeugId.Value);
            }
            return gespeichert;
        }

        protected override void Speichern(bool nextActivity = true)
        {
            // Without this, the base would save the DataModel last received and lose this screen's
            // edits.
            DataModel = AktuelleTour.GetTourdaten();
            base.Speichern(nextActivity);
        }

        protected override void RestoreObjectsFromIntent(Intent data = null)
        {
            // The base restores DataModel first; the view model is then built from it.
            base.RestoreObjectsFromIntent(data);
            // A fresh view model each time replaces any edits that were not yet handed back to
            // DataModel.
            AktuelleTour = new TourViewModel();
            AktuelleTour.SetTourdaten(DataModel);
        }

        protected override void SaveObjectsToIntent(Intent intent)
        {
            // Must run before the base writes DataModel into the intent; otherwise the intent
            // would carry the model as it arrived.
            DataModel = AktuelleTour.GetTourdaten();
            base.SaveObjectsToIntent(intent);
        }

        /// <summary>
        /// Back hands the model, with what was entered here, to the step before.
        /// </summary>
        public override void OnBackPressed()
        {
            if (AktuelleTour != null)
            {
                // The result intent carries the current model back to the previous step. When
                // AktuelleTour is null, no result is set and only the base back handling runs.
                Intent intent = new Intent();
                SaveObjectsToIntent(intent);
                SetResult(Result.Ok, intent);
            }
            base.OnBackPressed();
        }
    }
}
