/*
 * Activities shown by name as NamenAdapter's plain text rows; a null item gives a null name
 * instead of an exception.
 */
using Android.Content;
using Shared_Logik.Models;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    public class TaetigkeitAdapter : NamenAdapter<SD_Taetigkeiten>
    {
        public TaetigkeitAdapter(Context context, int textViewResourceId, IList<SD_Taetigkeiten> taetigkeiten) : base(context, textViewResourceId, taetigkeiten)
        {
        }

        protected override string GetName(SD_Taetigkeiten item)
        {
            return item?.Name;
        }
    }
}
