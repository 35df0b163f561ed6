/*
 * A plain record with a KundenKostentraeger id, a Fuhrpark id, start and end times, KM readings,
 * counts, two prices, a StatusId and a Nachtfahrt flag.
 */
using System;
using SQLite;

namespace Shared_Logik.Models
{
    public class BD_Touren
    {
        public BD_Touren()
        { 
        }

        public int Id { get; set; }

        public int KundenKostentraeger_Id { get; set; }

        /// <summary>
        /// Tour_Id and Sonderfahrten_Id are both nullable, so a row can refer to either one or to
        /// neither.
        /// </summary>
        public int? Tour_Id { get; set; }

        public int Fuhrpark_Id { get; set; }

        /// <summary>
        /// Both KM readings and both times are nullable and can stay unset until recorded.
        /// </summary>
        public int? KM_Stand_Beginn { get; set; }

        public TimeSpan? Tourbeginn { get; set; }

        public int Kundenanzahl { get; set; }

        public int Einheiten { get; set; }

        public TimeSpan? Tourende { get; set; }

        public int? KM_Stand_Tourende { get; set; }

        public int? Sonderfahrten_Id { get; set; }

        public DateTime Zeitstempel { get; set; }

        public bool Nachtfahrt { get; set; }

        public int StatusId { get; set; }

        public int? Keyfaktor_Id { get; set; }

        /// <summary>
        /// SD_Preis and BD_Preis are kept as two separate decimal fields.
        /// </summary>
        public decimal SD_Preis { get; set; }

        public decimal BD_Preis { get; set; }
    }
}
