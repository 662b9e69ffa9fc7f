using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHost;
using BravoVo.Page;
using BravoVo.Views;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Server;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.Template.Page;
using Xamarin.Forms;
using Xunit;

namespace BravoVo.Tests
{
    public class MapTests
    {
        /// <summary>Starts the app, opens the map from the sidebar and switches the given layers.</summary>
        internal static Host OpenMap(params string[] layers)
        {
            // Start gives a fresh data folder and profile, so no layer choices from an earlier
            // test are carried over.
            Host host = AppFixture.Start();
            host.Run("flyout");
            host.Run("tap Sidebar.Entry.InteractiveMap");
            host.Run("tap MapButtonView.View.Buttonmap_options");
            foreach (string layer in layers)
            {
                // Each tap flips one filter, so a layer named twice would end up off again.
                host.Run("tap MapFilter." + layer);
            }
            return host;
        }

        /// <summary>
        /// Walks the logical tree depth first, parent before children: a page holding a grid with
        /// two buttons yields page, grid, first button, second button.
        /// </summary>
        internal static IEnumerable<Element> All(Element element) => new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        [Fact]
        public void SidebarEntryOpensMapWithBikeSharingKeptOn()
        {
            Host host = AppFixture.Start();
            host.Run("flyout");
            string screen = host.Run("tap Sidebar.Entry.InteractiveMap");

            Assert.IsType<RALSATOMapDetailPage>(NavigationManager.Instance.CurrentPage);
            Assert.Contains("[Map.Point.nextbike:4711] \"Wasserturm (nextbike)\"", screen);
            Assert.Contains("[Map.Point.de:08222:2417] \"Paradeplatz (stop)\"", screen);
            Assert.DoesNotContain("(tier)", screen);
            // Restart drops the kept profile instance, so the next read comes from the profile
            // file and proves the bike-sharing choice was saved, not only held in memory.
            AppFixture.Restart();
            Assert.Equal(Keys.MapFilter_CheckedValue, ProfileManager.Instance.GetAppSetting("ShowBikeSharing"));
        }

        /// <summary>
        /// The expected draw-class string joins one ":"-prefixed number per switched layer, so both
        /// layers give ":74:76".
        /// </summary>
        [Theory]
        [InlineData(":74", "ShowTicketingMachines")]
        [InlineData(":76", "ShowMobilityHub")]
        [InlineData(":74:76", "ShowTicketingMachines", "ShowMobilityHub")]
        public void AppLayersAddTheirDrawClassesAndPoints(string drawClasses, params string[] layers)
        {
            Host host = OpenMap(layers);
            string screen = host.Run("");

            Assert.Equal(drawClasses, AppConfig.Instance.RequestCustomizer.GetAdditionalDrawClassesPoints());
            Assert.Equal(drawClasses.Contains("74"), screen.Contains("\"Fahrkartenautomat Paradeplatz (74)\""));
            Assert.Equal(drawClasses.Contains("76"), screen.Contains("\"Mobilitätsstation Hauptbahnhof (76)\""));
            // Tapping each layer a second time turns it off again, which must empty the extra draw
            // classes and remove their points.
            foreach (string layer in layers)
            {
                screen = host.Run("tap MapFilter." + layer);
            }
            Assert.Equal("", AppConfig.Instance.RequestCustomizer.GetAdditionalDrawClassesPoints());
            Assert.DoesNotContain("(74)", screen);
            Assert.DoesNotContain("(76)", screen);
        }

        [Fact]
        public void MapButtonsStandInOneColumnAndRunTheirActions()
        {
            Host host = AppFixture.Start();
            host.Run("flyout");
            host.Run("tap Sidebar.Entry.InteractiveMap");
            // Single fails unless the current page holds exactly one map button view; its content
            // is read as a Grid to check the layout.
            var grid = (Grid)All(NavigationManager.Instance.CurrentPage).OfType<RALSATOMapButtonView>().Single().Content;

            // Two buttons in rows 0 and 1 of column 0 form one column.
            Assert.Equal(new[] { 0, 1 }, grid.Children.Select(Grid.GetRow));
            Assert.All(grid.Children, c => Assert.Equal(0, Grid.GetColumn(c)));
            Assert.Contains("[MapFilter.ShowStops]", host.Run("tap MapButtonView.View.Buttonmap_options"));
            // Placing the user elsewhere and tapping the position button moves the map away, so
            // Paradeplatz must drop off the screen.
            host.Run("location 49.4094 8.6937");
            Assert.DoesNotContain("Paradeplatz", host.Run("tap MapButtonView.View.Buttonmap_position"));
        }

