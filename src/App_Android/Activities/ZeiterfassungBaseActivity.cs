using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using App_Android.Fragments;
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

        protected TourViewModel AktuelleTour { get; set; }

        protected IZeiterfassungService ServiceZeit { get; private set; }

        protected IFahrzeugeService ServiceFahrzeug { get; private set; }

        protected override int ResultCodeBackStep => RESULT_CODE_BACKSTEP;

        protected override string IntentExtraKey => Konfiguration.AKTUELLETOUR;

        protected override Action<Exception> ProcessError => ex => ServiceZeit.ProcessError(ex);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ServiceZeit = ServiceManager.GetZeiterfassungService(Konfiguration.GetSQLiteConnection());
            ServiceZeit.ShowError = error => ShowAlert(error);
            ServiceFahrzeug = ServiceManager.GetFahrzeugeService(Konfiguration.GetSQLiteConnection());
            ServiceFahrzeug.ShowError = error => ShowAlert(error);
        }

        /// <summary>
        /// The steps' menu button (buttonZEMenu) leaves for the main menu.
        /// </summary>
        protected void RegisterNavigationButtons(int weiterButtonId, Type naechsteActivity, bool speichern = true, bool speichernMenuButton = true)
        {
            RegisterNavigationButtons(weiterButtonId, Resource.Id.buttonZEMenu, naechsteActivity, speichern, speichernMenuButton);
        }

        protected virtual bool ValidiereDaten(bool fehlerausgabe = true)
        {
            return true;
        }

        protected override bool ValidiereDaten(bool fehlerausgabe = true, bool vollständigeValidierung = true)
        {
            return ValidiereDaten(fehlerausgabe);
        }

        /// <summary>
        /// Shows the tour date in textViewZEDatum; a tap opens the date picker on it.
        /// </summary>
        protected void RegisterDatePickerDatum()
        {
            TextView datumTextView = FindViewById<TextView>(Resource.Id.textViewZEDatum);
            datumTextView.Text = AktuelleTour.TourDatum.ToString("dd.MM.yyyy");
            datumTextView.Click += (sender, e) =>
            {
                DatePickerFragment fragment = DatePickerFragment.NewInstance(datum =>
                {
                    AktuelleTour.TourDatum = datum;
                    datumTextView.Text = datum.ToString("dd.MM.yyyy");
                }, () => AktuelleTour.TourDatum);
                fragment.Show(FragmentManager, DatePickerFragment.TAG);
            };
        }

        protected override TourModel SpeichereDaten(TourModel model)
        {
            TourModel gespeichert = ServiceZeit.SpeichereTour(model);
            if (gespeichert != null)
                AktuelleTour.SetTourdaten(gespeichert);
            return gespeichert;
        }

        protected override void Speichern(bool nextActivity = true)
        {
            DataModel = AktuelleTour.GetTourdaten();
            base.Speichern(nextActivity);
        }

        protected override void RestoreObjectsFromIntent(Intent data = null)
        {
            base.RestoreObjectsFromIntent(data);
            AktuelleTour = new TourViewModel();
            AktuelleTour.SetTourdaten(DataModel);
        }

        protected override void SaveObjectsToIntent(Intent intent)
        {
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
                Intent intent = new Intent();
                SaveObjectsToIntent(intent);
                SetResult(Result.Ok, intent);
            }
            base.OnBackPressed();
        }
    }
}
