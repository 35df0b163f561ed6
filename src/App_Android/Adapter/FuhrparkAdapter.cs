using Android.Content;
using Shared_Logik.Models;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    /// <summary>
    /// Vehicles by number plate; the auto-complete field filters them by SD_Fuhrpark.ToString, the
    /// plate as well.
    /// </summary>
    public class FuhrparkAdapter : NamenAdapter<SD_Fuhrpark>
    {
        public FuhrparkAdapter(Context context, int textViewResourceId, IList<SD_Fuhrpark> fahrzeuge) : base(context, textViewResourceId, fahrzeuge)
        {
        }

        protected override string GetName(SD_Fuhrpark item)
        {
            return item?.Kennzeichen;
        }
    }
}
