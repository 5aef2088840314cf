/*
 * Shows partners as rows of name and code, with a row's id equal to its position.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TaldeLio.Core.Model;
using System.Collections.Generic;
using TaldeLio.Core.ViewModel;

namespace TaldeLio.Android.Adapters
{
    public class PartnerArrayAdapter : BaseAdapter<Partner>
    {
        List<Partner> _list;
        Activity _context;

        public PartnerArrayAdapter(Activity context, List<Partner> list)
        {
            // The caller's list is kept by reference, so changes the caller makes to it appear at
            // the next redraw without a new adapter.
            _list = list;
            _context = context;
        }

        public override Partner this[int position] => _list[position];

        public override int Count => _list.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Partner item = this[position];

            if (convertView == null)
            {
                // Inflation happens only when there is no reusable view; both texts are set on
                // every bind.
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.PartnerRowView, null);
            }

            TextView name = convertView.FindViewById<TextView>(Resource.Id.partnerNameTextView);
            TextView code = convertView.FindViewById<TextView>(Resource.Id.partnerIdTextView);

            name.Text = item.Name;
            code.Text = item.Code;

            return convertView;

        }
    }
}
