// Stand-in for the Android SDK's Android.Appwidget and Android.Widget types (phone stand-in).
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Stub;

namespace Android.Appwidget
{
    public class AppWidgetManager
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ExtraAppwidgetId = "appWidgetId";
        public const string ExtraAppwidgetIds = "appWidgetIds";
        public const int InvalidAppwidgetId = 0;

        readonly Dictionary<int, Widget.RemoteViews> _views = new Dictionary<int, Widget.RemoteViews>();

        internal AppWidgetManager()
        {
        }

        public static AppWidgetManager GetInstance(Context context) => Phone.Current.WidgetManager;

        public void UpdateAppWidget(int appWidgetId, Widget.RemoteViews views)
        {
            _views[appWidgetId] = views;
        }

        /// <summary>The views last given for the widget, or null.</summary>
        public Widget.RemoteViews GetViews(int appWidgetId) => _views.TryGetValue(appWidgetId, out Widget.RemoteViews views) ? views : null;
    }

    public class AppWidgetProvider
    {
        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
        }

        public virtual void OnReceive(Context context, Intent intent)
        {
            int[] ids = intent.GetIntArrayExtra(AppWidgetManager.ExtraAppwidgetIds);
            // Handles the update action alone, while Android's AppWidgetProvider also dispatches
            // deleted, enabled, disabled and options-changed broadcasts.
            if (intent.Action == AppWidgetManager.ActionAppwidgetUpdate && ids != null)
            {
                OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
            }
        }
    }
}

namespace Android.Widget
{
    public class RemoteViews
    {
        readonly List<int> _ids = new List<int>();
        readonly Dictionary<int, string> _texts = new Dictionary<int, string>();
        readonly Dictionary<int, PendingIntent> _clicks = new Dictionary<int, PendingIntent>();

        public RemoteViews()
        {
        }

        /// <summary>
        /// Package name and layout id are ignored, and no layout is inflated, unlike Android.
        /// </summary>
        public RemoteViews(string packageName, int layoutId)
        {
        }

        /// <summary>The texts in the order their views were first set.</summary>
        public IReadOnlyList<string> Texts => _ids.Select(id => _texts[id]).ToList();

        public void SetTextViewText(int viewId, string text)
        {
            if (!_texts.ContainsKey(viewId))
            {
                _ids.Add(viewId);
            }
            _texts[viewId] = text;
        }

        public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent)
        {
            _clicks[viewId] = pendingIntent;
        }

        public PendingIntent GetClick(int viewId) => _clicks.TryGetValue(viewId, out PendingIntent intent) ? intent : null;

        public override string ToString() => string.Join(" | ", Texts);
    }
}
