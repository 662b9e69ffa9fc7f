using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BravoVo.Droid
{
    /// <summary>
    /// The main screen: starts Forms and shows the app with its main page.
    /// </summary>
    [Activity(Theme = "@style/Theme.Companion", Label = "@string/app_name")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.SetFlags("FastRenderers_Experimental");
            Forms.Init(this, bundle);
            LoadApplication(new App(false));
        }
    }
}
