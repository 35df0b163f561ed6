/*
 * Looks up META_Synchronisierungen rows in SQLite by their string Id and returns the default when
 * none match; table setup and writes come from RepositoryBase.
 */
using System.Linq;
using Shared_Logik.Models;
using SQLite;

namespace Shared_Logik.Data
{
    internal class METASynchronisierungenRepository : RepositoryBase<META_Synchronisierungen>
    {
        public METASynchronisierungenRepository(SQLiteConnection connection)
            : base(connection)
        {

        }

        public META_Synchronisierungen Get(string datakey)
        {
            return TableQuery.FirstOrDefault(d => d.Id == datakey);

        }

    }
}
