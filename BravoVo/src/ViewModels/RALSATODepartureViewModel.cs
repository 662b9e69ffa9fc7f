/*
 * Presents one departure row on top of DepartureViewModel. It adds a cancellation text, colour and
 * icon, a short planned date and the realtime clock time. It also adds a line-and-direction rich
 * text, a delay colour and a note-priority icon. Every value is recomputed on each get from the
 * wrapped Departure, the app resources and AppConfig, so nothing is cached and each binding
 * re-reads the current departure.
 */
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Companion.ViewModels.Departures;
using Xamarin.Forms;

namespace BravoVo.ViewModels
{
    public class RALSATODepartureViewModel : DepartureViewModel
    {
        public RALSATODepartureViewModel(DepartureViewType viewType, Departure dep)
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

        /// <summary>
        /// Returns false when no departure is attached instead of reading through a null reference.
        /// </summary>
        public bool IsCanceled
        {
            get
            {
                if (this.Departure == null)
                {
                    return false;
                }
                return Departure.IsCanceled;
            }
        }

        /// <summary>
        /// Shows the hint area only when Note.HasNotes finds notes with the "high" priority string
        /// among the departure's notes.
        /// </summary>
        public override bool IsHintLayoutVisible => Note.HasNotes(Departure.Notes, "high");

        public string DateLabelText
        {
            get
            {
                if (Departure == null)
                    return "";
                // Formats the planned time, not the realtime one, as day.month.two-digit-year, and
                // gives an empty string when no departure is attached.
                return DateTimeHelper.GetDateString(Departure.PlannedDepartureTime, "dd.MM.yy");
            }
        }

        public override string DelayLabelText
        {
            get
            {
                // Shows the realtime departure clock time itself rather than a minute difference;
                // the second argument to GetTimeString is true.
                return DateTimeHelper.GetTimeString(Departure.RealtimeDepartureTime, true);
            }
        }

        public FormattedString LineNumberAndTowards
        {
            get
            {
                if (Departure == null)
                {
                    // The empty string is converted implicitly to an empty FormattedString.
                    return "";
                }
                // Three spans: the line number in the medium style, then a localized direction
                // word framed by a comma and spaces, then the destination text, both in the small
                // style.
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
                                Text = ", " + I18n.Get("Departure_DirectionLabel_Departure") + " ",
                                Style = Application.Current.Resources["LabelSmallStyle"] as Style
                            },
                            new Span
                            {
                                Text = Departure.TowardsText,
                                Style = Application.Current.Resources["LabelSmallStyle"] as Style
                            }
                        }
                };
            }
        }

        public override Color DelayLabelTextColor
        {
            get
            {
                // Integer division truncates toward zero, so with millisecond stamps 4 min 59 s
                // late gives 4 (on time) and 5 min late gives 5 (delayed). 30 s early also gives 0
                // and stays on time, while 61 s early gives -1 and falls through to black.
                long diffMin = (Departure.RealtimeDepartureTime - Departure.PlannedDepartureTime) / 60000;
                // More than four minutes counts as delayed; 0 to 4 minutes is on time.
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
                    return Color.Black;
                }
            }
        }

        public override ImageSource NotifyPriorityImageSource
        {
            get
            {
                // With no departure or no notes, an empty string is returned and converted
                // implicitly to an ImageSource.
                if ((Departure == null) || (Departure.Notes == null) || (Departure.Notes.Count == 0))
                {
                    return "";
                }
                var iconPath = Note.GetNoteIndicatorIconPath(Departure.Notes);
                // Falls back to the generic notify icon when the icon path chosen from the notes
                // has no matching image.
                if (ImageHelper.IconExists(iconPath))
                {
                    return ImageHelper.GetImageSource(iconPath);
                }
                else
                {
                    return ImageHelper.GetImageSource("notify");
                }
            }
        }
    }
}
