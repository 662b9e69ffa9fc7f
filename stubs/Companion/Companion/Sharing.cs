// Stand-in for the framework's sharing views, pages, controllers and view models (ModeSharing).
using System.Windows.Input;
using System;
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Http;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Common.Views;
using Xamarin.Forms;

namespace Com.Mentz.Companion.ViewModels.ModeSharing
{
    public class SharingActiveRentalViewModel : ViewModel
    {
        protected SharingRental _activeRental;

        public SharingActiveRentalViewModel(SharingRental activeRental)
        {
            _activeRental = activeRental;
        }

        public virtual ImageSource VehicleImageSource => ImageHelper.GetImageSource("modesharer_vehicle_" + _activeRental.Vehicle?.OperatorId, true);
    }
}

namespace Com.Mentz.Companion.Views.ModeSharing
{
    using Com.Mentz.Common.I18n;
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Template.Page;
    using Com.Mentz.Companion.ViewModels.ModeSharing;

    /// <summary>The map's QR scan button: opens the scanner and opens the booking of the scanned vehicle.</summary>
    public class SharingQRCodeScanButton : ContentView
    {
        protected int _buttonSize = 40;

        public SharingQRCodeScanButton()
        {
            InitLayout();
            InitContent();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
        }

        protected View GetButtonContent()
        {
            return new Image { Source = ImageHelper.GetImageSource("qr_code_scan"), WidthRequest = _buttonSize, HeightRequest = _buttonSize, AutomationId = "Map.QRCodeScan" };
        }

        protected void OnButtonClicked(object sender, EventArgs e)
        {
            NavigationManager.Instance.CurrentPage.SetSnackbar(I18n.Get("ModeSharing_QRCode_Scan"), MentzSnackbar.SnackbarDuration.Short);
            DeviceInput.PendingScan = text =>
            {
                Odv.Vehicle vehicle;
                if (AppConfig.Instance.ModeSharingQRCodeVehicleIDExtractor.ExtractIdFromUrl(text, out vehicle))
                {
                    NavigationManager.Instance.PushAsync(new ModeSharingBookingPage(vehicle, null, false), false, false);
                }
                else
                {
                    NavigationManager.Instance.CurrentPage.SetSnackbar(I18n.Get("ModeSharing_QRCode_Invalid"), MentzSnackbar.SnackbarDuration.Long);
                }
            };
            DeviceInput.OpenScanner?.Invoke();
        }
    }

    public class SharingSingleVehicleRentalViewModel : ViewModel
    {
        public SharingSingleVehicleRentalViewModel(Odv.Vehicle vehicle)
        {
            Vehicle = vehicle;
            RentalClickCommand = new Command(() => RentButtonClicked?.Invoke(this, Vehicle));
        }

        public static SharingSingleVehicleRentalViewModel CreateInstance(Odv.Vehicle vehicle)
        {
            return Registry.Create<SharingSingleVehicleRentalViewModel>(vehicle);
        }

        public event EventHandler<Odv.Vehicle> RentButtonClicked;

        public Odv.Vehicle Vehicle { get; }
        public ICommand RentalClickCommand { get; }
        public string VehicleText => I18n.Get("ModeSharing_Vehicle") + " " + Vehicle.Id + (string.IsNullOrEmpty(Vehicle.VehicleFuncClass) ? "" : ", " + I18n.Get("VehicleClass_" + Vehicle.VehicleFuncClass));
    }

    /// <summary>One vehicle of a sharing station with its rent button, bound to a SharingSingleVehicleRentalViewModel.</summary>
    public class SharingSingleVehicleRentalView : ContentView
    {
        public SharingSingleVehicleRentalView()
        {
            var info = new Label();
            info.SetBinding(Label.TextProperty, nameof(SharingSingleVehicleRentalViewModel.VehicleText));
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { info, GetRentButtonView() } };
        }

        public static SharingSingleVehicleRentalView CreateInstance()
        {
            return Registry.Create<SharingSingleVehicleRentalView>();
        }

