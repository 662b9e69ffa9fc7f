/*
 * Sets up the Xamarin.Forms application in a fixed order. It fills the resource dictionary with
 * label styles, an implicit Grid style and named colors, then loads configuration and translations
 * from embedded resources and sets up profiles. Next it installs the project's customizers on the
 * shared AppConfig instance and registers project classes against framework types or string keys.
 * The main page is created after all of that, and that step is skipped for the widget, so the
 * widget and the full app share the same configuration and registrations.
 */
using System.Reflection;

using Xamarin.Forms;

using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels.Ticketing;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Controller.Page;
using Com.Mentz.Companion.Efa.Views.PersonalArea;
using Com.Mentz.Companion.Efa.Views.Point;
using Com.Mentz.Companion.Efa.Views.Tickets;
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Companion.Template.Sidebar;
using Com.Mentz.Companion.Util;
using Com.Mentz.Companion.ViewModels.Departures;
using Com.Mentz.Companion.ViewModels.ModeSharing;
using Com.Mentz.Companion.ViewModels.Point;
using Com.Mentz.Companion.ViewModels.Trips;
using Com.Mentz.Companion.Views;
using Com.Mentz.Companion.Views.ModeSharing;
using Mentz.Companion.Efa.Views.PersonalArea;

using BravoVo.Page;
using BravoVo.Page.Controller;
using BravoVo.Util;
using BravoVo.ViewModels;
using BravoVo.Views;
using ZalneDor.Controller;
using ZalneDor.ViewModels;

namespace BravoVo
{
    /// <summary>
    /// The app: its resources, settings and texts, the customizers and the project classes it
    /// registers with the framework.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// The widget passes true: the app is set up but shows no main page.
        /// </summary>
        public App(bool isWidget)
        {
            // Replaces any earlier Resources with a new dictionary, and does so before the main
            // page is built, so these keys are present when its views look them up.
            InitResources();

            Assembly assembly = typeof(App).Assembly;
            // Both config classes read the same embedded appconfig.json. Each
            // GetManifestResourceStream call opens its own stream, so the second load does not
            // start where the first one stopped reading. A missing or renamed resource makes the
            // call return null.
            AppConfig.Load(assembly.GetManifestResourceStream("appconfig.json"));
            CompanionAppConfig.Load(assembly.GetManifestResourceStream("appconfig.json"));
            I18n.Load(assembly.GetManifestResourceStream("translations.json"));
            ProfileManager.Setup();

            AppConfig.Instance.RequestCustomizer = new RALSATORequestCustomizer();
            AppConfig.Instance.OdvNamingCustomizer = new RALSATOOdvNamingCustomizer();
            AppConfig.Instance.ModeSharingQRCodeVehicleIDExtractor = new RALSATOModeSharingQRCodeVehicleIDExtractor();
            AppConfig.Instance.TripViewCustomiser = new RALSATOTripViewCustomizer();
            // Add appends to the existing menu entries instead of replacing them, so this entry
            // joins any entries the configuration already holds.
            AppConfig.Instance.SidebarMenuEntries.Add(new RALSATOInteractiveMapSidebarEntry());

            // Registration runs before MainPage is created below, so all registrations are in
            // place by the time the main page's constructor runs.
            RegisterClasses();

            if (!isWidget)
            {
                MainPage = new MainPage();
            }
        }

