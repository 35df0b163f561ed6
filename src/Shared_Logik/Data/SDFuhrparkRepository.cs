/*
 * Looks up SD_Fuhrpark rows in SQLite by their integer id and returns the default when none match;
 * table setup and writes come from RepositoryBase.
 */
using System.Linq;
using Shared_Logik.Models;
using SQLite;

namespace Shared_Logik.Data
{
    internal class SDFuhrparkRepository : RepositoryBase<SD_Fuhrpark>
    {
        public SDFuhrparkRepository(SQLiteConnection connection)
            : base(connection)
        {

        }

        public SD_Fuhrpark Get(int id)
        {
            return TableQuery.FirstOrDefault(kfz => kfz.Id == id);
        }
    }
}
