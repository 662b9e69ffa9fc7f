/*
 * Builds the on-demand booking card in the personal area as a vertical stack. It holds a bold
 * localized title, three smaller lines in the secondary text color, and an underlined bold label
 * that acts as the cancel control. Taps on that label go through a gesture recognizer to
 * OnCancelReservationButtonClicked.
 */
using Mentz.Companion.Efa.Views.PersonalArea;
using Xamarin.Forms;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Views;
using Application = Xamarin.Forms.Application;

namespace BravoVo.Views
{
	public class RALSATOPersonalAreaBookingOnDemand :  PersonalAreaBookingOnDemand
	{
		protected override void InitLayout()
		{
			_wrapperLayout = new StackLayout
			{
				Margin = MentzThickness.Thickness(20, 5, 10, 10),
				BackgroundColor = Color.Transparent
			};
            var titleLabel = new Label
            {
				Text = I18n.Get("PersonalArea_booking_on_demand_title"),
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = MentzThickness.Thickness(0, 0, 0, 4),
				Style = Application.Current.Resources["LabelMediumStyle"] as Style,
				TextColor = (Color)Application.Current.Resources["PersonalAreaPrimaryTextColor"],
				FontAttributes = FontAttributes.Bold
			};

			var nameLabel = new Label
			{
				Text = "TestAuto",
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = MentzThickness.Thickness(0, 0, 0, 2),
				Style = Application.Current.Resources["LabelSmallStyle"] as Style,
				TextColor = (Color)Application.Current.Resources["PersonalAreaSecondaryTextColor"]
			};

			var fromLabel = new Label
			{
				Text = "Mannheim, Jaksonstraße",
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = MentzThickness.Thickness(0, 0, 0, 2),
				Style = Application.Current.Resources["LabelSmallStyle"] as Style,
				TextColor = (Color)Application.Current.Resources["PersonalAreaSecondaryTextColor"]
			};

			var departureTimeLabel = new Label
			{
				Text = "14.05.2019 8:23 Uhr",
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = MentzThickness.Thickness(0, 0, 0, 2),
				Style = Application.Current.Resources["LabelSmallStyle"] as Style,
				TextColor = (Color)Application.Current.Resources["PersonalAreaSecondaryTextColor"]
			};

			// Despite its name this is a Label, so it has no Clicked event. End alignment pushes
			// its text to the right edge of the stack.
			var cancelButton = new Label
			{
				Text = I18n.Get("PersonalArea_booking_on_demand_cancel_button"),
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalTextAlignment = TextAlignment.End,
				Style = Application.Current.Resources["LabelMediumStyle"] as Style,
				TextColor = (Color)Application.Current.Resources["PersonalAreaPrimaryTextColor"],
				TextDecorations = TextDecorations.Underline,
				FontAttributes = FontAttributes.Bold
			};
		    // Without this recognizer the label would ignore taps.
		    var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (s, e) =>
			{
				OnCancelReservationButtonClicked();
			};
			cancelButton.GestureRecognizers.Add(tapGestureRecognizer);

            // Children are added in display order, top to bottom.
            _wrapperLayout.Children.Add(titleLabel);
			_wrapperLayout.Children.Add(nameLabel);
			_wrapperLayout.Children.Add(fromLabel);
			_wrapperLayout.Children.Add(departureTimeLabel);
            _wrapperLayout.Children.Add(cancelButton);
		}

		protected override void OnCancelReservationButtonClicked()
		{
		}
	}
}
