/*
 * Builds the suffix of extra point draw classes for requests from two map-option app settings.
 */
using System;
using Com.Mentz.Common.Efa.Http.Trip;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;

namespace BravoVo.Util
{
    public class RALSATORequestCustomizer : RequestCustomizer
    {
        public override string GetAdditionalDrawClassesPoints()
        {
            string additionalDrawClassesPoints = "";
            // Each class is appended only when its setting exists and equals the checked value.
            // With both on the result is ":74:76", and with neither it is an empty string.
            if (ProfileManager.Instance.HasAppSetting(RALSATOKeys.AppSettingsKeys.MapOptions_ShowTicketingMachines) && ProfileManager.Instance.GetAppSetting(RALSATOKeys.AppSettingsKeys.MapOptions_ShowTicketingMachines).Equals(Keys.MapFilter_CheckedValue))
            {
                additionalDrawClassesPoints += ":74";
            }
            if (ProfileManager.Instance.HasAppSetting(RALSATOKeys.AppSettingsKeys.MapOptions_ShowMobilityHub) && ProfileManager.Instance.GetAppSetting(RALSATOKeys.AppSettingsKeys.MapOptions_ShowMobilityHub).Equals(Keys.MapFilter_CheckedValue))
            {
                additionalDrawClassesPoints += ":76";
            }
            return additionalDrawClassesPoints;
        }
    }
}
