/*
 * Splash-themed launcher activity, kept out of history and fixed to portrait, that names
 * MainActivity as its startup target before running the inherited startup logic.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Com.Mentz.Companion.Droid;


namespace BravoVo.Droid
{
    [Activity(Theme = "@style/Theme.Splash",
              MainLauncher = true,
              NoHistory = true,
              ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartupActivity : Mentz.Companion.Droid.StartupActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Assigned before base.OnCreate, so the type is already set whenever the base reads
            // it.
            this._startupActivityType = typeof(MainActivity);
            base.OnCreate(bundle);
        } 
    }
}
