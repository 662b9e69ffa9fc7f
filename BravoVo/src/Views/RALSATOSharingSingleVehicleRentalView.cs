/*
 * Replaces the rental view's rent button with a rectangular button that has the primary colour
 * fill and white text. A tap runs the view model's RentalClickCommand through a binding instead of
 * a Clicked handler.
 */
using Xamarin.Forms;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Companion.Views.ModeSharing;
using Com.Mentz.Companion.Util;

namespace BravoVo.Views
{
    public class RALSATOSharingSingleVehicleRentalView : SharingSingleVehicleRentalView
    {
        protected override View GetRentButtonView()
        {
            MentzButton rentButton = new MentzButton(I18n.Get("ModeSharing_StartRenting"), MentzButton.ButtonShape.RECTANGLE)
            {
                FillColor = (Color)Application.Current.Resources["PrimaryColor"],
                TextColor = Color.White
            };
            rentButton.SetAutomationProperties("SharingSingleVehicleRentalView.Button.StartRenting");

            var startRentingTapGesture = new TapGestureRecognizer();
            // The command binds by property name against the binding context the button inherits.
            // The nameof keeps the path in step if the view-model property is renamed.
            startRentingTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SharingSingleVehicleRentalViewModel.RentalClickCommand));
            rentButton.GestureRecognizers.Add(startRentingTapGesture);

            return rentButton;
        }
    }
}
