using Android.Content;
using Shared_Logik.Models;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    /// <summary>
    /// Shows the given list itself, not a copy, so delivery notes added to or removed from it are
    /// shown at the next layout. GetItemId is the delivery note's Id.
    /// </summary>
    public class LieferscheinAdapter : NamenAdapter<BD_Lieferscheine>
    {
        private IList<BD_Lieferscheine> _lieferscheine;

        public LieferscheinAdapter(Context context, int textViewResourceId, IList<BD_Lieferscheine> lieferscheine) : base(context, textViewResourceId, lieferscheine)
        {
            _lieferscheine = lieferscheine;
        }

        public override int Count => _lieferscheine.Count;

        public override long GetItemId(int position)
        {
            return _lieferscheine[position].Id;
        }

        protected override BD_Lieferscheine GetEintrag(int position)
        {
            return _lieferscheine[position];
        }

        protected override string GetName(BD_Lieferscheine item)
        {
            return item?.Barcode;
        }

        public void ChangeList(IList<BD_Lieferscheine> lieferscheine)
        {
            _lieferscheine = lieferscheine;
            NotifyDataSetChanged();
        }
    }
}
