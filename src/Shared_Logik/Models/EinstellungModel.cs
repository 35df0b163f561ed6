/*
 * A SQLite row keyed by a string Id that stores an int value and a string value.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class EinstellungModel
    {
        [PrimaryKey]
        public string Id { get; set; }

        public int Wert { get; set; }
        
        public string WertString { get; set; }
    }
}
