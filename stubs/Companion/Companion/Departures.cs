// Stand-in for the framework's departure view models (Com.Mentz.Companion.ViewModels.Departures).
using System.Collections.ObjectModel;
using System.Linq;
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;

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

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Efa.Content;
    using Com.Mentz.Common.Efa.Server;
    using Com.Mentz.Companion.Controller.Page;
    using Com.Mentz.Companion.ViewModels.Departures;
    using I18n = Com.Mentz.Common.I18n.I18n;

    /// <summary>The departure monitor: a stop, a date and time, and its departures.</summary>
    public class DepartureMonitorPage : Com.Mentz.Common.Page.MentzPage
    {
        readonly ObservableCollection<DepartureViewModel> _departures = new ObservableCollection<DepartureViewModel>();
        readonly Label _stop = new Label { AutomationId = "DepartureMonitor.Stop" };
        readonly Label _star = new Label { AutomationId = "DepartureMonitor.Favourite" };
        readonly Entry _date = new Entry { AutomationId = "DepartureMonitor.Date", Placeholder = I18n.Get("DepartureMonitor_Date") };
        readonly Entry _time = new Entry { AutomationId = "DepartureMonitor.Time", Placeholder = I18n.Get("DepartureMonitor_Time") };
        Odv _odv;

        public DepartureMonitorPage()
        {
            Title = I18n.Get("Sidebar_DepartureMonitor");
            DateTime when = Chosen;
            _date.Text = when.ToString("dd.MM.yyyy");
            _time.Text = when.ToString("HH:mm");
            _date.TextChanged += (s, e) => DateTimeChanged();
            _time.TextChanged += (s, e) => DateTimeChanged();
            OnTap(_stop, () => Navigation.PushAsync(new StopFinderPage(StopFinderPageController.USAGETYPE_DEPARTURE_MONITOR) { OnSelected = odv => { _odv = odv; Refresh(); } }));
            OnTap(_star, ToggleFavourite);
            var list = new StackLayout();
            BindableLayout.SetItemsSource(list, _departures);
            BindableLayout.SetItemTemplate(list, new DataTemplate(CreateRow));
            Content = new ScrollView { Content = new StackLayout { Children = { new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _stop, _star } }, _date, _time, list } } };
            Refresh();
        }

        /// <summary>The date and time chosen for a search, else now.</summary>
        static DateTime Chosen => (GlobalDataManager.Instance.GetGlobalValue("DateTimeSetting") as DateTimeSetting)?.Date ?? DateTime.Now;

        static void OnTap(View view, Action action)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => action();
            view.GestureRecognizers.Add(tap);
        }

        void ToggleFavourite()
        {
            if (ProfileManager.Instance.IsFavouriteOdv(_odv))
            {
                ProfileManager.Instance.RemoveFavouriteOdv(_odv);
            }
            else
            {
                ProfileManager.Instance.AddFavouriteOdv(_odv);
            }
            Refresh();
        }

        void DateTimeChanged()
        {
            DateTime when;
            if (DateTime.TryParseExact(_date.Text + " " + _time.Text, "dd.MM.yyyy HH:mm", I18n.CULTURE, System.Globalization.DateTimeStyles.None, out when))
            {
                GlobalDataManager.Instance.SetGlobalValue("DateTimeSetting", new DateTimeSetting { Date = when });
                Refresh();
            }
        }

        void Refresh()
        {
            _stop.Text = _odv?.FullName ?? I18n.Get("DepartureMonitor_Stop");
            _star.IsVisible = _odv != null;
            _star.Text = _odv != null && ProfileManager.Instance.IsFavouriteOdv(_odv) ? "★" : "☆";
            _departures.Clear();
            if (_odv == null)
            {
                return;
            }
            foreach (Departure departure in EfaServer.GetDepartures(_odv.Id, Chosen))
            {
                _departures.Add(Registry.Create<DepartureViewModel>(DepartureViewType.Default, departure));
            }
        }

        /// <summary>A departure row, bound to the departure view model's properties.</summary>
        static View CreateRow()
        {
            var canceled = new Label();
            canceled.SetBinding(Label.TextProperty, "CanceledLabelText");
            canceled.SetBinding(Label.TextColorProperty, "CanceledLabelTextColor");
            var canceledImage = new Image();
            canceledImage.SetBinding(Image.SourceProperty, "CanceledImageSource");
            var canceledLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { canceledImage, canceled } };
            canceledLayout.SetBinding(VisualElement.IsVisibleProperty, "IsCanceled");
            var hints = new StackLayout();
            hints.SetBinding(BindableLayout.ItemsSourceProperty, "Departure.Notes");
            BindableLayout.SetItemTemplate(hints, new DataTemplate(() => Bound(new Label(), Label.TextProperty, "Header")));
            hints.SetBinding(VisualElement.IsVisibleProperty, "IsHintLayoutVisible");
            var time = Bound(new Label { AutomationId = "Departure.Time" }, Label.TextProperty, "DelayLabelText");
            time.SetBinding(Label.TextColorProperty, "DelayLabelTextColor");
            return new StackLayout
            {
                Padding = new Thickness(12, 6),
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { time, Bound(new Label(), Label.TextProperty, "DateLabelText"), Bound(new Image(), Image.SourceProperty, "NotifyPriorityImageSource") } },
                    Bound(new Label(), Label.FormattedTextProperty, "LineNumberAndTowards"),
                    canceledLayout,
                    hints
                }
            };
        }

        static View Bound(View view, BindableProperty property, string path)
        {
            view.SetBinding(property, path);
            return view;
        }
    }

    /// <summary>The favourite connections.</summary>
    public class FavouritesPage : Com.Mentz.Common.Page.MentzPage
    {
        public FavouritesPage()
        {
            Title = I18n.Get("Sidebar_Favourites");
            var list = new StackLayout();
            BindableLayout.SetItemsSource(list, ProfileManager.Instance.Data.FavouriteConnections.Select(c => Registry.Create<FavouriteConnectionViewModel>(c, null)).ToList());
            BindableLayout.SetItemTemplate(list, new DataTemplate(() =>
            {
                var via = new Label();
                via.SetBinding(Label.FormattedTextProperty, nameof(FavouriteConnectionViewModel.ViaText));
                via.SetBinding(VisualElement.IsVisibleProperty, nameof(FavouriteConnectionViewModel.IsViaVisible));
                var origin = new Label { AutomationId = "Favourite.Origin" };
                origin.SetBinding(Label.FormattedTextProperty, nameof(FavouriteConnectionViewModel.OriginText));
                var destination = new Label { AutomationId = "Favourite.Destination" };
                destination.SetBinding(Label.FormattedTextProperty, nameof(FavouriteConnectionViewModel.DestinationText));
                return new StackLayout { Padding = new Thickness(12, 6), Children = { origin, via, destination } };
            }));
            Content = new ScrollView { Content = list };
        }
    }
}
