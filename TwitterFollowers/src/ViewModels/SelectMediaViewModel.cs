/*
 * Supplies the command that runs when a gallery item is tapped. It pushes an order page for the
 * Instagram provider, filled in with the tapped media's Code as the username.
 */
using System;
using System.Windows.Input;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Pages;
using Xamarin.Forms;

namespace TwitterFollowers.ViewModels
{
	public class SelectMediaViewModel : BaseViewModel
	{

		public SelectMediaViewModel()
		{
		}

		public ICommand MediaSelected
		{
			get
			{
				return new Command(async args =>
                {
                    // The command parameter is the tapped item, expected to be a MediaResponse.
                    var media = args as MediaResponse;
                    if (media != null)
                    {
                        // Uses the navigation page that App exposes for the push.
                        var navigation = (Application.Current as App).NavigationPage;

                        var orderPage = new OrderPage();
                        orderPage.BindingContext =
                            new OrderViewModel(Provider.InstagramLikes)
                            {
                                Username = media.Code
                            };

                        await navigation.PushAsync(orderPage);
                    }
                });
			}
		}

	}
}
