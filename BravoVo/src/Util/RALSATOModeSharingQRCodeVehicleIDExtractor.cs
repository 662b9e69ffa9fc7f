/*
 * Turns a scanned QR code URL into a bike Vehicle when the URL starts with the expected host
 * prefix, and otherwise reports no match.
 */
using System;
using static Com.Mentz.Common.Efa.Basic.Odv;
using Com.Mentz.Common.ModeSharing;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Basic;

namespace BravoVo.Util
{
    public class RALSATOModeSharingQRCodeVehicleIDExtractor : ModeSharingQRCodeVehicleIDExtractor
    {
        public override bool ExtractIdFromUrl(string url, out Vehicle vehicle)
        {
            vehicle = null;
            string vehicleID = "";
            // A null, empty or foreign URL returns false and leaves vehicle null.
            if (string.IsNullOrEmpty(url) || !url.StartsWith("http://nxtb.it/"))
            {
                return false;
            }
            // The longer prefix with the extra path segment is tested first. Testing the shorter
            // prefix first would leave that segment in the ID. Replace removes every occurrence of
            // the prefix, not only the leading one.
            if (url.StartsWith("http://nxtb.it/b/"))
            {
                vehicleID = url.Replace("http://nxtb.it/b/", "");
            }
            else
            {
                vehicleID = url.Replace("http://nxtb.it/", "");
            }
            // A URL that is only the prefix leaves an empty ID and returns false.
            if (!string.IsNullOrEmpty(vehicleID))
            {
                // The operator comes from the booking config, or is empty when that config is
                // missing. The type is always bike.
                vehicle = new Vehicle()
                {
                    Id = vehicleID,
                    OperatorId = AppConfig.Instance.ModeSharingBookingConfig != null ? AppConfig.Instance.ModeSharingBookingConfig.OperatorID : "",
                    VehicleType = "bike"
                };
                return true;
            }
            return false;
        }
    }
}
