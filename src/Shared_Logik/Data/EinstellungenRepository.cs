/*
 * Looks up EinstellungModel rows in SQLite by their string Id and returns the default when none
 * match; table setup and writes come from RepositoryBase.
 */
using System.Linq;
using Shared_Logik.Models;
using SQLite;

namespace Shared_Logik.Data
{
    internal class EinstellungenRepository : RepositoryBase<EinstellungModel>
    {
        public EinstellungenRepository(SQLiteConnection connection)
            : base(connection)
        {

        }

        public EinstellungModel Get(string datakey)
        {
            return TableQuery.FirstOrDefault(d => d.Id == datakey);

        }

    }
}
