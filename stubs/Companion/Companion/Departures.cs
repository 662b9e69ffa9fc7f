// Stand-in for the framework's departure view models (Com.Mentz.Companion.ViewModels.Departures).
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
    /// <summary>The departure monitor: a stop, a date and time, and its departures.</summary>
    public class DepartureMonitorPage : Com.Mentz.Common.Page.MentzPage
    {
        public DepartureMonitorPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_DepartureMonitor");
        }
    }

    /// <summary>The favourite connections.</summary>
    public class FavouritesPage : Com.Mentz.Common.Page.MentzPage
    {
        public FavouritesPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_Favourites");
        }
    }
}
