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
            DependencyService.Register<IDeviceAndAppInfo, DeviceAndAppInfo>();
            Phone.Current.OnScan = text => DeviceInput.Scan(text);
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

    public class DeviceAndAppInfo : IDeviceAndAppInfo
    {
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
        }
    }
}
