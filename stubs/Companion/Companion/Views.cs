// Stand-in for the framework's point, personal-area, ticket, map-panel, sharing and message-of-the-day views and their view models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.ViewModels;
using Xamarin.Forms;

namespace Com.Mentz.Companion.ViewModels.Point
{
    public class OdvViewModel : ViewModel
    {
        public Odv Odv { get; set; }
        public ImageSource IconSource => ImageHelper.GetImageSource("odv_" + (Odv.IsModeSharer() ? Odv.Type : Odv.Kind));
        public virtual string NameText => AppConfig.Instance.OdvNamingCustomizer.GetNameText(Odv);
        public virtual string PlaceNameText => Odv.PlaceName;
        public virtual bool OdvPlaceNameVisible => !string.IsNullOrEmpty(PlaceNameText);
        public bool ShowHorizontalSeparator { get; set; } = true;
    }
}

namespace Com.Mentz.Companion.ViewModels.Departures
{
    public enum DepartureViewType
    {
        Default,
        Simple
    }

    public class DepartureViewModel : ViewModel
    {
        public DepartureViewModel(DepartureViewType viewType, Departure departure)
        {
            ViewType = viewType;
            Departure = departure;
        }

        public DepartureViewType ViewType { get; }
        public Departure Departure { get; }
        public virtual bool IsHintLayoutVisible => Departure.Notes.Count > 0;
        public virtual string DelayLabelText => DateTimeHelper.GetTimeString(Departure.RealtimeDepartureTime, true);
        public virtual Color DelayLabelTextColor => Color.Default;
        public virtual ImageSource NotifyPriorityImageSource => ImageHelper.GetImageSource("notify");
    }

    public class DepartureViewModelSimple : ViewModel
    {
        public DepartureViewModelSimple(DepartureViewType viewType, Com.Mentz.Common.Efa.Basic.Departure departure)
        {
            ViewType = viewType;
            Departure = departure;
        }

        public DepartureViewType ViewType { get; }
        public Departure Departure { get; }
        public virtual string DelayLabelText => DateTimeHelper.GetTimeString(Departure.RealtimeDepartureTime, true);
        public virtual Color DelayLabelTextColor => Color.Default;
    }
}

namespace Com.Mentz.Companion.ViewModels.ModeSharing
{
    public class SharingActiveRentalViewModel : ViewModel
    {
        protected SharingRental _activeRental;

        public SharingActiveRentalViewModel(SharingRental activeRental)
        {
            _activeRental = activeRental;
        }

        public virtual ImageSource VehicleImageSource => ImageHelper.GetImageSource("modesharer_vehicle_" + _activeRental.Vehicle?.OperatorId, true);
    }
}

namespace Com.Mentz.Companion.Efa.Views.Point
{
    /// <summary>A row of the stop finder, bound to an OdvViewModel.</summary>
    public class OdvView : Grid
    {
        public OdvView()
        {
            InitLayout();
        }

        protected virtual void InitLayout()
        {
        }
    }

    /// <summary>A favourite stop of the personal area, bound to a FavouriteOdvViewModel.</summary>
    public class FavoriteOdvView : Grid
    {
        public FavoriteOdvView()
        {
            InitLayout();
        }

        protected virtual void InitLayout()
        {
        }
    }

    public class VelocView : ContentView
    {
        public VelocView()
        {
            InitLayout();
        }

        protected virtual void InitLayout()
        {
        }
    }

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

    /// <summary>The header of a map point's panel: name, place and options.</summary>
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
            Content = new StackLayout { Children = { new Label { Text = odv.Name }, new Label { Text = odv.PlaceName }, GetOdvOptionView() } };
        }

        protected virtual View GetOdvOptionView()
        {
            return new StackLayout();
        }

        protected void OnOdvOptionViewClicked(object sender, OdvOptionViewClickedEventArgs e)
        {
        }
    }
}

namespace Com.Mentz.Companion.Efa.Views.PersonalArea
{
    /// <summary>The personal area of the sidebar: header and the collapsible favourite stops.</summary>
    public class PersonalAreaView : Grid
    {
        protected StackLayout _personalAreaDetailLayout;
        protected Grid _wrapperGridOdv;

        public PersonalAreaView()
        {
            InitLayout();
            InitContent();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
            SetDetailLayout();
            Children.Add(GetPersonalAreaHeader());
        }

        protected virtual void InitOdvLayout()
        {
            _wrapperGridOdv = new Grid { RowSpacing = 0 };
        }

        protected virtual void SetDetailLayout()
        {
            _personalAreaDetailLayout = new StackLayout();
        }

        protected virtual View GetPersonalAreaHeader()
        {
            return new Label();
        }

        protected View GetOdvView()
        {
            InitOdvLayout();
            List<FavouriteOdv> favourites = ProfileManager.Instance.GetFavouriteOdvsPersonalArea();
            for (int i = 0; i < favourites.Count; i++)
            {
                var row = Registry.Create<Com.Mentz.Companion.Efa.Views.Point.FavoriteOdvView>();
                _wrapperGridOdv.Children.Add(row, 0, i);
            }
            return _wrapperGridOdv;
        }

        protected View GetDisruptionView()
        {
            return new StackLayout();
        }

        protected void SetVisibility()
        {
            ProfileManager profile = ProfileManager.Instance;
            _personalAreaDetailLayout.IsVisible = !profile.HasAppSetting("IsPersonalAreaPanelExpanded") || "1".Equals(profile.GetAppSetting("IsPersonalAreaPanelExpanded"));
        }

