// Stand-in for the framework's trip views, trip view models, tickets and trip-detail building blocks (Com.Mentz.Companion.*.Trips).
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Realtime;
using Com.Mentz.Common.Http;
using Com.Mentz.Common.LayerUtil;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.ViewModels.Trips;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using Xamarin.Forms;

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

namespace Com.Mentz.Companion.Controller.Page
{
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
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Efa.Views.PersonalArea;
    using Com.Mentz.Companion.Template.Sidebar;

    /// <summary>The trip search.</summary>
    public class TripPage : MentzPage
    {
        public TripPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_Trip");
            Content = new StackLayout();
        }
    }

    public class DisruptionLineDetailPage : MentzPage
    {
        public DisruptionLineDetailPage(List<Note> notes, Line line, List<Report> reports, ImageSource icon)
        {
            Title = line?.Name;
        }
    }
}

namespace Com.Mentz.Companion.ViewModels.Trips
{
    public class TripViewModel : ViewModel
    {
        public enum TripViewType
        {
            Normal,
            Base,
            Additional
        }

        public TripViewModel(Trip trip, ViewModelListener listener)
        {
            Trip = trip;
            Listener = listener;
            ViewClickCommand = new Command(() => { });
            TicketButtonClickedCommand = new Command(() => { });
        }

        public Trip Trip { get; }
        public ViewModelListener Listener { get; }
        public TripViewType ViewType { get; set; }

        public virtual bool IsHintLayoutVisible => false;
        public virtual Layout<View> TicketInfoLayout => null;
        public ICommand TicketButtonClickedCommand { get; set; }
        public ICommand ViewClickCommand { get; set; }
        public View MotLayout => AppConfig.Instance.TripViewCustomiser.GetMotLayout(Trip);
        public string TripDuration => DateTimeHelper.GetDurationStringFromDuration(Trip.RealtimeArrivalStamp - Trip.RealtimeDepartureStamp);
        public bool ShowTickets => Trip.Tickets.Count > 0;

        public string TripArrivalDateDifference => "";
        public bool IsTripArrivalDateDifferenceVisible => false;
        public Color TripArrivalDelayColor => Color.Default;
        public bool IsTripArrivalDelayVisible => false;
        public string TripArrivalTime => DateTimeHelper.GetTimeString(Trip.PlannedArrivalStamp, true);
        public string TripArrivalRealtime => DateTimeHelper.GetTimeString(Trip.RealtimeArrivalStamp, true);
        public string TripInterchanges => Trip.InterchangeCount.ToString();
        public string TripDepartureDateDifference => "";
        public bool IsTripDepartureDateDifferenceVisible => false;
        public Color TripDepartureDelayColor => Color.Default;
        public bool IsTripDepartureDelayVisible => false;
        public string TripDepartureTime => DateTimeHelper.GetTimeString(Trip.PlannedDepartureStamp, true);
        public string TripDepartureRealtime => DateTimeHelper.GetTimeString(Trip.RealtimeDepartureStamp, true);
    }

    public class TripResultViewModelCollection
    {
        protected object _lock = new object();
        protected ObservableCollection<ViewModel> _observableCollection = new ObservableCollection<ViewModel>();

        public TripResultViewModelCollection(List<TripViewModel> items, ViewModel header)
        {
            TripItems = items ?? new List<TripViewModel>();
            if (header != null)
            {
                _observableCollection.Add(header);
            }
        }

        public List<TripViewModel> TripItems { get; }
        public ObservableCollection<ViewModel> Items => _observableCollection;

        public virtual void AddOrdered(List<TripViewModel> tripViewModelList)
        {
            foreach (TripViewModel item in tripViewModelList)
            {
                TripItems.Add(item);
                _observableCollection.Add(item);
            }
        }

        public virtual void Clear()
        {
            lock (_lock)
            {
                TripItems.Clear();
                _observableCollection.Clear();
            }
        }
    }

