/*
 * A plain record tying a Taetigkeiten_Id and a Datum to a Mitarbeiter, a Fuhrpark entry, a Tour, a
 * BDTour and a KundenKostentraeger id.
 */
using System;
using SQLite;

namespace Shared_Logik.Models
{
    public class BD_Taetigkeiten
    {
        public BD_Taetigkeiten()
        {
        }

        public int Id { get; set; }

        public int Taetigkeiten_Id { get; set; }

        /// <summary>
        /// Three flags, Ma_TK, Lkw_TK and Tour_TK, sit beside three nullable ids, Mitarbeiter_Id,
        /// Fuhrpark_Id and Tour_Id.
        /// </summary>
        public bool Ma_TK { get; set; }

        public bool Lkw_TK { get; set; }

        public bool Tour_TK { get; set; }

        public int? Mitarbeiter_Id { get; set; }

        public int? Fuhrpark_Id { get; set; }

        public int? Tour_Id { get; set; }

        public DateTime Datum { get; set; }

        public int? BDTour_Id { get; set; }

        public int? KundenKostentraeger_Id { get; set; }
    }
}