        protected void UpdateOdvView()
        {
        }

        protected void GetLocationOnce()
        {
        }
    }
}

namespace Mentz.Companion.Efa.Views.PersonalArea
{
    /// <summary>The on-demand booking card of the personal-area management page.</summary>
    public class PersonalAreaBookingOnDemand : ContentView
    {
        protected StackLayout _wrapperLayout;

        public PersonalAreaBookingOnDemand()
        {
            InitLayout();
            Content = _wrapperLayout;
        }

        protected virtual void InitLayout()
        {
            _wrapperLayout = new StackLayout();
        }

        protected virtual void OnCancelReservationButtonClicked()
        {
        }
    }
}

namespace Com.Mentz.Companion.Efa.Views.Tickets
{
    /// <summary>A ticket row, bound to a TicketViewModel.</summary>
    public class TicketView : Grid
    {
        public TicketView()
        {
            InitLayout();
        }

        protected virtual void InitLayout()
        {
        }
    }
}

namespace Com.Mentz.Companion.Maps.Basic
{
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

    public class BottomDepartureContentView : StackLayout
    {
        public BottomDepartureContentView(Odv odv)
        {
        }
    }
}

namespace Com.Mentz.Companion.Views
{
    /// <summary>Shows the message of the day of a sidebar section.</summary>
    public class MessageOfTheDayWebView : WebView
    {
        public MessageOfTheDayWebView(string sidebarMenuEntry)
        {
            SidebarMenuEntry = sidebarMenuEntry;
        }

        public string SidebarMenuEntry { get; }

        public event EventHandler MessageOfTheDaySizeChanged;
        public event EventHandler MessageOfTheDayClosed;
    }

    public class MessageOfTheDayView : Grid
    {
        protected string _sidebarMenuEntry;
        protected MessageOfTheDayWebView _messageOfTheDayWebView;

        public MessageOfTheDayView(string sidebarMenuEntry)
        {
            _sidebarMenuEntry = sidebarMenuEntry;
            InitLayout();
            if (_messageOfTheDayWebView != null)
            {
                _messageOfTheDayWebView.Navigated += OnMOTDLoaded;
            }
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void OnMOTDLoaded(object sender, WebNavigatedEventArgs e)
        {
        }

        protected void MessageOfTheDayWebView_SizeChanged(object sender, EventArgs e)
        {
        }

        protected void OnMessageOfTheDaySizeChanged(object sender, EventArgs e)
        {
        }

        protected void OnMessageOfTheDayClosed(object sender, EventArgs e)
        {
            IsVisible = false;
        }
    }
}

namespace Com.Mentz.Companion.Views.ModeSharing
{
    /// <summary>The map's QR scan button.</summary>
    public class SharingQRCodeScanButton : ContentView
    {
        protected int _buttonSize = 40;

        public SharingQRCodeScanButton()
        {
            InitLayout();
            InitContent();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
        }

        protected View GetButtonContent()
        {
            return new Image { Source = ImageHelper.GetImageSource("qr_code_scan"), WidthRequest = _buttonSize, HeightRequest = _buttonSize };
        }

        protected void OnButtonClicked(object sender, EventArgs e)
        {
        }
    }

    public class SharingSingleVehicleRentalViewModel : ViewModel
    {
        public SharingSingleVehicleRentalViewModel(Odv.Vehicle vehicle)
        {
            Vehicle = vehicle;
            RentalClickCommand = new Command(() => RentButtonClicked?.Invoke(this, Vehicle));
        }

        public static SharingSingleVehicleRentalViewModel CreateInstance(Odv.Vehicle vehicle)
        {
            return Registry.Create<SharingSingleVehicleRentalViewModel>(vehicle);
        }

        public event EventHandler<Odv.Vehicle> RentButtonClicked;

        public Odv.Vehicle Vehicle { get; }
        public ICommand RentalClickCommand { get; }
    }

    /// <summary>One vehicle of a sharing station with its rent button.</summary>
    public class SharingSingleVehicleRentalView : ContentView
    {
        public SharingSingleVehicleRentalView()
        {
            Content = new StackLayout { Children = { GetRentButtonView() } };
        }

        public static SharingSingleVehicleRentalView CreateInstance()
        {
            return Registry.Create<SharingSingleVehicleRentalView>();
        }

        protected virtual View GetRentButtonView()
        {
            return new Button();
        }
    }

    /// <summary>A sharing station's vehicles.</summary>
    public class SharingVehicleStationDetailView : ContentView
    {
        protected Odv _odv;
        protected Odv.Station _station;

        public SharingVehicleStationDetailView(Odv odv, bool showVehicleStationInformation)
        {
            _odv = odv;
            _station = odv.CoordInfoDetail?.Station;
            Content = GetVehicleScrollView();
        }

        protected virtual View GetVehicleScrollView()
        {
            return new StackLayout();
        }

        protected View GetSeperatorView()
        {
            return new BoxView { HeightRequest = 1, Color = Color.LightGray };
        }
    }
}

namespace Mentz.Companion.Views.ModeSharing
{
    public class BottomModeSharerContentView
    {
        public static View CreateInstance(Odv odv)
        {
            return new StackLayout();
        }
    }

    public class SharingScooterVehicleHeaderView : ContentView
    {
        public SharingScooterVehicleHeaderView(Odv odv, Command command, IMentzSkiaMapLayer layer)
        {
            Content = new Label { Text = odv.Name };
        }

        public event EventHandler OpAreaDisplayChanged;
    }
}
