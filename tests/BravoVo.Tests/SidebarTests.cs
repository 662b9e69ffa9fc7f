/*
 * Sidebar tests that start the app through AppFixture and drive it with host.Run text commands
 * such as "flyout", "tap <id or text>" and "location <lat> <lon>". Each call returns a text dump
 * of the screen, and the tests search it for bracketed automation ids and quoted texts. Where the
 * dump is not enough, the tests read live Xamarin.Forms elements through Main and Find. Profile
 * data is changed through ProfileManager.Instance, and AppFixture.Restart is used wherever stored
 * state must survive a new start.
 */
using System.Linq;
using AndroidHost;
using BravoVo.Views;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Server;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Companion.Views;
using Xamarin.Forms;
using Xunit;

namespace BravoVo.Tests
{
    public class SidebarTests
    {
        /// <summary>
        /// Usable only after AppFixture has started the app; the cast throws if the main page is of
        /// another type.
        /// </summary>
        static MainPage Main => (MainPage)Application.Current.MainPage;

        /// <summary>
        /// Pre-order depth-first search: the element itself wins, then the first child subtree in
        /// order that holds the id, and the lazy FirstOrDefault stops searching there. It returns
        /// null when nothing matches, so callers fail at the point where they dereference the
        /// result.
        /// </summary>
        static Element Find(Element element, string id)
        {
            return element.AutomationId == id ? element : ((IElementController)element).LogicalChildren.Select(c => Find(c, id)).FirstOrDefault(e => e != null);
        }

        /// <summary>
        /// Gives a distinct favourite per index, e.g. Stop(1) is named "Halt 1", the text the
        /// edit-page test looks for; place and coordinates are the same for every index.
        /// </summary>
        static Odv Stop(int i)
        {
            return new Odv { Id = "test:" + i, Kind = "stop", Name = "Halt " + i, PlaceName = "Mannheim", Latitude = 49.48, Longitude = 8.46 };
        }

        [Fact]
        public void SidebarHeaderShowsLogoAndItsCloseIconHidesTheSidebar()
        {
            Host host = AppFixture.Start();

            string screen = host.Run("flyout");
            Assert.Contains("Image [MasterPage.SidebarHeader.Image.AppIcon] \"sidebar_appicon\"", screen);
            var header = (RALSATOSidebarHeaderView)Find(Main.Flyout, "MasterPage.SidebarHeader.Image.Close").Parent;
            Assert.Equal(56, header.HeightRequest);
            Assert.Equal(new Thickness(16, 8, 16, 0), header.Padding);

            host.Run("tap MasterPage.SidebarHeader.Image.Close");
            Assert.False(Main.IsPresented);
        }

        [Fact]
        public void PersonalAreaShowsFavouriteStopsWithDistancesOnceAskedAndTheStarRemovesThem()
        {
            // Cleared before start so that no position exists when the sidebar is first drawn,
            // which is why the distance label is empty below.
            DeviceInput.CurrentPosition = null;
            Host host = AppFixture.Start();
            ProfileManager.Instance.AddFavouriteOdv(EfaServer.GetPoint("de:08222:2417"));

            string screen = host.Run("flyout");
            Assert.Contains("[FavouriteOdvView.Label.PointName] \"Paradeplatz\"\n", screen);
            Assert.Contains("[FavouriteOdvView.Label.Distance] \"\"\n", screen);
            Assert.Contains("Label \"Linie 5: Zwischen Paradeplatz und Hauptbahnhof Ersatzverkehr mit Bussen.\"", screen);

            Assert.Contains("\"370 m\"", host.Run("location 49.4840 8.4680"));
            // The position is asked once; refresh asks again.
            Assert.Contains("\"370 m\"", host.Run("location 49.5000 8.4663"));
            host.Run("tap MasterPage.PersonalArea.Image.Reload");
            // The same coordinates as two lines up now give a new distance, so the earlier fix was
            // ignored rather than producing an equal value.
            Assert.Contains("\"1,4 km\"", host.Run("location 49.5000 8.4663"));

            screen = host.Run("tap FavouriteOdvView.ContentView.Favourite");
            Assert.DoesNotContain("Paradeplatz\"\n", screen);
            Assert.Empty(ProfileManager.Instance.Data.FavouriteOdvs);
        }

