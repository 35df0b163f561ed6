/*
 * A record with an Id and a Typname that also holds a collection of SD_Taetigkeiten.
 */
using System.Collections.Generic;
using SQLite;

namespace Shared_Logik.Models
{
    public class SD_Taetigkeiten_Typ
    {
        /// <summary>
        /// Starts the collection as an empty HashSet, so adding to it needs no null check and an
        /// entry added twice is stored once.
        /// </summary>
        public SD_Taetigkeiten_Typ()
        {
            this.SD_Taetigkeiten = new HashSet<SD_Taetigkeiten>();
        }

        public int Id { get; set; }

        public string Typname { get; set; }

        public virtual ICollection<SD_Taetigkeiten> SD_Taetigkeiten { get; set; }
    }
}
