/*
 * Stop-related tests cover the stop finder, the departure monitor, favourite connections, and the
 * view models that turn stops, sharing points, departures and notes into text, colours and icons.
 * Screen tests drive the app with host.Run commands and search the returned dump. The theories
 * build model objects, create view models through Registry.Create and check their properties
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHost;
using BravoVo.ViewModels;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Server;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.ViewModels.Departures;
using Com.Mentz.Companion.ViewModels.Point;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;
using Xunit;

namespace BravoVo.Tests
{
    public class StopTests
    {
        [Fact]
        public void StopFinderListsStopsAndSharingPointsByProviderNameAndNothingForEmptyText()
        {
            var host = AppFixture.Start();
            host.Run("flyout");
            host.Run("tap Sidebar.Entry.DepartureMonitor");
            host.Run("tap DepartureMonitor.Stop");

            string screen = host.Run("type StopFinder.Entry Mannheim");
            Assert.Contains("[OdvView.Label.PointName] \"Paradeplatz\"", screen);
            Assert.Contains("[OdvView.Label.PointName] \"stadtmobil Station - N 2, 68161 Mannheim\"", screen);
            Assert.Contains("[OdvView.Label.PointName] \"VRNnextbike\"", screen);
            // Removing "\r" lets the "\n" in this two-line expectation match; a sharing vehicle
            // shows the provider label as its name and the label plus vehicle name as its place.
            Assert.Contains("[OdvView.Label.PointName] \"TIER\"\n            Label [OdvView.Label.PlaceName] \"TIER X7K2\"", screen.Replace("\r", ""));
            // Blank text must clear the results of the previous search.
            Assert.DoesNotContain("RALSATOOdvView", host.Run("type StopFinder.Entry  "));
        }

        [Fact]
        public void DepartureMonitorShowsDeparturesOfThePickedStopAndKeepsItAsFavourite()
        {
            var host = AppFixture.Start();
            host.Run("flyout");
            host.Run("tap Sidebar.Entry.DepartureMonitor");
            host.Run("tap DepartureMonitor.Stop");
            host.Run("type StopFinder.Entry parade");
            host.Run("tap Paradeplatz");
            host.Run("type DepartureMonitor.Date 13.01.2025");
            string screen = host.Run("type DepartureMonitor.Time 08:06");
            // The screen was already read above, so resetting the global date-time value to null
            // does not affect the checks below.
            GlobalDataManager.Instance.SetGlobalValue("DateTimeSetting", null);

            Assert.Contains("[DepartureMonitor.Stop] \"Mannheim, Paradeplatz\"", screen);
            // A departure one minute before the typed time is left out.
            Assert.DoesNotContain("[Departure.Time] \"08:05\"", screen);
            Assert.Contains("[Departure.Time] \"08:31\"", screen);
            Assert.Contains("\"5, Richtung Heidelberg Hbf\"", screen);
            Assert.Contains("Label \"Fällt aus\"", screen);
            Assert.Contains("Label \"Fahrtausfall wegen einer Fahrzeugstörung\"", screen);
            // A departure after midnight carries a date label under its time.
            Assert.Contains("[Departure.Time] \"00:12\"\n                Label \"14.01.25\"", screen.Replace("\r", ""));
            Assert.Contains("Image \"notify_low\"", screen);

            Assert.Contains("[DepartureMonitor.Favourite] \"★\"", host.Run("tap DepartureMonitor.Favourite"));
            Assert.True(ProfileManager.Instance.IsFavouriteOdv(EfaServer.GetPoint("de:08222:2417")));
        }

        [Fact]
        public void FavouriteConnectionIsListedAfterRestart()
        {
            AppFixture.Start();
            ProfileManager.Instance.AddFavouriteConnection(new FavouriteConnection
            {
                Origin = EfaServer.GetPoint("de:08222:2417"),
                Destination = EfaServer.GetPoint("de:08221:1160"),
                Vias = { new Via { Point = EfaServer.GetPoint("de:08222:2471") } }
            });

            var host = AppFixture.Restart();
            host.Run("flyout");
            string screen = host.Run("tap Sidebar.Entry.Favourites").Replace("\r", "");

            Assert.Contains("[Favourite.Origin] \"Paradeplatz, Mannheim\"\n            Label \"Hauptbahnhof, Mannheim\"\n            Label [Favourite.Destination] \"Bismarckplatz, Heidelberg\"", screen);
        }

        [Theory]
        [InlineData("tier", "X7K2", true, "TIER", "TIER X7K2")]
        [InlineData("stadtmobil", "Paradeplatz", false, "stadtmobil Station - N 2, 68161 Mannheim", "")]
        [InlineData("other", "Leihrad 12", false, "Leihrad 12", "Mannheim")]
        [InlineData("other", null, false, "", "Mannheim")]
        public void SharingPointsAreNamedAfterTheirProvider(string type, string name, bool vehicle, string nameText, string placeText)
        {
            AppFixture.Start();
            var odv = new Odv { Kind = "sharing", Type = type, Name = name, PlaceName = "Mannheim" };
            odv.CoordInfoDetail = new Odv.CoordInfo { ProviderID = type, Station = new Odv.Station { Address = "N 2, 68161 Mannheim" }, Vehicle = vehicle ? new Odv.Vehicle() : null };
            var viewModel = Registry.Create<OdvViewModel>();
            viewModel.Odv = odv;

            // Per case: a vehicle of the first type uses the provider label as its name. The
            // station type builds its name from the station address and leaves no place. Other
            // types show Name and PlaceName as given, with a null Name shown as "". The place line
            // is visible exactly when its text is not empty.
            Assert.Equal(nameText, viewModel.NameText);
            Assert.Equal(placeText, viewModel.PlaceNameText);
            Assert.Equal(placeText != "", viewModel.OdvPlaceNameVisible);
        }

        [Theory]
        [InlineData(420, "#FFD00000", "00:02", "13.01.25")]
        [InlineData(240, "#FF008000", "23:59", "13.01.25")]
        [InlineData(59, "#FF008000", "23:55", "13.01.25")]
        [InlineData(0, "#FF008000", "23:55", "13.01.25")]
        [InlineData(-60, "#FF000000", "23:54", "13.01.25")]
        public void DepartureRowColoursRealtimeByWholeMinutesAndDatesByPlannedTime(int delaySeconds, string color, string time, string date)
        {
            AppFixture.Start();
            // Times are in milliseconds, hence the delay times 1000 below.
            long planned = EfaServer.At(new DateTime(2025, 1, 13), "23:55");
            var departure = new Departure { Line = new Line(), PlannedDepartureTime = planned, RealtimeDepartureTime = planned + delaySeconds * 1000 };
            // Registry must return the app's own subclasses, or this cast and the one in the next
            // assertion fail.
            var viewModel = (RALSATODepartureViewModel)Registry.Create<DepartureViewModel>(DepartureViewType.Default, departure);

            // Only whole minutes count: 59 s shows like 0 s, green at the planned minute; 240 s is
            // green at 23:59; 420 s is red and rolls past midnight to 00:02; 60 s early is black
            // at 23:54. The date label stays on the planned day.
            Assert.Equal(color, viewModel.DelayLabelTextColor.ToHex());
            Assert.Equal(color, ((RALSATODepartureViewModelSimple)Registry.Create<DepartureViewModelSimple>(DepartureViewType.Simple, departure)).DelayLabelTextColor.ToHex());
            Assert.Equal(time, viewModel.DelayLabelText);
            Assert.Equal(date, viewModel.DateLabelText);
        }

        [Theory]
        [InlineData("", "", false)]
        [InlineData("low", "notify_low", false)]
        [InlineData("low,normal", "notify", false)]
        [InlineData("low,high", "notify", true)]
        public void NoteIconIsTheTopPriorityIconWhereBundledElseNotify(string priorities, string icon, bool hint)
        {
            AppFixture.Start();
            // RemoveEmptyEntries turns "" into no notes, giving an empty icon name and no hint.
            List<Note> notes = priorities.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => new Note { Priority = p }).ToList();
            var viewModel = Registry.Create<DepartureViewModel>(DepartureViewType.Default, new Departure { Notes = notes });

            // A lone low note keeps its own icon, while a mix falls back to "notify". Of these
            // cases, only the mix with "high" shows the hint layout.
            Assert.Equal(icon, ((FileImageSource)viewModel.NotifyPriorityImageSource).File);
            Assert.Equal(hint, viewModel.IsHintLayoutVisible);
        }

        [Theory]
        [InlineData("Paradeplatz", "Mannheim", "Paradeplatz, |Mannheim")]
        [InlineData("Paradeplatz", null, "Paradeplatz")]
        [InlineData(null, "Mannheim", "Mannheim")]
        public void FavouriteConnectionShowsNameAndGreyPlace(string name, string place, string spans)
        {
            AppFixture.Start();
            var odv = new Odv { Name = name, PlaceName = place };
            var viewModel = Registry.Create<FavouriteConnectionViewModel>(new FavouriteConnection { Origin = odv, Destination = odv }, null);

            // Name and place become the spans "name, " and "place"; when one of them is null, only
            // the other is shown, with no comma.
            Assert.Equal(spans, string.Join("|", viewModel.OriginText.Spans.Select(s => s.Text)));
            Assert.All(viewModel.OriginText.Spans.Where(s => s.Text == place), s => Assert.Equal("#FF797979", s.ForegroundColor.ToHex()));
            // No vias were given, so the via line is hidden and empty.
            Assert.False(viewModel.IsViaVisible);
            Assert.Equal("", string.Concat(viewModel.ViaText.Spans.Select(s => s.Text)));
        }
    }
}
