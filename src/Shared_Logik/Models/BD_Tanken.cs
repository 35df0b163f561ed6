/*
 * A SQLite table row that pairs a Fuhrpark id and a Mitarbeiter id with a KM reading, liters and a
 * timestamp.
 */
using SQLite;
using System;

namespace Shared_Logik.Models
{
    public class BD_Tanken
    {
        /// <summary>
        /// sqlite-net assigns this key on insert, so a new row leaves Id at 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int Fuhrpark_Id { get; set; }

        public int Mitarbeiter_Id { get; set; }

        public int KM_Stand_Betankung { get; set; }

        public decimal Liter { get; set; }

        /// <summary>
        /// Nullable, unlike KM_Stand_Betankung, so a row may lack the previous reading.
        /// </summary>
        public int? KM_Stand_Letzte_Betankung { get; set; }

        public decimal? Durchschnittsverbrauch { get; set; }

        public DateTime Zeitstempel { get; set; }
    }
}