        /// <summary>
        /// Each call pairs a framework type with a project class, or pairs a string key with a
        /// factory lambda that receives its arguments as an object array, by position.
        /// </summary>
        private void RegisterClasses()
        {
            Registry.Register(typeof(TripViewModel), typeof(RALSATOTripViewModel));
            // The factory casts args[0] to Trip, so a caller must pass a Trip first or the cast
            // throws InvalidCastException. The constructor's second argument is passed as null
            // here.
            Registry.Register("TripDetailOverviewViewModel", args => new RALSATOTripDetailOverviewViewModel((Trip)args[0], null));
            Registry.Register(typeof(TripResultViewModelCollection), typeof(RALSATOTripResultViewModelCollectionMultimodal));
            Registry.Register(typeof(TicketViewModel), typeof(RALSATOTicketViewModel));
            Registry.Register(typeof(FavouriteConnectionViewModel), typeof(RALSATOFavouriteConnectionViewModel));
            Registry.Register(typeof(DepartureViewModel), typeof(RALSATODepartureViewModel));
            Registry.Register(typeof(DepartureViewModelSimple), typeof(RALSATODepartureViewModelSimple));
            Registry.Register(typeof(OdvViewModel), typeof(RALSATOOdvViewModel));
            Registry.Register(typeof(SharingActiveRentalViewModel), typeof(SYTARASharingActiveRentalViewModel));

            Registry.Register(typeof(TripView), typeof(RALSATOTripView));
            Registry.Register("TripDetailOverView", args => new RALSATOTripDetailOverView());
            Registry.Register(typeof(TripViewPTHeaderView), typeof(RALSATOTripViewPTHeaderView));
            Registry.Register(typeof(TripViewAlternativesHeaderView), typeof(RALSATOTripViewAlternativesHeaderView));
            Registry.Register(typeof(TripEventVisualizer), typeof(RALSATOTripEventVisualizer));
            Registry.Register(typeof(TripEventTimeHelper), typeof(RALSATOTripEventTimeHelper));
            Registry.Register(typeof(TripDetailContextMenu), typeof(RALSATOTripDetailContextMenu));
            Registry.Register(typeof(TicketView), typeof(RALSATOTicketView));
            // Expects a string in args[0] and a Command in args[1]. A null in either slot passes
            // the cast, while a value of another type throws.
            Registry.Register("TicketHeaderItem", args => new RALSATOTicketHeaderItem((string)args[0], (Command)args[1]));

            Registry.Register(typeof(OdvView), typeof(RALSATOOdvView));
            Registry.Register(typeof(FavoriteOdvView), typeof(RALSATOFavoriteOdvView));
            Registry.Register(typeof(OdvOptionViewItem), typeof(RALSATOOdvOptionViewItem));
            // global:: anchors the name at the root namespace Mentz.Companion.Efa.Views.Point,
            // which no using imports. It therefore cannot bind to a like-named type in an imported
            // namespace or under BravoVo.
            Registry.Register(typeof(global::Mentz.Companion.Efa.Views.Point.OdvMapDetailView), typeof(RALSATOOdvMapDetailView));
            Registry.Register(typeof(VelocView), typeof(RALSATOVelocView));
            Registry.Register(typeof(MentzMapHandler), typeof(RALSATOMapHandler));
            Registry.Register(typeof(MapButtonView), typeof(RALSATOMapButtonView));
            Registry.Register(typeof(MapDetailPage), typeof(RALSATOMapDetailPage));
            Registry.Register("StadtmobilModeSharerContentView", args => new RALSATOStadtmobilModeSharerContentView((Odv)args[0]));
            Registry.Register(typeof(SharingQRCodeScanButton), typeof(RALSATOSharingQRCodeScanButton));
            Registry.Register(typeof(SharingVehicleStationDetailView), typeof(RALSATOSharingVehicleStationDetailView));
            Registry.Register(typeof(SharingSingleVehicleRentalView), typeof(RALSATOSharingSingleVehicleRentalView));

            Registry.Register(typeof(SidebarHeaderView), typeof(RALSATOSidebarHeaderView));
            Registry.Register(typeof(PersonalAreaView), typeof(RALSATOPersonalAreaView));
            Registry.Register(typeof(PersonalAreaBookingOnDemand), typeof(RALSATOPersonalAreaBookingOnDemand));
            Registry.Register(typeof(MessageOfTheDayView), typeof(RALSATOMessageOfTheDayView));

            Registry.Register(typeof(TripPageController), typeof(RALSATOTripPageController));
            Registry.Register(typeof(ModeSharingBookingPageController), typeof(RALSATOModeSharingBookingPageController));
            Registry.Register(typeof(ModeSharingBookingSelectionPageController), typeof(SYTARAModeSharingBookingSelectionPageController));
        }

        private void InitResources()
        {
            // The entry keyed by the full type name Xamarin.Forms.Grid acts as an implicit style.
            // Every Grid without a Style of its own gets ColumnSpacing 0 instead of the Forms
            // default of 6. Subclasses of Grid are left alone, because ApplyToDerivedTypes stays
            // false. All other keys are explicit and apply only where a view names them.
            Resources = new ResourceDictionary
            {
                { "LabelSmallStyle", LabelStyle(12) },
                { "LabelMediumStyle", LabelStyle(15) },
                { "LabelLargeStyle", LabelStyle(18) },
                { "Xamarin.Forms.Grid", new Style(typeof(Grid)) { Setters = { new Setter { Property = Grid.ColumnSpacingProperty, Value = 0 } } } },
                { "MapButtonStroke", 1 },
                { "PrimaryColor", Color.FromHex("#0098d8") },
                { "RealtimeDelayColor", Color.FromHex("#d00000") },
                { "TripDetailPrimaryTextColor", Color.FromHex("#1a1a1a") },
                { "TripDetailSecondaryTextColor", Color.FromHex("#6e6e6e") },
                { "OptionTextColor", Color.FromHex("#0098d8") },
                { "SidebarHeaderBackgroundColor", Color.FromHex("#0098d8") },
                { "PersonalAreaBackgroundColor", Color.FromHex("#f2f2f2") },
                { "PersonalAreaHeaderBackgroundColor", Color.FromHex("#f2f2f2") },
                { "PersonalAreaPrimaryTextColor", Color.FromHex("#1a1a1a") },
                { "PersonalAreaSecondaryTextColor", Color.FromHex("#6e6e6e") },
                { "PersonalAreaSeparatorColor", Color.FromHex("#d0d0d0") },
            };
        }

        /// <summary>
        /// The parameter is a double because Label.FontSize is a double property, so LabelStyle(12)
        /// stores 12.0 as the setter's value.
        /// </summary>
        private static Style LabelStyle(double fontSize)
        {
            return new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }
    }
}
