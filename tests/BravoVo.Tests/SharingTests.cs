/*
 * Tests bike rental from a sharing station: listing a station's vehicles, booking from a scanned
 * code, entering a customer number, booking refusals by vehicle state, freight-bike filtering,
 * station error states and the active-rental picture. Most tests push a booking or
 * vehicle-selection page onto a freshly started app and check the screen text that Host.Run
 * returns. Vehicle numbers are read back from that text with a regex so lists can be compared in
 * order.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AndroidHost;
using BravoVo.Page;
using BravoVo.Views;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Profile;
using Com.Mentz.Companion.Template.Page;
using Mentz.Companion.Util;
using Xunit;

namespace BravoVo.Tests
{
    public class SharingTests
    {
        /// <summary>
        /// The page factory runs only after the host argument was made, so the page is built
        /// against the fresh app and any profile setting added during start-up.
        /// </summary>
        static Host Push(Host host, Func<Xamarin.Forms.Page> page)
        {
            NavigationManager.Instance.PushAsync(page(), false, false);
            return host;
        }

        static Host StartWithCustomer()
        {
            Host host = AppFixture.Start();
            // With a stored customer number the booking page skips number entry and goes straight
            // to the vehicle state.
            ProfileManager.Instance.AddAppSetting(ModeSharingBookingManager.CustomerNumberSetting, "4711");
            return host;
        }

        /// <summary>
        /// Captures the digits after each quoted "Rad " label in screen order, so a screen with
        /// "Rad 51234" then "Rad 51235" yields 51234, 51235.
        /// </summary>
        static string[] VehicleIds(string screen) => Regex.Matches(screen, "\"Rad (\\d+)").Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void StationListsItsVehiclesAndRentOpensBookingOfThatVehicle()
        {
            Host host = MapTests.OpenMap();
            string panel = host.Run("tap Map.Point.nextbike:4711");
            Assert.Equal(new[] { "51234", "51235", "51237", "51240", "51299" }, VehicleIds(panel));

            // The fourth rental row belongs to 51240, the fourth number in the list checked above.
            var row = MapTests.All(NavigationManager.Instance.CurrentPage).OfType<RALSATOSharingSingleVehicleRentalView>().ElementAt(3);
            MapTests.All(row).OfType<MentzButton>().Single().SendClicked();
            Assert.IsType<ModeSharingBookingPage>(NavigationManager.Instance.CurrentPage);
            // The booking page lists only the chosen vehicle.
            Assert.Equal(new[] { "51240" }, VehicleIds(host.Run("")));
        }

        [Theory]
        [InlineData("http://nxtb.it/b/51234", "51234")]
        [InlineData("http://nxtb.it/51235", "51235")]
        [InlineData("http://nxtb.it/", null)]
        [InlineData("http://example.org/x", null)]
        public void ScannedBikeLinkOpensItsBookingOtherCodesAreRefused(string code, string vehicleId)
        {
            Host host = MapTests.OpenMap();
            Assert.Contains("[Snackbar] \"QR-Code am Fahrzeug scannen\"", host.Run("tap Map.QRCodeScan"));
            string screen = host.Run("scan " + code);

            // An accepted code opens the booking page; a refused one leaves the map open and shows
            // a snackbar.
            Assert.Equal(vehicleId == null, NavigationManager.Instance.CurrentPage is RALSATOMapDetailPage);
            Assert.Equal(vehicleId == null, screen.Contains("[Snackbar] \"Dieser QR-Code gehört zu keinem Fahrzeug.\""));
            // A refused code lists no vehicle, so the joined numbers are empty.
            Assert.Equal(vehicleId ?? "", string.Concat(VehicleIds(screen)));
        }

        [Fact]
        public void WithoutCustomerNumberNoStateRequestUntilOneIsEntered()
        {
            Host host = Push(AppFixture.Start(), () => new ModeSharingBookingPage(new Odv.Vehicle { Id = "51234", OperatorId = "nextbike" }, null, false));
            string screen = host.Run("");
            Assert.Contains("[Booking.CustomerNumber]", screen);
            Assert.DoesNotContain("Ausleihe starten", screen);

            host.Run("type Booking.CustomerNumber 123456");
            // Saving stores the number in the profile and unlocks the start button.
            Assert.Contains("Button \"Ausleihe starten\"", host.Run("tap Speichern"));
            Assert.Equal("123456", ProfileManager.Instance.GetAppSetting(ModeSharingBookingManager.CustomerNumberSetting));
        }

        [Theory]
        [InlineData("51234", "Button \"Ausleihe starten\"")]
        [InlineData("51237", "alert \"Fehler\" \"Dieses Fahrzeug kann nicht in der App ausgeliehen werden.\"")]
        [InlineData("51235", "alert \"Fehler\" \"Das Fahrzeug ist reserviert.\"")]
        [InlineData("51299", "alert \"Fehler\" \"Das Fahrzeug wurde nicht gefunden.\"")]
        public void BikeStateAndWhiteListDecideBooking(string vehicleId, string shown)
        {
            Host host = Push(StartWithCustomer(), () => new ModeSharingBookingPage(new Odv.Vehicle { Id = vehicleId, OperatorId = "nextbike" }, null, false));
            string screen = host.Run("");

            Assert.Contains(shown, screen);
            // Only the one bookable vehicle is free of an alert; reserved, unknown and
            // non-whitelisted vehicles each get their own error text.
            Assert.Equal(vehicleId == "51234", !screen.Contains("alert"));
        }

        [Theory]
        [InlineData("nb-4711", false, "51234", "51235", "51299")]
        [InlineData("nb-4712", true, "51241", "51242")]
        public void SelectionDropsFreightBikesUnlessOnlyFreight(string station, bool hint, params string[] vehicleIds)
        {
            Host host = Push(AppFixture.Start(), () => new ModeSharingVehicleSelectionPage(station));
            string screen = host.Run("");

            // At a mixed station freight bikes are dropped; at a freight-only station they are
            // kept and the hint alert is shown.
            Assert.Equal(vehicleIds, VehicleIds(screen));
            Assert.Equal(hint, screen.Contains("alert \"Hinweis\" \"An dieser Station stehen nur Lastenräder.\""));
            // Dismisses the hint alert so it is not left open.
            host.Run("choose OK");
        }

        [Fact]
        public void EmptyStationAlertsAndGoesBack()
        {
            Host host = Push(AppFixture.Start(), () => new ModeSharingVehicleSelectionPage("nb-4713"));
            Assert.Contains("alert \"Fehler\" \"An dieser Station sind keine Fahrzeuge verfügbar.\"", host.Run(""));
            host.Run("choose OK");
            // Confirming the empty-station alert leaves the selection page, leaving the trip page
            // in front.
            Assert.IsType<TripPage>(NavigationManager.Instance.CurrentPage);
        }

        [Fact]
        public void UnknownStationShowsErrorAssistantWithRetry()
        {
            Host host = Push(AppFixture.Start(), () => new ModeSharingVehicleSelectionPage("nb-0000"));
            Assert.Contains("Label \"Station nicht gefunden\"", host.Run(""));
            // Retrying an unknown station shows the error assistant again, with its retry button.
            string screen = host.Run("tap Erneut versuchen");
            Assert.Contains("Label \"Die Station konnte nicht geladen werden.\"", screen);
            Assert.Contains("Button \"Erneut versuchen\"", screen);
        }

        [Theory]
        [InlineData("121", "modesharer_vehicle_nextbike_freight")]
        [InlineData("143", "modesharer_vehicle_nextbike")]
        public void ActiveRentalShowsVehiclePictureByOperatorAndFreightType(string vehicleType, string image)
        {
            Host host = Push(StartWithCustomer(), () => new ModeSharingBookingPage(new Odv.Vehicle { Id = "51240", OperatorId = "nextbike", VehicleType = vehicleType }, null, false));
            // Vehicle type 121 shows the freight picture and 143 the plain one.
            Assert.Contains("[ActiveRental.Image] \"" + image + "\"", host.Run("tap Ausleihe starten"));
            // Starting the rental stores it in the profile data.
            Assert.Equal("51240", ProfileManager.Instance.Data.ActiveRental.Vehicle.Id);
            // The sidebar shows the same rental picture.
            Assert.Contains("[ActiveRental.Image] \"" + image + "\"", host.Run("flyout"));
        }
    }
}
