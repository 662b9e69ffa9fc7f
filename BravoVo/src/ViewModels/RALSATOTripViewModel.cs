/*
 * Trip list view model that hides several TripViewModel properties with new, to compute header
 * text, day offsets, delay colours and times from the Trip's stamps. Because these properties are
 * hidden rather than overridden, code that reaches them through a TripViewModel reference gets the
 * base versions instead. Day offsets compare the trip's realtime date with the date held in the
 * global DateTimeSetting, or with the device clock when that setting or its date is missing.
 * Arrival properties use the last partial trip for realtime visibility, and departure properties
 * use the first.
 */
using System;
using System.Linq;
using System.Text;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Efa.Content;

namespace BravoVo.ViewModels
{
    public class RALSATOTripViewModel : TripViewModel
    {
        public RALSATOTripViewModel(Trip trip, ViewModelListener listener) : base(trip, listener)
        {
        }

        /// <summary>
        /// Set from outside. If it is never set, it stays DateTime.MinValue and the header shows
        /// that date.
        /// </summary>
        public DateTime PTHeaderDate { get; set; }

        public string PTHeaderText
        {
            get
            {
                var builder = new StringBuilder();

                // Only today and tomorrow get a prefix. For a header date of tomorrow the text is
                // the Tomorrow word, a comma, the abbreviated weekday and the date string. Any
                // other date, including yesterday, shows just the weekday and the date.
                if (DateTime.Today.IsSameDay(PTHeaderDate))
                {
                    builder.Append(I18n.Get("Today"));
                    builder.Append(", ");
                }
                else if (DateTime.Today.AddDays(1).IsSameDay(PTHeaderDate))
                {
                    builder.Append(I18n.Get("Tomorrow"));
                    builder.Append(", ");
                }

                builder.Append(PTHeaderDate.ToString("ddd", I18n.CULTURE));
                builder.Append(" ");
                // Ticks are turned into milliseconds, the unit the date helper takes.
                builder.Append(DateTimeHelper.GetDateString(PTHeaderDate.Ticks / TimeSpan.TicksPerMillisecond));

                return builder.ToString();
            }
        }

        public new string TripArrivalDateDifference
        {
            get
            {
                DateTimeSetting setting = (DateTimeSetting)GlobalDataManager.Instance.GetGlobalValue("DateTimeSetting");
                // The date from the global setting wins over the local clock, so offsets follow
                // the chosen search date rather than the real current day.
                DateTime serverDate = setting != null && setting.Date != null ? setting.Date.Value : System.DateTime.Now;
                // .Date drops the time of day, and the ticks become milliseconds, the same unit
                // that the trip stamps are handed to GetDateAsInt in.
                int currentDate = DateTimeHelper.GetDateAsInt(serverDate.Date.Ticks / TimeSpan.TicksPerMillisecond);
                // Both dates are turned back into stamps at time 0, so the difference counts whole
                // calendar days. An arrival on the day after the reference date gives 1 and the
                // singular Day word. A same-day or earlier arrival gives 0 or less and an empty
                // string.
                long ldays = DateTimeHelper.GetDays(DateTimeHelper.GetStamp(DateTimeHelper.GetDateAsInt(Trip.RealtimeArrivalStamp), 0) - DateTimeHelper.GetStamp(currentDate, 0));
                if (ldays < 1)
                {
                    return "";
                }
                else if (ldays == 1)
                {
                    return "+" + ldays.ToString() + " " + I18n.Get("Day");
                }
                else
                {
                    return "+" + ldays.ToString() + " " + I18n.Get("Days");
                }
            }
        }

