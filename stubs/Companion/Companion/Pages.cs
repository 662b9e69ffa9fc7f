// Stand-in for the framework's navigation, base pages, main page, controller base and app settings.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System;
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Realtime;
using Com.Mentz.Common.LayerUtil;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Com.Mentz.Common.Views;
using Xamarin.Forms;

namespace Com.Mentz.Common.Page
{
    public enum NavigationMode
    {
        New,
        Back
    }

    /// <summary>A page of the framework: a titled ContentPage with an optional bundle and a snackbar line.</summary>
    public class MentzPage : ContentPage
    {
        readonly Label _snackbar = new Label { IsVisible = false, AutomationId = "Snackbar" };
        readonly ContentView _body = new ContentView();

        public MentzPage()
        {
            base.Content = new StackLayout { Children = { _body, _snackbar } };
        }

        public new View Content
        {
            get => _body.Content;
            set => _body.Content = value;
        }

        public MentzBundle Bundle { get; set; }

        public virtual void OnNavigatedTo(NavigationMode mode, Type previousPageType)
        {
        }

        public void SetSnackbar(string message, MentzSnackbar.SnackbarDuration duration, string actionText = null, Action action = null)
        {
            _snackbar.Text = message;
            _snackbar.IsVisible = true;
        }
    }

    public class BottomViewParameters
    {
        public View Header { get; set; }
        public View Content { get; set; }
        public AnchorMode AnchorMode { get; set; }
        public AnchorPointPosition Position { get; set; }
    }

    /// <summary>A page with a panel at its bottom.</summary>
    public class MentzAnchorPage : MentzPage
    {
        protected readonly StackLayout _bottomView = new StackLayout { AutomationId = "BottomView" };

        public BottomViewParameters BottomViewParameters { get; private set; }

        public void SetBottomView(BottomViewParameters parameters)
        {
            BottomViewParameters = parameters;
            _bottomView.Children.Clear();
            if (parameters.Header != null)
            {
                _bottomView.Children.Add(parameters.Header);
            }
            if (parameters.Content != null)
            {
                _bottomView.Children.Add(parameters.Content);
            }
        }
    }

    /// <summary>Drives the main page's detail navigation.</summary>
    public class NavigationManager
    {
        public static NavigationManager Instance { get; } = new NavigationManager();

        public Xamarin.Forms.Page MasterDetailPage => Application.Current.MainPage as FlyoutPage;

        NavigationPage Navigation => (MasterDetailPage as FlyoutPage)?.Detail as NavigationPage ?? Application.Current.MainPage as NavigationPage;

        public MentzPage CurrentPage => (Navigation?.CurrentPage ?? Application.Current.MainPage) as MentzPage;

        public Task PushAsync(Xamarin.Forms.Page page, bool animated, bool x)
        {
            return Navigation.PushAsync(page, animated);
        }

        public Task PopAsync()
        {
            return Navigation.PopAsync();
        }

        public Task PopToRootAsync()
        {
            return Navigation.PopToRootAsync();
        }

        public void SwitchToSection(string sectionId, Type pageType, FlyoutPage mainPage = null)
        {
            var flyout = mainPage ?? (FlyoutPage)MasterDetailPage;
            Type previousPageType = CurrentPage?.GetType();
            var page = (Xamarin.Forms.Page)Registry.Construct(pageType, new object[0]);
            var mentzPage = page as MentzPage;
            if (mentzPage != null)
            {
                mentzPage.Bundle = AppConfig.Instance.SidebarMenuEntries.FirstOrDefault(e => e.EntryId == sectionId)?.Bundle;
            }
            if (mentzPage != null && Com.Mentz.Common.Efa.Server.EfaServer.GetMessageOfTheDay(sectionId) != null)
            {
                ((StackLayout)((ContentPage)mentzPage).Content).Children.Insert(0, Registry.Create<Com.Mentz.Companion.Views.MessageOfTheDayView>(sectionId));
            }
            flyout.Detail = new NavigationPage(page);
            flyout.IsPresented = false;
            mentzPage?.OnNavigatedTo(NavigationMode.New, previousPageType);
        }
    }
}

namespace Com.Mentz.Companion.Util
{
    public class CompanionAppConfig
    {
        public static CompanionAppConfig Instance { get; private set; } = new CompanionAppConfig();

        public static void Load(System.IO.Stream settings)
        {
            Instance = Json.Read<CompanionAppConfig>(settings);
        }

        public List<int> TripDetails_MotBlackList_CalculateWithoutLine { get; set; }

        [IgnoreDataMember] public RealtimeCustomizer RealtimeCustomizer { get; set; } = new RealtimeCustomizer();
    }
}

namespace Com.Mentz.Companion.Controller.Page
{
    public interface PageControllerListener
    {
        void OnCommandTriggered(object sender, MentzCommand command);
    }

    public class PageController
    {
        public PageControllerListener ControllerListener { get; set; }

        protected void ShowPleaseWait(ProgressViewCancelledHandler onCancel)
        {
            SetBusy(true);
        }

        protected void HidePleaseWait()
        {
            SetBusy(false);
        }

        void SetBusy(bool busy)
        {
            var page = ControllerListener as Xamarin.Forms.Page;
            if (page != null)
            {
                page.IsBusy = busy;
            }
        }
    }

    public class StopFinderPageController : PageController
    {
        public const int USAGETYPE_ORIGIN = 0;
        public const int USAGETYPE_DESTINATION = 1;
        public const int USAGETYPE_VIA = 2;
        public const int USAGETYPE_DEPARTURE_MONITOR = 3;
        public const int USAGETYPE_POINT_WIDGET = 4;
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Efa.Views.PersonalArea;
    using Com.Mentz.Companion.Template.Sidebar;

    /// <summary>The main page: the sidebar as flyout, the sections as detail.</summary>
    public class MainPage : FlyoutPage
    {
        /// <summary>The framework's own sections that the settings can list as sidebar entries.</summary>
        public static readonly Dictionary<string, Type> Sections = new Dictionary<string, Type>
        {
            { "Trip", typeof(TripPage) },
            { "DepartureMonitor", typeof(DepartureMonitorPage) },
            { "Favourites", typeof(FavouritesPage) },
        };

        public MainPage()
        {
            var entries = new StackLayout();
            foreach (AppConfig.SidebarMenuEntry entry in AppConfig.Instance.SidebarEntries.Select(id => new AppConfig.SidebarMenuEntry(id, Sections[id], null, null)).Concat(AppConfig.Instance.SidebarMenuEntries))
            {
                var label = new Label { Text = Com.Mentz.Common.I18n.I18n.Get("Sidebar_" + entry.EntryId), AutomationId = "Sidebar.Entry." + entry.EntryId, Padding = new Thickness(16, 12) };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => NavigationManager.Instance.SwitchToSection(entry.EntryId, entry.PageType);
                label.GestureRecognizers.Add(tap);
                entries.Children.Add(label);
            }
            var rental = new Com.Mentz.Companion.Views.ModeSharing.SharingActiveRentalView();
            IsPresentedChanged += (s, e) => rental.Update();
            Flyout = new ContentPage
            {
                Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_Title"),
                Content = new ScrollView { Content = new StackLayout { Children = { Registry.Create<SidebarHeaderView>(), Registry.Create<PersonalAreaView>(), rental, entries } } }
            };
            NavigationManager.Instance.SwitchToSection("Trip", typeof(TripPage), this);
        }
    }
}
