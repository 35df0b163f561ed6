/*
 * A plain record with no SQLite attributes, holding an Arbeitsbeginn and Arbeitsende as nullable
 * TimeSpans, a nullable Pause in whole units, and a Datum.
 */
using SQLite;
using System;

namespace Shared_Logik.Models
{
    public class BD_Arbeitszeiten
    {
        public int Id { get; set; }

        /// <summary>
        /// Links the record to a BD_Taetigkeiten entry by its id.
        /// </summary>
        public int BDTaetigkeit_Id { get; set; }

        public TimeSpan? Arbeitsbeginn { get; set; }

        public int? Pause { get; set; }

        public TimeSpan? Arbeitsende { get; set; }

        public int Mitarbeiter_Id { get; set; }

        public DateTime Datum { get; set; }

        public int StatusId { get; set; }
    }
}
