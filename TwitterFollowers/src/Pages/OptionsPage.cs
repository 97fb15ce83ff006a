/*
 * Builds a settings screen with no toolbar, laid out as a form-style table of four sections that
 * each hold a single button cell. Each cell's command is bound by property name to the
 * OptionsViewModel set as binding context, so tapping a cell runs that view model's MyOrders,
 * Rate, ContactUs or Logout command. The page itself holds no logic of its own.
 */
using TwitterFollowers.ViewModels;
using TwitterFollowers.Views;
using Xamarin.Forms;

namespace TwitterFollowers.Pages
{
    public class OptionsPage : BasePage
    {
        /// <summary>
        /// Always false for this page.
        /// </summary>
        public override bool ShowToolbar
        {
            get
            {
                return false;
            }
        }

        public OptionsPage()
        {            
            // The cells below bind to command names on this view model, so renaming MyOrders,
            // Logout, Rate or ContactUs there leaves the matching cell with no command and no
            // error.
            this.BindingContext = new OptionsViewModel();

            var buyMoreCell = new ButtonCell
            {
                Text = "Show my Orders",
            };
            // buyMoreCell is the "Show my Orders" button and binds the MyOrders command.
            buyMoreCell.SetBinding(ButtonCell.CommandProperty, new Binding("MyOrders"));

            var logoutCell = new ButtonCell
            {
                Text = "Logout",
            };
            logoutCell.SetBinding(ButtonCell.CommandProperty, new Binding("Logout"));

            // The label is built from App.Name once, at construction.
            var rateUsCell = new ButtonCell
            {
                Text = "Rate " + App.Name,
            };
            rateUsCell.SetBinding(ButtonCell.CommandProperty, new Binding("Rate"));

            var contactUsCell = new ButtonCell
            {
                Text = "Contact Us",
            };
            contactUsCell.SetBinding(ButtonCell.CommandProperty, new Binding("ContactUs"));

            // The last section has no title, which sets the logout cell apart from the titled
            // sections above it.
            var tableView = new TableView
            {
                BackgroundColor = Color.Transparent,                
                VerticalOptions = LayoutOptions.FillAndExpand,
                Root = new TableRoot
                {
                    new TableSection("My Orders")
                    {
                        buyMoreCell,
                    },
                    new TableSection("Rate Us")
                    {
                        rateUsCell,
                    },
                    
                    new TableSection("Support and Suggestions")
                    {
                        contactUsCell,
                    },
                    new TableSection
                    {
                        logoutCell,
                    }
                },
                Intent = TableIntent.Form
            };                       

            Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 15,
                Children =
                {
                    tableView
                }
            };

            Title = "Settings";
        }
    }
}