    public class FavouriteConnectionViewModel : ViewModel
    {
        public FavouriteConnectionViewModel(Com.Mentz.Common.Profile.FavouriteConnection favouriteConnection, ViewModelListener listener)
        {
            FavouriteConnection = favouriteConnection;
        }

        public Com.Mentz.Common.Profile.FavouriteConnection FavouriteConnection { get; }
        public bool IsViaVisible => FavouriteConnection.Vias.Count > 0;
        public virtual FormattedString OriginText => new FormattedString { Spans = { new Span { Text = FavouriteConnection.Origin.Name } } };
        public virtual FormattedString DestinationText => new FormattedString { Spans = { new Span { Text = FavouriteConnection.Destination.Name } } };
        public virtual FormattedString ViaText => IsViaVisible ? new FormattedString { Spans = { new Span { Text = FavouriteConnection.Vias[0].Point.Name } } } : null;
    }
}

namespace Com.Mentz.Companion.Efa.Views.Trips
{
    using Com.Mentz.Companion.ViewModels.Trips;

    /// <summary>A row of the trip results, bound to a TripViewModel.</summary>
    public class TripView : ContentView
    {
        protected Grid _rootGrid = new Grid();
        protected Grid _mainLayout;

        public TripView()
        {
            Content = _rootGrid;
            InitLayout();
            InitContent();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
            _rootGrid.Children.Add(GetTimeView());
            AddTicketInfo();
        }

        protected virtual View GetTimeView()
        {
            return new StackLayout();
        }

        protected virtual void AddTicketInfo()
        {
        }

        protected virtual View GetTicketInfoSeparator()
        {
            return new BoxView { HeightRequest = 1 };
        }
    }

    public class TripViewPTHeaderView : ContentView
    {
        public TripViewPTHeaderView()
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
    }

    public class TripViewAlternativesHeaderView : ContentView
    {
        public TripViewAlternativesHeaderView()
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
    }

    /// <summary>Builds the means-of-transport summary of a trip row.</summary>
    public class TripViewCustomiser
    {
        public virtual Layout<View> GetMotLayout(Trip trip, bool addMarginToITIcons = false)
        {
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (PartialTrip partialTrip in trip.PartialTrips)
            {
                layout.Children.Add(new Label { Text = partialTrip.Line?.Number });
            }
            return layout;
        }
    }

    public interface ITripEventListener
    {
    }

    public class TripEventVisualizerParameters
    {
        public TripEventHighlightParameters HighlightParameters { get; set; } = new TripEventHighlightParameters();
    }

    public class TripEventHighlightParameters
    {
        public TripEvent HighlightedTripEvent { get; set; }
        public Color HighlightColor { get; set; }
    }

    /// <summary>Reads a trip event's planned and realtime times.</summary>
    public class TripEventTimeHelper
    {
        protected TripEvent _tripEvent;
        protected TripEventVisualizer.TripEventType _tripEventType;

        public TripEventTimeHelper(TripEvent tripEvent, TripEventVisualizer.TripEventType tripEventType)
        {
            _tripEvent = tripEvent;
            _tripEventType = tripEventType;
        }

        public static TripEventTimeHelper CreateInstance(TripEvent tripEvent, TripEventVisualizer.TripEventType tripEventType)
        {
            return Registry.Create<TripEventTimeHelper>(tripEvent, tripEventType);
        }

        public virtual Label GetTimeLabel()
        {
            return new Label { Text = DateTimeHelper.GetTimeString(GetPlannedTimestamp(), true) };
        }

        public virtual Label GetRealtimeTimeLabel()
        {
            return new Label { Text = DateTimeHelper.GetTimeString(GetRealtimeTimestamp(), true) };
        }

