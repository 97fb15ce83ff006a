/*
 * Backs the login screen and prefills Username from the remembered-username setting. The Login
 * command looks the name up on Instagram through App.WebClient, stores the result in
 * App.CurrentUser, and pushes a ConfirmPage. That page's ConfirmViewModel carries the profile
 * name, picture and three counts as strings. ConfirmViewModel's Confirm later saves the name under
 * the same setting key, so the next LoginViewModel starts with it filled in.
 */
using TwitterFollowers.Pages;
using TwitterFollowers.Shared.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using TwitterFollowers.DTO.Enums;

namespace TwitterFollowers.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved once in the constructor.
        /// </summary>
        ISettingsService settingsService;

        public LoginViewModel()
        {
            settingsService = DependencyService.Get<ISettingsService>();
            // Defaults to null when no name has been saved, leaving the field empty.
            Username = settingsService.GetSetting<string>(AppSetting.RememberedUsername, null);
        }

        private string _username;
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                if (_username == value)
                    return;

                _username = value;
                OnPropertyChanged("Username");
                PropertyHasChanged("Username");
            }
        }

        /// <summary>
        /// Login drives IsBusy, not this flag.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (_isLoading == value)
                    return;

                _isLoading = value;
                OnPropertyChanged("IsLoading");
                PropertyHasChanged("IsLoading");
            }
        }
        
        
		#region Commands

        public ICommand Login
        {
            get
            {
                // Each read of Login builds a new Command.
                return new Command(async () =>
                {
                    IsBusy = true;
                    try
                    {
                        // Catches only null or empty input; a whitespace-only name still goes to
                        // the lookup. Busy is cleared before the alert and the method returns
                        // without any network call.
                        if (string.IsNullOrEmpty(Username))
                        {
                            IsBusy = false;
                            await Application.Current.MainPage.DisplayAlert("Error", "You have to enter your Instagram username", "OK");
                            return;
                        }
                        // The provider is fixed to Instagram. Info1Int becomes Posts, Info2Int
                        // Followers and Info3Int Following, e.g. an Info2Int of 1500 shows as
                        // "1500".
                        var info = await App.WebClient.GetInfo(Provider.InstagramFollowers, Username);
                        // Stored app-wide before the confirm page is pushed.
                        App.CurrentUser = info;
                        var page = new ConfirmPage();
                        page.BindingContext = new ConfirmViewModel
                        {
                            Username = info.UsernameOrId,
                            Posts = info.Info1Int.ToString(),
                            Followers = info.Info2Int.ToString(),
                            Following = info.Info3Int.ToString(),
                            ProfilePicUrl = info.PictureUrl
                        };
                        // Pushes onto the App's NavigationPage, not Application.MainPage.
                        await ((App.Current as App).NavigationPage).PushAsync(page);
                    }
                    catch
                    {
                        // Any failure in the lookup or the push ends here. The alert is not
                        // awaited, so the reset below runs at once.
                        IsBusy = false;
                        Application.Current.MainPage.DisplayAlert("Error", "Cannot verify your username. Please check your username and your connectivity", "OK");
                    }
                    // Reached after both success and the catch; only the empty-name return skips
                    // it.
                    IsBusy = false;
                });
            }
        }
        #endregion
    }
}
