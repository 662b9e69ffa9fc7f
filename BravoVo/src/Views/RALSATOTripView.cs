/*
 * Builds a single trip result view. A wide left area shows departure and arrival times, real-time
 * values, date differences, duration, interchanges and the bound transport-mode content, followed
 * by an optional thin separator and a ticket area on the right. InitLayout resets the inherited
 * root grid and defines its column split, and InitContent fills it through GetTimeView (which
 * composes GetDepArrView and GetDurationInterchangeView) and then AddTicketInfo. Every changing
 * value comes from bindings to TripViewModel property names resolved against the inherited
 * BindingContext, so the view stores no trip data itself.
 */
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Common.Views;
using Xamarin.Forms;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.ViewModels.Trips;

namespace BravoVo.Views
{
    public class RALSATOTripView : TripView
    {

        /// <summary>
        /// Clearing children and definitions first discards whatever the root grid held before, so
        /// the three columns below are always columns 0 to 2. If this ran after InitContent, it
        /// would wipe the content and the definitions added there.
        /// </summary>
        protected override void InitLayout()
        {
            _rootGrid.Children.Clear();
            _rootGrid.RowDefinitions.Clear();
            _rootGrid.ColumnDefinitions.Clear();

            _rootGrid.Padding = new Thickness(0);
            _rootGrid.Margin = MentzThickness.Thickness(0, 0, 0, 3);
            // In Xamarin.Forms, -1 is the value for an unset size request, so the root height
            // follows its content instead of a fixed value.
            _rootGrid.HeightRequest = -1;
            _rootGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            _rootGrid.RowSpacing = 0;
            _rootGrid.ColumnSpacing = 2;
            _rootGrid.BackgroundColor = Color.FromHex("ffe6e6e6");

            // Column 0 holds the trip details, column 1 the 1-unit separator and column 2 the
            // ticket area. The two star columns share the width left after the absolute column and
            // the column spacing in a 4.1 to 1.4 ratio: if 110 units remain, column 0 gets 82 and
            // column 2 gets 28.
            _rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.1, GridUnitType.Star) });
            _rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) });
            _rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.4, GridUnitType.Star) });
            _rootGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
        }

        protected override void InitContent()
        {
            // Holds the time rows in row 0 and the transport-mode panel in row 1. The tap
            // recognizer sits on this grid, not on the root, so taps on the ticket area in column
            // 2 do not reach ViewClickCommand.
            var mainLayout = new Grid() 
            { 
                HorizontalOptions = LayoutOptions.Fill, 
                VerticalOptions= LayoutOptions.FillAndExpand,
                Padding = new Thickness(15,15,15,0)
            };
            _rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _rootGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto});
            _rootGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            var viewTapGesture = new TapGestureRecognizer();
            // The binding path is resolved against the inherited BindingContext, which has to
            // expose the TripViewModel members named here and in every other binding of this view.
            viewTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TripViewModel.ViewClickCommand));
            mainLayout.GestureRecognizers.Add(viewTapGesture);
            _rootGrid.Children.Add(mainLayout, 0, 0);

            var motPanel = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Re-measures the panel whenever its size changes, using its current width and 1000 as
            // the height constraint. It then pins HeightRequest to the requested height so the
            // bound content gets the height it asks for at that width.
            motPanel.SizeChanged += (sender, e) =>
            {
                var size = motPanel.Measure(motPanel.Width, 1000);
                motPanel.HeightRequest = size.Request.Height;
            };

            // The panel's content view comes from the view model, so this class only hosts it.
            motPanel.SetBinding(ContentView.ContentProperty, nameof(TripViewModel.MotLayout));

            mainLayout.Children.Add(GetTimeView(), 0, 0);
            mainLayout.Children.Add(motPanel, 0, 1);

            // Stored in the base-class field so code outside this method can reach the main
            // layout.
            _mainLayout = mainLayout;

            // Fills root columns 1 and 2 beside the main layout in column 0, or adds nothing when
            // the ticket view is switched off in configuration.
            AddTicketInfo();

        }

        /// <summary>
        /// Splits the top row into a star column for departure and arrival, which takes all
        /// remaining width, and an auto column on the right sized to the duration and interchange
        /// text.
        /// </summary>
        protected override View GetTimeView()
        {
            var timeView = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            timeView.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Star });

            timeView.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Auto });

            timeView.RowDefinitions.Add(
                new RowDefinition() { Height = GridLength.Auto });

            timeView.Children.Add(GetDepArrView(), 0, 0);
            timeView.Children.Add(GetDurationInterchangeView(), 1, 0);
            return timeView;
        }

        /// <summary>
        /// Two rows, departure in row 0 and arrival in row 1, share four columns: short caption,
        /// planned time, real-time value and date difference. The three auto columns size to the
        /// wider entry of both rows, so the times line up vertically, and the star column 3 takes
        /// what is left.
        /// </summary>
        private View GetDepArrView()
        {
            var depArrCont = new Grid();
            depArrCont.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Auto });
            depArrCont.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Auto });
            depArrCont.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Auto });
            depArrCont.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Star });
            depArrCont.RowDefinitions.Add(
                new RowDefinition() { Height = GridLength.Auto });
            depArrCont.RowDefinitions.Add(
                new RowDefinition() { Height = GridLength.Auto });


            depArrCont.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                Text = I18n.Get("TripView_Departure_Short"),
                Margin = MentzThickness.Thickness(0, 0, 5, 0)
            }, 0, 0);

            var depTimeLabel = (new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["LabelLargeStyle"] as Style,
                Margin = MentzThickness.Thickness(0, 0, 5, 0)
            });
            depTimeLabel.SetBinding(Label.TextProperty, nameof(TripViewModel.TripDepartureTime));
            depArrCont.Children.Add(depTimeLabel, 1, 0);

            // Text, color and visibility are all bound, so the real-time value only shows while
            // IsTripDepartureDelayVisible is true, and its color comes from
            // TripDepartureDelayColor.
            var depRealTimeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
            };
            depRealTimeLabel.SetBinding(Label.TextProperty, nameof(TripViewModel.TripDepartureRealtime));
            depRealTimeLabel.SetBinding(Label.TextColorProperty, nameof(TripViewModel.TripDepartureDelayColor));
            depRealTimeLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(TripViewModel.IsTripDepartureDelayVisible));
            depArrCont.Children.Add(depRealTimeLabel, 2, 0);

            // Tail truncation inside the star column cuts long date-difference text at its end
            // instead of letting it widen the grid into the duration column.
            var depDateDifferenceLab = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
            };
            depDateDifferenceLab.SetBinding(Label.TextProperty, nameof(TripViewModel.TripDepartureDateDifference));
            depDateDifferenceLab.SetBinding(VisualElement.IsVisibleProperty, nameof(TripViewModel.IsTripDepartureDateDifferenceVisible));
            depArrCont.Children.Add(depDateDifferenceLab, 3, 0);

            depArrCont.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                Text = I18n.Get("TripView_Arrival_Short"),
                Margin = MentzThickness.Thickness(0, 0, 5, 0)
            }, 0, 1);

            var arrTimeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["LabelLargeStyle"] as Style,
                Margin = MentzThickness.Thickness(0, 0, 5, 0)
                
            };
            arrTimeLabel.SetBinding(Label.TextProperty, nameof(TripViewModel.TripArrivalTime));
            depArrCont.Children.Add(arrTimeLabel, 1, 1);

            // Bound the same way as the departure real-time label, with TripArrival properties for
            // text, color and visibility.
            var arrRealTimeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                Margin = MentzThickness.Thickness(0, 0, 5, 0)
            };
            arrRealTimeLabel.SetBinding(Label.TextProperty, nameof(TripViewModel.TripArrivalRealtime));
            arrRealTimeLabel.SetBinding(Label.TextColorProperty, nameof(TripViewModel.TripArrivalDelayColor));
            arrRealTimeLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(TripViewModel.IsTripArrivalDelayVisible));
            depArrCont.Children.Add(arrRealTimeLabel, 2, 1);

            // Truncates like the departure date difference and shows only while
            // IsTripArrivalDateDifferenceVisible is true.
            var arrDateDifferenceLab = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
            };
            arrDateDifferenceLab.SetBinding(Label.TextProperty, nameof(TripViewModel.TripArrivalDateDifference));
            arrDateDifferenceLab.SetBinding(VisualElement.IsVisibleProperty, nameof(TripViewModel.IsTripArrivalDateDifferenceVisible));
            depArrCont.Children.Add(arrDateDifferenceLab, 3, 1);

            return depArrCont;
        }

        /// <summary>
        /// One auto column with duration above interchanges. End alignment puts both lines flush
        /// against the right edge of the time row.
        /// </summary>
        private View GetDurationInterchangeView()
        {
            var durationInterchangeCont = new Grid();
            durationInterchangeCont.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Auto });
            durationInterchangeCont.RowDefinitions.Add(
                new RowDefinition() { Height = GridLength.Auto });
            durationInterchangeCont.RowDefinitions.Add(
                new RowDefinition() { Height = GridLength.Auto });

            var labelDuration = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
            };
            labelDuration.SetBinding(Label.TextProperty, nameof(TripViewModel.TripDuration));
            durationInterchangeCont.Children.Add(labelDuration, 0, 0);

            var labelInterchanges = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
            };
            labelInterchanges.SetBinding(Label.TextProperty, nameof(TripViewModel.TripInterchanges));
            durationInterchangeCont.Children.Add(labelInterchanges, 0, 1);

            return durationInterchangeCont;
        }

        /// <summary>
        /// Returns early when the configuration flag is off. Root columns 1 and 2 still exist in
        /// that case, so column 2 keeps its 1.4-star share of the width, empty.
        /// </summary>
        protected override void AddTicketInfo()
        {
            if (!AppConfig.Instance.TripView_ShowTicketView)
            {
                return;
            }

            var ticketSeparatorLine = GetTicketInfoSeparator();
            // The separator starts hidden in GetTicketInfoSeparator. This binding shows it
            // together with the ticket view whenever ShowTickets is true.
            ticketSeparatorLine.SetBinding(VisualElement.IsVisibleProperty, nameof(TripViewModel.ShowTickets));
            _rootGrid.Children.Add(ticketSeparatorLine, 1, 0);

            // A single-cell grid that centers the ticket view vertically within the row height set
            // by the main layout in column 0.
            var ticketLuggageIconWrapper = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                RowSpacing = 3
            };

            ticketLuggageIconWrapper.RowDefinitions.Add(
                new RowDefinition() { Height = GridLength.Auto });

            ticketLuggageIconWrapper.ColumnDefinitions.Add(
                new ColumnDefinition { Width = GridLength.Star });

            var ticketView = new ContentView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            ticketView.SetBinding(VisualElement.IsVisibleProperty, nameof(TripViewModel.ShowTickets));
            ticketView.SetAutomationProperties("TripResultPage.View.TripView.View.TicketInfo");
          
            // Content comes from the view model, and taps on it run TicketButtonClickedCommand
            // rather than the row's ViewClickCommand.
            ticketView.SetBinding(ContentView.ContentProperty, nameof(TripViewModel.TicketInfoLayout));
            var ticketTapGesture = new TapGestureRecognizer();
            ticketTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TripViewModel.TicketButtonClickedCommand));
            ticketView.GestureRecognizers.Add(ticketTapGesture);
            ticketLuggageIconWrapper.Children.Add(ticketView, 0, 0);

            _rootGrid.Children.Add(ticketLuggageIconWrapper, 2, 0);

        }

        /// <summary>
        /// A filled box in the 1-unit absolute column draws a vertical line. Its 15-unit top and
        /// bottom margins keep it off the row edges, matching the main layout's top padding of 15.
        /// </summary>
        protected override View GetTicketInfoSeparator()
        {
            return new BoxView
            {
                BackgroundColor = Color.FromHex("ff797979"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Margin = MentzThickness.Thickness(0, 15, 0, 15),
            };
        }

    }
}
