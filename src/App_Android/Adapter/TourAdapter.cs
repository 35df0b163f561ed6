using Android.Content;
using Shared_Logik.Models;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    public class TourAdapter : NamenAdapter<SD_Touren>
    {
        public TourAdapter(Context context, int textViewResourceId, IList<SD_Touren> touren) : base(context, textViewResourceId, touren)
        {
        }

        protected override string GetName(SD_Touren item)
        {
            return item?.Tourname;
        }

        /// <summary>
        /// Replaces the adapter's tours with the given ones; the list is copied first, so it may be
        /// the one the adapter was built with.
        /// </summary>
        public void ChangeList(IList<SD_Touren> touren)
        {
            var neueTouren = new List<SD_Touren>(touren);
            Clear();
            foreach (var tour in neueTouren)
                Add(tour);
        }
    }
}
