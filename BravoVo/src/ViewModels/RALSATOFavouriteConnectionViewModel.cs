/*
 * Builds the rich-text labels for a saved favourite connection: the origin, the destination and,
 * when visible, the first via point. Each of the three getters applies the same rule to a point's
 * Name and PlaceName. The result is a 14-point name span followed by a smaller grey place span. A
 * new FormattedString is built on every read, so the view model holds no label state of its own.
 */
using System;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;

namespace BravoVo.ViewModels
{
    public class RALSATOFavouriteConnectionViewModel : FavouriteConnectionViewModel
    {
        public RALSATOFavouriteConnectionViewModel(FavouriteConnection conn, ViewModelListener listener)
            : base(conn, listener)
        {
        }

        /// <summary>
        /// Example: name "Central" with place "Springfield" gives "Central, " at 14 pt followed by
        /// grey "Springfield" at 12 pt. A place alone gives only the grey span, and both empty
        /// gives a FormattedString with no spans.
        /// </summary>
        public override FormattedString OriginText
        {
            get
            {
                FormattedString result = new FormattedString();

                var name = FavouriteConnection.Origin.Name;
                var placeName = FavouriteConnection.Origin.PlaceName;

                if (!String.IsNullOrEmpty(name))
                {
                    // The trailing comma is added only when a place name will follow, so a lone
                    // name has no dangling separator.
                    if(String.IsNullOrEmpty(placeName))
                    {
                        result.Spans.Add(new Span { Text = name, FontSize = 14 });
                    }
                    else
                    {
                        result.Spans.Add(new Span { Text = name + ", ", FontSize = 14 });
                    }
                }
                if (!String.IsNullOrEmpty(placeName))
                {
                    // The place name is drawn smaller and in a fixed grey so it reads as secondary
                    // to the stop name.
                    result.Spans.Add(
                        new Span
                        {
                            Text = placeName,
                            FontSize = 12,
                            ForegroundColor = Color.FromHex("#ff797979")
                        });
                }

                return result;
            }
        }

        /// <summary>
        /// Same construction as OriginText, applied to the destination point.
        /// </summary>
        public override FormattedString DestinationText
        {
            get
            {
                FormattedString result = new FormattedString();

                var name = FavouriteConnection.Destination.Name;
                var placeName = FavouriteConnection.Destination.PlaceName;

                if (!String.IsNullOrEmpty(name))
                {
                    if(String.IsNullOrEmpty(placeName))
                    {
                        result.Spans.Add(new Span { Text = name, FontSize = 14 });
                    }
                    else
                    {
                        result.Spans.Add(new Span { Text = name + ", ", FontSize = 14 });
                    }
                }
                if (!String.IsNullOrEmpty(placeName))
                {
                    result.Spans.Add(
                        new Span
                        {
                            Text = placeName,
                            FontSize = 12,
                            ForegroundColor = Color.FromHex("#ff797979")
                        });
                }

                return result;
            }
        }

        /// <summary>
        /// Mirrors OriginText for Vias[0] only, so any further vias are not shown; the index access
        /// happens only after IsViaVisible is true.
        /// </summary>
        public override FormattedString ViaText
        {
            get
            {
                if (IsViaVisible)
                {
                    FormattedString result = new FormattedString();

                    var name = FavouriteConnection.Vias[0].Point.Name;
                    var placeName = FavouriteConnection.Vias[0].Point.PlaceName;

                    if (!String.IsNullOrEmpty(name))
                    {
                        if(String.IsNullOrEmpty(placeName))
                        {
                            result.Spans.Add(new Span { Text = name, FontSize = 14 });
                        }
                        else
                        {
                            result.Spans.Add(new Span { Text = name + ", ", FontSize = 14 });
                        }
                    }
                    if (!String.IsNullOrEmpty(placeName))
                    {
                        result.Spans.Add(
                            new Span
                            {
                                Text = placeName,
                                FontSize = 12,
                                ForegroundColor = Color.FromHex("#ff797979")
                            });
                    }

                    return result;
                }
                // When the via is hidden, the empty string is converted implicitly to an empty
                // FormattedString.
                return "";
            }
        }
    }
}
