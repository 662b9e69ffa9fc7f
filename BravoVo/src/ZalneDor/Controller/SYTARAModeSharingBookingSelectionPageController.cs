/*
 * Handles the response of the coordinate request behind the mode-sharing booking selection. It
 * checks the first matched station's vehicles, and it removes vehicles whose function class is
 * freight or blank unless freight is all the station has. The result is passed to the listener as
 * an UPDATE_VEHICLE_STATION command. If there are no matches or no station, it asks for the error
 * assistant instead, whose Retry action starts the coordinate request again. That new request's
 * response then comes back through OnResponseReceived.
 */
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Http;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Controller.Page;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalneDor.Controller
{
    public class SYTARAModeSharingBookingSelectionPageController : ModeSharingBookingSelectionPageController
    {
        public SYTARAModeSharingBookingSelectionPageController(string sharingRefId, PageControllerListener listener) : base(sharingRefId, listener)
        {
        }

        public override void OnResponseReceived(HttpRequest request)
        {
            // Responses to any other request are ignored here.
            if (request == _coordRequest)
            {
                HidePleaseWait();
                if (_coordRequest.FoundMatches != null && _coordRequest.FoundMatches.Count > 0)
                {
                    var match = _coordRequest.FoundMatches[0];
                    if (match.CoordInfoDetail != null && match.CoordInfoDetail.Station != null)
                    {
                        // With an empty vehicle list, the user gets an alert and the page is
                        // popped once the alert is dismissed. The early return skips the error
                        // assistant below.
                        if (match.CoordInfoDetail.Station.Vehicles.Count == 0)
                        {
                            MainThreadHelper.InvokeOnMainThread(async () =>
                            {
                                await NavigationManager.Instance.CurrentPage.DisplayAlert(I18n.Get("Error"), I18n.Get("ModeSharing_Error_No_Vehicles_Found"), I18n.Get("Confirm"));
                                NavigationManager.Instance.PopAsync();
                            });
                            return;
                        }

                        // The flag starts true and is cleared by any vehicle with a non-empty
                        // class other than "freight", compared case-insensitively. Blank classes
                        // change nothing. For example, [null, "Freight"] stays true, while
                        // ["bike", "FREIGHT", null] becomes false.
                        bool onlyFreightVehicles = true;
                        foreach (Odv.Vehicle vehicle in match.CoordInfoDetail.Station.Vehicles)
                        {
                            if (!String.IsNullOrEmpty(vehicle.VehicleFuncClass) && !vehicle.VehicleFuncClass.ToLower().Equals("freight"))
                            {
                                onlyFreightVehicles = false;
                            }
                        }
                        if (!onlyFreightVehicles)
                        {
                            // Filtering changes the match in place, so the command below carries
                            // the reduced list.
                            FilterModeSharer(match);
                        }

                        if (match.CoordInfoDetail.Station.Vehicles.Count != 0)
                        {
                            // A freight-only station is still passed on with its full list. The
                            // hint is only queued on the main thread and is not awaited, so the
                            // command is triggered without waiting for it.
                            if (onlyFreightVehicles)
                            {
                                MainThreadHelper.InvokeOnMainThread(async () =>
                                {
                                    await NavigationManager.Instance.CurrentPage.DisplayAlert(I18n.Get("Hint"), I18n.Get("ModeSharing_Error_Only_Freight_Frelos"), I18n.Get("Confirm"));
                                });
                            }
                            MentzCommand command = new MentzCommand(MentzCommandAction.UPDATE_VEHICLE_STATION);
                            command.SetParameter(MentzCommandParameter.ODV, match);
                            ControllerListener.OnCommandTriggered(this, command);
                            return;
                        }
                    }
                }
                // This is reached when there are no matches, or when the first match has no detail
                // or station.
                MentzCommand errorAssistantCmd = new MentzCommand(MentzCommandAction.SHOW_ERROR_ASSISTANT);
                errorAssistantCmd.SetParameter(MentzCommandParameter.ERRORASSISTANTPARAMETER, GetErrorAssistantParameters(NO_STATION_FOUND));
                ControllerListener.OnCommandTriggered(this, errorAssistantCmd);
            }
        }

        /// <summary>
        /// Keeps only vehicles with a non-empty class other than "freight". Vehicles with a null or
        /// empty class are dropped as well. For ["bike", "FREIGHT", null], only "bike" is kept.
        /// </summary>
        void FilterModeSharer(Odv odv)
        {
            List<Odv.Vehicle> newVehicleList = new List<Odv.Vehicle>();

            foreach (Odv.Vehicle vehicle in odv.CoordInfoDetail.Station.Vehicles)
            {
                if (!String.IsNullOrEmpty(vehicle.VehicleFuncClass) && !vehicle.VehicleFuncClass.ToLower().Equals("freight"))
                {
                    newVehicleList.Add(vehicle);
                }
            }
            odv.CoordInfoDetail.Station.Vehicles = newVehicleList;
        }

        protected override ErrorAssistantParameters GetErrorAssistantParameters(string key)
        {
            ErrorAssistantParameters parameters = new ErrorAssistantParameters();
            // Both texts come from I18n keys built around the given key, in the form
            // "ModeSharing_Error_<key>_Header" and "ModeSharing_Error_<key>_Description".
            parameters.Header = I18n.Get("ModeSharing_Error_" + key + "_Header");
            parameters.Description = I18n.Get("ModeSharing_Error_" + key + "_Description");
            parameters.Actions = new List<Action>();
            parameters.ActionLabels = new List<string>();

            // Actions and ActionLabels are parallel lists matched by index. The single entry is a
            // Retry that reruns StartCoordRequest, whose response comes back through
            // OnResponseReceived.
            Action action = () => StartCoordRequest();
            parameters.Actions.Add(action);
            parameters.ActionLabels.Add(I18n.Get("Retry"));
            return parameters;
        }
    }
}
