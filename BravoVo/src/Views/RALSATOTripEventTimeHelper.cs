/*
 * Builds the two time labels for a trip event. One shows the planned time as 24-hour HH:mm. The
 * other is a realtime label whose text, colour and visibility depend on the difference between the
 * realtime and planned timestamps. Both labels use the large label style and carry automation
 * identifiers.
 */
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Companion.Efa.Views.Trips;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOTripEventTimeHelper : TripEventTimeHelper
    {
        public RALSATOTripEventTimeHelper(TripEvent tripEvent, TripEventVisualizer.TripEventType tripEventType) : base(tripEvent, tripEventType)
        {
        }

        public override Xamarin.Forms.Label GetTimeLabel()
        {
            var timeLabel = new Label
            {
                Style = Application.Current.Resources["LabelLargeStyle"] as Style,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = (Color) Application.Current.Resources["TripDetailPrimaryTextColor"],
                Text = GetDateTime().ToString("HH:mm")
            };

            timeLabel.SetAutomationProperties("ContentView.TimeView.Label.Time");

            return timeLabel;
        }

        public override Xamarin.Forms.Label GetRealtimeTimeLabel()
        {
            long realtimeTimestamp = GetRealtimeTimestamp();
            long plannedTimestamp = GetPlannedTimestamp();

            // The difference is realtime minus planned in milliseconds, so a late event gives a
            // positive value.
            long diffInMillis = realtimeTimestamp - plannedTimestamp;

            // The minute count stays as the label text only in the negative case, where the label
            // is hidden.
            string minutesText = DateTimeHelper.GetMinutes(diffInMillis).ToString();
            long realtimeMinutes = DateTimeHelper.GetMinutes(diffInMillis);

            Color textColor;
            bool visibility = true;

            // A result of 0 shows the realtime clock time in the on-time colour. For example, a
            // result of 3 takes the next branch and shows the realtime time in the delayed colour.
            if (realtimeMinutes == 0)
            {
                minutesText = GetRealtimeDateTime().ToString("HH:mm");
                textColor = AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorOnTime;
            }
            else if (realtimeMinutes > 0)
            {
                minutesText = GetRealtimeDateTime().ToString("HH:mm");
                textColor = AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorDelayed;
            }
            else
            {
                textColor = AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorOnTime;
                // Negative differences still produce a label, so callers always get one back, but
                // it is hidden.
                visibility = false;
            }

            var realtimeDelayLabel = new Label
            {
                Style = Application.Current.Resources["LabelLargeStyle"] as Style,
                TextColor = textColor,
                Text = minutesText,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = visibility
            };

            realtimeDelayLabel.SetAutomationProperties("ContentView.TimeView.Label.RealtimeDelay");

            return realtimeDelayLabel;
        }
    }
}
