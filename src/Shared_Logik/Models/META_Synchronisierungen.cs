/*
 * A SQLite row keyed by a string Id that stores one LetzteAktualisierung DateTime per key.
 */
using SQLite;
using System;

namespace Shared_Logik.Models
{
    public class META_Synchronisierungen
    {
        [PrimaryKey]
        public string Id { get; set; }

        public DateTime LetzteAktualisierung { get; set; }
    }
}
