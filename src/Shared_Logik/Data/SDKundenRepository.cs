/*
 * Looks up one SD_Kunden_Kostentraeger row by id through the base repository's table query.
 */
using Shared_Logik.Models;
using System.Linq;

namespace Shared_Logik.Data
{
    class SDKundenRepository : RepositoryBase<SD_Kunden_Kostentraeger>
    {
        public SDKundenRepository(SQLite.SQLiteConnection connection) : base(connection)
        {

        }

        public SD_Kunden_Kostentraeger Get(int id)
        {
            // Returns null when no row has that id.
            return TableQuery.FirstOrDefault(k => k.Id == id);
        }
    }
}
