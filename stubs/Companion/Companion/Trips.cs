// Stand-in for the framework's trip views, trip view models, tickets and trip-detail building blocks (Com.Mentz.Companion.*.Trips).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System;
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.ViewModels.Trips;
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

        /// <summary>Asks the journey planner for trips after the time, or before it, without the excluded line, and hands them, the active category first, to the collections.</summary>
        public void StartTripRequest(Odv origin, Odv destination, DateTime when, bool before = false, string excludedLineId = null)
        {
            foreach (IGrouping<string, Trip> category in Com.Mentz.Common.Efa.Server.EfaServer.GetTrips(origin.Id, destination.Id, when, before, excludedLineId).OrderBy(c => c.Key != GetActiveTripCategoryKey()))
            {
                AddViewModelsToCollection(category.Key, category.Select(t => Registry.Create<TripViewModel>(t, null)).ToList());
            }
        }
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Efa.Views.PersonalArea;
    using Com.Mentz.Companion.Template.Sidebar;
    using Com.Mentz.Common.Efa.Content;
    using Com.Mentz.Common.Efa.Views;
    using Com.Mentz.Common.I18n;
    using Com.Mentz.Companion.Controller.Page;
    using Com.Mentz.Companion.Efa.Views.Trips;

    /// <summary>The trip search: origin, destination and via from the stop finder, date and time, and the results.</summary>
    public class TripPage : MentzPage, PageControllerListener
    {
        readonly Label _origin, _destination, _via;
        readonly Entry _date = new Entry { AutomationId = "TripPage.Date", Text = DateTime.Now.ToString("dd.MM.yyyy") };
        readonly Entry _time = new Entry { AutomationId = "TripPage.Time", Text = DateTime.Now.ToString("HH:mm") };
        readonly StackLayout _results = new StackLayout { AutomationId = "TripPage.Results" };
        readonly Label _noTrips = new Label { Text = I18n.Get("TripPage_NoTrips"), IsVisible = false };
        TripPageController _controller;

        public TripPage()
        {
            Title = I18n.Get("Sidebar_Trip");
            _origin = PointField("TripOrigin", StopFinderPageController.USAGETYPE_ORIGIN);
            _destination = PointField("TripDestination", StopFinderPageController.USAGETYPE_DESTINATION);
            _via = PointField("TripVia", StopFinderPageController.USAGETYPE_VIA);
            _via.IsVisible = AppConfig.Instance.TripCalculation_NumberOfAllowedViaPoints > 0;
            BindableLayout.SetItemTemplateSelector(_results, new TripTemplateSelector());
            var search = new MentzButton(I18n.Get("TripPage_Search")) { AutomationId = "TripPage.Search" };
            search.Clicked += (s, e) => Search();
            var keep = new MentzButton(I18n.Get("TripPage_KeepFavourite")) { AutomationId = "TripPage.KeepFavourite" };
            keep.Clicked += (s, e) => KeepFavourite();
            ShowPoints();
            Content = new ScrollView { Content = new StackLayout { Children = { _origin, _destination, _via, _date, _time, search, keep, _noTrips, _results } } };
        }

        static Odv Point(string key) => GlobalDataManager.Instance.GetGlobalValue(key) as Odv;

        Label PointField(string key, int usageType)
        {
            var label = new Label { AutomationId = key };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => NavigationManager.Instance.PushAsync(new StopFinderPage(usageType) { OnSelected = odv => { GlobalDataManager.Instance.SetGlobalValue(key, odv); ShowPoints(); } }, false, false);
            label.GestureRecognizers.Add(tap);
            return label;
        }

        void ShowPoints()
        {
            foreach (Label label in new[] { _origin, _destination, _via })
            {
                label.Text = I18n.Get(label.AutomationId) + ": " + (Point(label.AutomationId)?.FullName ?? I18n.Get("TripPage_ChoosePoint"));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ShowPoints();
        }

        void Search() => Search(false, null);

        /// <summary>Searches again for the trips leaving after the given trip, or before it.</summary>
        public void Shift(Trip trip, bool earlier)
        {
            DateTime when = DateTimeHelper.ToDateTime(trip.PlannedDepartureStamp).AddMinutes(earlier ? -1 : 1);
            _date.Text = when.ToString("dd.MM.yyyy");
            _time.Text = when.ToString("HH:mm");
            Search(earlier, null);
        }

        /// <summary>Searches at the entered time for the trips leaving after it, or before it, leaving out those riding the excluded line.</summary>
        public void Search(bool before, string excludedLineId)
        {
            if (Point("TripOrigin") == null || Point("TripDestination") == null)
            {
                return;
            }
            DateTime when = DateTime.ParseExact(_date.Text + " " + _time.Text, "dd.MM.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            GlobalDataManager.Instance.SetGlobalValue("DateTimeSetting", new DateTimeSetting { Date = when });
            _controller?.ActiveTripResults?.Clear();
            _controller = Registry.Create<TripPageController>();
            _controller.ControllerListener = this;
            _controller.StartTripRequest(Point("TripOrigin"), Point("TripDestination"), when, before, excludedLineId);
            _noTrips.IsVisible = _controller.ActiveTripResults == null;
        }

        public void OnCommandTriggered(object sender, MentzCommand command)
        {
            if (command.Action == MentzCommandAction.NEW_TRIP_RESULTS)
            {
                BindableLayout.SetItemsSource(_results, _controller.ActiveTripResults.Items);
            }
        }

        void KeepFavourite()
        {
            if (Point("TripOrigin") != null && Point("TripDestination") != null)
            {
                var connection = new FavouriteConnection { Origin = Point("TripOrigin"), Destination = Point("TripDestination") };
                if (Point("TripVia") != null)
                {
                    connection.Vias.Add(new Via { Point = Point("TripVia") });
                }
                ProfileManager.Instance.AddFavouriteConnection(connection);
                SetSnackbar(I18n.Get("TripPage_FavouriteKept"), MentzSnackbar.SnackbarDuration.Short);
            }
        }

        /// <summary>One row kind per trip view type, each view made through the registry.</summary>
        class TripTemplateSelector : DataTemplateSelector
        {
            readonly DataTemplate _header = new DataTemplate(() => Registry.Create<TripViewPTHeaderView>());
            readonly DataTemplate _alternatives = new DataTemplate(() => Registry.Create<TripViewAlternativesHeaderView>());
            readonly DataTemplate _trip = new DataTemplate(() => Registry.Create<TripView>());

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                TripViewModel.TripViewType type = ((TripViewModel)item).ViewType;
                return type == TripViewModel.TripViewType.Base ? _header : type == TripViewModel.TripViewType.Additional ? _alternatives : _trip;
            }
        }
    }

    /// <summary>A line's disruptions: its icon, name and number, the notes' and reports' texts.</summary>
    public class DisruptionLineDetailPage : MentzPage
    {
        public DisruptionLineDetailPage(List<Note> notes, Line line, List<Report> reports, ImageSource icon)
        {
            Title = line.Name;
            var layout = new StackLayout { Padding = new Thickness(15), Children = { new Image { Source = icon }, new Label { Text = line.Name }, new Label { Text = line.Number } } };
            foreach (string text in notes.Select(n => Html.FromHTML(n.Header)).Concat(reports.Select(r => r.Text)))
            {
                layout.Children.Add(new Label { Text = text, AutomationId = "Disruption.Text" });
            }
            Content = new ScrollView { Content = layout };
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
            ViewClickCommand = new Command(() => Com.Mentz.Common.Page.NavigationManager.Instance.PushAsync(new Com.Mentz.Companion.Template.Page.TripDetailPage(Trip), false, false));
            TicketButtonClickedCommand = new Command(() => Com.Mentz.Common.Page.NavigationManager.Instance.PushAsync(new Com.Mentz.Companion.Template.Page.TicketsPage(Trip.Tickets), false, false));
        }

        public Trip Trip { get; }
        public ViewModelListener Listener { get; }
        public TripViewType ViewType { get; set; }

        public virtual bool IsHintLayoutVisible => false;
        public virtual Layout<View> TicketInfoLayout => ShowTickets ? new StackLayout { Children = { new Image { Source = ImageHelper.GetImageSource("ticket") }, new Label { Text = Trip.Tickets.OrderBy(t => t.Fare).First().FormattedFare } } } : null;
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

    /// <summary>Reads a trip event's planned and realtime times and says which time hints apply.</summary>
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
        public bool ShowRealtimeBelowPlannedTime() => IsRealtimeMonitored();
        public bool ShowPlannedTimeHint() => !IsRealtimeMonitored();
        public View GetPlannedTimeHint() => Hint(Com.Mentz.Common.I18n.I18n.Get("TripDetail_PlannedTimeHint"), Color.Default);
        public bool ShowOnTimeHint() => IsRealtimeMonitored() && GetDelay() == 0;
        public View GetOnTimeHint() => Hint(Com.Mentz.Common.I18n.I18n.Get("TripDetail_OnTime"), AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorOnTime);
        public bool ShowRealTimeStatusHint() => IsRealtimeMonitored() && GetDelay() != 0;
        public View GetRealTimeStatusHint() => Hint(DateTimeHelper.GetMinutes(GetDelay()).ToString("+0;-0") + " min", Com.Mentz.Companion.Util.CompanionAppConfig.Instance.RealtimeCustomizer.GetRealtimeColor(DateTimeHelper.GetMinutes(GetDelay())));

        static Label Hint(string text, Color color) => new Label { Text = text, TextColor = color, Style = Application.Current.Resources["LabelSmallStyle"] as Style, AutomationId = "TripDetail.TimeHint" };
    }

    /// <summary>
    /// One step of the trip details: its time column and the instruction view that fits the event,
    /// then its child events, hidden until the extender is tapped. Build() makes the content, so a
    /// subclass's constructor can set the layout fields first.
    /// </summary>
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
            _tripEventType = GetTripEventType(tripEvent);
        }

        /// <summary>Pass-through stops are additional, turns are messages, a trip's first step departs, later starts change lines.</summary>
        static TripEventType GetTripEventType(TripEvent tripEvent)
        {
            switch (tripEvent.ActionName)
            {
                case "PASS_THROUGH": return TripEventType.ADDITIONAL;
                case "ENTER_VEHICLE":
                case "ENTER_DRIVING": return tripEvent.Predecessor == null ? TripEventType.DEPARTURE_POINT : TripEventType.LINE_CHANGE_POINT;
                case "FOOTPATH": return tripEvent.Predecessor?.ActionName == "ORIGIN" ? TripEventType.DEPARTURE_POINT : TripEventType.ARRIVAL_POINT;
                case "EXIT_VEHICLE":
                case "DESTINATION": return TripEventType.ARRIVAL_POINT;
                default: return TripEventType.MESSAGE;
            }
        }

        public void Build()
        {
            var row = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = _timeViewWidth }, new ColumnDefinition { Width = GridLength.Star } } };
            if (ShowTimeView())
            {
                row.Children.Add(GetTimeView(), 0, 0);
            }
            row.Children.Add(GetInstructionView(), 1, 0);
            var layout = new StackLayout { Spacing = 0, Children = { row } };
            if (HasChildEvents())
            {
                _childEventsLayout = new StackLayout { Spacing = 0, IsVisible = false };
                foreach (TripEvent child in _tripEvent.ChildEvents)
                {
                    var visualizer = Registry.Create<TripEventVisualizer>(child, _tripEventListener, new TripEventVisualizerParameters { HighlightParameters = _highlightParameters });
                    visualizer.Build();
                    _childEventsLayout.Children.Add(visualizer);
                }
                layout.Children.Add(_childEventsLayout);
            }
            Content = layout;
        }

        View GetInstructionView()
        {
            int code = _tripEvent.Line.MotTypeOrCode;
            switch (_tripEvent.ActionName)
            {
                case "ENTER_VEHICLE": return code == 97 ? GetConnectionInfo97InstructionView() : GetEnterVehicleInstructionView();
                case "ENTER_DRIVING": return GetEnterDrivingInstructionView();
                case "EXIT_VEHICLE": return GetExitVehicleInstructionView();
                case "FOOTPATH": return code == 98 ? GetConnectionInfo98InstructionView() : _tripEventType == TripEventType.DEPARTURE_POINT ? GetStartWalkInstructionView() : GetExitVehicleAndWalkInstructionView();
                case "DESTINATION": return _tripEvent.Predecessor.CurrentAction == TripEvent.Action.FOOTPATH ? GetEndWalkAndReachedDestinationInstructionView() : GetExitVehicleAndReachedDestinationInstructionView();
                case "PASS_THROUGH": return GetPassThroughStopVehicleInstructionView();
                default: return GetTurnInstructionView();
            }
        }

        protected bool IsHighlighted() => _highlightParameters.HighlightedTripEvent != null && _highlightParameters.HighlightedTripEvent == _tripEvent;

        protected void AddTapGestureRecognizerToView(View view, TripEvent tripEvent, TripEventType tripEventType)
        {
            view.GestureRecognizers.Add(ContextMenuTap(tripEvent, tripEventType));
        }

        protected TapGestureRecognizer CreateTapGestureRecognizerForContextMenu(TripEvent tripEvent) => ContextMenuTap(tripEvent, _tripEventType);

        protected TapGestureRecognizer GetGestureRecognizerForConnectionInfo98() => ContextMenuTap(_tripEvent.Predecessor, TripEventType.ARRIVAL_POINT);

        TapGestureRecognizer ContextMenuTap(TripEvent tripEvent, TripEventType tripEventType)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                TripDetailContextMenu menu = Registry.Create<TripDetailContextMenu>(tripEvent, tripEventType, true);
                menu.ContextMenuEventTriggered += OnContextMenuEventTriggered;
                menu.InitializeContextMenu();
            };
            return tap;
        }

        protected Label GetPlatformLabel() => PlatformLabel(_tripEvent.Location);
        protected Label GetPlatformPredecessorLabel() => PlatformLabel(_tripEvent.Predecessor.Location);

        Label PlatformLabel(Odv location)
        {
            return new Label { Text = location.PlatformString, Style = _labelSmallStyleForTripDetails, TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"], AutomationId = "ContentView.Label.Platform" };
        }

        protected bool HasChildEvents() => _tripEvent.ChildEvents.Count > 0;

        protected void ToggleExtenderViewState()
        {
            _childEventsLayout.IsVisible = !_childEventsLayout.IsVisible;
            _extendImage.Source = ImageHelper.GetImageSource(_childEventsLayout.IsVisible ? "arrow_up" : "arrow_down", true);
        }

        /// <summary>A turn of a walk: "Links abbiegen in Kaiserring (450 m)".</summary>
        protected string GetWalkInstructionString()
        {
            string text = Com.Mentz.Common.I18n.I18n.Get("Turn_" + _tripEvent.ActionName).Replace("-street-", _tripEvent.Location.Name);
            return _tripEvent.Distance > 0 ? text + " (" + _tripEvent.GetFormattedDistance() + ")" : text;
        }

        protected Thickness GetThicknessForTimeLabelAligning(double height) => new Thickness(0, Math.Max(0, 24 - height) / 2, 0, 0);

        /// <summary>Whether the step falls on another day than the step shown before it (an arrival point is not shown).</summary>
        protected bool IsDayChange()
        {
            TripEvent before = _tripEvent.Predecessor?.ActionName == "ARRIVAL" ? _tripEvent.Predecessor.Predecessor : _tripEvent.Predecessor;
            return before != null && before.PlannedTime != 0 && DateTimeHelper.ToDateTime(_tripEvent.PlannedTime).Date != DateTimeHelper.ToDateTime(before.PlannedTime).Date;
        }

        /// <summary>Connection codes 97 and 98 show the icon of the line's own means of transport.</summary>
        protected int GetMotTypeForTripVisualisation()
        {
            int code = _tripEvent.Line.MotTypeOrCode;
            return code == 97 || code == 98 ? _tripEvent.Line.MotType : code;
        }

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

        protected virtual View GetEndWalkAndReachedDestinationInstructionView()
        {
            var layout = new StackLayout { Spacing = 0, Children = { GetLocationNameLabel(), new Label { Text = Com.Mentz.Common.I18n.I18n.Get("TripDetail_DestinationReached"), Style = _labelSmallStyleForTripDetails } } };
            layout.AutomationId = "ContentView.View.EndWalkAndReachedDestinationInstruction";
            layout.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent));
            return layout;
        }

        /// <summary>The walk's distance and duration, and the wait until the next step.</summary>
        protected virtual StackLayout GetFootwalkLengthAndWaitingTimeView()
        {
            var layout = new StackLayout { Spacing = 0, Padding = new Thickness(0, 16, 0, 0) };
            string text = Com.Mentz.Common.I18n.I18n.Get("TripDetail_ExtenderView_DistanceAndDurationTemplate").Replace("-Distance-", _tripEvent.GetFormattedDistance());
            layout.Children.Add(new Label { Style = _labelSmallStyleForTripDetails, Text = text.Replace("-Duration-", DateTimeHelper.GetDurationStringFromDuration(_tripEvent.Duration)) });
            long wait = _tripEvent.Successor.PlannedTime - _tripEvent.PlannedTime - _tripEvent.Duration;
            if (wait > 0)
            {
                layout.Children.Add(new Label { Style = _labelSmallStyleForTripDetails, Text = Com.Mentz.Common.I18n.I18n.Get("TripDetail_WaitingTime").Replace("-Duration-", DateTimeHelper.GetDurationStringFromDuration(wait)) });
            }
            return layout;
        }

        protected virtual View GetStartWalkInstructionView() => new StackLayout();
        protected virtual View GetConnectionInfo97InstructionView() => new StackLayout();
        protected virtual View GetConnectionInfo98InstructionView() => new StackLayout();
        protected virtual StackLayout GetExitVehicleAndReachedDestinationInstructionView() => new StackLayout();
        protected virtual View GetTimeView() => new StackLayout();
        protected virtual bool ShowTimeView() => true;
        protected virtual View GetDayChangeView() => new StackLayout();
        protected virtual Label GetLocationNameLabel() => new Label { Text = _tripEvent.Location.FullName };
        protected virtual Label GetLocationNamePredecessorLabel() => new Label { Text = _tripEvent.Predecessor.Location.FullName };
        protected virtual Image GetMotIcon() => new Image();
        protected virtual ImageSource GetNotifyPriorityImageSource() => ImageHelper.GetImageSource("notify", true);
    }

    /// <summary>The action sheet of a trip-detail step: the actions that apply, and what each does.</summary>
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
            _titleDisplayAction += _tripEvent.Location.FullName;
        }

        public virtual void AddAvailableActions()
        {
            if (_tripEvent.Location.HasValidCoordinates())
            {
                _availableActions.Add(Com.Mentz.Common.I18n.I18n.Get("TripDetail_ActionSheetEntry_ShowOnMap"));
            }
            if (_tripEvent.Notes.Count > 0 || _tripEvent.Reports.Count > 0)
            {
                _availableActions.Add(Com.Mentz.Common.I18n.I18n.Get("TripDetail_ActionSheetEntry_ShowHints"));
            }
        }

        /// <summary>Shows the step on the map (where getting off, the stop before), its hints, its tickets, the surrounding map or its leg's stops; or searches again later, earlier or without its line.</summary>
        public virtual void HandleContextMenuResponse()
        {
            Func<string, bool> chosen = key => _action == Com.Mentz.Common.I18n.I18n.Get(key);
            Line line = _tripEvent.Line;
            if (chosen("TripDetail_ActionSheetEntry_ShowOnMap"))
            {
                Odv odv = _tripEvent.CurrentAction == TripEvent.Action.GETOFF ? _tripEvent.Predecessor.Location : _tripEvent.Location;
                Push(Registry.Create<Com.Mentz.Companion.Template.Page.MapDetailPage>(odv));
            }
            else if (chosen("TripDetail_ActionSheetEntry_ShowHints"))
            {
                TripEvent hints = _tripEventType == TripEventVisualizer.TripEventType.BEFORE_FOOTWALK ? _tripEvent.Successor : _tripEvent;
                Push(new Com.Mentz.Companion.Template.Page.DisruptionLineDetailPage(hints.Notes, line, hints.Reports, ImageHelper.GetLineImageSource(line.Number, line.Net, line.MotTypeOrCode, line.Branch)));
            }
            else if (chosen("TripDetail_ActionSheetEntry_ShowTickets"))
            {
                Push(new Com.Mentz.Companion.Template.Page.TicketsPage(_tripEvent.Tickets));
            }
            else if (chosen("TripDetail_ActionSheetEntry_SurroundingMap"))
            {
                Device.OpenUri(new Uri(_surroundingMapUrl));
            }
            else if (chosen("TripDetail_ActionSheetEntry_ShowLineStopSequence"))
            {
                TripEvent start = _tripEvent;
                while (start.Predecessor != null && start.ActionName != "ENTER_VEHICLE" && start.ActionName != "ENTER_DRIVING")
                {
                    start = start.Predecessor;
                }
                List<Odv> stops = new[] { start.Location }.Concat(start.ChildEvents.Select(c => c.Location)).Concat(new[] { start.Successor.Location }).ToList();
                Push(Registry.Create<Com.Mentz.Companion.Template.Page.MapDetailPage>(line, stops));
            }
            else if (chosen("TripDetail_ActionSheetEntry_ShiftTripEarlier") || chosen("TripDetail_ActionSheetEntry_ShiftTripLater") || chosen("TripDetail_ActionSheetEntry_TripWithoutLine"))
            {
                Trip trip = ((Com.Mentz.Companion.Template.Page.TripDetailPage)Com.Mentz.Common.Page.NavigationManager.Instance.CurrentPage).Trip;
                Com.Mentz.Common.Page.NavigationManager.Instance.PopToRootAsync();
                var tripPage = (Com.Mentz.Companion.Template.Page.TripPage)Com.Mentz.Common.Page.NavigationManager.Instance.CurrentPage;
                if (chosen("TripDetail_ActionSheetEntry_TripWithoutLine"))
                {
                    tripPage.Search(false, line.EfaLineID);
                }
                else
                {
                    tripPage.Shift(trip, chosen("TripDetail_ActionSheetEntry_ShiftTripEarlier"));
                }
            }
            ContextMenuEventTriggered?.Invoke(this, EventArgs.Empty);
        }

        static void Push(Page page) => Com.Mentz.Common.Page.NavigationManager.Instance.PushAsync(page, false, false);

        public async void InitializeContextMenu()
        {
            AddAvailableActions();
            CreateContextMenuTitle();
            Page page = Com.Mentz.Common.Page.NavigationManager.Instance.CurrentPage;
            _action = await page.DisplayActionSheet(_titleDisplayAction, Com.Mentz.Common.I18n.I18n.Get("Cancel"), null, _availableActions.ToArray());
            HandleContextMenuResponse();
        }

        /// <summary>Whether the step is the walk the journey planner puts between two rides at one stop: no distance, after a ride's arrival, before a ride.</summary>
        protected bool IsInterchangeWithFakeFootwalk()
        {
            return _tripEvent.CurrentAction == TripEvent.Action.FOOTPATH && _tripEvent.Distance == 0 && _tripEvent.Predecessor?.ActionName == "ARRIVAL" && _tripEvent.Successor?.Line != null && !TripEventBuilder.IsWalk(_tripEvent.Successor.Line);
        }

        /// <summary>The operator's reporting service is not rebuilt, so no report is offered.</summary>
        protected bool ShowCreateReportOption() => false;
        protected bool ShowShiftEarlier() => true;
        protected bool ShowShiftLater() => true;
    }
}
