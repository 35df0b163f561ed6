/*
 * A plain record with a Name, an int Typ, a nullable VerwendungsartId and a
 * KundenKostentraegerErfassung flag.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class SD_Taetigkeiten
    {
        public SD_Taetigkeiten()
        { 
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public int Typ { get; set; }

        public bool KundenKostentraegerErfassung { get; set; }

        public int? VerwendungsartId { get; set; }
    }
}
