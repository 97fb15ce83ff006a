/*
 * An Image subclass adding a UseCache flag that notifies listeners only when its value changes.
 */
using Xamarin.Forms;

namespace TwitterFollowers.Views
{
    public class CircleImage : Image
    {
        bool _useCache;

		public bool UseCache
		{
			get { return _useCache; }
			set
			{
				if (_useCache == value)
					return;

				_useCache = value;
				OnPropertyChanged(nameof(UseCache));
			}
		}
    }
}
