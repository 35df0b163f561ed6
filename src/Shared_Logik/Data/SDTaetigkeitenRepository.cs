/*
 * Looks up one SD_Taetigkeiten row by id through the base repository's table query.
 */
using Shared_Logik.Models;
using System.Linq;

namespace Shared_Logik.Data
{
    class SDTaetigkeitenRepository : RepositoryBase<SD_Taetigkeiten>
    {
        public SDTaetigkeitenRepository(SQLite.SQLiteConnection connection) : base(connection)
        {

        }

        public SD_Taetigkeiten Get(int id)
        {
            // Returns null when no row has that id.
            return TableQuery.FirstOrDefault(t => t.Id == id);
        }
    }
}
