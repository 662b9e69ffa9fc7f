// Stand-in for the framework's pages, navigation, map handler, controllers and app settings (Com.Mentz.Common.Page, Com.Mentz.Companion.*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Realtime;
using Com.Mentz.Common.Http;
using Com.Mentz.Common.LayerUtil;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Views;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Com.Mentz.Companion.ViewModels.Trips;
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

        public void SwitchToSection(string sectionId, Type pageType)
        {
            var flyout = (FlyoutPage)MasterDetailPage;
            Type previousPageType = CurrentPage?.GetType();
            var page = (Xamarin.Forms.Page)Registry.Construct(pageType, new object[0]);
            var mentzPage = page as MentzPage;
            if (mentzPage != null)
            {
                mentzPage.Bundle = AppConfig.Instance.SidebarMenuEntries.FirstOrDefault(e => e.EntryId == sectionId)?.Bundle;
            }
            flyout.Detail = new NavigationPage(page);
            flyout.IsPresented = false;
            mentzPage?.OnNavigatedTo(NavigationMode.New, previousPageType);
        }
    }
}

namespace Com.Mentz.Common.Maps
{
    using Com.Mentz.Common.Page;

    /// <summary>Shows a tapped map point's panel on the anchor page.</summary>
    public class MentzMapHandler
    {
        protected MentzAnchorPage _anchorPage;
        protected IMentzMapView _mapView;

        public MentzMapHandler(IMentzMapView mapView, MentzAnchorPage anchorPage, bool centerToCurrentPositionOnStart)
        {
            _mapView = mapView;
            _anchorPage = anchorPage;
        }

        public virtual void SetBottomView(Odv odv, IMentzSkiaMapLayer layer = null)
        {
            _anchorPage?.SetBottomView(new BottomViewParameters { Header = GetOdvDetailView(odv, layer) });
        }

        protected View GetOdvDetailView(Odv odv, IMentzSkiaMapLayer layer)
        {
            return Registry.Create<global::Mentz.Companion.Efa.Views.Point.OdvMapDetailView>(odv, GetClearBottomViewCommand(), layer);
        }

        protected Command GetClearBottomViewCommand()
        {
            return new Command(() => _anchorPage?.SetBottomView(new BottomViewParameters()));
        }

        protected void OnOdvDetailView_OpAreaDisplayChanged(object sender, EventArgs e)
        {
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

namespace Mentz.Companion.Util
{
    using Com.Mentz.Common.Efa.Http.ModeSharing;

    public class ModeSharingBookingManager
    {
        public const string CustomerNumberSetting = "ModeSharing_CustomerNumber";

        public static ModeSharingAccessTokenRequest.TokenParameters GetAccessTokenParametersFromAppSettings()
        {
            string customerNumber = (string)ProfileManager.Instance.GetAppSetting(CustomerNumberSetting);
            return customerNumber == null ? null : new ModeSharingAccessTokenRequest.TokenParameters { CustomerNumber = customerNumber };
        }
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
        }

        protected void HidePleaseWait()
        {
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

    public class TripPageController : PageController
    {
        protected object _lock = new object();

        public Dictionary<string, TripResultViewModelCollection> TripResults { get; } = new Dictionary<string, TripResultViewModelCollection>();
        public TripResultViewModelCollection ActiveTripResults { get; set; }

        public string GetActiveTripCategoryKey()
        {
            return "PT";
        }

        protected virtual void AddViewModelsToCollection(string key, List<TripViewModel> tripViewModelList)
        {
        }
    }

    public class ModeSharingBookingPageController : PageController
    {
        protected Com.Mentz.Common.Efa.Http.ModeSharing.ModeSharingStateRequest _bikeStateRequest;

        public virtual void StartBikeStateRequest(string operatorID, string vehicleID)
        {
        }

        protected void AbortBikeStateRequest()
        {
            _bikeStateRequest?.Abort();
        }
    }

    public class ModeSharingBookingSelectionPageController : PageController
    {
        protected const string NO_STATION_FOUND = "NoStationFound";

        protected CoordRequest _coordRequest;
        protected string _sharingRefId;

        public ModeSharingBookingSelectionPageController(string sharingRefId, PageControllerListener listener)
        {
            _sharingRefId = sharingRefId;
            ControllerListener = listener;
        }

        public virtual void OnResponseReceived(HttpRequest request)
        {
        }

        protected virtual ErrorAssistantParameters GetErrorAssistantParameters(string key)
        {
            return new ErrorAssistantParameters();
        }

        protected void StartCoordRequest()
        {
        }
    }
}

namespace Com.Mentz.Companion.Template.Sidebar
{
    /// <summary>The sidebar's header.</summary>
    public class SidebarHeaderView : Grid
    {
        public SidebarHeaderView()
        {
            InitLayout();
            InitContent();
            ConfigureForPlattforms();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
        }

        protected virtual void ConfigureForPlattforms()
        {
        }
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
            Flyout = new ContentPage
            {
                Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_Title"),
                Content = new ScrollView { Content = new StackLayout { Children = { Registry.Create<SidebarHeaderView>(), Registry.Create<PersonalAreaView>(), entries } } }
            };
            Detail = new NavigationPage(Registry.Create<TripPage>());
        }
    }

    /// <summary>The trip search.</summary>
    public class TripPage : MentzPage
    {
        public TripPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_Trip");
            Content = new StackLayout();
        }
    }

    public class MapDetailPage : MentzAnchorPage
    {
        public MapDetailPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_" + AppConfig.SidebarMenuEntry.INTERACTIVEMAP);
            Content = new StackLayout { Children = { _bottomView } };
        }

        public MapDetailPage(Departure departure) : this()
        {
        }

        public MapDetailPage(Odv parkingObject) : this()
        {
        }

        public MapDetailPage(List<RelationKey> relKeys, RelationKey selectedRelKey) : this()
        {
        }

        public MapDetailPage(Line line, List<Odv> stops) : this()
        {
        }

        public MapDetailPage(Odv odv, Line line, List<Odv> stops) : this()
        {
        }

        public MapDetailPage(Trip trip, List<TripViewModel> tripViewModels, Line excludedLine = null, bool enableTripPageFeatures = true) : this()
        {
        }
    }

