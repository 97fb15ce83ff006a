/*
 * Declares the bindable settings of a gallery view: a command for tapped items, a command for
 * loading more, and whether it shows likes or comments. Each is a BindableProperty with a null or
 * Likes default and OneWay binding. Each setter skips a write of an equal value before it stores
 * the value and notifies.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace TwitterFollowers.Shared.Views
{
	public class ImageGallery : View
	{
		/// <summary>
		/// OneWay: values flow from the bound source into the view only.
		/// </summary>
		public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create("ItemTappedCommand",
										typeof(ICommand),
										typeof(ImageGallery),
										null,
										BindingMode.OneWay);

		/// <summary>
		/// Through the SelectMediaPage binding, this holds SelectMediaViewModel.MediaSelected.
		/// </summary>
		public ICommand ItemTappedCommand
		{
			get { return (ICommand)GetValue(ItemTappedCommandProperty); }
			set
			{
                if (ItemTappedCommand == value)
					return;

                SetValue(ItemTappedCommandProperty, value);
				OnPropertyChanged("ItemTappedCommand");
			}
		}

		public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create("LoadMoreCommand",
										typeof(ICommand),
										typeof(ImageGallery),
										null,
										BindingMode.OneWay);

		public ICommand LoadMoreCommand
		{
			get { return (ICommand)GetValue(LoadMoreCommandProperty); }
			set
			{
				if (LoadMoreCommand == value)
					return;

				SetValue(LoadMoreCommandProperty, value);
				OnPropertyChanged("LoadMoreCommand");
			}
		}

		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource",
										typeof(IEnumerable),
										typeof(ImageGallery),
										null,
										BindingMode.OneWay);

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set
			{
				if (ItemsSource == value)
					return;

				SetValue(ItemsSourceProperty, value);
				OnPropertyChanged("ItemsSource");
			}
		}

		/// <summary>
		/// Chooses which kind of engagement the gallery shows; Likes is the registered default.
		/// </summary>
		public enum DisplayTypes
		{
			Likes,
			Comments
		}

		public static readonly BindableProperty DisplayTypeProperty = BindableProperty.Create("DisplayType",
			typeof(DisplayTypes),
			typeof(ImageGallery),
			DisplayTypes.Likes,
			BindingMode.OneWay);

		public DisplayTypes DisplayType
		{
			get { return (DisplayTypes)GetValue(DisplayTypeProperty); }
			set
			{
				if (DisplayType == value)
					return;

				SetValue(DisplayTypeProperty, value);
				OnPropertyChanged("DisplayType");
			}
		}

	}
}
