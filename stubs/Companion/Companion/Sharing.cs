// Stand-in for the framework's sharing views, pages, controllers and view models (ModeSharing).
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Realtime;
using Com.Mentz.Common.Http;
using Com.Mentz.Common.LayerUtil;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.ViewModels.Trips;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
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
    /// <summary>The map's QR scan button.</summary>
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
            return new Image { Source = ImageHelper.GetImageSource("qr_code_scan"), WidthRequest = _buttonSize, HeightRequest = _buttonSize };
        }

        protected void OnButtonClicked(object sender, EventArgs e)
        {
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
    }

    /// <summary>One vehicle of a sharing station with its rent button.</summary>
    public class SharingSingleVehicleRentalView : ContentView
    {
        public SharingSingleVehicleRentalView()
        {
            Content = new StackLayout { Children = { GetRentButtonView() } };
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

    /// <summary>A sharing station's vehicles.</summary>
    public class SharingVehicleStationDetailView : ContentView
    {
        protected Odv _odv;
        protected Odv.Station _station;

        public SharingVehicleStationDetailView(Odv odv, bool showVehicleStationInformation)
        {
            _odv = odv;
            _station = odv.CoordInfoDetail?.Station;
            Content = GetVehicleScrollView();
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
}

namespace Mentz.Companion.Views.ModeSharing
{
    public class BottomModeSharerContentView
    {
        public static View CreateInstance(Odv odv)
        {
            return new StackLayout();
        }
    }

    public class SharingScooterVehicleHeaderView : ContentView
    {
        public SharingScooterVehicleHeaderView(Odv odv, Command command, IMentzSkiaMapLayer layer)
        {
            Content = new Label { Text = odv.Name };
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

        public static ModeSharingAccessTokenRequest.TokenParameters GetAccessTokenParametersFromAppSettings()
        {
            string customerNumber = (string)ProfileManager.Instance.GetAppSetting(CustomerNumberSetting);
            return customerNumber == null ? null : new ModeSharingAccessTokenRequest.TokenParameters { CustomerNumber = customerNumber };
        }
    }
}

namespace Com.Mentz.Companion.Controller.Page
{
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

        protected void StartCoordRequest()
        {
        }
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Efa.Views.PersonalArea;
    using Com.Mentz.Companion.Template.Sidebar;

    public class ModeSharingBookingPage : MentzPage
    {
        public ModeSharingBookingPage(Odv.Vehicle vehicle, Odv odv, bool b)
        {
            Title = vehicle.Id;
        }
    }

    public class ModeSharingVehicleSelectionPage : MentzPage
    {
        public ModeSharingVehicleSelectionPage(string foreignKey)
        {
            Title = foreignKey;
        }
    }
}
