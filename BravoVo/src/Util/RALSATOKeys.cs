/*
 * Extends the shared key set with app-setting names for two map-layer toggles. The request
 * customizer reads these to decide which extra point classes to request.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Com.Mentz.Common.Efa.Content;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Basic;

namespace BravoVo.Util
{
    public class RALSATOKeys : Keys
    {
        public RALSATOKeys() : base()
        {
        }

        public static class AppSettingsKeys
        { 
            public const string MapOptions_ShowTicketingMachines = "ShowTicketingMachines";
            public const string MapOptions_ShowMobilityHub = "ShowMobilityHub";
        }
    }
}
