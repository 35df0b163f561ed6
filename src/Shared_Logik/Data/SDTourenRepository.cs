/*
 * Reads tour definitions from SQLite. GetByKundenIdUndTag returns those of one customer that are
 * scheduled on a given weekday; Get returns one tour by Id, or null if none matches.
 */
using Shared_Logik.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared_Logik.Data
{
    class SDTourenRepository : RepositoryBase<SD_Touren>
    {
        public SDTourenRepository(SQLite.SQLiteConnection connection) : base(connection)
        {

        }

        public SD_Touren Get(int id)
        {
            return TableQuery.FirstOrDefault(t => t.Id == id);
        }

        /// <summary>
        /// The customer's tour definitions whose weekday flag is set for the given day.
        /// </summary>
        public IList<SD_Touren> GetByKundenIdUndTag(int kundenId, DayOfWeek tag)
        {
            // Filters by customer in the query, then by weekday in memory on the loaded list.
            var touren = TableQuery.Where(t => t.KundenKostentraeger_Id == kundenId).ToList();
            switch (tag)
            {
                case DayOfWeek.Monday: return touren.Where(t => t.AT_Mo).ToList();
                case DayOfWeek.Tuesday: return touren.Where(t => t.AT_Di).ToList();
                case DayOfWeek.Wednesday: return touren.Where(t => t.AT_Mi).ToList();
                case DayOfWeek.Thursday: return touren.Where(t => t.AT_Do).ToList();
                case DayOfWeek.Friday: return touren.Where(t => t.AT_Fr).ToList();
                case DayOfWeek.Saturday: return touren.Where(t => t.AT_Sa).ToList();
                // Only Sunday remains for the default case.
                default: return touren.Where(t => t.AT_So).ToList();
            }
        }
    }
}
