/*
 * Base of the app's content pages: unless a page turns ShowToolbar off, it gets a "Settings"
 * toolbar item that pushes the options page.
 */
using Xamarin.Forms;

namespace TwitterFollowers.Pages
{
    public class BasePage : ContentPage
    {
        public virtual bool ShowToolbar => true;

        public BasePage()
        {
            if (ShowToolbar)
            {
                ToolbarItems.Add(new ToolbarItem("Settings", null, async () => await (Application.Current as App).NavigationPage.PushAsync(new OptionsPage())));
            }
        }
    }
}
