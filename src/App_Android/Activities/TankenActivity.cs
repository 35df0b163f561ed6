/*
 * Records a refuelling for the signed-in employee and shows the odometer reading of the vehicle's
 * previous refuelling, together with the average consumption since then. OnCreate starts
 * InitActivity in the background. InitActivity loads the open tour's vehicles, the last chosen
 * vehicle and that vehicle's last refuelling, then wires the views on the UI thread. The vehicle,
 * odometer and litre handlers write into the shared _aktuelleBetankung and each call
 * AktualisiereVerbrauchUndKMStand, so the derived figures follow every edit. The menu button
 * checks the record in ErmittleDaten and stores it on a background task before returning to the
 * main menu.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using App_Android.Adapter;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Shared_Logik.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

namespace App_Android.Activities
{
    [Activity(Label = "Tanken", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class TankenActivity : BaseActivity
    {
        private IFahrzeugeService _fuhrparkService;
        private IZeiterfassungService _zeitService;
        /// <summary>
        /// The refuelling being edited. A Fuhrpark_Id, KM_Stand_Betankung or Liter of 0 means that
        /// field has not been entered yet, and ErmittleDaten rejects it.
        /// </summary>
        private BD_Tanken _aktuelleBetankung;
        /// <summary>
        /// Plate of the vehicle that was last picked or preselected; the text watcher compares
        /// against it to notice when the user edits a chosen plate.
        /// </summary>
        private string _letztesFahrzeug = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TankenLayout);

            ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
            Task initTask = new Task(InitActivity);
            initTask.ConfigureAwait(false);
            initTask.Start();

            HideKeyBoard();
        }

        private void InitActivity()
        {
            try
            {
                _fuhrparkService = ServiceManager.GetFahrzeugeService(Konfiguration.GetSQLiteConnection());
                _fuhrparkService.ShowError = error => ShowAlert(error);
                _zeitService = ServiceManager.GetZeiterfassungService(Konfiguration.GetSQLiteConnection());
                _zeitService.ShowError = error => ShowAlert(error);

                // The service-clock timestamp and the employee id are fixed when the screen opens.
                _aktuelleBetankung = new BD_Tanken()
                {
                    Zeitstempel = _zeitService.DateTimeNow,
                    Mitarbeiter_Id = _signInService.MitarbeiterId
                };

                // The vehicle list depends on the employee's open tour id. The last chosen vehicle
                // and, if there is one, its previous refuelling are loaded here as well, so the
                // preselection needs no second background load.
                IList<SD_Fuhrpark> fahrzeuge = _fuhrparkService.GetFahrzeuge(_zeitService.GetOffeneTourId(_aktuelleBetankung.Mitarbeiter_Id));
                int? aktuelleAuswahlId = _fuhrparkService.GetLetztesFahrzeug();
                BD_Tanken letzteBetankung = aktuelleAuswahlId.HasValue ? _fuhrparkService.GetLetzteBetankung(aktuelleAuswahlId.Value) : null;

                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    RegisterKMStand();
                    RegisterLiter();
                    LadeFahrzeuge(fahrzeuge, aktuelleAuswahlId, letzteBetankung);
                    RegisterDatePickerTankdatum();
                    RegisterNavigationButtons();
                });
            }
            catch (Exception e)
            {
                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                });
                // _fuhrparkService can still be unset if opening it was what failed, hence the
                // null-conditional call.
                _fuhrparkService?.ProcessError(e);
                ShowAlert(e.Message);
            }
        }

        private void LadeFahrzeuge(IList<SD_Fuhrpark> fahrzeuge, int? aktuelleAuswahlId, BD_Tanken letzteBetankung)
        {
            AutoCompleteTextView autocomplete = FindViewById<AutoCompleteTextView>(Resource.Id.tankenautocomplete);
            FuhrparkAdapter adapter = new FuhrparkAdapter(this, Resource.Id.tankenautocomplete, fahrzeuge);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            autocomplete.Adapter = adapter;

            autocomplete.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e)
            {
                // The adapter can return null for a position; in that case the vehicle, its
                // previous reading and the remembered plate are all cleared.
                SD_Fuhrpark fahrzeug = adapter.GetItem(e.Position);

                if (fahrzeug == null)
                {
                    _aktuelleBetankung.Fuhrpark_Id = 0;
                    _aktuelleBetankung.KM_Stand_Letzte_Betankung = null;
                    _letztesFahrzeug = null;
                }
                else
                {
                    _aktuelleBetankung.Fuhrpark_Id = fahrzeug.Id;
                    _letztesFahrzeug = fahrzeug.Kennzeichen;

                    // The picked vehicle's previous refuelling is read in the background; the int
                    // overload of PrüfeLetzteBetankung closes this dialog when it is done.
                    ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
                    Task tankenTask = new Task(() => PrüfeLetzteBetankung(fahrzeug.Id));
                    tankenTask.ConfigureAwait(false);
                    tankenTask.Start();
                }
            };

            // An empty field clears the vehicle. Any other text that differs from the chosen plate
            // also clears it and empties the field, so a vehicle counts only when picked from the
            // list, not when typed.
            autocomplete.TextChanged += delegate(object sender, Android.Text.TextChangedEventArgs e)
            {
                if (e.Text == null || string.IsNullOrEmpty(autocomplete.Text))
                {
                    _aktuelleBetankung.Fuhrpark_Id = 0;
                    _aktuelleBetankung.KM_Stand_Letzte_Betankung = null;
                }
                else
                {
                    // Copies the new character sequence into a string so it can be compared with
                    // the stored plate.
                    StringBuilder result = new StringBuilder();
                    foreach (char item in e.Text)
                    {
                        result.Append(item);
                    }
                    if (result.ToString() != _letztesFahrzeug && !string.IsNullOrEmpty(_letztesFahrzeug))
                    {
                        _aktuelleBetankung.Fuhrpark_Id = 0;
                        _aktuelleBetankung.KM_Stand_Letzte_Betankung = null;
                        // Setting the text runs this handler again with an empty text, which then
                        // takes the first branch.
                        autocomplete.Text = null;
                        _letztesFahrzeug = null;
                    }
                }
            };

            // Preselects the last chosen vehicle by showing its plate. Its previous refuelling was
            // already loaded in InitActivity, so the BD_Tanken overload is called directly.
            if (aktuelleAuswahlId.HasValue)
            {
                for (int i = 0; i < fahrzeuge.Count; i++)
                {
                    if (fahrzeuge[i].Id == aktuelleAuswahlId)
                    {
                        autocomplete.Text = fahrzeuge[i].Kennzeichen;
                        _letztesFahrzeug = fahrzeuge[i].Kennzeichen;
                        break;
                    }
                }
                _aktuelleBetankung.Fuhrpark_Id = aktuelleAuswahlId.Value;
                PrüfeLetzteBetankung(letzteBetankung);
            }
        }

        /// <summary>
        /// Runs on a background task. A failed lookup shows the error and goes on with null, so the
        /// dialog still closes and the previous reading is cleared.
        /// </summary>
        private void PrüfeLetzteBetankung(int fahrzeugID)
        {
            BD_Tanken letzteBetankung = null;
            try
            {
                letzteBetankung = _fuhrparkService.GetLetzteBetankung(fahrzeugID);
            }
            catch (Exception e)
            {
                _fuhrparkService.ProcessError(e);
                ShowAlert(e.Message);
            }
            RunOnUiThread(() =>
            {
                CloseProgressDialog();
                PrüfeLetzteBetankung(letzteBetankung);
            });
        }

        /// <summary>
        /// Null means the vehicle has no earlier refuelling, which hides both the previous reading
        /// and the consumption.
        /// </summary>
        private void PrüfeLetzteBetankung(BD_Tanken letzteBetankung)
        {
            if (letzteBetankung == null)
                _aktuelleBetankung.KM_Stand_Letzte_Betankung = null;
            else
                _aktuelleBetankung.KM_Stand_Letzte_Betankung = letzteBetankung.KM_Stand_Betankung;

            AktualisiereVerbrauchUndKMStand();
        }

        private void RegisterKMStand()
        {
            EditText kmStand = FindViewById<EditText>(Resource.Id.tankenkmStand);
            kmStand.AfterTextChanged += delegate(object sender, AfterTextChangedEventArgs e)
            {
                int wert;
                // Empty, non-numeric or non-positive input clears the reading, so saving asks for
                // it again.
                if (!string.IsNullOrEmpty(kmStand.Text) && int.TryParse(kmStand.Text, out wert) && wert > 0)
                    _aktuelleBetankung.KM_Stand_Betankung = wert;
                else
                    _aktuelleBetankung.KM_Stand_Betankung = 0;

                AktualisiereVerbrauchUndKMStand();
            };
        }

        private void RegisterLiter()
        {
            EditText literEdit = FindViewById<EditText>(Resource.Id.tankenliter);
            literEdit.AfterTextChanged += delegate(object sender, AfterTextChangedEventArgs e)
            {
                // Mapping commas to points first lets both serve as the decimal separator.
                string text = string.IsNullOrEmpty(literEdit.Text) ? string.Empty : 
                    literEdit.Text.Replace(',', '.');

                decimal wert = 0;

                if (!string.IsNullOrEmpty(text))
                {
                    // Without a separator the text is parsed whole, and a failed parse gives 0.
                    string[] splittedText = text.Contains(".") ? text.Split('.') : new string[] { text };
                    if (splittedText.Length == 1)
                    {
                        if (!decimal.TryParse(splittedText[0], out wert))
                            wert = 0;
                    }
                    else
                    {
                        int vorKommaZahl, nachKommaZahl;
                        string textBehindKommaZahl;
                        // With separators, the last part is the fraction and every part before it
                        // is joined into the whole number: "1.234,5" becomes "1.234.5", which
                        // gives whole "1234" and fraction "5", so 1234.5.
                        if (splittedText.Length == 2)
                        {
                            text = splittedText[0];
                        }
                        else
                        {
                            text = string.Empty;
                            for (int i = 0; i < splittedText.Length - 1; i++)
                            {
                                text += splittedText[i];
                            }
                        }
                        textBehindKommaZahl = splittedText[splittedText.Length - 1];
                        // A trailing separator, as in "12.", reads as fraction 0 and gives 12.
                        if (string.IsNullOrEmpty(textBehindKommaZahl))
                            textBehindKommaZahl = "0";
                        if (int.TryParse(text, out vorKommaZahl) && int.TryParse(textBehindKommaZahl, out nachKommaZahl))
                        {
                            // The fraction is scaled by its digit count, so leading zeros are
                            // kept: "12.05" gives 12 + 5 / 10^2 = 12.05, and "12.5" gives 12 + 5 /
                            // 10 = 12.5. If either part fails to parse, wert stays 0.
                            wert = Convert.ToDecimal(vorKommaZahl) + (Convert.ToDecimal(nachKommaZahl) / (Convert.ToDecimal(Math.Pow(10, textBehindKommaZahl.Length))));
                        }
                    }
                }

                // A negative value is stored as 0, which ErmittleDaten rejects as missing.
                if (wert < 0)
                    wert = 0;

                _aktuelleBetankung.Liter = wert;

                AktualisiereVerbrauchUndKMStand();
            };
        }

        private void AktualisiereVerbrauchUndKMStand()
        {
            TextView kmStandLetzteBetankung = FindViewById<TextView>(Resource.Id.tankenkmStandLetzteBetankung);
            TextView verbrauch = FindViewById<TextView>(Resource.Id.tankendurchschnittVerbrauch);

            // Consumption is litres per 100 km since the previous refuelling. For 50 litres at
            // 10500 km after a previous reading of 10000 km, 50 / (500 / 100) = 10, shown in
            // German number format to one decimal place.
            if (_aktuelleBetankung.KM_Stand_Letzte_Betankung.HasValue)
            {
                kmStandLetzteBetankung.Text = _aktuelleBetankung.KM_Stand_Letzte_Betankung.Value.ToString() + " km";

                if (_aktuelleBetankung.KM_Stand_Betankung > 0 && _aktuelleBetankung.Liter > 0)
                {
                    decimal kmStand = Convert.ToDecimal(_aktuelleBetankung.KM_Stand_Betankung - _aktuelleBetankung.KM_Stand_Letzte_Betankung.Value);
                    // A reading that is not above the previous one yields no consumption, so both
                    // the value and the text are cleared.
                    if (kmStand > 0)
                    {
                        _aktuelleBetankung.Durchschnittsverbrauch = _aktuelleBetankung.Liter / (kmStand / 100);
                        verbrauch.Text = Math.Round(_aktuelleBetankung.Durchschnittsverbrauch.Value, 1).ToString(CultureInfo.CreateSpecificCulture("de-DE")) + " Liter";
                    }
                    else
                    {
                        _aktuelleBetankung.Durchschnittsverbrauch = null;
                        verbrauch.Text = string.Empty;
                    }
                }
            }
            else
            {
                kmStandLetzteBetankung.Text = string.Empty;
                verbrauch.Text = string.Empty;
            }
        }
        
        private void RegisterDatePickerTankdatum()
        {
            TextView startDatumTextView = FindViewById<TextView>(Resource.Id.tankendatum);
            // The date is only displayed, as day.month.four-digit year.
            startDatumTextView.Text = _aktuelleBetankung.Zeitstempel.ToString("dd.MM.yyyy");
        }

        private void RegisterNavigationButtons()
        {
            Button menuButton = FindViewById<Button>(Resource.Id.tankenMenuButton);
            // The menu button saves, and it leaves the screen only after a successful save.
            menuButton.Click += (sender, e) => SpeichereBetankung();
        }

        private void SpeichereBetankung()
        {
            BD_Tanken betankung = ErmittleDaten();

            // When ErmittleDaten returns null, it has already shown the matching alert.
            if (betankung == null)
                return;
            
            ShowProgressDialog("Daten werden gespeichert.", "Bitte warten...");

            Task updateTask = new Task(() =>
            {
                bool erfolgreich;

                try
                {
                    erfolgreich = _fuhrparkService.SpeichereBetankung(betankung);
                }
                catch (Exception e)
                {
                    // An exception is recorded through the service and treated like a false
                    // return.
                    _fuhrparkService.ProcessError(e);
                    erfolgreich = false;
                }

                RunOnUiThread(() =>
                {
                    CloseProgressDialog();
                    // Success returns to the main menu; failure keeps the screen and its input so
                    // the user can try again.
                    if (erfolgreich)
                    {
                        Intent intent = new Intent(this, typeof(MainActivity));
                        intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                        StartActivity(intent);
                    }
                    else
                    {
                        ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_TankenDatenSpeichernFehlgeschlagen));
                    }
                });
            });
            updateTask.ConfigureAwait(false);
            updateTask.Start();
        }

        private BD_Tanken ErmittleDaten()
        {
            // The record is returned only when all four conditions hold.
            if (_aktuelleBetankung.KM_Stand_Betankung > 0 
                && _aktuelleBetankung.Liter > 0 
                && _aktuelleBetankung.Fuhrpark_Id > 0
                && _aktuelleBetankung.Zeitstempel > DateTime.MinValue)
            {
                _aktuelleBetankung.Zeitstempel = _aktuelleBetankung.Zeitstempel.Date.AddTicks(_aktuelleBetankung.Zeitstempel.TimeOfDay.Ticks);
                return _aktuelleBetankung;
            }
            else
            {
                // Only the first failing field is reported, in the order odometer, litres,
                // vehicle, date.
                if (_aktuelleBetankung.KM_Stand_Betankung <= 0)
                    ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_TankenKMStandUngueltig));
                else if (_aktuelleBetankung.Liter <= 0)
                    ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_TankenLiterUngueltig));
                else if (_aktuelleBetankung.Fuhrpark_Id <= 0)
                    ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_TankenBetankungFahrzeugUngueltig));
                else if (_aktuelleBetankung.Zeitstempel == DateTime.MinValue)
                    ShowAlert(Resources.GetString(Resource.String.generierRueckmeldung_TankenDatumUngueltig));

                return null;
            }
        }
    }
}
