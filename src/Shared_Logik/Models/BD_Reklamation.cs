/*
 * A plain record that pairs a Fotoname and Beschreibung with a Lieferscheinnummer, a BD_Touren id
 * and a timestamp.
 */
using SQLite;
using System;

namespace Shared_Logik.Models
{
    public class BD_Reklamation
    {
        public int Id { get; set; }

        public string Fotoname { get; set; }

        public string Beschreibung { get; set; }

        public string Lieferscheinnummer { get; set; }

        public int BD_Touren_Id { get; set; }

        public DateTime Zeitstempel { get; set; }

        /// <summary>
        /// Holds the image bytes inline, beside the Fotoname.
        /// </summary>
        public byte[] Foto { get; set; }
    }
}
