/*
 * Binds an in-memory list of Lista rows to an Android list view. For each position it reuses the
 * recycled view or inflates the lrelatorio layout, then copies the row's two fields into that
 * layout's two text views.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;


namespace BrileNex
{
    public class ListaAdapter : BaseAdapter<Lista>
    {
        private readonly IList<Lista> _items;
        private readonly Context _context;
        public ListaAdapter(Context context, IList<Lista> items)
        {
            _items = items;
            _context = context;
        }

        /// <summary>
        /// The position itself is the row id, so ids shift whenever items are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];

            View view = convertView;
            // A recycled view already holds both text views, so the layout is inflated only when
            // none is offered; attachToRoot is false because the list adds the view itself.
            if (view == null)
            {
                var inflater = LayoutInflater.FromContext(_context);
                view = inflater.Inflate(Resource.Layout.lrelatorio, parent, false);
            }

            var campo1 = view.FindViewById<TextView>(Resource.Id.caampo1);
            var campo2 = view.FindViewById<TextView>(Resource.Id.caampo2);
            campo1.Text = item.campo1;
            campo2.Text = item.campo2;

            return view;
        }
        public override int Count
        {
            get
            {
                // Any exception while reading the count, such as a null list, is written to the
                // console and the list shows as empty.
                try
                {
                    return _items.Count;
                }
                catch (Exception er)
                {
                    Console.WriteLine(er.Message);
                    return 0;
                }
            }

        }
        public override Lista this[int position]
        {

            get { return _items[position]; }
        }

    }
}