        protected virtual View GetRentButtonView()
        {
            return new Button();
        }
    }

    /// <summary>A sharing station's vehicles, with the station's name and address when asked.</summary>
    public class SharingVehicleStationDetailView : ContentView
    {
        protected Odv _odv;
        protected Odv.Station _station;

        public SharingVehicleStationDetailView(Odv odv, bool showVehicleStationInformation)
        {
            _odv = odv;
            _station = odv.CoordInfoDetail?.Station;
            var layout = new StackLayout();
            if (showVehicleStationInformation)
            {
                layout.Children.Add(new Label { Text = odv.FullName });
                layout.Children.Add(new Label { Text = _station?.Address });
            }
            layout.Children.Add(GetVehicleScrollView());
            Content = layout;
        }

        protected virtual View GetVehicleScrollView()
        {
            return new StackLayout();
        }

        protected View GetSeperatorView()
        {
            return new BoxView { HeightRequest = 1, Color = Color.LightGray };
        }
    }

    /// <summary>The active rental (kept in the profile): its vehicle's picture, bound to a SharingActiveRentalViewModel.</summary>
    public class SharingActiveRentalView : ContentView
    {
        public SharingActiveRentalView()
        {
            Update();
        }

        public void Update()
        {
            SharingRental rental = ProfileManager.Instance.Data.ActiveRental;
            IsVisible = rental != null;
            if (rental != null)
            {
                var image = new Image { AutomationId = "ActiveRental.Image" };
                image.SetBinding(Image.SourceProperty, nameof(SharingActiveRentalViewModel.VehicleImageSource));
                Content = new StackLayout
                {
                    BindingContext = Registry.Create<SharingActiveRentalViewModel>(rental),
                    Children = { new Label { Text = I18n.Get("ModeSharing_ActiveRental") }, image, new Label { Text = I18n.Get("ModeSharing_Vehicle") + " " + rental.Vehicle.Id } }
                };
            }
        }
    }
}

namespace Mentz.Companion.Views.ModeSharing
{
    using Com.Mentz.Companion.Maps.Basic;
    using Com.Mentz.Companion.Views.ModeSharing;

    public class BottomModeSharerContentView
    {
        /// <summary>The panel content of a sharing point: stadtmobil station, nextbike station, else the vehicle's info.</summary>
        public static View CreateInstance(Odv odv)
        {
            switch (odv.Type)
            {
                case "stadtmobil":
                    return Registry.CreateNamed<View>("StadtmobilModeSharerContentView", odv);
                case "nextbike":
                    return Registry.Create<SharingVehicleStationDetailView>(odv, false);
                default:
                    return new BottomPoiContentView(odv);
            }
        }
    }

    /// <summary>A scooter's panel header: name, operating-area toggle and close.</summary>
    public class SharingScooterVehicleHeaderView : ContentView
    {
        public SharingScooterVehicleHeaderView(Odv odv, Command command, IMentzSkiaMapLayer layer)
        {
            var opArea = new Label { Text = Com.Mentz.Common.I18n.I18n.Get("ModeSharing_ShowOperatingArea"), AutomationId = "Scooter.OperatingArea" };
            opArea.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OpAreaDisplayChanged?.Invoke(this, EventArgs.Empty)) });
            Content = new StackLayout { Children = { MentzMapHandler.GetCloseView(command), new Label { Text = AppConfig.Instance.OdvNamingCustomizer.GetNameText(odv) + " " + odv.Name }, opArea } };
        }

        public event EventHandler OpAreaDisplayChanged;
    }
}

namespace Mentz.Companion.Util
{
    using Com.Mentz.Common.Efa.Http.ModeSharing;

    public class ModeSharingBookingManager
    {
        public const string CustomerNumberSetting = "ModeSharing_CustomerNumber";

        /// <summary>The customer data the booking page stored, or null (sign-in itself is not rebuilt).</summary>
        public static ModeSharingAccessTokenRequest.TokenParameters GetAccessTokenParametersFromAppSettings()
        {
            string customerNumber = (string)ProfileManager.Instance.GetAppSetting(CustomerNumberSetting);
            return customerNumber == null ? null : new ModeSharingAccessTokenRequest.TokenParameters { CustomerNumber = customerNumber };
        }
    }
}

namespace Com.Mentz.Companion.Controller.Page
{
    using Com.Mentz.Common.Efa.Server;

    public class ModeSharingBookingPageController : PageController
    {
        protected Com.Mentz.Common.Efa.Http.ModeSharing.ModeSharingStateRequest _bikeStateRequest;

        public virtual void StartBikeStateRequest(string operatorID, string vehicleID)
        {
        }

        protected void AbortBikeStateRequest()
        {
            _bikeStateRequest?.Abort();
        }
    }

    public class ModeSharingBookingSelectionPageController : PageController
    {
        protected const string NO_STATION_FOUND = "NoStationFound";

        protected CoordRequest _coordRequest;
        protected string _sharingRefId;

        public ModeSharingBookingSelectionPageController(string sharingRefId, PageControllerListener listener)
        {
            _sharingRefId = sharingRefId;
            ControllerListener = listener;
        }

        public virtual void OnResponseReceived(HttpRequest request)
        {
        }

        protected virtual ErrorAssistantParameters GetErrorAssistantParameters(string key)
        {
            return new ErrorAssistantParameters();
        }

