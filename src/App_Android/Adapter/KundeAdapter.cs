/*
 * Customers and cost carriers shown by name as NamenAdapter's plain text rows, in the list and in
 * the drop-down alike.
 */
using Android.Content;
using Shared_Logik.Models;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    public class KundeAdapter : NamenAdapter<SD_Kunden_Kostentraeger>
    {
        public KundeAdapter(Context context, int textViewResourceId, IList<SD_Kunden_Kostentraeger> kunden) : base(context, textViewResourceId, kunden)
        {
        }

        protected override string GetName(SD_Kunden_Kostentraeger item)
        {
            return item?.Name;
        }
    }
}
