/*
 * Supplies the texts, colors and images that a simple departure row binds to, all read fresh from
 * the wrapped Departure on each get. The cancellation members expose a fixed label, color and
 * icon, with IsCanceled deciding whether a departure is cancelled. DateLabelText takes its
 * reference day from the global DateTimeSetting or today. The delay members show the realtime
 * clock time, colored by how many whole minutes it differs from the planned time.
 */
using System;
using Com.Mentz.Common.Efa.Content;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Companion.ViewModels.Departures;
using Xamarin.Forms;

namespace BravoVo.ViewModels
{
    /// <summary>
    /// Simple departure row. The date shows only when the departure lies on a later day than the
    /// chosen or current date.
    /// </summary>
    public class RALSATODepartureViewModelSimple : DepartureViewModelSimple
    {
        public RALSATODepartureViewModelSimple(DepartureViewType viewType, Com.Mentz.Common.Efa.Basic.Departure dep)
            : base(viewType, dep)
        {
        }

        public string CanceledLabelText
        {
            get
            {
                return I18n.Get("Departure_Cancellation");
            }
        }

        public Color CanceledLabelTextColor
        {
            get
            {
                // The cast throws if the resource key is missing or holds something other than a
                // Color.
                return (Color)Application.Current.Resources["RealtimeDelayColor"];
            }
        }

        public ImageSource CanceledImageSource
        {
            get
            {
                return ImageHelper.GetImageSource("notify");
            }
        }

        public bool IsCanceled
        {
            get
            {
                // With no departure the row counts as not cancelled, so the property does not
                // throw.
                if (this.Departure == null)
                {
                    return false;
                }
                return Departure.IsCanceled;
            }
        }

        public string DateLabelText
        {
            get
            {
                if (Departure == null)
                    return "";
                // When the global value is null, the cast gives null and the code falls back to
                // today.
                DateTimeSetting dateTimeSetting = (DateTimeSetting)GlobalDataManager.Instance.GetGlobalValue("DateTimeSetting");
                // A date set by the user in the global DateTimeSetting takes priority over today.
                DateTime dateTime = (dateTimeSetting != null && dateTimeSetting.Date.HasValue) ? dateTimeSetting.Date.Value : DateTime.Now;
                // Ticks are turned into milliseconds, the stamp unit used here.
                int stamp = DateTimeHelper.GetDateAsInt(dateTime.Date.Ticks / TimeSpan.TicksPerMillisecond);
                // Both the departure and the reference day go through the same GetDateAsInt and
                // GetStamp steps before GetDays takes the difference. For example, a departure on
                // the day after the reference day gives 1, so its date is shown.
                long daysDiffBetweenDepartureAndToday = DateTimeHelper.GetDays(DateTimeHelper.GetStamp(DateTimeHelper.GetDateAsInt(Departure.DeparturePoint.RealTime), 0) - DateTimeHelper.GetStamp(stamp, 0));
                // Departures on the reference day, or earlier, show no date.
                if (daysDiffBetweenDepartureAndToday < 1)
                {
                    return "";
                }
                else
                {
                    // The shown date comes from the realtime departure point, while the full
                    // departure row uses the planned time.
                    return DateTimeHelper.GetDateString(Departure.DeparturePoint.RealTime, "dd.MM.yy");
                }
            }
        }

        public FormattedString LineNumberAndTowards
        {
            get
            {
                if (Departure == null)
                {
                    return "";
                }
                // Unlike the full departure row, no direction label sits between the two parts, so
                // the second span reads ", " followed by TowardsText.
                return new FormattedString
                {
                    Spans = {
                            new Span
                            {
                                Text = Departure.Line.Number,
                                Style = Application.Current.Resources["LabelMediumStyle"] as Style
                            },
                            new Span
                            {
                                Text = ", " + Departure.TowardsText,
                                Style = Application.Current.Resources["LabelSmallStyle"] as Style
                            }
                        }
                };
            }
        }

        /// <summary>
        /// Shows the realtime clock time in place of a count of delay minutes.
        /// </summary>
        public override string DelayLabelText => DateTimeHelper.GetTimeString(Departure.RealtimeDepartureTime, true);

        public override Color DelayLabelTextColor
        {
            get
            {
                // Same rule as the full departure row: rounded toward zero, and more than four
                // minutes count as delayed.
                long diffMin = (Departure.RealtimeDepartureTime - Departure.PlannedDepartureTime) / 60000;
                // For example, planned 10:00 and realtime 10:05 gives 300000 / 60000 = 5, which is
                // above 4 and counts as delayed. Realtime 10:04:59 gives 4 and counts as on time.
                if (diffMin > 4)
                {
                    return AppConfig.Instance.Departures_RealtimeDisplayConfig.DelayColorDelayed;
                }
                else if (diffMin >= 0 && diffMin <= 4)
                {
                    return AppConfig.Instance.Departures_RealtimeDisplayConfig.DelayColorOnTime;
                }
                else
                {
                    // Only a departure at least one full minute early lands here, because 30 s
                    // early rounds to 0.
                    return Color.Black;
                }
            }
        }
    }
}
