/*
 * Drives the app through a host's text commands to search trips, then checks the result rows'
 * sections, times, delay colours, day offsets and transport summaries. TripSearch starts the app,
 * picks origin and destination, enters today's date and 07:00, and taps search. Rows reads the
 * items bound to the "TripPage.Results" element of the shown page, and Sections flattens them into
 * one string. Dispose nulls the search globals so one test's stops and date don't carry into the
 * next, since xUnit disposes each test's instance after it runs. Some tests skip the search and
 * build view models through Registry instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHost;
using BravoVo.ViewModels;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Content;
using Com.Mentz.Common.Efa.Server;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;
using Xunit;

namespace BravoVo.Tests
{
    /// <summary>Searches Paradeplatz to Bismarckplatz today from 07:00; clears the search's globals afterwards.</summary>
    public abstract class TripSearch : IDisposable
    {
        /// <summary>
        /// The casts require a flyout main page whose detail is a navigation page; any other layout
        /// throws InvalidCastException.
        /// </summary>
        protected static Xamarin.Forms.Page Shown => ((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage;

        protected static Element Find(Element element, string id)
        {
            // Depth-first pre-order search that returns the first match in child order, or null if
            // no element has the id; the lazy Select stops walking at the first hit.
            return element.AutomationId == id ? element : ((IElementController)element).LogicalChildren.Select(c => Find(c, id)).FirstOrDefault(e => e != null);
        }

        /// <summary>
        /// ToList takes a snapshot, so later searches that change the bound collection don't alter
        /// rows already read; any item that is not an RALSATOTripViewModel makes Cast throw.
        /// </summary>
        protected static List<RALSATOTripViewModel> Rows() => ((IEnumerable<object>)BindableLayout.GetItemsSource(Find(Shown, "TripPage.Results"))).Cast<RALSATOTripViewModel>().ToList();

        /// <summary>The results' departure times, each section header by its kind.</summary>
        protected static string Sections() => Sections(Rows());

        /// <summary>
        /// Header rows contribute their kind's name and trips their departure time, giving strings
        /// such as "Base 08:05 12:10".
        /// </summary>
        protected static string Sections(IEnumerable<RALSATOTripViewModel> rows) => string.Join(" ", rows.Select(r => r.ViewType == TripViewModel.TripViewType.Normal ? r.TripDepartureTime : r.ViewType.ToString()));

        protected static Host Search()
        {
            var host = AppFixture.Start();
            // Runs in order: each entry is typed only after its field is tapped, and a stop is
            // tapped from the suggestions the typing brings up; the date uses the dd.MM.yyyy form.
            foreach (string command in new[] { "tap TripOrigin", "type StopFinder.Entry Parade", "tap Paradeplatz", "tap TripDestination", "type StopFinder.Entry Bismarck", "tap Bismarckplatz",
                "type TripPage.Date " + DateTime.Today.ToString("dd.MM.yyyy"), "type TripPage.Time 07:00", "tap TripPage.Search" })
            {
                host.Run(command);
            }
            return host;
        }

        public void Dispose()
        {
            foreach (string key in new[] { "TripOrigin", "TripDestination", "TripVia", "DateTimeSetting" })
            {
                GlobalDataManager.Instance.SetGlobalValue(key, null);
            }
        }
    }

    public class TripTests : TripSearch
    {
        [Fact]
        public void SearchShowsDatedSectionsWithITLastThenAlternatives()
        {
            string screen = Search().Run("");
            List<RALSATOTripViewModel> rows = Rows();

            // Rows 0 and 5 are the two dated headers, rows 1 to 4 and 6 are trips, and row 7 heads
            // the alternatives.
            Assert.Equal("Base 08:05 12:10 23:40 07:30 Base 06:35 Additional 09:00 10:15", Sections());
            Assert.StartsWith("Heute, ", rows[0].PTHeaderText);
            Assert.StartsWith("Morgen, ", rows[5].PTHeaderText);
            Assert.Contains("Label \"Alternativen\"", screen);
            // Indexes follow the Sections string: row 1 is 08:05, row 2 is 12:10 and row 3 is
            // 23:40.
            RALSATOTripViewModel delayed = rows[1], night = rows[3], unmonitored = rows[2];
            // Planned 08:05 against realtime 08:09 is four minutes late.
            Assert.Equal("08:09", delayed.TripDepartureRealtime);
            Assert.Equal(Color.FromHex("#d00000"), delayed.TripDepartureDelayColor);
            Assert.Equal(Color.FromHex("#008000"), delayed.TripArrivalDelayColor);
            Assert.True(delayed.IsTripDepartureDelayVisible);
            Assert.Equal("2 Umstiege", delayed.TripInterchanges);
            Assert.False(unmonitored.IsTripDepartureDelayVisible);
            Assert.Equal("+1 Tag", night.TripArrivalDateDifference);
            Assert.False(night.IsTripDepartureDateDifferenceVisible);
        }

        [Fact]
        public void SecondSearchReplacesTheFirstAndAPairWithoutTripsShowsNone()
        {
            var host = Search();
            // Holds the live item source rather than a copy, so the later Empty check shows the
            // same collection was cleared, not replaced.
            var first = (IEnumerable<object>)BindableLayout.GetItemsSource(Find(Shown, "TripPage.Results"));
            host.Run("type TripPage.Time 11:00");
            host.Run("tap TripPage.Search");
            Assert.Empty(first);
            // Index 1 is the first trip after the date header.
            Assert.Equal("12:10", Rows()[1].TripDepartureTime);

            host.Run("tap TripDestination");
            host.Run("type StopFinder.Entry Barock");
            host.Run("tap Barockschloss");
            string screen = host.Run("tap TripPage.Search");
            Assert.Contains("Label \"Keine Verbindungen gefunden\"", screen);
            Assert.DoesNotContain("RALSATOTripView", screen);
        }

        [Fact]
        public void ClearedResultsPlaceNewAlternativesAfresh()
        {
            AppFixture.Start();
            var results = new RALSATOTripResultViewModelCollectionMultimodal();
            // Builds new view models on each call, so the second add doesn't reuse rows already
            // placed in the collection.
            Func<List<TripViewModel>> alternatives = () => new[] { "09:00", "10:15" }.Select(t => EfaServer.At(DateTime.Today, t))
                .Select(stamp => Registry.Create<TripViewModel>(new Trip { PlannedDepartureStamp = stamp, RealtimeDepartureStamp = stamp }, null)).ToList();
            results.AddAlternativeItems(alternatives());
            // The expected string has exactly one "Additional" header, so Clear must also reset
            // whatever the collection keeps about earlier alternatives.
            results.Clear();
            results.AddAlternativeItems(alternatives());

            Assert.Equal("Additional 09:00 10:15", Sections(results.Items.Cast<RALSATOTripViewModel>()));
        }

        [Theory]
        [InlineData(0, "")]
        [InlineData(2, "+2 Tage")]
        public void DayOffsetCountsCalendarDaysFromTheChosenDate(int days, string text)
        {
            AppFixture.Start();
            DateTime chosen = DateTime.Today.AddDays(3);
            // Chosen date is three days ahead at 23:00; Ticks / 10000 turns the stamp into
            // milliseconds. With days = 2 the arrival is at 00:10 two days later, only 25 h 10 min
            // after 23:00, yet the text is "+2 Tage", so calendar dates are compared; with days =
            // 0 it is 00:10 on the same date and the text stays empty.
            GlobalDataManager.Instance.SetGlobalValue("DateTimeSetting", new DateTimeSetting { Date = chosen.AddHours(23) });
            long stamp = chosen.AddDays(days).AddMinutes(10).Ticks / 10000;
            var row = (RALSATOTripViewModel)Registry.Create<TripViewModel>(new Trip { RealtimeArrivalStamp = stamp, RealtimeDepartureStamp = stamp }, null);

            Assert.Equal(text, row.TripArrivalDateDifference);
            Assert.Equal(text != "", row.IsTripDepartureDateDifferenceVisible);
        }

        [Theory]
        [InlineData("5:4", "line_5_4 5")]
        [InlineData("stadtmobil:96", "stadtm")]
        [InlineData("Flinkster:96", "")]
        [InlineData("TIER:99,TIER:99,Fußweg:98", "line_tier_99 TIER|TIER|")]
        [InlineData("1:4,Fußweg:98,S1:1,22:4", "line_1_4||>|line_s1_1|>|line_22_4")]
        public void MotSummaryLabelsKnownProvidersAndPublicTransportUpToThreeLegs(string legs, string summary)
        {
            AppFixture.Start();
            // Each comma-separated leg is "number:mot code" and becomes a partial trip with that
            // line number and code.
            var trip = new Trip { PartialTrips = legs.Split(',').Select(l => new PartialTrip { Line = new Line { Number = l.Split(':')[0], MotTypeOrCode = int.Parse(l.Split(':')[1]) } }).ToList() };
            var flex = (FlexLayout)AppConfig.Instance.TripViewCustomiser.GetMotLayout(trip).Children[0];

            // Arrow labels give their text; stack layouts give their image file names and label
            // texts joined by spaces; all children are then joined by "|".
            Assert.Equal(summary, string.Join("|", flex.Children.Select(c => c is Label arrow ? arrow.Text
                : string.Join(" ", ((StackLayout)c).Children.Select(v => v is Image image ? ((FileImageSource)image.Source).File : ((Label)v).Text)))));
        }
    }
}
