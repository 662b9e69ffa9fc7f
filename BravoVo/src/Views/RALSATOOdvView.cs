/*
 * Lays out one point row with three parts. An icon on the left spans the first two rows, the name
 * and place name are stacked to its right, and a separator runs across both columns underneath.
 * Icon, texts, the name margin and the visibility of the place name and separator all come from
 * bindings rather than being set here. Until the binding context supplies those properties, the
 * row shows only its fixed styling.
 */
using Xamarin.Forms;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Efa.Views.Point;
using Application = Xamarin.Forms.Application;
using BravoVo.ViewModels;

namespace BravoVo.Views
{
	public class RALSATOOdvView : OdvView
	{
		protected override void InitLayout()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;
			BackgroundColor = Color.Transparent;
			Padding = new Thickness(12, 10, 12, 10);
			Style = Application.Current.Resources["Xamarin.Forms.Grid"] as Style;
			// There are three auto-height rows. The auto column holds the icon, and the star
			// column gives the remaining width to the labels.
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			Image icon = new Image
			{
				HeightRequest = 24,
				WidthRequest = 24,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Margin = MentzThickness.Thickness(0, 0, 10, 0)
			};
			icon.SetAutomationProperties("OdvView.Image.PointImage");
			// Added without coordinates, the icon sits at row 0, column 0. A span of 2 keeps it
			// beside both the name and the place name, but not the separator.
			icon.SetValue(Grid.RowSpanProperty, 2);
			// All bindings read from an RALSATOOdvViewModel, so the BindingContext must be one for these to
			// resolve.
			icon.SetBinding(Image.SourceProperty, nameof(RALSATOOdvViewModel.IconSource));
			Children.Add(icon);

			Label name = new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Center,
				Style = Application.Current.Resources["LabelMediumStyle"] as Style,
				LineBreakMode = LineBreakMode.TailTruncation
			};
			// The binding sets the margin, so there is no margin in the initializer.
			name.SetBinding(MarginProperty, nameof(RALSATOOdvViewModel.NameTextMargin));
			name.SetBinding(Label.TextProperty, nameof(RALSATOOdvViewModel.NameText));
			name.SetAutomationProperties("OdvView.Label.PointName");
			Children.Add(name, 1, 0);

			Label placeName = new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = MentzThickness.Thickness(0, 0, 4, 0)
			};
			placeName.Style = Application.Current.Resources["LabelSmallStyle"] as Style;
			placeName.SetBinding(Label.TextProperty, nameof(RALSATOOdvViewModel.PlaceNameText));
			placeName.SetBinding(VisualElement.IsVisibleProperty, nameof(RALSATOOdvViewModel.OdvPlaceNameVisible));
			placeName.SetAutomationProperties("OdvView.Label.PlaceName");
			Children.Add(placeName, 1, 1);

			View horizontalSeparator = GetHorizontalSeparator();
			horizontalSeparator.SetBinding(VisualElement.IsVisibleProperty, nameof(RALSATOOdvViewModel.ShowHorizontalSeparator));
			// The ends of this Add overload are exclusive: columns 0 to 2 and rows 2 to 3 put the
			// separator across both columns in the third row.
			Children.Add(horizontalSeparator, 0, 2, 2, 3);
		}

		private View GetHorizontalSeparator()
		{
			// A 1-unit box wrapped in a ContentView, so that a top margin of 10 can space it away
			// from the labels above.
			BoxView boxView = new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#E6E6E6")
			};
			ContentView separator = new ContentView
			{
				VerticalOptions = LayoutOptions.Center,
				Margin = MentzThickness.Thickness(0, 10, 0, 0),
				Content = boxView
			};

			return separator;
		}
	}
}
