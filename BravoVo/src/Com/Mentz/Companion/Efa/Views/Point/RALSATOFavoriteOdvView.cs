/*
 * Builds one favourite-location row as a three-row, four-column grid whose children take their
 * content from bindings on the BindingContext. Row 0 holds the name. Row 1 holds the place name,
 * which can be hidden. The point icon, the distance and a tappable favourite icon span both of
 * these rows. Row 2 holds a separator that spans all four columns. The only interaction is a tap
 * on the favourite icon's container, which runs the bound FavouriteClickCommand.
 */
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Views;
using Xamarin.Forms;
using static Com.Mentz.Common.Extensions.AccessibilityExtension;

namespace Com.Mentz.Companion.Efa.Views.Point
{
    public class RALSATOFavoriteOdvView : FavoriteOdvView
    {
        public RALSATOFavoriteOdvView() : base()
        {
        }

        protected override void InitLayout()
        {
            // The view itself is the grid being laid out, so these settings apply to the whole
            // row.
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Center;
            BackgroundColor = Color.Transparent;
            Padding = new Thickness(12, 10, 12, 0);

            // The "as" cast leaves Style null, instead of throwing, when the resource is not a
            // Style.
            Style = Application.Current.Resources["Xamarin.Forms.Grid"] as Style;

            // The three Auto rows are the name line (0), the place line (1) and the separator line
            // (2).
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Column 1 is the only star column, so the name and place labels get whatever width
            // the Auto columns for icon, distance and favourite leave over. That is why the labels
            // use tail truncation rather than wrapping.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // A GridLength with Auto ignores its numeric value, so this column sizes like
            // GridLength.Auto.
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            Image iconImage = new Image
            {
                HeightRequest = 24,
                WidthRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = MentzThickness.Thickness(0, 0, 10, 0),
            };

            // Spanning rows 0 and 1 centres the icon against both the name and the place line,
            // whether or not the place line is visible.
            iconImage.SetValue(Grid.RowSpanProperty, 2);
            iconImage.SetBinding(Image.SourceProperty, "IconSource");
            iconImage.SetAutomationProperties("FavouriteOdvView.Image.PointImage", null, null);
            Children.Add(iconImage);

            Label nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                Margin = MentzThickness.Thickness(0, 0, 4, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
            };

            nameLabel.SetValue(Grid.ColumnProperty, 1);
            nameLabel.SetBinding(Label.TextProperty, "NameText");
            nameLabel.SetAutomationProperties("FavouriteOdvView.Label.PointName", null, null);
            Children.Add(nameLabel);

            Label placeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = MentzThickness.Thickness(0, 0, 4, 0),
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            placeLabel.SetValue(Grid.RowProperty, 1);
            placeLabel.SetValue(Grid.ColumnProperty, 1);
            placeLabel.SetBinding(Label.TextProperty, "PlaceNameText");
            // When OdvPlaceNameVisible is false, row 1 has no visible content of its own. The Auto
            // row then only has to fit the row-spanning children.
            placeLabel.SetBinding(VisualElement.IsVisibleProperty, "OdvPlaceNameVisible");
            placeLabel.SetAutomationProperties("FavouriteOdvView.Label.PlaceName", null, null);
            Children.Add(placeLabel);

            Label distanceLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "",
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // Column 2 sits between the star column and the favourite column, so a long distance
            // text takes width from the name and place labels.
            distanceLabel.SetValue(Grid.ColumnProperty, 2);
            distanceLabel.SetValue(Grid.RowProperty, 0);
            distanceLabel.SetValue(Grid.RowSpanProperty, 2);
            distanceLabel.SetBinding(Label.TextProperty, "DistanceFromCurrentPositionText");
            distanceLabel.SetAutomationProperties("FavouriteOdvView.Label.Distance", null, null);
            Children.Add(distanceLabel);

            Image favouriteImage = new Image
            {
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            favouriteImage.SetBinding(Image.SourceProperty, "FavouriteIconSource");
            favouriteImage.SetAutomationProperties("FavouriteOdvView.Image.Favourite", null, null);

            // The favourite image is wrapped so the tap covers the padding too, about 48 by 34
            // units around the 24 by 24 image rather than the image alone.
            Grid iconContainer = new Grid()
            {
                Padding = new Thickness(12, 5, 12, 5),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };

            iconContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            iconContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            iconContainer.Children.Add(favouriteImage);
            iconContainer.SetValue(Grid.RowSpanProperty, 2);
            iconContainer.SetValue(Grid.ColumnProperty, 3);
            iconContainer.SetAutomationProperties("FavouriteOdvView.ContentView.Favourite", null, null);

            // The recognizer's Command is bound rather than set, so it resolves against the same
            // BindingContext as the rest of the row.
            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "FavouriteClickCommand");
            iconContainer.GestureRecognizers.Add(gestureRecognizer);
            Children.Add(iconContainer);

            ContentView separatorContainerView = new ContentView()
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = MentzThickness.Thickness(0, 10, 0, 0),
                Content = GetHorizontalSeparator()
            };

            separatorContainerView.SetValue(Grid.RowProperty, 2);
            // A column span of 4 covers every column defined above, so the line runs the full
            // width under the entry.
            separatorContainerView.SetValue(Grid.ColumnSpanProperty, 4);
            Children.Add(separatorContainerView);
        }

        private View GetHorizontalSeparator()
        {
            // A 1-unit-high BoxView stands in as a thin horizontal rule.
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#E6E6E6")
            };
        }
    }
}
