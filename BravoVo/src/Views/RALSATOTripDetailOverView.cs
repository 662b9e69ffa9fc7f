/*
 * Adapts RALSATOTripView for the trip detail overview. InitLayout gives the root grid automatic
 * height, no row spacing, a light grey background and a single auto row. AddTicketInfo adds a
 * second row showing whatever view the binding context exposes as TicketInfoLayout, and tapping it
 * runs TicketButtonClickedCommand.
 */
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOTripDetailOverView : RALSATOTripView
    {
        public RALSATOTripDetailOverView() : base()
        {
            
        }

        protected override void InitLayout()
        {
            // -1 is the Xamarin.Forms unset value for HeightRequest, so the grid sizes itself to
            // its content.
            _rootGrid.HeightRequest = -1; //auto
            _rootGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            _rootGrid.RowSpacing = 0;
            _rootGrid.ColumnSpacing = 4;
            // The colour is ARGB hex with alpha ff, so the grey is fully opaque.
            _rootGrid.BackgroundColor = Color.FromHex("ffe6e6e6");

            _rootGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });
        }

        protected override void AddTicketInfo()
        {
             // The new row is expected to be row 1, which assumes InitLayout has already added row
             // 0.
             _rootGrid.RowDefinitions.Add(new RowDefinition
             {
                 Height = GridLength.Auto
             });

             var ticketInfoView = new ContentView();
             // The displayed content is swapped whenever the bound TicketInfoLayout view changes.
             ticketInfoView.SetBinding(ContentView.ContentProperty, "TicketInfoLayout");
             ticketInfoView.HorizontalOptions = LayoutOptions.FillAndExpand;
             ticketInfoView.SetValue(Grid.RowProperty, 1);

             var gestureRecognizer = new TapGestureRecognizer();
             gestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TicketButtonClickedCommand");
             ticketInfoView.GestureRecognizers.Add(gestureRecognizer);

             _rootGrid.Children.Add(ticketInfoView, 0, 1);
        }
    }
}
