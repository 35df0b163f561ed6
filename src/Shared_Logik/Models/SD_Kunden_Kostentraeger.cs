/*
 * A plain record that ties a Name and Kostentraeger to KundenBereichId and KundenAnschriftId, with
 * a ShowEinheiten flag that BD_Touren.Einheiten may depend on.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class SD_Kunden_Kostentraeger
    {
        public SD_Kunden_Kostentraeger()
        { 
        }

        public int Id { get; set; }

        public int KundenBereichId { get; set; }

        public int KundenAnschriftId { get; set; }

        public string Name { get; set; }

        public string Kostentraeger { get; set; }

        public bool ShowEinheiten { get; set; }
    }
}
