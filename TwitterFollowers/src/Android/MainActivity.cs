/*
 * The launcher activity: starts Xamarin.Forms and loads the app.
 */
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace TwitterFollowers.Droid
{
    public class MainActivity : FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
