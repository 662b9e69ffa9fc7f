/*
 * Trip view model for the trip detail overview. It always hides the hint layout and asks the
 * configured ticketing customizer for the detail-overview ticket info, passing the trip and the
 * ticket button command.
 */
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;

namespace BravoVo.ViewModels
{
    class RALSATOTripDetailOverviewViewModel : RALSATOTripViewModel
    {
        public RALSATOTripDetailOverviewViewModel(Trip trip, ViewModelListener listener) : base(trip, listener)
        {
        }

        public override bool IsHintLayoutVisible => false;

        public override Layout<View> TicketInfoLayout
        {
            get { return AppConfig.Instance.Ticketing_Customizer.GetTicketInfoForTripDetailOverview(Trip, TicketButtonClickedCommand); }
        }
    }
}
