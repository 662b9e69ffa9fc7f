// Stand-in for the framework's map page, map handler, point panels and option views.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;

namespace Com.Mentz.Companion.Efa.Views.Point
{
    /// <summary>One option (start, destination, via) of a map point's header.</summary>
    public class OdvOptionViewItem : StackLayout
    {
        readonly ICommand[] _commands;

        public OdvOptionViewItem(string tag, ICommand[] commands)
        {
            Tag = tag;
            _commands = commands;
            InitContent();
        }

        public string Tag { get; }

        protected virtual void InitContent()
        {
        }

        protected void FireCommands()
        {
            foreach (ICommand command in _commands)
            {
                command.Execute(Tag);
            }
        }
    }

    public class OdvOptionView : StackLayout
    {
        public enum OdvOptionViewType
        {
            Start,
            Destination,
            SetViaPoint,
            AddViaPoint
        }

        public OdvOptionView(List<OdvOptionViewType> types, Odv odv)
        {
            Odv = odv;
            foreach (OdvOptionViewType type in types)
            {
                ICommand command = new Command(() => OdvOptionViewClicked?.Invoke(this, new OdvOptionViewClickedEventArgs(type)));
                Children.Add(Registry.Create<OdvOptionViewItem>(type.ToString(), new[] { command }));
            }
        }

        public event EventHandler<OdvOptionViewClickedEventArgs> OdvOptionViewClicked;

        public Odv Odv { get; }
    }

    public class OdvOptionViewClickedEventArgs : EventArgs
    {
        public OdvOptionViewClickedEventArgs(OdvOptionView.OdvOptionViewType type)
        {
            Type = type;
        }

        public OdvOptionView.OdvOptionViewType Type { get; }
    }
}

namespace Mentz.Companion.Efa.Views.Point
{
    using Com.Mentz.Companion.Efa.Views.Point;

    /// <summary>The header of a map point's panel: name, place, close and options.</summary>
    public class OdvMapDetailView : ContentView
    {
        protected Odv _odv;
        protected Command _closeCommand;
        protected IMentzSkiaMapLayer _layer;

        public OdvMapDetailView(Odv odv, Command closeCommand, IMentzSkiaMapLayer layer = null)
        {
            _odv = odv;
            _closeCommand = closeCommand;
            _layer = layer;
            Content = new StackLayout { Children = { Com.Mentz.Common.Maps.MentzMapHandler.GetCloseView(closeCommand), new Label { Text = AppConfig.Instance.OdvNamingCustomizer.GetNameText(odv) }, new Label { Text = odv.IsModeSharer() ? odv.FullName : odv.PlaceName }, GetOdvOptionView() } };
        }

        protected virtual View GetOdvOptionView()
        {
            return new StackLayout();
        }

        /// <summary>Sets the point as the trip search's origin, destination or via and opens the trip search.</summary>
        protected void OnOdvOptionViewClicked(object sender, OdvOptionViewClickedEventArgs e)
        {
            string key = e.Type == OdvOptionView.OdvOptionViewType.Start ? "TripOrigin" : e.Type == OdvOptionView.OdvOptionViewType.Destination ? "TripDestination" : "TripVia";
            GlobalDataManager.Instance.SetGlobalValue(key, _odv);
            Com.Mentz.Common.Page.NavigationManager.Instance.SwitchToSection("Trip", typeof(Com.Mentz.Companion.Template.Page.TripPage));
        }
    }
}

namespace Com.Mentz.Companion.Maps.Basic
{
    using Com.Mentz.Common.Efa.Server;
    using Com.Mentz.Companion.ViewModels.Departures;

    public class BottomPoiContentView : StackLayout
    {
        public BottomPoiContentView(Odv odv) : this(odv.Infos)
        {
        }

        public BottomPoiContentView(List<string> lines)
        {
            foreach (string line in lines ?? new List<string>())
            {
                Children.Add(new Label { Text = line });
            }
        }

        public bool HasContent => Children.Count > 0;
    }

    public class BottomParkObjContentView
    {
        public static View CreateInstance(Odv odv)
        {
            return new BottomPoiContentView(odv.Infos);
        }
    }

    /// <summary>A stop's next departures as simple rows.</summary>
    public class BottomDepartureContentView : StackLayout
    {
        public BottomDepartureContentView(Odv odv)
        {
            BindableLayout.SetItemTemplate(this, new DataTemplate(() =>
            {
                var time = new Label();
                time.SetBinding(Label.TextProperty, nameof(DepartureViewModelSimple.DelayLabelText));
                time.SetBinding(Label.TextColorProperty, nameof(DepartureViewModelSimple.DelayLabelTextColor));
                var line = new Label();
                line.SetBinding(Label.FormattedTextProperty, "LineNumberAndTowards");
                var date = new Label();
                date.SetBinding(Label.TextProperty, "DateLabelText");
                var canceled = new Label();
                canceled.SetBinding(Label.TextProperty, "CanceledLabelText");
                canceled.SetBinding(IsVisibleProperty, "IsCanceled");
                return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { time, line, date, canceled } };
            }));
            BindableLayout.SetItemsSource(this, EfaServer.GetDepartures(odv.Id, DateTime.Now).Take(5).Select(d => Registry.Create<DepartureViewModelSimple>(DepartureViewType.Simple, d)).ToList());
        }
    }
}

namespace Com.Mentz.Common.Maps
{
    using Com.Mentz.Common.Page;

