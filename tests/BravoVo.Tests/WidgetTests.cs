/*
 * Tests the departure widget's set-up and update through host commands. Adding widget 7 opens the
 * stop finder, and tapping a stop stores it under that id in the profile and finishes the
 * configure activity with Ok. ForgetProfile then drops the in-memory profile, so the update has to
 * reload the stop and still render departures whose click opens MainActivity. A set-up without an
 * id is cancelled and leaves no widget.
 */
using System.Linq;
using Android.Stub;
using BravoVo.Droid;
using BravoVo.Droid.Widget;
using Com.Mentz.Common.Efa.Server;
using Com.Mentz.Common.Profile;
using Xunit;

namespace BravoVo.Tests
{
    public class WidgetTests
    {
        [Fact]
        public void ConfiguredWidgetKeepsItsStopAndShowsItsDeparturesInAFreshProcess()
        {
            var host = AppFixture.Start();
            host.Run("widget add 7");
            host.Run("type StopFinder.Entry parade");

            Assert.Contains("widget 7: result Ok", host.Run("tap Paradeplatz"));
            // Widget stops are keyed by the widget id as a string.
            Assert.Equal("de:08222:2417", ProfileManager.Instance.Data.WidgetStops["7"].Id);
            Assert.DoesNotContain(Phone.Current.Activities, a => a is RALSATODepartureWidgetConfigureActivity);
            // The widget's set-up keeps the running app's profile, so the sidebar follows a new favourite.
            ProfileManager.Instance.AddFavouriteOdv(EfaServer.GetPoint("de:08222:2417"));
            Assert.Contains("[FavouriteOdvView.Label.PointName] \"Paradeplatz\"", host.Run("flyout"));

            // Acts as a fresh process; the same stop id after the update shows it was read back
            // from the stored profile.
            AppFixture.ForgetProfile();
            string screen = host.Run("widget update");

            // Expects the stop name, a word, text without pipes, then an hh:mm time.
            Assert.Matches(@"widget 7: Mannheim, Paradeplatz \| \w+ [^|]+ \d\d:\d\d", screen);
            Assert.Equal("de:08222:2417", ProfileManager.Instance.Data.WidgetStops["7"].Id);
            Assert.Equal(typeof(MainActivity), Phone.Current.WidgetManager.GetViews(7).GetClick(0).Intent.Component);
        }

        [Fact]
        public void ConfigurationWithoutIdIsCancelledAndFinished()
        {
            var host = AppFixture.Start();

            Assert.Contains("widget none: result Canceled", host.Run("widget add none"));
            Assert.DoesNotContain(Phone.Current.Activities, a => a is RALSATODepartureWidgetConfigureActivity);
            // No widget is registered when the set-up is cancelled.
            Assert.Empty(Phone.Current.Widgets);
        }
    }
}
