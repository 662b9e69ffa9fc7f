/*
 * Map detail page whose constructors all forward their arguments unchanged to the matching
 * MapDetailPage constructors. The only added behaviour is in OnNavigatedTo. When the page is
 * opened with a bundle holding isInteractiveMap, as the sidebar entry supplies, it stores the
 * bike-sharing map filter as checked in the profile. Base navigation runs after that.
 */
using System.Collections.Generic;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Companion.ViewModels.Trips;
using BravoVo.ViewModels;

namespace BravoVo.Page
{
    public class RALSATOMapDetailPage : MapDetailPage
    {
        public RALSATOMapDetailPage() : base()
        { 
            // Empty Constructor
        }

        public RALSATOMapDetailPage(Departure departure)
            : base(departure)
        {
            // Empty Constructor
        }

        public RALSATOMapDetailPage(Odv parkingObject)
            : base(parkingObject)
        {
            // Empty Constructor
        }

        public RALSATOMapDetailPage(List<RelationKey> relKeys, RelationKey selectedRelKey)
            : base(relKeys, selectedRelKey)
        {
            // Empty Constructor
        }

        public RALSATOMapDetailPage(Line line, List<Odv> stops)
            : base(line, stops)
        {
            // Empty Constructor
        }

        public RALSATOMapDetailPage(Odv odv, Line line, List<Odv> stops)
            : base(odv, line, stops)
        {
            // Empty Constructor
        }

        /// <summary>
        /// excludedLine defaults to null and enableTripPageFeatures defaults to true, and both are
        /// passed through unchanged.
        /// </summary>
        public RALSATOMapDetailPage(Trip trip, List<TripViewModel> tripViewModels, Line excludedLine = null, bool enableTripPageFeatures = true)
            : base(trip, tripViewModels, excludedLine, enableTripPageFeatures)
        { 
            // Empty Constructor
        }

        public override void OnNavigatedTo(NavigationMode mode, System.Type previousPageType)
        {
            // Only the presence of the key is tested. Its value is never read here.
            if (Bundle != null && Bundle.HasValue("isInteractiveMap"))
            {
                ProfileManager.Instance.AddAppSetting("ShowBikeSharing", Keys.MapFilter_CheckedValue);
            }

            // The base call comes after the setting is written, so anything that reads the filter
            // during base navigation finds it already checked.
            base.OnNavigatedTo(mode, previousPageType);
        }
    }
}
