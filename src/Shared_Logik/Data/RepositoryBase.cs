/*
 * Provides the shared SQLite table handling for one row type. The constructor creates the table
 * for T if it does not exist. Writes go through Insert, Update, Delete or DeleteAll, each followed
 * by Commit, and subclasses build their filtered lookups on TableQuery.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Shared_Logik.Data
{
    internal abstract class RepositoryBase<T> where T : new()
    {
        private readonly SQLiteConnection _connection;

        public RepositoryBase(SQLiteConnection connection)
        {
            _connection = connection;
            _connection.CreateTable<T>(CreateFlags.None);
        }

        /// <summary>
        /// Builds a new query on each access; subclass Get methods run FirstOrDefault on it.
        /// </summary>
        protected TableQuery<T> TableQuery => _connection.Table<T>();

        /// <summary>
        /// Dropping the table discards every stored row before the empty table is recreated.
        /// </summary>
        public void RecreateTable()
        {
            _connection.DropTable<T>();
            _connection.CreateTable<T>();
        }

        public void Create(T model)
        {
            _connection.Insert(model);
            _connection.Commit();
        }

        public void Update(T model)
        {
            _connection.Update(model);
            _connection.Commit();
        }

        public void Delete(T model)
        {
            _connection.Delete(model);
            _connection.Commit();
        }

        public void DeleteAll()
        {
            _connection.DeleteAll<T>();
            _connection.Commit();
        }

        public IList<T> Get()
        {
            return _connection.Table<T>().ToList();
        }
    }
}
