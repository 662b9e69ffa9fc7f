/*
 * Configuration screen for the departure widget. It runs the shared configure logic with this
 * app's provider type and hosts a Xamarin.Forms App showing a stop finder in widget mode. It
 * finishes at once unless the launching intent carries a valid widget id.
 */
#region Using directives

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Appwidget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Widget;
using Com.Mentz.Common;
using Com.Mentz.Common.Profile;
using Com.Mentz.Companion.Controller.Page;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Common.Droid;
using StopFinderPage = Com.Mentz.Companion.Template.Page.StopFinderPage;

#endregion

namespace BravoVo.Droid.Widget
{
    public class RALSATODepartureWidgetConfigureActivity : Com.Mentz.Companion.Droid.Widget.CompanionDepartureWidgetConfigureActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the provider type is in place while the base creates the
            // activity.
            _widgetProviderType = typeof(RALSATODepartureWidget);

            base.OnCreate(savedInstanceState);

            if (!Xamarin.Forms.Forms.IsInitialized)
            {
                Forms.SetFlags("FastRenderers_Experimental");
                Xamarin.Forms.Forms.Init(this, savedInstanceState);
            }

            App app = new App(true);
            LoadApplication(app);
            app.MainPage = new StopFinderPage(StopFinderPageController.USAGETYPE_POINT_WIDGET);

            // Canceled is the default result, so if the screen closes before a stop is picked, the
            // host does not add the widget.
            SetResult(Result.Canceled);

            Intent configureIntent = this.Intent;
            // A missing extra yields InvalidAppwidgetId, which the check below turns into an
            // immediate Finish with the Canceled result.
            _appWidgetId = configureIntent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, AppWidgetManager.InvalidAppwidgetId);

            if (_appWidgetId == AppWidgetManager.InvalidAppwidgetId)
            {
                Finish();
                return;
            }
        }
    }
}
