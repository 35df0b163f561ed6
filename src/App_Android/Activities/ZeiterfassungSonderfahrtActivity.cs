/*
 * Collects extra details for a special trip, the step reached when the special trip entry is
 * chosen as the tour in step 1. InitActivity restores AktuelleTour from the intent, prepares it
 * for a special trip, and binds the delivery-note list, branch and description fields to it on the
 * UI thread. The barcode scanner button fills the delivery-note number field, and the add button
 * moves that number into the list. ValidiereDaten checks the result through IsValidSonderfahrt
 * before step 2 opens, and coming back from a later step refreshes the delivery-note list.
 */
namespace App_Android.Activities
{
    using System;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Widget;

    using App_Android.Adapter;
    using App_Android.Logiken;


    using Shared_Logik.Models;

    [Activity(Label = "Zusatzinformationen Sonderfahrt", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ZeiterfassungSonderfahrtActivity : ZeiterfassungBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ZeiterfassungSonderfahrt);
            ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
            var initTask = new Task(InitActivity);
            initTask.ConfigureAwait(false);
            initTask.Start();
            HideKeyBoard();
        }

        /// <summary>
        /// RestoreObjectsFromIntent must run before InitSonderfahrt, so that the special trip data
        /// is prepared on the tour passed from step 1.
        /// </summary>
        private void InitActivity()
        {
            try
            {
                RestoreObjectsFromIntent(null);
                AktuelleTour.InitSonderfahrt();

                RunOnUiThread(() =>
                {
                    RegisterNavigationButtons(Resource.Id.ButtonSonderfahrtWeiter, typeof(ZeiterfassungSchritt2Activity), true, true);
                    RegisterDatePickerDatum();
                    RegisterLieferschein();
                    RegisterNiederlassung();
                    RegisterBeschreibung();
                    BarcodeHelper.RegisterBarcodeScanner(this, Resource.Id.scan_button, Resource.Id.lieferscheinNr);
                    CloseProgressDialog();
                });
            }
            catch (Exception ex)
            {
                // The dialog is closed on the UI thread; the error is then reported and shown from
                // the background thread.
                RunOnUiThread(() => CloseProgressDialog());
                ServiceZeit.ProcessError(ex);
                ShowAlert(ex.Message);
            }
        }

        /// <summary>
        /// Resets BDTourAbgeschlossen, checks the special trip fields, and shows a message for each
        /// known failure unless fehlerausgabe is false. Only OK returns true.
        /// </summary>
        protected override bool ValidiereDaten(bool fehlerausgabe = true)
        {
            AktuelleTour.BDTourAbgeschlossen = false;
            var result = AktuelleTour.IsValidSonderfahrt();
            if (fehlerausgabe)
            {
                switch (result)
                {
                    case ErgebnisValidierung.SonderfahrtObjektFehlt:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeineSonderfahrtDefinition));
                        break;
                    case ErgebnisValidierung.LieferscheinListeFehlt:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_SonderfahrtLieferscheinListeFehlt));
                        break;
                    case ErgebnisValidierung.KeineSonderfahrtBeschreibung:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeinSonderfahrtBeschreibung));
                        break;
                    case ErgebnisValidierung.KeineLieferscheine:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_KeinSonderfahrtLieferscheine));
                        break;
                    case ErgebnisValidierung.LeererLieferschein:
                        ShowAlert(Resources.GetString(Resource.String.Meldung_SonderfahrtLeererLieferschein));
                        break;
                    case ErgebnisValidierung.OK:
                        break;
                    default:
                        // Any other code shows the technical error text followed by the number of
                        // the enum value.
                        ShowAlert(string.Format("{0}: {1}", Resources.GetString(Resource.String.Meldung_TechnischerFehler), (int)result));
                        break;
                }
            }

            return result == ErgebnisValidierung.OK;
        }

        /// <summary>
        /// Binds AktuelleTour.Lieferscheine to a single-choice list. A long press asks before
        /// removing an entry, and the add button appends the typed number. The list size is
        /// recalculated at setup and after each change.
        /// </summary>
        private void RegisterLieferschein()
        {
            Button addButton = FindViewById<Button>(Resource.Id.addLieferschein);
            var lsListView = FindViewById<ListView>(Resource.Id.lieferscheinList);
            lsListView.ChoiceMode = ChoiceMode.Single;

            var adapter = new LieferscheinAdapter(this, Resource.Id.lieferscheinList, AktuelleTour.Lieferscheine);
            lsListView.Adapter = adapter;

            lsListView.ItemLongClick += (s, e) =>
            {
                // The entry's position names the barcode in the question, while the removal itself
                // is passed the item id.
                ShowQuestion(string.Format("Soll der Lieferschein \"{0}\" gelöscht werden?", AktuelleTour.Lieferscheine[e.Position].Barcode), loeschen =>
                {
                    if (loeschen)
                    {
                        AktuelleTour.RemoveLieferschein(e.Id);
                        ActivityHelper.SetListViewSize(lsListView, adapter);
                    }
                });
            };
            ActivityHelper.SetListViewSize(lsListView, adapter);

            addButton.Click += (s, e) =>
            {
                var lieferscheinNr = FindViewById<EditText>(Resource.Id.lieferscheinNr);
                // Empty input is ignored. After a number is added the field is cleared, ready for
                // the next scan or entry.
                if (!string.IsNullOrEmpty(lieferscheinNr.Text))
                {
                    AktuelleTour.AddLieferschein(lieferscheinNr.Text);
                    lieferscheinNr.Text = string.Empty;
                    ActivityHelper.SetListViewSize(lsListView, adapter);
                }
            };
        }

        /// <summary>
        /// Shows the stored branch and writes every edit back into AktuelleTour.
        /// </summary>
        private void RegisterNiederlassung()
        {
            var niederlassung = FindViewById<EditText>(Resource.Id.Niederlassung);
            niederlassung.Text = AktuelleTour.SonderfahrtNiederlassung;
            niederlassung.AfterTextChanged += (s, e) =>
            {
                AktuelleTour.SonderfahrtNiederlassung = niederlassung.Text;
            };
        }

        /// <summary>
        /// Same pattern for the description: the field is filled from the tour and each change is
        /// copied back.
        /// </summary>
        private void RegisterBeschreibung()
        {
            var beschreibung = FindViewById<EditText>(Resource.Id.Beschreibung);
            beschreibung.Text = AktuelleTour.SonderfahrtBeschreibung;
            beschreibung.AfterTextChanged += (s, e) => { AktuelleTour.SonderfahrtBeschreibung = beschreibung.Text; };
        }

        /// <summary>
        /// When the result comes back with RESULT_CODE_BACKSTEP, the adapter is given
        /// AktuelleTour.Lieferscheine again and the list is resized, so the list shows the tour's
        /// current delivery notes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == RESULT_CODE_BACKSTEP)
            {
                var lsListView = FindViewById<ListView>(Resource.Id.lieferscheinList);
                (lsListView.Adapter as LieferscheinAdapter).ChangeList(AktuelleTour.Lieferscheine);
                ActivityHelper.SetListViewSize(lsListView, lsListView.Adapter as LieferscheinAdapter);
            }
        }
    }
}
