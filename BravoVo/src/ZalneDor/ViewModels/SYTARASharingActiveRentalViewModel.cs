/*
 * Picks the image for the active rental's vehicle from a name built out of the vehicle's operator
 * id, with a separate freight variant for one vehicle type.
 */
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.ViewModels.ModeSharing;
using System;
using Xamarin.Forms;

namespace ZalneDor.ViewModels
{
    public class SYTARASharingActiveRentalViewModel : SharingActiveRentalViewModel
    {
        public SYTARASharingActiveRentalViewModel(SharingRental activeRental) : base(activeRental)
        {
        }

        public override ImageSource VehicleImageSource
        {
            get
            {
                // Without a rental, a vehicle or an operator id, no image is returned.
                if (_activeRental?.Vehicle?.OperatorId != null)
                {
                    // For VehicleType "121", the image name gets a "_freight" suffix, for example
                    // "modesharer_vehicle_<OperatorId>_freight".
                    if ( _activeRental.Vehicle.VehicleType.Equals("121"))
                    {
                        return ImageHelper.GetImageSource("modesharer_vehicle_" + _activeRental.Vehicle.OperatorId + "_freight", true);
                    }
                    return ImageHelper.GetImageSource("modesharer_vehicle_" + _activeRental.Vehicle.OperatorId, true);
                }
                return null;
            }
        }
    }
}
