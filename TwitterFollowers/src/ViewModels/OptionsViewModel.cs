/*
 * Backs an options screen with four commands. One writes a support e-mail with device and app
 * details and opens it through a mailto URI. One opens this app's store listing, one goes back to
 * the root of the navigation stack, and one pushes the orders page. Each command property builds a
 * new Command every time it is read.
 */
using System;
using System.Text;
using System.Windows.Input;
using Android.Content;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.Pages;
using TwitterFollowers.Shared.Services;
using Xamarin.Forms;

namespace TwitterFollowers.ViewModels
{
    public class OptionsViewModel : BaseViewModel
    {
        public ICommand ContactUs => new Command(() =>
        {
            var body = new StringBuilder();

            // The block between the dashed lines holds the device id, platform and app version,
            // and the user is asked to keep it and write below it.
            var devInfo = DependencyService.Get<IDeviceInfoService>();
            body.AppendLine("-----------------------------------------");
            body.AppendLine("* Do not remove this data *");
            body.AppendLine($"UID: {devInfo.DeviceId}");
            body.AppendLine($"OS: {Device.OnPlatform<OS>(OS.iOS, OS.Android, OS.WP).ToString()}");
            body.AppendLine($"App: {devInfo.PackageName} ({devInfo.AppVersion})");
            body.AppendLine("-----------------------------------------");

            body.AppendLine();
            body.Append("Your message here...");

            string emailBody = body.ToString();

            string subject = "Support";
            // Subject and body are escaped as URI data so that spaces, line breaks and reserved
            // characters survive inside the mailto query.
            Device.OpenUri(new
                Uri($"mailto:{App.SupportEmail}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(emailBody)}"));
        });

        public ICommand Rate => new Command(() =>
        {
            // A market URI with this app's package name opens its listing in the store app,
            // launched from the Forms context.
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + Forms.Context.PackageName));
            intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.ClearWhenTaskReset | ActivityFlags.MultipleTask);
			Forms.Context.StartActivity(intent);
		});

        public ICommand Logout => new Command(async () =>
        {
            // Logging out here only pops to the root page, and this command clears no stored
            // state.
            await (Application.Current as App).NavigationPage.PopToRootAsync();
        });

        public ICommand MyOrders => new Command(async () =>
        {
            await (Application.Current as App).NavigationPage.PushAsync(new OrdersStatusPage());
        });
    }
}
