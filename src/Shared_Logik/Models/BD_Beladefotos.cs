/*
 * A plain record that names a photo and its Beschreibung and points to its BD_Touren entry by id.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class BD_Beladefotos
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Beschreibung { get; set; }

        public int BD_Touren_Id { get; set; }
    }
}
