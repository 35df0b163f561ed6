/*
 * A SQLite row whose ToString shows the Kennzeichen, with a nullable KmStand and Status.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class SD_Fuhrpark
    {
        public SD_Fuhrpark()
        {
        }

        /// <summary>
        /// The key has no AutoIncrement, so the caller must set Id before inserting.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        public string Kfz_Kostenstelle { get; set; }

        public string Kennzeichen { get; set; }

        public int KfzTyp_Id { get; set; }

        public int? KmStand { get; set; }

        public bool? Status { get; set; }

        /// <summary>
        /// Lets list and picker controls show the Kennzeichen, which is null when unset.
        /// </summary>
        public override string ToString()
        {
            return Kennzeichen;
        }
    }
}
