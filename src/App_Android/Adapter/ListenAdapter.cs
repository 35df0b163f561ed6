using Android.Content;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    /// <summary>
    /// Shows the given list itself, not a copy, so entries added to or removed from it are shown at
    /// the next layout.
    /// </summary>
    public abstract class ListenAdapter<T> : NamenAdapter<T> where T : class
    {
        private IList<T> _liste;

        protected ListenAdapter(Context context, int textViewResourceId, IList<T> liste) : base(context, textViewResourceId, liste)
        {
            _liste = liste;
        }

        public override int Count => _liste.Count;

        protected override T GetEintrag(int position)
        {
            return _liste[position];
        }

        public void ChangeList(IList<T> liste)
        {
            _liste = liste;
            NotifyDataSetChanged();
        }
    }
}
