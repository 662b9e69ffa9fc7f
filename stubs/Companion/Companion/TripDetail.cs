// Stand-in for the framework's trip detail and tickets pages and for the ticket shop's billing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels.Ticketing;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Efa.Views.Tickets;
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;

namespace Com.Mentz.Companion.Template.Page
{
    /// <summary>A trip's details: the overview, then one step per trip event.</summary>
    public class TripDetailPage : MentzPage
    {
        public TripDetailPage(Trip trip)
        {
            Title = I18n.Get("TripDetail_Title");
            Trip = trip;
            TripView overview = Registry.CreateNamed<TripView>("TripDetailOverView");
            TripViewModel overviewModel = Registry.CreateNamed<TripViewModel>("TripDetailOverviewViewModel", trip);
            overviewModel.ViewClickCommand = null;
            overview.BindingContext = overviewModel;
            var steps = new StackLayout { Spacing = 0, Children = { overview } };
            foreach (TripEvent tripEvent in TripEventBuilder.Build(trip))
            {
                TripEventVisualizer step = Registry.Create<TripEventVisualizer>(tripEvent, null, new TripEventVisualizerParameters());
                step.Build();
                steps.Children.Add(step);
            }
            Content = new ScrollView { Content = steps };
        }

        public Trip Trip { get; }
    }

    /// <summary>Tickets: a header per ticket group (a tap shows that group's tickets), one row per ticket.</summary>
    public class TicketsPage : MentzPage
    {
        readonly ObservableCollection<TicketViewModel> _rows = new ObservableCollection<TicketViewModel>();

        public TicketsPage(IEnumerable<Ticket> tickets)
        {
            Title = I18n.Get("Tickets_Title");
            var headers = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"] };
            foreach (IGrouping<string, Ticket> group in tickets.GroupBy(t => t.Group))
            {
                View header = null;
                header = Registry.CreateNamed<View>("TicketHeaderItem", group.Key, new Command(() =>
                {
                    foreach (View other in headers.Children.Where(h => h != header))
                    {
                        other.GetType().GetMethod("UnHighlightLabel").Invoke(other, null);
                    }
                    _rows.Clear();
                    foreach (Ticket ticket in group)
                    {
                        _rows.Add(Registry.Create<TicketViewModel>(ticket));
                    }
                }));
                header.AutomationId = "Tickets." + group.Key;
                headers.Children.Add(header);
            }
            var list = new StackLayout { AutomationId = "Tickets.List" };
            BindableLayout.SetItemsSource(list, _rows);
            BindableLayout.SetItemTemplate(list, new DataTemplate(() => Registry.Create<TicketView>()));
            Content = new StackLayout { Children = { headers, list } };
            if (headers.Children.Count > 0)
            {
                ((TapGestureRecognizer)headers.Children[0].GestureRecognizers[0]).SendTapped(headers.Children[0]);
            }
        }
    }

    /// <summary>The ticket shop's billing: it answers unpaid, so the page says the purchase was not completed.</summary>
    public static class Billing
    {
        /// <summary>Set only by a test's own call, to have billing answer paid.</summary>
        public static bool AnswerPaid { get; set; }

        public static void Purchase(Ticket ticket)
        {
            NavigationManager.Instance.CurrentPage.SetSnackbar(I18n.Get(AnswerPaid ? "Ticket_Purchased" : "Ticket_PurchaseNotCompleted"), MentzSnackbar.SnackbarDuration.Medium);
        }
    }
}
