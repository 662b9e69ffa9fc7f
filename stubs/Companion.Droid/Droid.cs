// Stand-in for the framework's Android part: application, splash activity, departure widget, its configure activity and IOpenExternalApp.
using System;
using System.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Stub;
using Com.Mentz.Common.Util;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Com.Mentz.Common.Droid
{
    public class CommonApplication : Android.App.Application
    {
        public CommonApplication()
        {
        }

        protected CommonApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            DependencyService.Register<IOpenExternalApp, OpenExternalApp>();
            DeviceInput.OpenScanner = () => Phone.Current.OnScan = text =>
            {
                Phone.Current.OnScan = null;
                DeviceInput.Scan(text);
            };
            Phone.Current.OnLocation = DeviceInput.SetPosition;
        }
    }

    /// <summary>Opens a URL on the phone: web links always, other schemes only when an app for them is installed.</summary>
    public class OpenExternalApp : IOpenExternalApp
    {
        public bool Launch(string url)
        {
            var uri = new Uri(url);
            string installed = Environment.GetEnvironmentVariable("BRAVOVO_INSTALLED_APPS") ?? "";
            if (uri.Scheme != "http" && uri.Scheme != "https" && !installed.Split(',').Contains(uri.Scheme))
            {
                return false;
            }
            Device.OpenUri(uri);
            return true;
        }
    }
}

namespace Mentz.Companion.Droid
{
    /// <summary>The splash: starts the app's main activity.</summary>
    public class StartupActivity : Activity
    {
        protected Type _startupActivityType;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            StartActivity(new Intent(this, _startupActivityType));
        }
    }
}

namespace Com.Mentz.Companion.Droid.Widget
{
    using Android.Widget;
    using Com.Mentz.Common.Efa.Basic;
    using Com.Mentz.Common.Efa.Server;
    using Com.Mentz.Common.Profile;
    using Com.Mentz.Common.Util.Helpers;
    using Com.Mentz.Companion.Controller.Page;
    using Com.Mentz.Companion.Template.Page;

    /// <summary>The departure widget: shows the next departures of the stop chosen for each widget.</summary>
    public class CompanionDepartureWidget : AppWidgetProvider
    {
        protected Type _class;
        protected Type _configureActivity;
        protected Type _mainAppActivity;

        protected virtual void InitAppConfigIfNecessary(Context context)
        {
        }

        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            InitAppConfigIfNecessary(context);
            foreach (int id in appWidgetIds)
            {
                Odv stop;
                if (!ProfileManager.Instance.Data.WidgetStops.TryGetValue(id.ToString(), out stop))
                {
                    continue;
                }
                var views = new RemoteViews(null, 0);
                views.SetTextViewText(0, stop.FullName);
                int row = 1;
                foreach (Departure departure in EfaServer.GetDepartures(stop.Id, DateTime.Now).Take(3))
                {
                    views.SetTextViewText(row++, departure.Line.Number + " " + departure.TowardsText + " " + DateTimeHelper.GetTimeString(departure.RealtimeDepartureTime, true));
                }
                views.SetOnClickPendingIntent(0, PendingIntent.GetActivity(context, id, new Intent(context, _mainAppActivity), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
                appWidgetManager.UpdateAppWidget(id, views);
            }
        }
    }

    /// <summary>Lets the user pick the stop of a new departure widget.</summary>
    public class CompanionDepartureWidgetConfigureActivity : FormsAppCompatActivity
    {
        protected Type _widgetProviderType;
        protected int _appWidgetId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StopFinderPage.PointSelected += OnPointSelected;
        }

        public override void Finish()
        {
            StopFinderPage.PointSelected -= OnPointSelected;
            base.Finish();
        }

        /// <summary>Keeps the picked stop for the widget, answers OK and has the provider show it.</summary>
        void OnPointSelected(object sender, Odv odv)
        {
            if (((StopFinderPage)sender).UsageType != StopFinderPageController.USAGETYPE_POINT_WIDGET)
            {
                return;
            }
            ProfileManager.Instance.Data.WidgetStops[_appWidgetId.ToString()] = odv;
            ProfileManager.Instance.Save();
            SetResult(Result.Ok, new Intent().PutExtra(AppWidgetManager.ExtraAppwidgetId, _appWidgetId));
            var update = new Intent { Action = AppWidgetManager.ActionAppwidgetUpdate };
            ((AppWidgetProvider)Activator.CreateInstance(_widgetProviderType)).OnReceive(this, update.PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { _appWidgetId }));
            Finish();
        }
    }
}