        [Theory]
        [InlineData("poi:wasserturm", "BottomPoiContentView", "Friedrichsplatz", true)]
        [InlineData("park:n2", "BottomPoiContentView", "Freie Plätze: 214 von 530", true)]
        [InlineData("de:08222:2417", "BottomDepartureContentView", "5, Weinheim", true)]
        [InlineData("joecar:707", "BottomPoiContentView", "Kennzeichen MA-JC 707", true)]
        [InlineData("stadtmobil:2117", "RALSATOStadtmobilModeSharerContentView", "MA-SM 1021", false)]
        [InlineData("nextbike:4711", "RALSATOSharingVehicleStationDetailView", "Rad 51234", false)]
        [InlineData("tier:4711", "SharingScooterVehicleHeaderView", "Akku 82 %", false)]
        public void TappedPointShowsPanelByKind(string id, string content, string text, bool via)
        {
            // Car and scooter sharing layers are switched on so their points can be tapped.
            Host host = OpenMap("ShowCarSharing", "ShowScooterSharing");
            DateTime at = DateTime.Now.AddMinutes(1);
            // The departure lies one minute ahead so it counts as upcoming; DayOffset covers a run
            // just before midnight, where the departure falls on the next day and gets offset 1.
            var departure = new DepartureData { StopId = id, Line = new Line { Number = "5" }, TowardsText = "Weinheim", Planned = at.ToString("HH:mm"), DayOffset = (at.Date - DateTime.Today).Days };
            EfaServer.Data.Departures.Add(departure);
            string panel = host.Run("tap Map.Point." + id);
            // The departure is removed right after the tap, as EfaServer.Data is shared by all
            // tests.
            EfaServer.Data.Departures.Remove(departure);
            // Only the text from the bottom panel onward is checked; if no panel is shown, IndexOf
            // gives -1 and Substring throws, which fails the test.
            panel = panel.Substring(panel.IndexOf("[BottomView]"));

            Assert.Contains(content, panel);
            Assert.Contains(text, panel);
            // The via option is expected only for point kinds marked true in the data rows, not
            // for sharing vehicles or stations.
            Assert.Equal(via, panel.Contains("[OdvOptionView.View.SetViaPoint.Label.SetViaPoint]"));
            // Once closed, the bottom view must have no indented child line under it; carriage
            // returns are stripped so the check also holds for CRLF line endings.
            Assert.DoesNotContain("[BottomView]\n ", host.Run("tap BottomView.Close").Replace("\r", ""));
        }

        [Theory]
        [InlineData("Start", "TripOrigin")]
        [InlineData("Destination", "TripDestination")]
        [InlineData("SetViaPoint", "TripVia")]
        public void OptionItemSetsTripSearchPointAndOpensTripSearch(string option, string key)
        {
            Host host = OpenMap();
            host.Run("tap Map.Point.de:08222:2417");
            host.Run("tap OdvOptionView.View." + option + ".Label." + option);

            // The tapped stop is stored as a global value under the key for the chosen role, such
            // as TripVia for the via option.
            Assert.Equal("Paradeplatz", ((Odv)GlobalDataManager.Instance.GetGlobalValue(key)).Name);
            Assert.IsType<TripPage>(NavigationManager.Instance.CurrentPage);
        }

        [Theory]
        [InlineData("", "open https://play.google.com/store/apps/details?id=de.stadtmobil")]
        [InlineData("stadtmobil", "open stadtmobil://station/2117")]
        public void StadtmobilBookingOpensAppElseStoreAndTermsOpenProviderTerms(string installedApps, string opened)
        {
            // The variable lists the installed apps; empty means none, so booking falls back to
            // the store link.
            Environment.SetEnvironmentVariable("BRAVOVO_INSTALLED_APPS", installedApps);
            Host host = OpenMap("ShowCarSharing");
            host.Run("tap Map.Point.stadtmobil:2117");

            Assert.Contains(opened, host.Run("tap Jetzt buchen"));
            Assert.Contains("open https://rhein-neckar.stadtmobil.de/agb/", host.Run("tap Es gelten die AGB von stadtmobil."));
            // Cleared so later tests see no installed apps.
            Environment.SetEnvironmentVariable("BRAVOVO_INSTALLED_APPS", null);
        }

        [Theory]
        [InlineData("stadtmobil://station/1", 1, true)]
        [InlineData(null, 1, false)]
        [InlineData("stadtmobil://station/1", 0, false)]
        public void StadtmobilButtonWithoutStoreSaysNotFoundOrIsDisabled(string appUri, int vehicles, bool enabled)
        {
            Host host = AppFixture.Start();
            // With the store link removed, the button has no fallback when no app link is given.
            ModeSharingManager.Instance.GetProvider("stadtmobil").StoreUrl_Android = null;
            // Repeat puts the same vehicle instance into the list as many times as the count, so
            // one vehicle gives a list of one and zero gives an empty list.
            var station = new Odv.Station { AndroidURI = appUri, FreeVehicles = { ["car"] = vehicles }, Vehicles = Enumerable.Repeat(new Odv.Vehicle { Plate = "MA-SM 1" }, vehicles).ToList() };
            var view = new RALSATOStadtmobilModeSharerContentView(new Odv { Type = "stadtmobil", CoordInfoDetail = new Odv.CoordInfo { ProviderID = "stadtmobil", Station = station } });
            // The view is never shown on a page, so the click is sent to its single button
            // directly.
            All(view).OfType<MentzButton>().Single().SendClicked();

            // The not-found snackbar shows only when an app link is present and there is at least
            // one vehicle; without a link or with zero vehicles nothing is shown.
            Assert.Equal(enabled, host.Run("").Contains("[Snackbar] \"stadtmobil App nicht gefunden\""));
        }

        [Theory]
        [InlineData(true, "open https://play.google.com/store/apps/details?id=de.stadtmobil")]
        [InlineData(false, "not tappable: Jetzt buchen")]
        public void StadtmobilStationWithoutCarCountOrVehiclesShowsNoneFreeAndBooksThroughTheAndroidStore(bool hasStation, string booking)
        {
            Host host = AppFixture.Start();
            // The station has only an iOS link and no vehicle list; without a station the booking
            // button cannot be tapped at all.
            var station = hasStation ? new Odv.Station { IosURI = "stadtmobil://station/1", Vehicles = null } : null;
            var view = new RALSATOStadtmobilModeSharerContentView(new Odv { Type = "stadtmobil", CoordInfoDetail = new Odv.CoordInfo { ProviderID = "stadtmobil", Station = station } });
            // Pushing the view onto a page makes it part of the screen text that Host.Run returns.
            NavigationManager.Instance.PushAsync(new ContentPage { Content = view }, false, false);

            Assert.Contains("Label \"0 Fahrzeuge verfügbar\"", host.Run(""));
            Assert.Contains(booking, host.Run("tap Jetzt buchen"));
        }
    }
}
