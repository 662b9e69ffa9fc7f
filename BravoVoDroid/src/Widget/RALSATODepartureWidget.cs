/*
 * Departure widget provider that links the shared companion widget to this app's configure
 * activity and MainActivity. It also supplies a hook that sets up Xamarin.Forms and an App
 * instance only when they are not yet in place.
 */
using System;
using Android.Appwidget;
using Android.Content;
using Android.Widget;
using Com.Mentz.Common;
using Com.Mentz.Common.Profile;
using Com.Mentz.Companion.Template.Page;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BravoVo.Droid.Widget
{
    public class RALSATODepartureWidget : Com.Mentz.Companion.Droid.Widget.CompanionDepartureWidget
    {
        public RALSATODepartureWidget()
        {
            this._class = typeof(RALSATODepartureWidget);
            this._configureActivity = typeof(RALSATODepartureWidgetConfigureActivity);
            this._mainAppActivity = typeof(MainActivity);
        }

        protected override void InitAppConfigIfNecessary(Context context)
        {
            if (!Forms.IsInitialized)
            {
                // Xamarin.Forms flags must be set before Forms.Init to take effect.
                Forms.SetFlags("FastRenderers_Experimental");
                Forms.Init(context, null);
            }
            try
            {
                // The value is unused; the read only probes the profile state. On
                // ArgumentNullException a new App(true) is constructed and not kept.
                ProfileManager profile = ProfileManager.Instance;
            }
            catch (ArgumentNullException)
            {
                new App(true);
            }
        }
    }
}