    public class ModeSharingBookingPage : MentzPage
    {
        public ModeSharingBookingPage(Odv.Vehicle vehicle, Odv odv, bool b)
        {
            Title = vehicle.Id;
        }
    }

    public class ModeSharingVehicleSelectionPage : MentzPage
    {
        public ModeSharingVehicleSelectionPage(string foreignKey)
        {
            Title = foreignKey;
        }
    }

    public class DisruptionLineDetailPage : MentzPage
    {
        public DisruptionLineDetailPage(List<Note> notes, Line line, List<Report> reports, ImageSource icon)
        {
            Title = line?.Name;
        }
    }

    public class PersonalAreaManagementPage : MentzPage
    {
        public PersonalAreaManagementPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_" + AppConfig.SidebarMenuEntry.PERSONAL_AREA_MANAGEMENT);
        }
    }

    /// <summary>Finds points by name; a tapped row is handed to whoever opened the page.</summary>
    public class StopFinderPage : MentzPage
    {
        readonly System.Collections.ObjectModel.ObservableCollection<Com.Mentz.Companion.ViewModels.Point.OdvViewModel> _results = new System.Collections.ObjectModel.ObservableCollection<Com.Mentz.Companion.ViewModels.Point.OdvViewModel>();

        public StopFinderPage(int usageType)
        {
            UsageType = usageType;
            Title = Com.Mentz.Common.I18n.I18n.Get("StopFinder_Title");
            var entry = new Entry { AutomationId = "StopFinder.Entry", Placeholder = Com.Mentz.Common.I18n.I18n.Get("StopFinder_Placeholder") };
            entry.TextChanged += (s, e) => Search(e.NewTextValue);
            var list = new StackLayout();
            BindableLayout.SetItemsSource(list, _results);
            BindableLayout.SetItemTemplate(list, new DataTemplate(CreateRow));
            Content = new StackLayout { Children = { entry, list } };
        }

        /// <summary>Raised with the chosen point; the sender is the page.</summary>
        public static event EventHandler<Odv> PointSelected;

        public int UsageType { get; }

        public Action<Odv> OnSelected { get; set; }

        void Search(string text)
        {
            _results.Clear();
            foreach (Odv odv in Com.Mentz.Common.Efa.Server.EfaServer.FindStops(text))
            {
                var viewModel = Registry.Create<Com.Mentz.Companion.ViewModels.Point.OdvViewModel>();
                viewModel.Odv = odv;
                _results.Add(viewModel);
            }
        }

        View CreateRow()
        {
            var row = Registry.Create<Com.Mentz.Companion.Efa.Views.Point.OdvView>();
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Select(((Com.Mentz.Companion.ViewModels.Point.OdvViewModel)row.BindingContext).Odv);
            row.GestureRecognizers.Add(tap);
            return row;
        }

        void Select(Odv odv)
        {
            OnSelected?.Invoke(odv);
            PointSelected?.Invoke(this, odv);
            if (Navigation.NavigationStack.Count > 1 && Navigation.NavigationStack.Last() == this)
            {
                Navigation.PopAsync();
            }
        }
    }
}
