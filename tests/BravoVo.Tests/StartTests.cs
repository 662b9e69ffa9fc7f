using System.Linq;
using Android.Stub;
using BravoVo.Droid;
using BravoVo.Views;
using Com.Mentz.Companion.Template.Page;
using Xamarin.Forms;
using Xunit;

namespace BravoVo.Tests
{
    public class StartTests
    {
        [Fact]
        public void PhoneStartsAppThroughSplashIntoMainPageWithSidebar()
        {
            var host = AppFixture.Start();

            Assert.IsType<RALSATOApplication>(Phone.Current.Application);
            // The splash has no history: only the main activity is left.
            Assert.IsType<MainActivity>(Phone.Current.Activities.Single());
            Assert.IsType<App>(Application.Current);
            var mainPage = Assert.IsType<MainPage>(Application.Current.MainPage);
            Assert.IsType<TripPage>(((NavigationPage)mainPage.Detail).CurrentPage);
            // The start section is shown as a switched-to one: with its message of the day, which closes.
            Assert.Contains("MessageOfTheDayWebView [View.MessageOfTheDay.WebView] \"Bauarbeiten Kurpfalzbrücke", host.Run(""));
            Assert.DoesNotContain("View.MessageOfTheDay", host.Run("tap Schließen"));

            string sidebar = host.Run("flyout");
            Assert.True(mainPage.IsPresented);
            Assert.Contains("RALSATOSidebarHeaderView", sidebar);
            Assert.Contains("RALSATOPersonalAreaView", sidebar);
            Assert.Contains("[Sidebar.Entry.InteractiveMap] \"Karte\"", sidebar);
        }
    }
}
