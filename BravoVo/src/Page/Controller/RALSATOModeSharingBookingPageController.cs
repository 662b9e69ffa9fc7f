/*
 * Asks the mode-sharing backend for a vehicle's state before booking and turns the answer into a
 * command for the page's listener. StartBikeStateRequest reads access-token parameters from app
 * settings, builds a ModeSharingStateRequest, attaches a completion handler and a failure handler,
 * shows a cancellable wait view and then starts the request. Each handler hides the wait view
 * first and then reports exactly one command: succeeded, denied or failed. The request is kept in
 * the inherited _bikeStateRequest field, which lets cancelling the wait view abort it.
 */
using System;
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Http.ModeSharing;
using Com.Mentz.Common.LayerUtil;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Controller.Page;
using Mentz.Companion.Util;

namespace BravoVo.Page.Controller
{
    /// <summary>
    /// Replaces the base state check with one that also filters successful results by a configured
    /// white-list of vehicle types.
    /// </summary>
    public class RALSATOModeSharingBookingPageController : ModeSharingBookingPageController
    {

        /// <summary>
        /// operatorID and vehicleID go unchanged into the request. When app settings hold no token
        /// parameters, the method returns before showing a wait view or sending any command, so the
        /// caller sees no outcome at all.
        /// </summary>
        public override void StartBikeStateRequest(string operatorID, string vehicleID)
        {
            // NOTE: Bei einem 'Ausleihbare' (Bike Sharing):
            // AccessTokenDemoDaten sind vorhanden --> ModeSharingState-Request ist erlaubt
            // AccessTokenDemoDaten sind nicht vorhanden --> ModeSharingState-Request ist nicht erlaubt

            //Parameters for Access-Token
            ModeSharingAccessTokenRequest.TokenParameters parameters = ModeSharingBookingManager.GetAccessTokenParametersFromAppSettings();

            // No access token data... stop!
            if (parameters == null)
                return;

            // Initialize mode sharing rental post--> this will check the bike's state.
            _bikeStateRequest = new ModeSharingStateRequest(operatorID, vehicleID, parameters);
            _bikeStateRequest.OnRequestFinished += new EventHandler((s, e) =>
            {
                HidePleaseWait();

                // Bike state vailable?
                ModeSharingStateRequest state_request = (ModeSharingStateRequest)s;
                ModeSharingStateRequest.VehicleState stateResult = (state_request.State);

                // Only an OK state can lead to success, and the vehicle type must also be on the
                // white-list. Any other state ends as a denial.
                if (stateResult.Equals(ModeSharingStateRequest.VehicleState.OK))
                {
                    // Check booking white-list 
                    if (AppConfig.Instance.ModeSharing_VehicleType_BookingWhiteList.Contains(state_request.SharingState.Type))
                    {
                        // booking allowed --> trigger success
                        MentzCommand command = new MentzCommand(MentzCommandAction.MODESHARING_STATE_SUCCEEDED);
                        ControllerListener.OnCommandTriggered(this, command);
                    }
                    else
                    {
                        // booking denied --> popup  
                        MentzCommand command = new MentzCommand(MentzCommandAction.MODESHARING_STATE_DENIED);
                        // A type missing from the white-list is denied with error args set to
                        // ACTION_UNSUPPORTED_BY_OPERATOR under MODE_SHARING_ERROR. The non-OK
                        // branch below sends the raw state under MODE_SHARING_STATE instead, so
                        // receivers of DENIED must check which parameter is present.
                        command.SetParameter(MentzCommandParameter.MODE_SHARING_ERROR, new ModeSharingRentalPostRequest.ModeSharingErrorArgs(Com.Mentz.Common.ModeSharing.ModeSharingUtils.ModeSharingError.ACTION_UNSUPPORTED_BY_OPERATOR));
                        ControllerListener.OnCommandTriggered(this, command);
                    }
                }
                else
                {
                    MentzCommand command = new MentzCommand(MentzCommandAction.MODESHARING_STATE_DENIED);
                    command.SetParameter(MentzCommandParameter.MODE_SHARING_STATE, stateResult);
                    ControllerListener.OnCommandTriggered(this, command);
                }
            });
            // A failed request sends a separate FAILED action and passes the error args on
            // unchanged.
            _bikeStateRequest.OnRequestFailed += new EventHandler<ModeSharingRentalPostRequest.ModeSharingErrorArgs>((s, e) =>
            {
                HidePleaseWait();

                MentzCommand command = new MentzCommand(MentzCommandAction.MODESHARING_STATE_FAILED);
                command.SetParameter(MentzCommandParameter.MODE_SHARING_ERROR, e);
                ControllerListener.OnCommandTriggered(this, command);
            });

            //start Rentel-Request
            ShowPleaseWait(new ProgressViewCancelledHandler((obj) =>
            {
                // Cancelling the wait view aborts the running state request.
                AbortBikeStateRequest();
            }));
            _bikeStateRequest.Start();
        }
    }
}
