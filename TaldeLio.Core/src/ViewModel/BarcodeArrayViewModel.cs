/*
 * Holds a list of BarcodeArray summaries for a view. The constructor stores the given list as it
 * is, and later assignments go through SetProperty.
 */
using System.Collections.Generic;
using TaldeLio.Core.Model;

namespace TaldeLio.Core.ViewModel
{
	public class BarcodeArrayViewModel : BaseViewModel
	{
		#region Variables

		private List<BarcodeArray> _barcodeArrays;

		#endregion

		#region Ctor

		public BarcodeArrayViewModel(List<BarcodeArray> list)
		{
			_barcodeArrays = list;
		}
		#endregion

		#region Properties

		public List<BarcodeArray> BarcodeArrays
		{
			get => _barcodeArrays;
			set => SetProperty(ref _barcodeArrays, value);
		}

		#endregion
	}
}
