/*
 * Builds the vehicle section of a sharing-station detail view as a vertical scrolling list, with
 * one rental row per vehicle at the station. Each row is bound to its own view model. Tapping a
 * row's rent button pushes a booking page for the event data and this view's Odv.
 */
using System;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Companion.ViewModels.ModeSharing;
using Com.Mentz.Companion.Views.ModeSharing;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Page;
using System.Collections.Generic;
using static Com.Mentz.Common.Efa.Basic.Odv;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOSharingVehicleStationDetailView : SharingVehicleStationDetailView
    {
        /// <summary>
        /// Passes false for showVehicleStationInformation to the base view.
        /// </summary>
        public RALSATOSharingVehicleStationDetailView(Odv odv) : base(odv, false)
        {
        }

        public RALSATOSharingVehicleStationDetailView(Odv odv, bool showVehicleStationInformation) : base(odv, showVehicleStationInformation)
        {
        }

        protected override View GetVehicleScrollView()
        {
            var scrollView = new ScrollView();
            var contentStackLayout = new StackLayout();

            var vehicleList = new List<Vehicle>();

            // If either the station or its vehicle list is null, the loop runs over an empty list
            // and the scroll view is returned with no rows.
            if (_station?.Vehicles != null)
            {
                vehicleList = _station?.Vehicles;
            }

            foreach (var vehicle in vehicleList)
            {
                var vehicleView = SharingSingleVehicleRentalView.CreateInstance();
                var viewModel = SharingSingleVehicleRentalViewModel.CreateInstance(vehicle);

                viewModel.RentButtonClicked += async (s, e) =>
                {
                    // The handler captures _odv when the page is pushed.
                    await NavigationManager.Instance.PushAsync(new ModeSharingBookingPage(e, _odv, true), false, false);
                };

                vehicleView.BindingContext = viewModel;

                contentStackLayout.Children.Add(vehicleView);
                // A separator follows every row, including the last.
                contentStackLayout.Children.Add(GetSeperatorView());
            }

            scrollView.Content = contentStackLayout;
            return scrollView;
        }
    }
}