        protected DateTime GetDateTime() => GetPlannedDateTime();
        public long GetPlannedTimestamp() => _tripEvent.PlannedTime;
        public long GetRealtimeTimestamp() => _tripEvent.RealtimeTime != 0 ? _tripEvent.RealtimeTime : _tripEvent.PlannedTime;
        public DateTime GetPlannedDateTime() => DateTimeHelper.ToDateTime(GetPlannedTimestamp());
        public DateTime GetRealtimeDateTime() => DateTimeHelper.ToDateTime(GetRealtimeTimestamp());
        public long GetDelay() => GetRealtimeTimestamp() - GetPlannedTimestamp();
        public bool IsRealtimeMonitored() => _tripEvent.IsRealtimeMonitored;
        public bool ShowTime() => _tripEvent.PlannedTime != 0;
        public bool ShowPlannedTimeHint() => false;
        public View GetPlannedTimeHint() => null;
        public bool ShowOnTimeHint() => false;
        public View GetOnTimeHint() => null;
        public bool ShowRealTimeStatusHint() => false;
        public View GetRealTimeStatusHint() => null;
        public bool ShowRealtimeBelowPlannedTime() => IsRealtimeMonitored();
    }

    /// <summary>One step of the trip details: its time column and the instruction view that fits the event.</summary>
    public class TripEventVisualizer : ContentView
    {
        public enum TripEventType
        {
            ADDITIONAL,
            BEFORE_FOOTWALK,
            ARRIVAL_POINT,
            DEPARTURE_POINT,
            LINE_CHANGE_POINT,
            MESSAGE,
            POI
        }

        protected TripEvent _tripEvent;
        protected TripEventType _tripEventType;
        protected ITripEventListener _tripEventListener;
        protected TripEventHighlightParameters _highlightParameters;
        protected int _timeViewWidth = 60;
        protected int _spacerInstructionViewLeft = 20;
        protected int _spacerInstructionViewRight = 10;
        protected int _ExitEnterVehicleThicknessTop = 10;
        protected int _spacerInsructionViewLarge = 15;
        protected int _spacerInsructionViewMedium = 10;
        protected int _spacerInsructionViewSmall = 5;
        protected Style _labelSmallStyleForTripDetails = Application.Current?.Resources["LabelSmallStyle"] as Style;
        protected Thickness _labelImageMargin = new Thickness(0, 0, 5, 0);
        protected Grid _extenderGrid;
        protected Image _extendImage;
        protected StackLayout _childEventsLayout;

        public TripEventVisualizer(TripEvent tripEvent, ITripEventListener tripEventListener, TripEventVisualizerParameters parameters)
        {
            _tripEvent = tripEvent;
            _tripEventListener = tripEventListener;
            _highlightParameters = parameters?.HighlightParameters ?? new TripEventHighlightParameters();
        }

        protected bool IsHighlighted() => _highlightParameters.HighlightedTripEvent == _tripEvent;

        protected void AddTapGestureRecognizerToView(View view, TripEvent tripEvent, TripEventType tripEventType)
        {
            view.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(tripEvent));
        }

