/*
 * Trip detail tests built on TripSearch: Search returns a host showing a result list whose trips
 * open by tapping their departure time. Shown gives the current page, and Sections gives the
 * result list grouped by section. Screen tests walk detail steps, step menus, and ticket and map
 * pages with host.Run commands. The theories build TripEvent, Ticket and menu objects directly and
 * check labels, colours, icons and offered actions per case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BravoVo.ViewModels;
using BravoVo.Views;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.ViewModels.Ticketing;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Companion.Template.Page;
using Xamarin.Forms;
using Xunit;

namespace BravoVo.Tests
{
    public class TripDetailTests : TripSearch
    {
        /// <summary>
        /// Collects step kinds in screen order from ids like
        /// "[ContentView.View.EnterVehicleInstruction]", which gives "EnterVehicle"; digits stay in
        /// the kind, as in "ConnectionInfo98".
        /// </summary>
        static string Steps(string screen) => string.Join(" ", Regex.Matches(screen, @"\[ContentView\.View\.(\w+)Instruction\]").Select(m => m.Groups[1].Value));

        [Fact]
        public void DetailShowsEachRideStepWithTimesPlatformsNotesAndBooking()
        {
            var host = Search();
            string screen = host.Run("tap 08:05");
            Assert.Equal("EnterVehicle ConnectionInfo98 EnterVehicle ExitVehicle ConnectionInfo97 ExitVehicleAndReachedDestination", Steps(screen));
            Assert.Contains("[TripDetail.Tickets] \"Tickets ab 4,30 €\"", screen);
            Assert.Contains("\"08:05\"\n                  Label [ContentView.TimeView.Label.Time] \"08:09\"", screen.Replace("\r", ""));
            Assert.Contains("ReportIndicator.Label.ReportText] \"Hinweise vorhanden\"", screen);
            Assert.Contains("Label \"5 min Wartezeit\"", screen);
            Assert.Contains("[TripDetail.TimeHint] \"+6 min\"", screen);
            Assert.Contains("MotIcon] \"line_22_4\"", screen);
            Assert.DoesNotContain("Mannheim, Strohmarkt", screen);
            // Intermediate stops appear only after the leg's stop summary is tapped.
            Assert.Contains("\"Mannheim, Strohmarkt\"", host.Run("tap 2 Halte, 6 min"));

            host.Run("back");
            screen = host.Run("tap 23:40");
            Assert.Equal("EnterVehicle ExitVehicleAndWalk EnterVehicle ExitVehicleAndReachedDestination", Steps(screen));
            // The expected date is computed from the day of the run, so the next-day arrival
            // matches whenever the test runs.
            Assert.Contains("DayChange] \"" + DateTime.Today.AddDays(1).ToString("dd.MM.yy") + "\"", screen);
            Assert.Contains("Label \"200 m, 4 min\"", screen);
            // Taps on a phone number or link appear in the dump as an "open" line with the target.
            Assert.Contains("open tel:06221123456", host.Run("tap 06221 / 12-34 56"));
            Assert.Contains("open https://www.rnv-online.de/ast", host.Run("tap Details und Anmeldung"));
        }

        [Fact]
        public void DetailShowsWalksWithTurnsAndSharingLegsWithTheirBooking()
        {
            var host = Search();
            string screen = host.Run("tap 12:10");
            Assert.Equal("StartWalk EnterVehicle ExitVehicleAndWalk EndWalkAndReachedDestination", Steps(screen));
            // Tapping a walk summary expands it into turn instructions with direction icons.
            screen = host.Run("tap 950 m, 12 min");
            Assert.Contains("TurnDirection] \"direction_right\"", screen);
            Assert.Contains("\"Rechts abbiegen in Kaiserring (450 m)\"", screen);

            host.Run("back");
            screen = host.Run("tap 09:00");
            Assert.Equal("EnterVehicle ExitVehicleAndWalk EnterVehicle ExitVehicle EnterVehicle ExitVehicleAndReachedDestination", Steps(screen));
            Assert.Contains("DistanceAndDuration] \"1,8 km, 8 min\"", screen);
            host.Run("tap Ausleihe starten");
            Assert.IsType<ModeSharingVehicleSelectionPage>(Shown);

            host.Run("back");
            // The first back leaves the vehicle selection page and the second leaves the detail
            // page, so the next tap picks from the result list.
            host.Run("back");
            screen = host.Run("tap 10:15");
            Assert.Contains("BookingInfo] \"stadtmobil Station N 2\"", screen);
            Assert.Contains("Label \"2 Fahrzeuge verfügbar\"", screen);
            Assert.Contains("open https://play.google.com/store/apps/details?id=de.stadtmobil", host.Run("tap Jetzt buchen"));
        }

        [Fact]
        public void StepMenuListsTheActionsThatApplyAndRunsThem()
        {
            var host = Search();
            host.Run("tap 09:00");
            string screen = host.Run("tap TIER E-Scooter");
            // A menu shows in the dump as "actions", with its title in quotes, each option in
            // brackets and cancel last.
            Assert.Contains("actions \"TIER 4711\" [Hinweise anzeigen] [Auf Karte anzeigen] [Früher fahren] [Später fahren] [Abbrechen]", screen);

            screen = host.Run("choose Hinweise anzeigen");
            Assert.IsType<DisruptionLineDetailPage>(Shown);
            Assert.Contains("Image \"line_tier_107\"", screen);
            Assert.Contains("Text] \"E-Scooter nur in den markierten Flächen abstellen\"", screen);

            host.Run("back");
            Assert.Contains("actions \"Mannheim, Hauptbahnhof\" [Auf Karte anzeigen] [Abbrechen]", host.Run("tap ContentView.View.ExitVehicleAndWalkInstruction"));
            host.Run("choose Abbrechen");
            host.Run("tap 49 min");
            host.Run("back");
            Assert.IsType<TripPage>(Shown);

            host.Run("tap 08:05");
            host.Run("tap S-Bahn S1");
            host.Run("choose Linienverlauf anzeigen");
            // The route map lists the line's stops in order, read from the items source bound to
            // the element with id "Map".
            Assert.Equal("de:08222:2471 de:08222:6630 de:08221:1300 de:08221:1201", string.Join(" ", BindableLayout.GetItemsSource(Find(Shown, "Map")).Cast<Odv>().Select(o => o.Id)));
            host.Run("back");
            host.Run("tap Straßenbahn 1");
            host.Run("choose Verbindung ohne diese Linie");
            // Each section name is followed by its departure times; dropping the tram line taken
            // at 08:05 removes that trip from the new list.
            Assert.Equal("Base 12:10 23:40 07:30 Base 06:35 Additional 09:00 10:15", Sections());

            host.Run("tap 12:10");
            host.Run("tap S-Bahn S2");
            host.Run("choose Später fahren");
            // Riding later from the 12:10 trip brings 08:05 and 12:10 into the second Base
            // section; riding earlier below leaves this list unchanged.
            Assert.Equal("Base 23:40 Base 06:35 08:05 12:10 07:30 Additional 09:00 10:15", Sections());
            host.Run("tap 23:40");
            host.Run("tap Straßenbahn 5");
            host.Run("choose Früher fahren");
            Assert.Equal("Base 23:40 Base 06:35 08:05 12:10 07:30 Additional 09:00 10:15", Sections());
        }

        [Fact]
        public void TicketsPageShowsGroupsAndTicketsAndPurchaseIsNotCompleted()
        {
            var host = Search();
            string screen = host.Run("tap 2,60 €");
            Assert.IsType<TicketsPage>(Shown);
            Assert.Contains("TicketName] \"Einzel-Ticket Preisstufe 3\"", screen);
            Assert.Contains("Label \"2,60 €*\"", screen);
            // The page opens on the single-ticket group, so day tickets are not listed yet.
            Assert.DoesNotContain("Tages-Ticket", screen);

            screen = host.Run("tap Tickets.TicketGroup_Subscription");
            Assert.Contains("TicketName] \"Jahres-Ticket Preisstufe 3 \"", screen);
            // The selected group's label turns white, while the other two keep the same blue.
            Assert.Equal(new[] { "#FF0098D8", "#FF0098D8", "#FFFFFFFF" }, new[] { "TicketGroup_Single", "TicketGroup_Day", "TicketGroup_Subscription" }
                .Select(g => ((Label)((Grid)Find(Shown, "Tickets." + g)).Children[0]).TextColor.ToHex()));

            host.Run("tap Tickets.TicketGroup_Day");
            Assert.Contains("[Snackbar] \"Der Kauf wurde nicht abgeschlossen.\"", host.Run("tap 8,60 €*"));
            Billing.AnswerPaid = true;
            Assert.Contains("[Snackbar] \"Ticket gekauft\"", host.Run("tap 8,60 €*"));
            // Billing.AnswerPaid is static, so it is set back for the tests that follow.
            Billing.AnswerPaid = false;
        }

        [Theory]
        [InlineData("low", "notify_low", "Erster Hinweis", false)]
        [InlineData("high", "notify", "Erster Hinweis", false)]
        [InlineData("veryHigh", "notify", "Erster Hinweis", true)]
        [InlineData("low,high", "notify_low", "Hinweise vorhanden", false)]
        [InlineData("low,veryHigh", "notify", "Wichtige Hinweise vorhanden", true)]
        public void NoteIndicatorShowsIconAndTextByPriority(string priorities, string icon, string text, bool red)
        {
            AppFixture.Start();
            // Every note gets the same header, which the single-note cases show with its bold tags
            // removed.
            var tripEvent = new TripEvent { ActionName = "ENTER_VEHICLE", Line = new Line { Number = "1" }, Location = new Odv(), Notes = priorities.Split(',').Select(p => new Note { Priority = p, Header = "<b>Erster</b> Hinweis" }).ToList() };
            var step = Registry.Create<TripEventVisualizer>(tripEvent, null, null);
            step.Build();

            var indicator = (Grid)Find(step, "ContentView.View.NoteIndicator");
            // Per case: one note gives notify_low for low and notify otherwise. Two notes give a
            // summary text: the low icon for low plus high, and notify with "Wichtige Hinweise
            // vorhanden" for low plus veryHigh. Only cases with veryHigh colour the text in
            // RealtimeDelayColor.
            Assert.Equal(icon, ((FileImageSource)((Image)indicator.Children[0]).Source).File);
            Assert.Equal(text, ((Label)indicator.Children[1]).Text);
            Assert.Equal(red, ((Label)indicator.Children[1]).TextColor == (Color)Application.Current.Resources["RealtimeDelayColor"]);
        }

        [Theory]
        [InlineData(0, "08:00", "#FF008000", true)]
        [InlineData(3, "08:03", "#FFD00000", true)]
        [InlineData(-2, "-2", "#FF008000", false)]
        public void RealtimeLabelShowsTheLiveTimeUnlessEarly(int delay, string text, string color, bool visible)
        {
            AppFixture.Start();
            // Ticks divided by 10000 give milliseconds, matching the minute delay times 60000.
            long planned = new DateTime(2025, 1, 13, 8, 0, 0).Ticks / 10000;
            Label label = TripEventTimeHelper.CreateInstance(new TripEvent { PlannedTime = planned, RealtimeTime = planned + delay * 60000 }, TripEventVisualizer.TripEventType.ARRIVAL_POINT).GetRealtimeTimeLabel();

            // On-time and late arrivals both show the live clock time, green at zero and red at 3
            // minutes; 2 minutes early shows "-2" but hides the label.
            Assert.Equal((text, color, visible), (label.Text, label.TextColor.ToHex(), label.IsVisible));
        }

        /// <summary>
        /// Runs the menu's own setup in its constructor and exposes the protected title and action
        /// list as one string, "title: action, action".
        /// </summary>
        class Menu : RALSATOTripDetailContextMenu
        {
            public Menu(TripEvent tripEvent) : base(tripEvent, TripEventVisualizer.TripEventType.DEPARTURE_POINT)
            {
                AddAvailableActions();
                CreateContextMenuTitle();
            }

            public string Actions => _titleDisplayAction + ": " + string.Join(", ", _availableActions);
        }

        [Theory]
        [InlineData("S1", 1, "ENTER", "Paradeplatz: Tickets anzeigen, Hinweise anzeigen, Auf Karte anzeigen, Verbindung ohne diese Linie, Linienverlauf anzeigen, Früher fahren, Später fahren, Umgebungsplan")]
        [InlineData("stadtmobil", 96, "ENTER", "stadtmobil Station - N 2, 68161 Mannheim: Tickets anzeigen, Auf Karte anzeigen, Linienverlauf anzeigen, Früher fahren, Später fahren, Umgebungsplan")]
        [InlineData("S1", 1, "GETOFF", "Paradeplatz: Tickets anzeigen, Hinweise anzeigen, Auf Karte anzeigen, Verbindung ohne diese Linie, Linienverlauf anzeigen, Früher fahren, Später fahren")]
        [InlineData(null, 0, "ENTER", "Paradeplatz: Tickets anzeigen, Hinweise anzeigen, Auf Karte anzeigen, Früher fahren, Später fahren, Umgebungsplan")]
        [InlineData("TIER", 99, "NOWHERE", "TIER 4711: Tickets anzeigen, Hinweise anzeigen, Früher fahren, Später fahren")]
        public void StepMenuOffersTheActionsThatApplyToTheStep(string number, int code, string kind, string actions)
        {
            AppFixture.Start();
            // Station data sits on VehicleInfo; the line with code 96 takes its title from that
            // address instead of the stop name.
            var station = new Odv { CoordInfoDetail = new Odv.CoordInfo { Station = new Odv.Station { Address = "N 2, 68161 Mannheim" } } };
            var tripEvent = new TripEvent
            {
                Line = number == null ? null : new Line { Number = number, MotTypeOrCode = code, EfaLineID = "l" },
                LocationText = "4711",
                Location = kind == "NOWHERE" ? null : kind == "GETOFF" ? new Odv { Name = "Paradeplatz" } : new Odv { Name = "Paradeplatz", Latitude = 49.5, Links = { new Odv.Link { Label = "SM", Url = "p.pdf" } } },
                CurrentAction = kind == "GETOFF" ? TripEvent.Action.GETOFF : TripEvent.Action.ENTER,
                Predecessor = new TripEvent { Location = new Odv { Latitude = 49.5 } },
                Notes = { new Note() },
                Tickets = new List<Ticket> { new Ticket { Fare = 0 }, new Ticket { Fare = 2.6m } },
                VehicleInfo = station,
            };
            // Compared with the first row: the getting-off stop has no coordinates or links and
            // loses Umgebungsplan. Code 96 loses the notes and line-exclusion actions. Without a
            // line, line exclusion and route go. Without a location, the title is line number plus
            // location text, and the map, line-exclusion, route and Umgebungsplan actions go.
            Assert.Equal(actions, new Menu(tripEvent).Actions);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void StadtmobilBookingWithoutStationOrCarCountStillShowsItsButton(bool hasStation, bool enabled)
        {
            AppFixture.Start();
            var vehicleInfo = new Odv { Type = "stadtmobil", CoordInfoDetail = hasStation ? new Odv.CoordInfo { ProviderID = "stadtmobil", Station = new Odv.Station() } : null };
            var tripEvent = new TripEvent { ActionName = "ENTER_DRIVING", Line = new Line { Number = "stadtmobil", MotTypeOrCode = 96 }, Location = new Odv(), BookingInfo = new BookingInfo { Label = "stadtmobil Station N 2" }, VehicleInfo = vehicleInfo, Successor = new TripEvent() };
            var step = Registry.Create<TripEventVisualizer>(tripEvent, null, null);
            step.Build();

            // With no station data the booking button's parent stays enabled; with a station that
            // has no car count it is disabled. Neither case shows an availability label.
            Assert.Equal(enabled, ((VisualElement)MapTests.All(step).OfType<MentzButton>().Single().Parent).IsEnabled);
            Assert.DoesNotContain(MapTests.All(step).OfType<Label>(), l => l.Text?.EndsWith("verfügbar") == true);
        }

        [Theory]
        [InlineData("VRN_EINZEL_PS3", true, "Einzel-Ticket Preisstufe 3", "4,30 €*")]
        [InlineData("Jahres-Ticket (Jahr)", false, "Jahres-Ticket ", "4,30 €")]
        public void TicketRowTranslatesItsNameAndMarksPurchasablePrices(string name, bool purchasable, string shownName, string price)
        {
            AppFixture.Start();
            // The name code is translated, while a name with a parenthesised part keeps only the
            // text before it, trailing space included. The price asterisk and the purchase button
            // both follow Purchasable.
            var row = (RALSATOTicketViewModel)Registry.Create<TicketViewModel>(new Ticket { Name = name, Fare = 4.3m, Purchasable = purchasable });

            Assert.Equal((shownName, price, purchasable), (row.TicketName, row.TicketPrice, row.ShowPurchaseButton));
        }
    }
}
