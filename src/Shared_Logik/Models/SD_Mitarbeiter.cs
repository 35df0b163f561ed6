/*
 * A plain record of a Personalnummer, names, an Email, a bool Status and a MitarbeiterTyp_Id.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class SD_Mitarbeiter
    {
        public int Id { get; set; }

        public string Personalnummer { get; set; }

        public string Vorname { get; set; }

        public string Nachname { get; set; }

        public string Email { get; set; }

        public bool Status { get; set; }

        public int MitarbeiterTyp_Id { get; set; }
    }
}
