/*
 * Reads UserModel rows from the base repository's table query, either by username or by taking
 * whichever row comes first.
 */
using Shared_Logik.Models;
using SQLite;
using System;
using System.Linq;

namespace Shared_Logik.Data
{
    class UserModelRepository : RepositoryBase<UserModel>
    {
        public UserModelRepository(SQLiteConnection connection) : base(connection)
        {
            
        }

        public UserModel Get(string username)
        {
            // Returns null when no stored username matches.
            return TableQuery.FirstOrDefault(u => u.Username.Equals(username));
        }

        public UserModel GetFirst()
        {
            // With no ordering given, which row comes first is left to SQLite; an empty table
            // gives null.
            return TableQuery.FirstOrDefault();
        }
    }
}
