/*
 * A plain record with an int Id, two text fields and a timestamp; TourModel can hold one as its
 * Sonderfahrt.
 */
using System;
using SQLite;

namespace Shared_Logik.Models
{
    public class BD_Sonderfahrten
    {
        public BD_Sonderfahrten()
        { 
        }

        public int Id { get; set; }

        public string Niederlassung { get; set; }

        public string Tourbeschreibung { get; set; }

        public DateTime Zeitstempel { get; set; }
    }
}
