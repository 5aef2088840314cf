/*
 * Shows each barcode array from the view model as a row with name, count and a partner line. It
 * reads the view model's BarcodeArrays on every call, so the row count follows that list.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TaldeLio.Core.Model;
using TaldeLio.Core.ViewModel;

namespace TaldeLio.Android.Adapters
{
    public class BarcodeArrayAdapter : BaseAdapter<BarcodeArray>
    {
        private readonly BarcodeArrayViewModel _model;
        private readonly Activity _context;

        public BarcodeArrayAdapter(Activity context, BarcodeArrayViewModel model)
        {
            _model = model;
            _context = context;
        }

        public override BarcodeArray this[int position] => _model.BarcodeArrays[position];

        public override int Count => _model.BarcodeArrays.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            BarcodeArray item = this[position];

            if (convertView == null)
            {
                // A row view is inflated only when none is offered for reuse; either way all three
                // texts are rewritten.
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.BarcodeArrayView, null);
            }

            TextView name = convertView.FindViewById<TextView>(Resource.Id.nameTextView);
            TextView partner = convertView.FindViewById<TextView>(Resource.Id.secondaryTextView);
            TextView count = convertView.FindViewById<TextView>(Resource.Id.countTextView);

            name.Text = item.Name;

            count.Text = item.Count.ToString();

            // With a partner id, the line reads the name, a spaced hyphen, then the id, so name
            // Depot and id 12 give "Depot - 12". A null id shows the localized
            // withoutPartnerButton string.
            partner.Text = item.PartnerId != null 
                ? item.PartnerName + " - " + item.PartnerId 
                : _context.GetString(Resource.String.withoutPartnerButton);

            return convertView;
        }
    }
}
