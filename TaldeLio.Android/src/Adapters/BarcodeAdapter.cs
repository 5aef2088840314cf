/*
 * Binds a list of barcodes to rows showing name, code and count, each with plus and minus buttons.
 * A button press asks the database service to add or take one unit for that code within the list
 * id given at construction. Only when the service returns true does it raise ListChanged with the
 * row position and barcode. The adapter never edits its own list; subscribers decide how to
 * refresh.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;
using TaldeLio.Android.Events;

namespace TaldeLio.Android.Adapters
{
    public class BarcodeAdapter : BaseAdapter<Barcode>
    {
        private List<Barcode> _model;
        private Activity _context;
        private IDbService _dbService;
        private string _listId;
        public event EventHandler<ListChangedEventArgs> ListChanged;

        public BarcodeAdapter(Activity context, List<Barcode> model, IDbService db, string listId)
        {
            _model = model;
            _context = context;
            _dbService = db;
            _listId = listId;
        }

        public override Barcode this[int position] => _model[position];
        public override int Count => _model.Count;
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Barcode item = this[position];

            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.BarcodeRowView, null);

                // Handlers are attached once, when a row view is first inflated. The row is read
                // from the button's Tag at click time, so a recycled view acts on the position it
                // now shows rather than the one it was created for.
                convertView.FindViewById<Button>(Resource.Id.plusBarcodeButton).Click += async (o, e) =>
                {
                    int row = (int)((View)o).Tag;
                    await AddQuantityAsync(this[row].Code, row);
                };

                convertView.FindViewById<Button>(Resource.Id.minusBarcodeButton).Click += async (o, e) =>
                {
                    int row = (int)((View)o).Tag;
                    await MinusQuantityAsync(this[row].Code, row);
                };
            }

            TextView name = convertView.FindViewById<TextView>(Resource.Id.barcodeNameTextView);
            TextView description = convertView.FindViewById<TextView>(Resource.Id.barcodeDescriptionTextView);
            TextView count = convertView.FindViewById<TextView>(Resource.Id.barcodeCountTextView);
            Button buttonPlus = convertView.FindViewById<Button>(Resource.Id.plusBarcodeButton);
            Button buttonMinus = convertView.FindViewById<Button>(Resource.Id.minusBarcodeButton);

            name.Text = item.Name;
            count.Text = item.Count.ToString();
            description.Text = item.Code;

            // Tags are reset on every bind, including reuse, because the click handlers depend on
            // them.
            buttonPlus.Tag = position;
            buttonMinus.Tag = position;

            return convertView;
        }

        private async Task AddQuantityAsync(string code, int position)
        {
            if (await _dbService.AddQuantityAsync(code, _listId))
            {
                OnListChange(position);
            }
        }

        private async Task MinusQuantityAsync(string code, int position)
        {
            if (await _dbService.TakeQuantityAsync(code, _listId))
            {
                OnListChange(position);
            }
        }

        protected virtual void OnListChange(int position)
        {
            // The barcode is read from the list after the database call completes, so it is
            // whatever object sits at that position then.
            ListChanged?.Invoke(this, new ListChangedEventArgs()
            {
                Position = position,
                Barcode = this[position]
            });
        }
    }
}
