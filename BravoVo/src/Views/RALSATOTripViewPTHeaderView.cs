/*
 * Date header row for the trip result sections: a transparent background with vertical padding,
 * holding one small-style label whose text is bound to PTHeaderText on the binding context.
 */
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Efa.Views.Trips;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOTripViewPTHeaderView : TripViewPTHeaderView
    {
        public RALSATOTripViewPTHeaderView()
        {
        }

        /// <summary>
        /// Replaces the base layout setup entirely without calling it.
        /// </summary>
        protected override void InitLayout()
        {
            Padding = new Thickness(0, 6, 0, 6);

            BackgroundColor = Color.Transparent;
        }

        protected override void InitContent()
        {
            Label dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                Margin = MentzThickness.Thickness(10, 5, 5, 5),
            };
            dateLabel.SetBinding(Label.TextProperty, "PTHeaderText");
            Content = dateLabel;
        }
    }
}
