/*
 * Collects one BD_Touren with its Arbeitszeit, three BD_Taetigkeiten, an optional Sonderfahrt, its
 * Lieferscheine and Beladefotos, and the ids and files to delete or add. A BDTourAbgeschlossen
 * flag travels with them.
 */
using System.Collections.Generic;

namespace Shared_Logik.Models
{
    public class TourModel
    {
        /// <summary>
        /// Only the six lists start empty, so callers can add to them at once; Tour, Arbeitszeit,
        /// the three activities and Sonderfahrt stay null until set.
        /// </summary>
        public TourModel()
        {
            Lieferscheine = new List<BD_Lieferscheine>();
            Beladefotos = new List<BD_Beladefotos>();
            LieferscheineLoeschen = new List<long>();
            BeladefotosLoeschen = new List<int>();
            BeladefotoLoeschenDateien = new List<FileUpload>();
            BeladefotoNeuDateien = new List<FileUpload>();
        }

        public BD_Touren Tour { get; set; }

        public BD_Arbeitszeiten Arbeitszeit { get; set; }

        public BD_Taetigkeiten TätigkeitMitarbeiter { get; set; }

        public BD_Taetigkeiten TätigkeitFahrzeug { get; set; }

        public BD_Taetigkeiten TätigkeitTour { get; set; }        

        public BD_Sonderfahrten Sonderfahrt { get; set; }

        public List<BD_Lieferscheine> Lieferscheine { get; set; }

        public List<BD_Beladefotos> Beladefotos { get; set; }

        /// <summary>
        /// Holds longs to match BD_Lieferscheine.Id, while BeladefotosLoeschen holds ints to match
        /// BD_Beladefotos.Id.
        /// </summary>
        public List<long> LieferscheineLoeschen { get; set; }

        public List<int> BeladefotosLoeschen { get; set; }

        public List<FileUpload> BeladefotoLoeschenDateien { get; set; }

        public List<FileUpload> BeladefotoNeuDateien { get; set; }

        public bool BDTourAbgeschlossen { get; set; }
    }
}