        public new bool IsTripArrivalDateDifferenceVisible
        {
            get
            {
                DateTimeSetting setting = (DateTimeSetting)GlobalDataManager.Instance.GetGlobalValue("DateTimeSetting");
                DateTime serverDate = setting != null && setting.Date != null ? setting.Date.Value : System.DateTime.Now;
                int currentDate = DateTimeHelper.GetDateAsInt(serverDate.Date.Ticks / TimeSpan.TicksPerMillisecond);
                // This is the same day count as TripArrivalDateDifference, so the property is true
                // exactly when that text is non-empty.
                if (DateTimeHelper.GetDays(DateTimeHelper.GetStamp(DateTimeHelper.GetDateAsInt(Trip.RealtimeArrivalStamp), 0) - DateTimeHelper.GetStamp(currentDate, 0)) > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public new Color TripArrivalDelayColor
        {
            get
            {
                // Any difference from the planned time, including an early arrival, gets the
                // delayed colour.
                if (Trip.RealtimeArrivalStamp != Trip.PlannedArrivalStamp)
                {
                    return AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorDelayed;
                }
                else
                {
                    return AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorOnTime;
                }
            }
        }

        public new bool IsTripArrivalDelayVisible
        {
            get
            {
                // A trip with no partial trips never shows the arrival delay.
                if (Trip.PartialTripCount > 0 && Trip.PartialTrips[Trip.PartialTripCount - 1].IsRealtimeMonitored)
                {
                    return true;
                }
                return false;
            }
        }

        public new string TripArrivalTime
        {
            get
            {
                // Shows the planned time, while TripArrivalRealtime shows the realtime one. The
                // view can show both next to each other.
                return DateTimeHelper.GetTimeString(Trip.PlannedArrivalStamp, true);
            }
        }

        public new string TripArrivalRealtime
        {
            get
            {
                return DateTimeHelper.GetTimeString(Trip.RealtimeArrivalStamp, true);
            }
        }

        public new string TripInterchanges
        {
            get
            {
                var builder = new StringBuilder();
                // The same Interchanges word is used for every count, including 0 and 1.
                builder.Append(Trip.InterchangeCount);
                builder.Append(" ");
                builder.Append(I18n.Get("Interchanges"));

                return builder.ToString();
            }
        }

        public new string TripDepartureDateDifference
        {
            get
            {
                DateTimeSetting setting = (DateTimeSetting)GlobalDataManager.Instance.GetGlobalValue("DateTimeSetting");
                DateTime serverDate = setting != null && setting.Date != null ? setting.Date.Value : System.DateTime.Now;
                int currentDate = DateTimeHelper.GetDateAsInt(serverDate.Date.Ticks / TimeSpan.TicksPerMillisecond);
                // Same calculation as for arrival, based on the realtime departure stamp.
                long ldays = DateTimeHelper.GetDays(DateTimeHelper.GetStamp(DateTimeHelper.GetDateAsInt(Trip.RealtimeDepartureStamp), 0) - DateTimeHelper.GetStamp(currentDate, 0));
                if (ldays < 1)
                {
                    return "";
                }
                else if (ldays == 1)
                {
                    return "+" + ldays.ToString() + " " + I18n.Get("Day");
                }
                else
                {
                    return "+" + ldays.ToString() + " " + I18n.Get("Days");
                }
            }
        }

        public new bool IsTripDepartureDateDifferenceVisible
        {
            get
            {
                DateTimeSetting setting = (DateTimeSetting)GlobalDataManager.Instance.GetGlobalValue("DateTimeSetting");
                DateTime serverDate = setting != null && setting.Date != null ? setting.Date.Value : System.DateTime.Now;
                int currentDate = DateTimeHelper.GetDateAsInt(serverDate.Date.Ticks / TimeSpan.TicksPerMillisecond);
                // This is the same day count as TripDepartureDateDifference, so the property is
                // true exactly when that text is non-empty.
                if (DateTimeHelper.GetDays(DateTimeHelper.GetStamp(DateTimeHelper.GetDateAsInt(Trip.RealtimeDepartureStamp), 0) - DateTimeHelper.GetStamp(currentDate, 0)) > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public new Color TripDepartureDelayColor
        {
            get
            {
                // Any difference from the planned departure, early or late, gets the delayed
                // colour.
                if (Trip.RealtimeDepartureStamp != Trip.PlannedDepartureStamp)
                {
                    return AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorDelayed;
                }
                else
                {
                    return AppConfig.Instance.Trips_RealtimeDisplayConfig.DelayColorOnTime;
                }
            }
        }

        public new bool IsTripDepartureDelayVisible
        {
            get
            {
                // The first partial trip decides whether the departure delay is shown. An empty
                // trip gives false.
                if (Trip.PartialTripCount > 0 && Trip.PartialTrips[0].IsRealtimeMonitored)
                {
                    return true;
                }
                return false;
            }
        }

        public new string TripDepartureTime
        {
            get
            {
                return DateTimeHelper.GetTimeString(Trip.PlannedDepartureStamp, true);
            }
        }

        public new string TripDepartureRealtime
        {
            get
            {
                return DateTimeHelper.GetTimeString(Trip.RealtimeDepartureStamp, true);
            }
        }
    }
}