        protected TapGestureRecognizer CreateTapGestureRecognizerForContextMenu(TripEvent tripEvent)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                TripDetailContextMenu menu = Registry.Create<TripDetailContextMenu>(tripEvent, _tripEventType, true);
                menu.ContextMenuEventTriggered += OnContextMenuEventTriggered;
                menu.InitializeContextMenu();
            };
            return tap;
        }

        protected TapGestureRecognizer GetGestureRecognizerForConnectionInfo98()
        {
            return CreateTapGestureRecognizerForContextMenu(_tripEvent);
        }

        protected Label GetPlatformLabel() => new Label { Text = _tripEvent.Location?.PlatformString, Style = _labelSmallStyleForTripDetails };
        protected Label GetPlatformPredecessorLabel() => new Label { Text = _tripEvent.Predecessor?.Location?.PlatformString, Style = _labelSmallStyleForTripDetails };
        protected bool HasChildEvents() => _tripEvent.ChildEvents.Count > 0;

        protected void ToggleExtenderViewState()
        {
            if (_childEventsLayout != null)
            {
                _childEventsLayout.IsVisible = !_childEventsLayout.IsVisible;
            }
        }

        protected string GetWalkInstructionString() => _tripEvent.ActionName;
        protected Thickness GetThicknessForTimeLabelAligning(double height) => new Thickness(0, height / 2, 0, 0);
        protected bool IsDayChange() => _tripEvent.Predecessor != null && !DateTimeHelper.ToDateTime(_tripEvent.PlannedTime).Date.Equals(DateTimeHelper.ToDateTime(_tripEvent.Predecessor.PlannedTime).Date);
        protected int GetMotTypeForTripVisualisation() => _tripEvent.Line?.MotTypeOrCode ?? 0;

        protected void OnContextMenuEventTriggered(object sender, EventArgs e)
        {
        }

        protected virtual View GetExitVehicleInstructionView() => new StackLayout();
        protected virtual View GetEnterVehicleInstructionView() => new StackLayout();
        protected virtual View GetEnterDrivingInstructionView() => new StackLayout();
        protected virtual View GetBookingView(BookingInfo bookingInfo) => new StackLayout();
        protected virtual Grid GetNoteIndicatorView() => new Grid();
        protected virtual View GetReportIndicatorView() => new StackLayout();
        protected virtual View GetExtenderView() => new StackLayout();
        protected virtual View GetExtenderViewLabel() => new Label();
        protected virtual View GetTurnInstructionView() => new StackLayout();
        protected virtual View GetPassThroughStopVehicleInstructionView() => new StackLayout();
        protected virtual View GetExitVehicleAndWalkInstructionView() => new StackLayout();
        protected virtual View GetEndWalkAndReachedDestinationInstructionView() => new StackLayout();
        protected virtual StackLayout GetFootwalkLengthAndWaitingTimeView() => new StackLayout();
        protected virtual View GetStartWalkInstructionView() => new StackLayout();
        protected virtual View GetConnectionInfo97InstructionView() => new StackLayout();
        protected virtual View GetConnectionInfo98InstructionView() => new StackLayout();
        protected virtual StackLayout GetExitVehicleAndReachedDestinationInstructionView() => new StackLayout();
        protected virtual View GetTimeView() => new StackLayout();
        protected virtual bool ShowTimeView() => true;
        protected virtual View GetDayChangeView() => new StackLayout();
        protected virtual Label GetLocationNameLabel() => new Label { Text = _tripEvent.Location?.Name };
        protected virtual Label GetLocationNamePredecessorLabel() => new Label { Text = _tripEvent.Predecessor?.Location?.Name };
        protected virtual Image GetMotIcon() => new Image();
        protected virtual ImageSource GetNotifyPriorityImageSource() => ImageHelper.GetImageSource("notify", true);
    }

    /// <summary>The action sheet of a trip-detail step.</summary>
    public class TripDetailContextMenu
    {
        protected TripEvent _tripEvent;
        protected TripEventVisualizer.TripEventType _tripEventType;
        protected bool _enableTripPageFeatures;
        protected string _titleDisplayAction = "";
        protected string _action;
        protected List<string> _availableActions = new List<string>();
        protected string _surroundingMapUrl;

        public TripDetailContextMenu(TripEvent tripEvent, TripEventVisualizer.TripEventType tripEventType, bool enableTripPageFeatures)
        {
            _tripEvent = tripEvent;
            _tripEventType = tripEventType;
            _enableTripPageFeatures = enableTripPageFeatures;
        }

        public event EventHandler ContextMenuEventTriggered;

        public virtual void CreateContextMenuTitle()
        {
        }

        public virtual void HandleContextMenuResponse()
        {
            ContextMenuEventTriggered?.Invoke(this, EventArgs.Empty);
        }

        public virtual void AddAvailableActions()
        {
        }

        public async void InitializeContextMenu()
        {
            AddAvailableActions();
            CreateContextMenuTitle();
            Page page = Com.Mentz.Common.Page.NavigationManager.Instance.CurrentPage;
            _action = await page.DisplayActionSheet(_titleDisplayAction, "Abbrechen", null, _availableActions.ToArray());
            HandleContextMenuResponse();
        }

        protected bool IsInterchangeWithFakeFootwalk() => false;
        protected bool ShowCreateReportOption() => false;
        protected bool ShowShiftEarlier() => true;
        protected bool ShowShiftLater() => true;
    }
}
