using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace App_Android.Adapter
{
    /// <summary>
    /// ArrayAdapter whose rows, in the list and in the drop-down, are plain text views with the
    /// item's name. The resource id given to the constructor is not inflated.
    /// </summary>
    public abstract class NamenAdapter<T> : ArrayAdapter<T> where T : class
    {
        protected NamenAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects)
        {
        }

        protected abstract string GetName(T item);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return ErzeugeView(position, convertView);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return ErzeugeView(position, convertView);
        }

        protected virtual T GetEintrag(int position)
        {
            return GetItem(position);
        }

        private View ErzeugeView(int position, View convertView)
        {
            TextView view = convertView as TextView ?? new TextView(Context);
            view.Text = GetName(GetEintrag(position));
            return view;
        }
    }
}
