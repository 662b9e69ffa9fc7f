/*
 * Builds a header with a localized title in the primary color, a localized body text below it and
 * three 20-by-20 icons to the right. InitLayout creates the wrapper grid with its column and row
 * definitions. InitContent fills the grid and assigns it as Content, so InitLayout has to run
 * first, or _wrapperGrid is still null when InitContent uses it.
 */
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Xamarin.Forms;
using Com.Mentz.Companion.Efa.Views.Trips;

namespace BravoVo.Views
{
    public class RALSATOTripViewAlternativesHeaderView : TripViewAlternativesHeaderView
    {
        /// <summary>
        /// Created in InitLayout and filled in InitContent; it stays null until InitLayout runs.
        /// </summary>
        private Grid _wrapperGrid = null;

        public RALSATOTripViewAlternativesHeaderView() : base()
        {

        }

        protected override void InitLayout()
        {
            _wrapperGrid = new Grid();
            _wrapperGrid.BackgroundColor = Xamarin.Forms.Color.Transparent;
            _wrapperGrid.Padding = new Xamarin.Forms.Thickness(4, 12, 8, 4);

            // Column 0 is a star column for the texts, so they wrap within the width left after
            // the three auto icon columns.
            _wrapperGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _wrapperGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            _wrapperGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            _wrapperGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            // Row 0 takes the title and row 1 the body; each icon spans both rows.
            _wrapperGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _wrapperGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        protected override void InitContent()
        {
            // The cast throws InvalidCastException if the PrimaryColor resource is not a Color,
            // while the "as Style" lookups yield null for values that are not styles.
            var labelHeader = new Label
            {
                Style = Application.Current.Resources["LabelLargeStyle"] as Style,
                Margin = MentzThickness.Thickness(5, 5, 5, 2),
                Text = I18n.Get("AdditionalTripsHeader"),
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.None,
                VerticalOptions = LayoutOptions.Center,
                TextColor = (Color)Application.Current.Resources["PrimaryColor"],
            };

            _wrapperGrid.Children.Add(labelHeader, 0, 0);
            
            var labelBody = new Label
            {
                Style = Application.Current.Resources["LabelLargeStyle"] as Style,
                Margin = MentzThickness.Thickness(5, 0, 5, 5),
                Text = I18n.Get("AdditionalTripsHeader_Body"),
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.None,
                VerticalOptions = LayoutOptions.Center,
            };

            _wrapperGrid.Children.Add(labelBody, 0, 1);



            // Children.Add(view, left, right, top, bottom) treats right and bottom as exclusive,
            // so 1, 2, 0, 2 puts this icon in column 1 across rows 0 and 1. Centering then places
            // it at the mid-height of the two text rows.
            var escooterImage = new Image()
            {
                Margin = MentzThickness.Thickness(6, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Source = ImageHelper.GetImageSource("escooter_tripoverview_header"),
                VerticalOptions = LayoutOptions.Center
            };
            escooterImage.SetValue(Grid.ColumnProperty, 1);
            _wrapperGrid.Children.Add(escooterImage, 1, 2, 0, 2);

            var joecarImage = new Image()
            {
                Margin = MentzThickness.Thickness(0, 0, 6, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Source = ImageHelper.GetImageSource("line_joecar_106"),
                VerticalOptions = LayoutOptions.Center
            };
            joecarImage.SetValue(Grid.ColumnProperty, 2);
            // The next icon uses the same pattern, with 2, 3, 0, 2 placing it in column 2 across
            // both rows.
            _wrapperGrid.Children.Add(joecarImage, 2, 3, 0, 2);

            var nextbikeImage = new Image()
            {
                Margin = MentzThickness.Thickness(0, 0, 0, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Source = ImageHelper.GetImageSource("line_vrnnextbike_107"),
                VerticalOptions = LayoutOptions.Center
            };
            nextbikeImage.SetValue(Grid.ColumnProperty, 3);
            _wrapperGrid.Children.Add(nextbikeImage, 3, 4, 0, 2);

            // Makes the filled grid the view's content; nothing built above is shown before this
            // assignment.
            Content = _wrapperGrid;
        }

    }

}
