/*
 * Builds one ticket row as a grid with two columns: the ticket name on the left and a price area
 * on the right. The price area holds two frames that both show the TicketPrice value. One is a
 * grey outlined badge and the other is a blue tappable purchase button with a cart icon. The
 * ShowPurchaseButton value decides which of the two is visible. All text, visibility and the tap
 * command come from bindings on the view's binding context, which is expected to expose the
 * TicketViewModel property names used here.
 */
using Com.Mentz.Common.Converters;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Common.ViewModels.Ticketing;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOTicketView : Com.Mentz.Companion.Efa.Views.Tickets.TicketView
    {
        protected override void InitLayout()
        {
            // The Star column takes whatever width is left over, so the name wraps inside it. The
            // Auto column added next is sized to the price area.
            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });

            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Auto
            });

            RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });

            // The name goes in column 0 and the price area in column 1, both in the single
            // auto-height row.
            Children.Add(GetTicketNameView(), 0, 0);
            Children.Add(GetPriceView(), 1, 0);

            Padding = new Thickness(16, 20, 16, 20);
        }

        private View GetPriceView()
        {
            // The fixed width request keeps the price column the same size whichever of the two
            // frames is showing. The centre/end options place it against the right edge.
            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 110
            };

            var priceLabel = new Label
            {
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = Color.FromHex("#797979"),
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            // nameof only fixes the property name at compile time. The value is resolved against
            // the BindingContext at runtime.
            priceLabel.SetBinding(Label.TextProperty, nameof(TicketViewModel.TicketPrice));

            var priceView = new Frame
            {
                Padding = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.FromHex("#797979"),
                CornerRadius = 5,
                HasShadow = false,
                Content = priceLabel
            };

            // The inverting converter makes this badge visible exactly when ShowPurchaseButton is
            // false. Together with the plain binding on the button frame, only one of the two
            // frames shows for a given boolean value.
            priceView.SetBinding(IsVisibleProperty, new Binding("ShowPurchaseButton", converter: new InvertBooleanConverter()));

            layout.Children.Add(priceView);

            var priceButtonLayout = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            priceButtonLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            priceButtonLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var tapGestureRecognizer = new TapGestureRecognizer();
            // Taps on the grid holding the price label and cart icon run
            // PurchaseButtonClickCommand from the binding context.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TicketViewModel.PurchaseButtonClickCommand));

            priceButtonLayout.GestureRecognizers.Add(tapGestureRecognizer);

            var priceButtonLabel = new Label
            {
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                Margin = MentzThickness.Thickness(0, 0, 4, 0),
                TextColor = Color.White
            };

            // This binds to the same price property as the badge label, so both frames always show
            // the same text.
            priceButtonLabel.SetBinding(Label.TextProperty, nameof(TicketViewModel.TicketPrice));

            priceButtonLayout.Children.Add(priceButtonLabel, 0, 0);

            var priceButtonImageView = new Image
            {
                Source = ImageHelper.GetImageSource("shopping_cart", true),
                Margin = MentzThickness.Thickness(0, 0, 4, 0),
                HeightRequest = 20,
                WidthRequest = 20
            };

            priceButtonLayout.Children.Add(priceButtonImageView, 1, 0);

            // The transparent border and blue fill make this frame read as a button, in contrast
            // to the outlined grey badge.
            var priceButtonView = new Frame
            {
                Padding = new Thickness(10, 5),
                BorderColor = Color.Transparent,
                BackgroundColor = Color.FromHex("#0098D8"),
                CornerRadius = 5,
                HasShadow = false,
                Content = priceButtonLayout
            };

            // This uses no converter, so the button is visible when ShowPurchaseButton is true.
            priceButtonView.SetBinding(IsVisibleProperty, nameof(TicketViewModel.ShowPurchaseButton));

            layout.Children.Add(priceButtonView);

            return layout;
        }

        private View GetTicketNameView()
        {
            // WordWrap lets long ticket names take several lines in the star column instead of
            // pushing the price column aside.
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)Application.Current.Resources["LabelMediumStyle"],
                LineBreakMode = LineBreakMode.WordWrap
            };

            label.SetAutomationProperties("TicketView.Label.TicketName");
            label.SetBinding(Label.TextProperty, nameof(TicketViewModel.TicketName));

            return label;
        }
    }
}
