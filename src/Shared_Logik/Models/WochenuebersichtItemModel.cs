/*
 * Holds one row of a weekly summary: the weekday, a Summe flag, and optional work time, kilometres
 * and customer count.
 */
using System;

namespace Shared_Logik.Models
{
    public class WochenuebersichtItemModel
    {
        public DayOfWeek Tag { get; set; }

        public bool Summe { get; set; }

        public decimal? Arbeitszeit { get; set; }

        public int? Kilometer { get; set; }

        public int? Kunden { get; set; }
    }
}
