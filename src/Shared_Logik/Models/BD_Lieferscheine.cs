/*
 * A plain record of a Name, a Barcode, a timestamp and the id of its BD_Sonderfahrten entry.
 */
using System;
using SQLite;

namespace Shared_Logik.Models
{
    public class BD_Lieferscheine
    {
        /// <summary>
        /// The id is a long, so TourModel.LieferscheineLoeschen is a List&lt;long&gt; to match it.
        /// </summary>
        public long Id { get; set; }

        public string Name { get; set; }

        public string Barcode { get; set; }

        public int Sonderfahrten_Id { get; set; }

        public DateTime Zeitstempel { get; set; }
    }
}