        /// <summary>Asks the sharing backend for the station with the reference id; the answer comes back through OnResponseReceived.</summary>
        protected internal void StartCoordRequest()
        {
            ShowPleaseWait(null);
            _coordRequest = new CoordRequest { FoundMatches = EfaServer.FindSharingStation(_sharingRefId) };
            OnResponseReceived(_coordRequest);
        }
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.I18n;
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Controller.Page;
    using Com.Mentz.Companion.Views.ModeSharing;
    using global::Mentz.Companion.Util;

    /// <summary>Books a sharing vehicle: asks for a customer number once, checks the vehicle's state, starts the rental.</summary>
    public class ModeSharingBookingPage : MentzPage, PageControllerListener
    {
        readonly Odv.Vehicle _vehicle;
        readonly ModeSharingBookingPageController _controller = Registry.Create<ModeSharingBookingPageController>();
        readonly StackLayout _body = new StackLayout();
        readonly SharingActiveRentalView _rental = new SharingActiveRentalView();

        public ModeSharingBookingPage(Odv.Vehicle vehicle, Odv odv, bool b)
        {
            _vehicle = vehicle;
            Title = I18n.Get("ModeSharing_Booking");
            _controller.ControllerListener = this;
            Content = new StackLayout { Children = { new Label { Text = I18n.Get("ModeSharing_Vehicle") + " " + vehicle.Id }, _body, _rental } };
            Start();
        }

        void Start()
        {
            _body.Children.Clear();
            if (ModeSharingBookingManager.GetAccessTokenParametersFromAppSettings() == null)
            {
                var entry = new Entry { AutomationId = "Booking.CustomerNumber", Placeholder = I18n.Get("ModeSharing_CustomerNumber") };
                var save = new Button { Text = I18n.Get("ModeSharing_Save") };
                save.Clicked += (s, e) =>
                {
                    if (!string.IsNullOrEmpty(entry.Text))
                    {
                        ProfileManager.Instance.AddAppSetting(ModeSharingBookingManager.CustomerNumberSetting, entry.Text);
                        Start();
                    }
                };
                _body.Children.Add(entry);
                _body.Children.Add(save);
            }
            _controller.StartBikeStateRequest(_vehicle.OperatorId, _vehicle.Id);
        }

        public void OnCommandTriggered(object sender, MentzCommand command)
        {
            if (command.Action == MentzCommandAction.MODESHARING_STATE_SUCCEEDED)
            {
                var start = new Button { Text = I18n.Get("ModeSharing_StartRental") };
                start.Clicked += (s, e) =>
                {
                    ProfileManager.Instance.Data.ActiveRental = new SharingRental { Vehicle = _vehicle };
                    ProfileManager.Instance.Save();
                    _body.Children.Clear();
                    _rental.Update();
                };
                _body.Children.Add(new Label { Text = I18n.Get("ModeSharing_Available") });
                _body.Children.Add(start);
                return;
            }
            var error = command.GetParameter(MentzCommandParameter.MODE_SHARING_ERROR) as Com.Mentz.Common.Efa.Http.ModeSharing.ModeSharingRentalPostRequest.ModeSharingErrorArgs;
            DisplayAlert(I18n.Get("Error"), I18n.Get(error != null ? "ModeSharing_Error_" + error.Error : "ModeSharing_State_" + command.GetParameter(MentzCommandParameter.MODE_SHARING_STATE)), I18n.Get("Confirm"));
        }
    }

    /// <summary>Picks a vehicle of the sharing station with the given reference id.</summary>
    public class ModeSharingVehicleSelectionPage : MentzPage, PageControllerListener
    {
        public ModeSharingVehicleSelectionPage(string foreignKey)
        {
            Title = I18n.Get("ModeSharing_VehicleSelection");
            Registry.Create<ModeSharingBookingSelectionPageController>(foreignKey, this).StartCoordRequest();
        }

        public void OnCommandTriggered(object sender, MentzCommand command)
        {
            if (command.Action == MentzCommandAction.UPDATE_VEHICLE_STATION)
            {
                Content = Registry.Create<SharingVehicleStationDetailView>(command.GetParameter(MentzCommandParameter.ODV), true);
                return;
            }
            var parameters = (ErrorAssistantParameters)command.GetParameter(MentzCommandParameter.ERRORASSISTANTPARAMETER);
            var layout = new StackLayout { Children = { new Label { Text = parameters.Header }, new Label { Text = parameters.Description } } };
            for (int i = 0; i < parameters.Actions.Count; i++)
            {
                var button = new Button { Text = parameters.ActionLabels[i] };
                Action action = parameters.Actions[i];
                button.Clicked += (s, e) => action();
                layout.Children.Add(button);
            }
            Content = layout;
        }
    }
}
