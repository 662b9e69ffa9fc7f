// Stand-in for the sharing operator's backend: vehicle states and stations by reference id, answered from efa-data.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using Com.Mentz.Common.Efa.Basic;

namespace Com.Mentz.Common.Efa.Server
{
    /// <summary>A vehicle's state at its operator (a ModeSharingStateRequest.VehicleState name) and the operator's vehicle type.</summary>
    public class VehicleStateData
    {
        public string OperatorId { get; set; }
        public string VehicleId { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
    }

    public partial class EfaData
    {
        public List<VehicleStateData> VehicleStates { get; set; } = new List<VehicleStateData>();
    }

    public static partial class EfaServer
    {
        /// <summary>A copy of the sharing station with that reference id (none if unknown).</summary>
        public static List<Odv> FindSharingStation(string sharingRefId)
        {
            var serializer = new DataContractJsonSerializer(typeof(Odv));
            return Data.Points.Where(p => sharingRefId != null && p.ForeignKey == sharingRefId && p.CoordInfoDetail?.Station != null).Select(p =>
            {
                var stream = new MemoryStream();
                serializer.WriteObject(stream, p);
                stream.Position = 0;
                return (Odv)serializer.ReadObject(stream);
            }).ToList();
        }
    }
}
