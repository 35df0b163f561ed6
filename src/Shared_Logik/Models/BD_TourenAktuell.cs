/*
 * A plain pair of a BDTourId and its Tourname.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class BD_TourenAktuell
    {
        public int BDTourId { get; set; }

        public string Tourname { get; set; }
    }
}
