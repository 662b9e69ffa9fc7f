using Xamarin.Forms;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Efa.Views;
using Com.Evletro.Common.Transport.Data;
using Com.Evletro.Common.I18n;
using Com.Evletro.Common.Url;
using Com.Evletro.Common.Profile.BookingOnDemand;
using Com.Evletro.Common.Util.Helpers;
using Com.Evletro.Companion.Template.Page;
using Com.Evletro.Common.Extensions;
using Com.Evletro.Companion.Views.ModeSharing;
using Com.Evletro.Companion.Util;

namespace BravoVo.Views
{
    /// <summary>
    /// Swaps the base rent button for a rectangular button filled with the primary colour.
    /// </summary>
    public class RALSATOSharingSingleVehicleRentalView : SharingSingleVehicleRentalView
    {
        protected override View GetRentButtonView()
        {
            EvletroButton rentButton = new EvletroButton(I18n.Get("ModeSharing_StartRenting"), EvletroButton.ButtonShape.RECTANGLE)
            {
                FillColor = (Color)Application.Current.Resources["PrimaryColor"],
                TextColor = Color.White
            };
            rentButton.SetAutomationProperties("SharingSingleVehicleRentalView.Button.StartRenting");

            var startRentingCommand = new TapGestureRecognizer();
            // The command comes from the view's binding context, so the tap only reaches
            // RentalClickCommand when that context is the rental view model.
            startRentingCommand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SharingSingleVehicleRentalViewModel.RentalClickCommand));
            rentButton.GestureRecognizers.Add(startRentingCommand);

            return rentButton;
        }
    }
}
