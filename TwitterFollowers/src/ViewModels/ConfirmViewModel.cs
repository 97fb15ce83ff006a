/*
 * Holds the profile fields shown on the confirm page, all as strings that LoginViewModel fills in
 * once. Confirm saves the username as remembered, then asks whether to buy followers or likes. It
 * pushes either an OrderPage with an OrderViewModel for Instagram and this username, or a
 * SelectMediaPage with a fresh SelectMediaViewModel. Logout pops the navigation stack back to its
 * root page.
 */
using TwitterFollowers.Pages;
using TwitterFollowers.Shared.Services;
using System;
using System.Windows.Input;
using TwitterFollowers.DTO.Enums;
using Xamarin.Forms;

namespace TwitterFollowers.ViewModels
{
    public class ConfirmViewModel : BaseViewModel
    {
        private string _username;
        public string Username
        {
            get
            {
                return _username;
            }
            // Like every setter here, it skips equal values so bindings are told only of real
            // changes.
            set
            {
                if (_username == value)
                    return;

                _username = value;
                OnPropertyChanged("Username");
                PropertyHasChanged("Username");
            }
        }

        private string _posts;
        public string Posts
        {
            get
            {
                return _posts;
            }
            set
            {
                if (_posts == value)
                    return;

                _posts = value;
                OnPropertyChanged("Posts");
                PropertyHasChanged("Posts");
            }
        }

        private string _followers;
        public string Followers
        {
            get
            {
                return _followers;
            }
            set
            {
                if (_followers == value)
                    return;

                _followers = value;
                OnPropertyChanged("Followers");
                PropertyHasChanged("Followers");
            }
        }

        private string _following;
        public string Following
        {
            get
            {
                return _following;
            }
            set
            {
                if (_following == value)
                    return;

                _following = value;
                OnPropertyChanged("Following");
                PropertyHasChanged("Following");
            }
        }

        /// <summary>
        /// Filled from the fetched profile's PictureUrl.
        /// </summary>
        private string _profilePicUrl;
        public string ProfilePicUrl
        {
            get
            {
                return _profilePicUrl;
            }
            set
            {
                if (_profilePicUrl == value)
                    return;

                _profilePicUrl = value;
                OnPropertyChanged("ProfilePicUrl");
                PropertyHasChanged("ProfilePicUrl");
            }
        }

        #region Commands

        public ICommand Confirm
        {
            get
            {
                // Each read of Confirm builds a new Command.
                return new Command(async () =>
                {
                    var settingsService = DependencyService.Get<ISettingsService>();
                    // Saved before the user chooses, so the name stays remembered even if the
                    // choice is dismissed; LoginViewModel reads this key when it is next
                    // constructed.
                    settingsService.AddOrUpdateSetting(AppSetting.RememberedUsername, Username);
                    var result = await Application.Current.MainPage.DisplayActionSheet("What do you want to buy?", null, null, "Followers", "Likes");
                    // Only the exact text "Followers" picks the order page and "Likes" the media
                    // page; a dismissal pushes nothing.
                    if (result == "Followers")
                    {
                        var page = new OrderPage();
                        // OrderPage loads its products from this context when it appears, so it
                        // must be set before the push.
                        page.BindingContext = new OrderViewModel(Provider.InstagramFollowers)
                        {
                            Username = this.Username
                        };
                        await ((App.Current as App).NavigationPage).PushAsync(page);
                    }
                    else if (result == "Likes")
                    {
                        var page = new SelectMediaPage();
                        // The media view model gets no username from here.
                        page.BindingContext = new SelectMediaViewModel();
                        await ((App.Current as App).NavigationPage).PushAsync(page);
                    }
                });
            }
        }

        public ICommand Logout
        {
            get
            {
                return new Command(async () =>
                {                    
                    // Returns to the first page on the App's navigation stack without clearing the
                    // remembered username.
                    await ((App.Current as App).NavigationPage).PopToRootAsync();
                });
            }
        }
        
        #endregion
    }
}