    /// <summary>The map (a renderer on the phone): here the list of the points it holds; a tapped row raises PointTapped.</summary>
    public class MentzMapView : StackLayout, IMentzMapView
    {
        public MentzMapView()
        {
            AutomationId = "Map";
            BindableLayout.SetItemTemplate(this, new DataTemplate(() =>
            {
                var row = new Label();
                row.BindingContextChanged += (s, e) =>
                {
                    var odv = row.BindingContext as Odv;
                    if (odv != null && row.AutomationId == null)
                    {
                        row.Text = odv.Name + " (" + (odv.PointClass ?? odv.Type) + ")";
                        row.AutomationId = "Map.Point." + odv.Id;
                    }
                };
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => PointTapped?.Invoke(this, (Odv)row.BindingContext)) });
                return row;
            }));
        }

        public event EventHandler<Odv> PointTapped;
    }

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

        /// <summary>The close icon of a panel header.</summary>
        public static View GetCloseView(Command closeCommand)
        {
            return new Image { Source = ImageHelper.GetImageSource("bottomview_close"), AutomationId = "BottomView.Close", GestureRecognizers = { new TapGestureRecognizer { Command = closeCommand } } };
        }
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Efa.Server;
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Views.ModeSharing;

    /// <summary>The map: buttons, layer options, the points around its centre and the panel of a tapped point.</summary>
    public class MapDetailPage : MentzAnchorPage
    {
        const string DefaultsSetting = "MapFilter_DefaultsSet";

        readonly MentzMapView _mapView = new MentzMapView();
        readonly StackLayout _options = new StackLayout { IsVisible = false };
        Position _centre = new Position(EfaServer.Data.DefaultLatitude, EfaServer.Data.DefaultLongitude);
        List<Odv> _stops;

        public MapDetailPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_" + AppConfig.SidebarMenuEntry.INTERACTIVEMAP);
            ProfileManager profile = ProfileManager.Instance;
            if (!profile.HasAppSetting(DefaultsSetting))
            {
                foreach (MapFilter filter in AppConfig.Instance.MapFilters.Where(f => f.Default))
                {
                    profile.AddAppSetting(filter.Key, Keys.MapFilter_CheckedValue);
                }
                profile.AddAppSetting(DefaultsSetting, "1");
            }
            MentzMapHandler handler = Registry.Create<MentzMapHandler>(_mapView, this);
            _mapView.PointTapped += (s, odv) => handler.SetBottomView(odv);
            var buttons = Registry.Create<MapButtonView>(new List<KeyValuePair<string, Action>>
            {
                new KeyValuePair<string, Action>("map_options", () => _options.IsVisible = !_options.IsVisible),
                new KeyValuePair<string, Action>("map_position", CentreOnPosition),
            });
            var buttonRow = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { buttons, Registry.Create<SharingQRCodeScanButton>() } };
            Content = new StackLayout { Children = { buttonRow, _options, _mapView, _bottomView } };
            Reload();
        }

        public MapDetailPage(Departure departure) : this()
        {
        }

        public MapDetailPage(Odv parkingObject) : this()
        {
            CentreOn(parkingObject);
        }

        public MapDetailPage(List<RelationKey> relKeys, RelationKey selectedRelKey) : this()
        {
        }

        /// <summary>A line's stops as the map's points.</summary>
        public MapDetailPage(Line line, List<Odv> stops) : this()
        {
            _stops = stops;
            LoadPoints();
        }

        public MapDetailPage(Odv odv, Line line, List<Odv> stops) : this()
        {
            CentreOn(odv);
        }

        public MapDetailPage(Trip trip, List<TripViewModel> tripViewModels, Line excludedLine = null, bool enableTripPageFeatures = true) : this()
        {
        }

        /// <summary>Reads the map settings and loads the points.</summary>
        public override void OnNavigatedTo(NavigationMode mode, Type previousPageType)
        {
            Reload();
        }

        void Reload()
        {
            _options.Children.Clear();
            foreach (MapFilter filter in AppConfig.Instance.MapFilters)
            {
                _options.Children.Add(GetFilterView(filter.Key));
            }
            LoadPoints();
        }

        /// <summary>One switch per layer: stores the checked value or clears it, then reloads the points.</summary>
        View GetFilterView(string key)
        {
            var toggle = new Switch { IsToggled = IsOn(key) };
            toggle.Toggled += (s, e) =>
            {
                if (e.Value)
                {
                    ProfileManager.Instance.AddAppSetting(key, Keys.MapFilter_CheckedValue);
                }
                else
                {
                    ProfileManager.Instance.RemoveAppSetting(key);
                }
                LoadPoints();
            };
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, AutomationId = "MapFilter." + key, Children = { new Label { Text = Com.Mentz.Common.I18n.I18n.Get("MapFilter_" + key) }, toggle } };
            row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => toggle.IsToggled = !toggle.IsToggled) });
            return row;
        }

        static bool IsOn(string key)
        {
            return Keys.MapFilter_CheckedValue.Equals(ProfileManager.Instance.GetAppSetting(key));
        }

        /// <summary>Asks the server for the points around the centre with the draw classes of the layers switched on; a line's stops are shown as they are.</summary>
        void LoadPoints()
        {
            string drawClasses = string.Concat(AppConfig.Instance.MapFilters.Where(f => f.PointClass != null && IsOn(f.Key)).Select(f => ":" + f.PointClass)) + AppConfig.Instance.RequestCustomizer.GetAdditionalDrawClassesPoints();
            BindableLayout.SetItemsSource(_mapView, _stops ?? EfaServer.GetMapPoints(_centre, drawClasses));
        }

        void CentreOnPosition()
        {
            if (DeviceInput.CurrentPosition.HasValue)
            {
                _centre = DeviceInput.CurrentPosition.Value;
                LoadPoints();
            }
        }

        void CentreOn(Odv odv)
        {
            if (odv != null && odv.HasValidCoordinates())
            {
                _centre = new Position(odv.Latitude, odv.Longitude);
                LoadPoints();
            }
        }
    }
}
