using Android.Content;
using Shared_Logik.Models;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    /// <summary>
    /// The tour's delivery notes by barcode; GetItemId is the delivery note's Id.
    /// </summary>
    public class LieferscheinAdapter : ListenAdapter<BD_Lieferscheine>
    {
        public LieferscheinAdapter(Context context, int textViewResourceId, IList<BD_Lieferscheine> lieferscheine) : base(context, textViewResourceId, lieferscheine)
        {
        }

        public override long GetItemId(int position)
        {
            return GetEintrag(position).Id;
        }

        protected override string GetName(BD_Lieferscheine item)
        {
            return item?.Barcode;
        }
    }
}
