using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TaldeLio.Core.ViewModel
{
	/// <summary>
	/// Raises PropertyChanged when a property set through SetProperty gets a new value.
	/// </summary>
	public abstract class BaseViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			return true;
		}
	}
}