        [Theory]
        [InlineData(2, 2)]
        [InlineData(4, 3)]
        public void PersonalAreaShowsOneRowPerFavouriteStopUpToTheMaximum(int favourites, int rows)
        {
            // Four favourites give three rows. The grid is read straight from the flyout without
            // any screen command, so it follows the profile on its own.
            AppFixture.Start();
            for (int i = 0; i < favourites; i++)
            {
                ProfileManager.Instance.AddFavouriteOdv(Stop(i));
            }

            var grid = (Grid)Find(Main.Flyout, "PersonalArea.Odvs");
            Assert.Equal(rows, grid.Children.Count);
            Assert.Equal(rows, grid.RowDefinitions.Count);
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("1", true)]
        [InlineData("0", false)]
        public void PanelStartsAsStoredAndExpandedWhenNothingIsStored(string stored, bool expanded)
        {
            AppFixture.Start();
            // Null adds no setting at all, which must count as expanded just like "1".
            if (stored != null)
            {
                ProfileManager.Instance.AddAppSetting("IsPersonalAreaPanelExpanded", stored);
            }

            // Restart makes the app read the stored value on start; the extender arrow is rotated
            // 180 degrees when the panel is open and 0 when it is closed.
            string screen = AppFixture.Restart().Run("flyout");
            Assert.Equal(expanded, screen.Contains("[PersonalArea.Odvs]"));
            Assert.Equal(expanded ? 180 : 0, ((Image)Find(Main.Flyout, "MasterPage.PersonalArea.Image.Extender")).Rotation);
        }

        [Fact]
        public void ArrowCollapsesAndExpandsThePanelAndARestartKeepsTheState()
        {
            Host host = AppFixture.Start();
            host.Run("flyout");

            Assert.DoesNotContain("[PersonalArea.Odvs]", host.Run("tap MasterPage.PersonalArea.Image.Extender"));
            host = AppFixture.Restart();
            host.Run("flyout");
            // An empty command only redraws, confirming the collapse survived the restart before
            // the arrow reopens the panel and stores "1".
            Assert.DoesNotContain("[PersonalArea.Odvs]", host.Run(""));
            Assert.Contains("[PersonalArea.Odvs]", host.Run("tap MasterPage.PersonalArea.Image.Extender"));
            Assert.Equal("1", ProfileManager.Instance.GetAppSetting("IsPersonalAreaPanelExpanded"));
        }

        [Fact]
        public void EditOpensManagementPageWithStopsAndBookingCardAndClosesTheSidebar()
        {
            Host host = AppFixture.Start();
            ProfileManager.Instance.AddFavouriteOdv(Stop(1));
            host.Run("flyout");

            // The edit icon both closes the sidebar and opens the management page, which shows its
            // own star for each favourite.
            string screen = host.Run("tap MasterPage.PersonalArea.Image.Edit");
            Assert.False(Main.IsPresented);
            Assert.StartsWith("PersonalAreaManagementPage \"Persönlichen Bereich bearbeiten\"", screen);
            Assert.Contains("[FavouriteOdvView.Label.PointName] \"Halt 1\"", screen);
            Assert.Contains("RALSATOPersonalAreaBookingOnDemand\n          StackLayout\n            Label \"Meine Buchung\"", screen);
            Assert.Contains("Label \"Buchung stornieren\"", screen);

            Assert.DoesNotContain("Halt 1", host.Run("tap FavouriteOdvView.ContentView.Favourite"));
        }

        [Theory]
        [InlineData("button")]
        [InlineData("link")]
        public void MessageOfTheDayShowsWithCloseButtonOnceLoadedAndEitherCloseEndsItForGood(string close)
        {
            Host host = AppFixture.Start();
            Assert.Contains("[View.MessageOfTheDay.WebView]", host.Run(""));
            host.Run("flyout");

            string screen = host.Run("tap Sidebar.Entry.Trip");
            Assert.Contains("MessageOfTheDayWebView [View.MessageOfTheDay.WebView] \"Bauarbeiten Kurpfalzbrücke Bis 30. September", screen);
            Assert.Contains("Button \"Schließen\"", screen);
            var web = (WebView)Find(Main.Detail, "View.MessageOfTheDay.WebView");
            // There are two ways to close: the button, or a simulated navigation to
            // MessageOfTheDayWebView.CloseUrl, which the view handles like the button. Either one
            // ends the message across restarts.
            if (close == "button")
            {
                host.Run("tap Schließen");
            }
            else
            {
                ((IWebViewController)web).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, MessageOfTheDayWebView.CloseUrl));
            }
            Assert.DoesNotContain("View.MessageOfTheDay", host.Run(""));

            host = AppFixture.Restart();
            Assert.DoesNotContain("View.MessageOfTheDay", host.Run(""));
            host.Run("flyout");
            Assert.DoesNotContain("View.MessageOfTheDay", host.Run("tap Sidebar.Entry.Trip"));
        }

        [Fact]
        public void MessageOfTheDayCloseButtonAppearsOnlyOnceTheContentHasLoaded()
        {
            AppFixture.Start();
            var view = Registry.Create<MessageOfTheDayView>(new object[] { "Trip" });
            var web = view.Children.OfType<MessageOfTheDayWebView>().Single();
            var button = view.Children.OfType<Button>().Single();

            Assert.False(button.IsVisible);
            ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, "about:blank", WebNavigationResult.Success));
            Assert.True(button.IsVisible);
        }
    }
}
