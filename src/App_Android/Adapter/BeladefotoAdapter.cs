using Android.Content;
using Shared_Logik.Models;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    /// <summary>
    /// The tour's loading photos by file name; GetItemId is the photo's Id, as RemoveBeladefoto
    /// needs.
    /// </summary>
    public class BeladefotoAdapter : ListenAdapter<BD_Beladefotos>
    {
        public BeladefotoAdapter(Context context, int textViewResourceId, IList<BD_Beladefotos> beladefotos) : base(context, textViewResourceId, beladefotos)
        {
        }

        public override long GetItemId(int position)
        {
            return GetEintrag(position).Id;
        }

        protected override string GetName(BD_Beladefotos item)
        {
            return item?.Name;
        }
    }
}
