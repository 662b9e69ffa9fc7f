// Stand-in for the journey planner's departure monitor request, answered from efa-data.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Util.Helpers;

namespace Com.Mentz.Common.Efa.Server
{
    /// <summary>A departure of the data file: times of day, placed on the requested date.</summary>
    public class DepartureData
    {
        public string StopId { get; set; }
        public Line Line { get; set; }
        public string TowardsText { get; set; }
        public bool IsCanceled { get; set; }
        public List<Note> Notes { get; set; } = new List<Note>();
        public string Planned { get; set; }
        public string Realtime { get; set; }
        public int DayOffset { get; set; }
    }

    public partial class EfaData
    {
        public List<DepartureData> Departures { get; set; } = new List<DepartureData>();
    }

    public static partial class EfaServer
    {
        /// <summary>The stop's departures from the given date and time on, in planned order.</summary>
        public static List<Departure> GetDepartures(string stopId, DateTime from)
        {
            long fromStamp = DateTimeHelper.ToStamp(from);
            return Data.Departures.Where(d => d.StopId == stopId)
                .Select(d => new Departure
                {
                    Line = d.Line,
                    TowardsText = d.TowardsText,
                    IsCanceled = d.IsCanceled,
                    Notes = d.Notes,
                    PlannedDepartureTime = At(from, d.Planned, d.DayOffset),
                    RealtimeDepartureTime = At(from, d.Realtime ?? d.Planned, d.DayOffset + (At(from, d.Realtime ?? d.Planned) + 43200000 < At(from, d.Planned) ? 1 : 0)),
                })
                .Where(d => d.PlannedDepartureTime >= fromStamp)
                .OrderBy(d => d.PlannedDepartureTime)
                .ToList();
        }
    }
}
