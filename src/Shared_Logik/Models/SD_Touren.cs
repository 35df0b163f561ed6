/*
 * A plain record of a Tourname, a Keyfaktor_Id, a nullable KundenKostentraeger_Id and seven
 * independent flags AT_Mo through AT_So. It also keeps a nullable Arbeitsbeginn and the flags
 * Status, Abrechnungsrelavant, FotoErforderlich and ArbeitszeitErforderlich.
 */
using System;
using SQLite;

namespace Shared_Logik.Models
{
    public class SD_Touren
    {
        public SD_Touren()
        { 
        }

        public int Id { get; set; }

        public string Tourname { get; set; }

        public int Keyfaktor_Id { get; set; }

        public int? KundenKostentraeger_Id { get; set; }

        public string Beschreibung { get; set; }

        public bool AT_Mo { get; set; }

        public bool AT_Di { get; set; }

        public bool AT_Mi { get; set; }

        public bool AT_Do { get; set; }

        public bool AT_Fr { get; set; }

        public bool AT_Sa { get; set; }

        public bool AT_So { get; set; }

        public TimeSpan? Arbeitsbeginn { get; set; }

        public bool Status { get; set; }

        public bool Abrechnungsrelavant { get; set; }

        public bool FotoErforderlich { get; set; }

        public bool ArbeitszeitErforderlich { get; set; }
    }
}
