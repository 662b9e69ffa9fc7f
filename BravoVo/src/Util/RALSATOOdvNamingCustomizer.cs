/*
 * Customizes display names for location objects. A vehicle of one sharing type gets a localized
 * pattern with its number filled in, and mode-sharing points are named after their provider when
 * the provider has a name.
 */
using System;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Basic;

namespace BravoVo.Util
{
    public class RALSATOOdvNamingCustomizer : OdvNamingCustomizer
    {
        protected override string GetFullNameForModeSharerVehicle(Com.Mentz.Common.Efa.Basic.Odv odv)
        {
            // The pattern's -number- placeholder is replaced by odv.Name. For example, a pattern
            // "X -number-" with the name "42" gives "X 42". All other vehicle types use the base
            // naming.
            if (odv.Type == "tier")
            {
                return I18n.Get("tier_FullNamePattern").Replace("-number-", odv.Name);
            }
            else
            {
                return base.GetFullNameForModeSharerVehicle(odv);
            }
        }

        public override string GetNameText(Com.Mentz.Common.Efa.Basic.Odv odv)
        {
            if (odv.IsModeSharer())
            {
                // The provider is looked up by ProviderID. When no provider is found, or it has no
                // name, the odv's own name is used, with null turned into an empty string.
                if (ModeSharingManager.Instance.GetProvider(odv.CoordInfoDetail.ProviderID)?.Name != null)
                {
                    // This one type gets the provider name followed by the localized station word.
                    // Every other mode-sharing type gets the bare provider name.
                    if (odv.Type == "stadtmobil")
                    {
                        return ModeSharingManager.Instance.GetProvider(odv.CoordInfoDetail.ProviderID)?.Name + " " + I18n.Get("ModeSharing_Station");
                    }
                    else
                    {
                        return ModeSharingManager.Instance.GetProvider(odv.CoordInfoDetail.ProviderID)?.Name;
                    }
                    
                }
                else
                {
                    return odv?.Name == null? string.Empty : odv.Name;
                }
            }
            else
                return odv.Name == null ? string.Empty : odv.Name; 
        }
    }
}
