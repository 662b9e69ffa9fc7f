// Stand-in for the phone itself: starts the app, keeps its activities, widgets and dialogs, prints to the screen (phone stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AndroidApplication = Android.App.Application;
using FormsApplication = Xamarin.Forms.Application;

namespace Android.Stub
{
    public class Phone
    {
        static readonly XNamespace _android = "http://schemas.android.com/apk/res/android";

        List<int> _widgets;

        public static Phone Current { get; set; } = new Phone();

        /// <summary>The app's data folder: BRAVOVO_DATA_DIR, else LocalApplicationData/BravoVo.</summary>
        public static string DataDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("BRAVOVO_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BravoVo") : dir;
            }
        }

        public Assembly AppAssembly { get; private set; }

        public AndroidApplication Application { get; private set; }

        /// <summary>The activity stack, foreground last.</summary>
        public List<Activity> Activities { get; } = new List<Activity>();

        public Activity Foreground => Activities.LastOrDefault();

        /// <summary>The Forms app on the screen.</summary>
        public FormsApplication ShownApplication { get; set; }

        /// <summary>The open dialog: AlertArguments or ActionSheetArguments, or null.</summary>
        public object PendingDialog { get; set; }

        /// <summary>Set by the scanner page while it is open.</summary>
        public Action<string> OnScan { get; set; }

        /// <summary>Set by whoever waits for a location fix.</summary>
        public Action<double, double> OnLocation { get; set; }

        public AppWidgetManager WidgetManager { get; } = new AppWidgetManager();

        /// <summary>The ids of the widgets on the home screen, kept in the data folder.</summary>
        public List<int> Widgets => _widgets ?? (_widgets = File.Exists(WidgetsFile) ? File.ReadAllLines(WidgetsFile).Where(l => l.Length > 0).Select(int.Parse).ToList() : new List<int>());

        static string WidgetsFile => Path.Combine(DataDir, "widgets.txt");

        public static void Print(string line)
        {
            Console.Out.WriteLine(line);
        }

        /// <summary>Creates the [Application] class, then starts the MainLauncher activity.</summary>
        public void StartApplication(Assembly appAssembly)
        {
            AppAssembly = appAssembly;
            Type[] types = appAssembly.GetTypes();
            Application = (AndroidApplication)Activator.CreateInstance(types.First(t => t.GetCustomAttribute<ApplicationAttribute>() != null));
            AndroidApplication.Context = Application;
            Application.OnCreate();
            Type main = types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.StartActivity(new Intent(Application, main));
        }

        public Activity StartActivity(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component, true);
            activity.Intent = intent;
            foreach (Activity old in Activities.Where(a => a.NoHistory).ToList())
            {
                old.Finish();
            }
            Activities.Add(activity);
            activity.Create(null);
            return activity;
        }

        /// <summary>Drops a finished activity; if it showed an app, the app beneath is shown again.</summary>
        internal void Remove(Activity activity)
        {
            Activities.Remove(activity);
            Activity below = Activities.LastOrDefault(a => a._formsApplication != null);
            if (activity._formsApplication != null && activity._formsApplication == ShownApplication && below != null)
            {
                ShownApplication = below._formsApplication;
                FormsApplication.Current = ShownApplication;
            }
        }

        /// <summary>The pages from the top modal (or main page) down to the page on the screen, which is last.</summary>
        public List<Page> ShownPages()
        {
            var pages = new List<Page>();
            Page page = ShownApplication?.MainPage;
            page = page?.Navigation.ModalStack.LastOrDefault() ?? page;
            while (page != null)
            {
                pages.Add(page);
                page = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail)
                    : page is NavigationPage navigation ? navigation.CurrentPage
                    : (page as MultiPage<Page>)?.CurrentPage;
            }
            return pages;
        }

        /// <summary>Marks every page of the shown app as rendered, so its alerts reach the phone.</summary>
        public void EnablePages()
        {
            Page main = ShownApplication?.MainPage;
            if (main != null)
            {
                Enable(main);
                foreach (Page modal in main.Navigation.ModalStack)
                {
                    Enable(modal);
                }
            }
        }

        static void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            foreach (Page child in ((IElementController)page).LogicalChildren.OfType<Page>())
            {
                Enable(child);
            }
        }

        /// <summary>Presses a button of the open dialog; false when there is no such button.</summary>
        public bool Choose(string button)
        {
            object dialog = PendingDialog;
            if (dialog is AlertArguments alert && (button == alert.Accept || button == alert.Cancel))
            {
                PendingDialog = null;
                alert.SetResult(button == alert.Accept);
                return true;
            }
            if (dialog is ActionSheetArguments sheet && (button == sheet.Cancel || button == sheet.Destruction || sheet.Buttons.Contains(button)))
            {
                PendingDialog = null;
                sheet.SetResult(button);
                return true;
            }
            return false;
        }

        /// <summary>Reads the widget receiver and its configure activity from the app's manifest.</summary>
        public (Type Receiver, Type Configure) FindWidget()
        {
            string dir = Path.GetDirectoryName(AppAssembly.Location);
            XElement receiver = XDocument.Load(Path.Combine(dir, "Properties", "AndroidManifest.xml")).Descendants("receiver")
                .First(r => r.Descendants("action").Any(a => (string)a.Attribute(_android + "name") == AppWidgetManager.ActionAppwidgetUpdate));
            string info = (string)receiver.Elements("meta-data").First(m => (string)m.Attribute(_android + "name") == "android.appwidget.provider").Attribute(_android + "resource");
            XDocument provider = XDocument.Load(Path.Combine(dir, "Resources", "xml", info.Replace("@xml/", "") + ".xml"));
            string configure = (string)provider.Root.Attribute(_android + "configure");
            return (AppAssembly.GetType((string)receiver.Attribute(_android + "name"), true), configure == null ? null : AppAssembly.GetType(configure, true));
        }

        /// <summary>Starts the widget's configure activity, with the id unless it is null.</summary>
        public Activity ConfigureWidget(int? id)
        {
            var intent = new Intent(Application, FindWidget().Configure);
            if (id != null)
            {
                intent.PutExtra(AppWidgetManager.ExtraAppwidgetId, id.Value);
            }
            return StartActivity(intent);
        }

        public void AddWidget(int id)
        {
            if (!Widgets.Contains(id))
            {
                Widgets.Add(id);
            }
            Directory.CreateDirectory(DataDir);
            File.WriteAllLines(WidgetsFile, Widgets.Select(i => i.ToString()));
        }

        /// <summary>Sends APPWIDGET_UPDATE for all widgets to a fresh receiver, as Android does.</summary>
        public void UpdateWidgets()
        {
            var receiver = (AppWidgetProvider)Activator.CreateInstance(FindWidget().Receiver, true);
            var intent = new Intent { Action = AppWidgetManager.ActionAppwidgetUpdate };
            intent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, Widgets.ToArray());
            receiver.OnReceive(Application, intent);
        }
    }
}
