/*
 * Stores a user row in SQLite, keyed by Username, with a sign-in token, an employee id, and a
 * first and last name.
 */
using SQLite;

namespace Shared_Logik.Models
{
    public class UserModel
    {
        [PrimaryKey]
        public string Username { get; set; }

        public string SignInToken { get; set; }

        public int MitarbeiterId { get; set; }



        public string Vorname { get; set; }

        public string Nachname { get; set; }


    }
}
