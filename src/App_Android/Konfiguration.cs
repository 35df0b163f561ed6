/*
 * Holds shared constants for the Android app (time formats, storage keys and photo names) and
 * opens the SQLite database file in the user's profile folder.
 */
using System;

namespace App_Android
{
    class Konfiguration
    {
        /// <summary>
        /// The escaped colon suits TimeSpan formats, where literal characters must be escaped; a
        /// span of 8.5 hours prints as 08:30.
        /// </summary>
        public const string TIMEFORMAT_TIME = "hh\\:mm"; 
        /// <summary>
        /// Uses the DateTime 24-hour clock, so 14:05 prints as 14:05 rather than 02:05.
        /// </summary>
        public const string TIMEFORMAT_DATETIME = "HH:mm";
        private const string DATABASENAME = "torrarix.sqlite";

        public static SQLite.SQLiteConnection GetSQLiteConnection()
        {
            var sqliteFilename = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), DATABASENAME);

            // Each call opens a new connection to the same file.
            return new SQLite.SQLiteConnection(sqliteFilename, true);
        }

        public const string AKTUELLETOUR = "AktuelleTour";
        public const string AKTUELLEPERSONALZEIT = "AktuellePersonalzeit";
        public const string FOTO_ORDNERNAME = "TorraRixApp";
        public const string FOTO_NAME_REKLAMATION = "Reklamation";
        public const string FOTO_NAME_BELADEN = "Beladung";
    }
}
