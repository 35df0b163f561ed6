/*
 * Shows a week table of eight rows by three columns, whose view ids are held in _zeilenIds, loaded
 * from the service for the week of the chosen date. The date starts as the service's current date;
 * picking another date stores it, updates the label and reloads. Each load runs on a background
 * task behind a progress dialog and writes the table on the UI thread. It first resets every cell
 * to the no-value text, then fills in the cells the service returned.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using App_Android.Fragments;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Shared_Logik.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace App_Android.Activities
{
    /// <summary>
    /// Hours, kilometres and customers of each day of the week of the shown date, and their sum.
    /// A tap on the date picks another day.
    /// </summary>
    [Activity(Label = "Wochenübersicht", Theme = "@style/ActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class WochenuebersichtActivity : BaseActivity
    {
        /// <summary>
        /// Hours, km and customers views of each row: Monday to Sunday, then the sum row.
        /// </summary>
        private static readonly int[,] _zeilenIds =
        {
            { Resource.Id.textViewWochenuebersichtMoStunden, Resource.Id.textViewWochenuebersichtMoKM, Resource.Id.textViewWochenuebersichtMoKunden },
            { Resource.Id.textViewWochenuebersichtDiStunden, Resource.Id.textViewWochenuebersichtDiKM, Resource.Id.textViewWochenuebersichtDiKunden },
            { Resource.Id.textViewWochenuebersichtMiStunden, Resource.Id.textViewWochenuebersichtMiKM, Resource.Id.textViewWochenuebersichtMiKunden },
            { Resource.Id.textViewWochenuebersichtDoStunden, Resource.Id.textViewWochenuebersichtDoKM, Resource.Id.textViewWochenuebersichtDoKunden },
            { Resource.Id.textViewWochenuebersichtFrStunden, Resource.Id.textViewWochenuebersichtFrKM, Resource.Id.textViewWochenuebersichtFrKunden },
            { Resource.Id.textViewWochenuebersichtSaStunden, Resource.Id.textViewWochenuebersichtSaKM, Resource.Id.textViewWochenuebersichtSaKunden },
            { Resource.Id.textViewWochenuebersichtSoStunden, Resource.Id.textViewWochenuebersichtSoKM, Resource.Id.textViewWochenuebersichtSoKunden },
            { Resource.Id.textViewWochenuebersichtSummeStunden, Resource.Id.textViewWochenuebersichtSummeKM, Resource.Id.textViewWochenuebersichtSummeKunden }
        };

        private IZeiterfassungService _zeitService;
        /// <summary>
        /// Set in OnCreate to the date part of DateTimeNow and replaced by the picker's value; each
        /// load reads a copy of it.
        /// </summary>
        private DateTime _datum;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Wochenuebersicht);

            _zeitService = ServiceManager.GetZeiterfassungService(Konfiguration.GetSQLiteConnection());
            _zeitService.ShowError = error => ShowAlert(error);
            // ShowError is set before the first load, so errors during that load already reach an
            // alert.
            _datum = _zeitService.DateTimeNow.Date;

            RegisterDatePickerDatum();
            LadeWochenuebersicht();
        }

        private void RegisterDatePickerDatum()
        {
            TextView datumTextView = FindViewById<TextView>(Resource.Id.textViewWochenuebersichtDatum);
            datumTextView.Text = _datum.ToString("dd.MM.yyyy");
            datumTextView.Click += (sender, e) =>
            {
                DatePickerFragment fragment = DatePickerFragment.NewInstance(datum =>
                {
                    _datum = datum;
                    datumTextView.Text = datum.ToString("dd.MM.yyyy");
                    LadeWochenuebersicht();
                }, () => _datum);
                fragment.Show(FragmentManager, DatePickerFragment.TAG);
            };
        }

        private void LadeWochenuebersicht()
        {
            ShowProgressDialog("Synchronisierung", "Daten werden geladen...");
            // The date is copied before the task starts, so a later pick does not change the date
            // this load asks for.
            DateTime datum = _datum;
            Task ladeTask = new Task(() =>
            {
                try
                {
                    IEnumerable<WochenuebersichtItemModel> zeilen = _zeitService.GetWochenuebersicht(datum);
                    RunOnUiThread(() =>
                    {
                        CloseProgressDialog();
                        ZeigeWochenuebersicht(zeilen);
                    });
                }
                catch (Exception e)
                {
                    RunOnUiThread(() =>
                    {
                        CloseProgressDialog();
                    });
                    // This runs on the background thread; ShowAlert posts its message to the UI
                    // thread itself.
                    _zeitService.ProcessError(e);
                    ShowAlert(e.Message);
                }
            });
            ladeTask.ConfigureAwait(false);
            ladeTask.Start();
        }

        /// <summary>
        /// Every view first shows no value, so a day the server leaves out shows none either.
        /// </summary>
        private void ZeigeWochenuebersicht(IEnumerable<WochenuebersichtItemModel> zeilen)
        {
            // GetLength(0) is 8, so the sum row is cleared as well.
            for (int zeile = 0; zeile < _zeilenIds.GetLength(0); zeile++)
            {
                ZeigeWert(_zeilenIds[zeile, 0], null);
                ZeigeWert(_zeilenIds[zeile, 1], null);
                ZeigeWert(_zeilenIds[zeile, 2], null);
            }

            // The German culture formats the decimal separator as a comma.
            CultureInfo kultur = CultureInfo.CreateSpecificCulture("de-DE");
            // Rows are written per item, so a day returned twice overwrites its earlier values;
            // for example, Sunday (0) maps to (0+6)%7 = 6 and Monday (1) to 0, while a sum item
            // goes to row 7.
            foreach (WochenuebersichtItemModel item in zeilen)
            {
                // Monday is row 0 and Sunday row 6; DayOfWeek counts from Sunday = 0.
                int zeile = item.Summe ? 7 : ((int)item.Tag + 6) % 7;
                // Hours are rounded to two places and trailing zeros are dropped: 7.5 shows as
                // 7,5, 8.0 as 8 and 6.333 as 6,33.
                ZeigeWert(_zeilenIds[zeile, 0], item.Arbeitszeit.HasValue ? Math.Round(item.Arbeitszeit.Value, 2).ToString("0.##", kultur) : null);
                // Kilometres and customers use default formatting; a null value falls back to the
                // no-value text in ZeigeWert.
                ZeigeWert(_zeilenIds[zeile, 1], item.Kilometer?.ToString());
                ZeigeWert(_zeilenIds[zeile, 2], item.Kunden?.ToString());
            }
        }

        private void ZeigeWert(int textViewId, string wert)
        {
            // Any null value, such as a reset cell or a missing field, shows the
            // wochenuebersichtKeinWert string.
            FindViewById<TextView>(textViewId).Text = wert ?? Resources.GetString(Resource.String.wochenuebersichtKeinWert);
        }
    }
}
