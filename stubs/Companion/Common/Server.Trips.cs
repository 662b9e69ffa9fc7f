// Stand-in for the journey planner's trip request, answered from efa-data.json, and for the framework's trip events built from partial trips.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Util.Helpers;

namespace Com.Mentz.Common.Efa.Server
{
    /// <summary>A trip of the data file; "PT" trips are results, other categories alternatives.</summary>
    public class TripData
    {
        public string Origin { get; set; }
        public string Destination { get; set; }
        public string Category { get; set; } = "PT";
        public bool IT { get; set; }
        public List<Ticket> Tickets { get; set; } = new List<Ticket>();
        public List<LegData> Legs { get; set; } = new List<LegData>();
    }

    /// <summary>A leg of the data file: stop ids with platforms, times of day, delays in minutes, and its steps.</summary>
    public class LegData : PartialTrip
    {
        public string From { get; set; }
        public string To { get; set; }
        public string FromPlatform { get; set; }
        public string ToPlatform { get; set; }
        public string Dep { get; set; }
        public string Arr { get; set; }
        public int DepDelay { get; set; }
        public int ArrDelay { get; set; }
        public List<StepData> Steps { get; set; } = new List<StepData>();

        /// <summary>The leg as a partial trip, its times made stamps in order by the given function.</summary>
        public PartialTrip Place(Func<string, long> stamp)
        {
            var leg = (PartialTrip)MemberwiseClone();
            leg.Origin = EfaServer.GetStop(From, FromPlatform);
            leg.Destination = EfaServer.GetStop(To, ToPlatform);
            leg.PlannedDepartureStamp = stamp(Dep);
            leg.RealtimeDepartureStamp = leg.PlannedDepartureStamp + DepDelay * 60000L;
            leg.ChildEvents = Steps.Select(s => s.ToEvent(this, stamp)).ToList();
            leg.PlannedArrivalStamp = stamp(Arr);
            leg.RealtimeArrivalStamp = leg.PlannedArrivalStamp + ArrDelay * 60000L;
            return leg;
        }
    }

    /// <summary>A step inside a leg: a stop passed through (Id, Time) or a turn of a walk (Action, Text, Distance).</summary>
    public class StepData
    {
        public string Id { get; set; }
        public string Time { get; set; }
        public string Action { get; set; }
        public string Text { get; set; }
        public int Distance { get; set; }

        public TripEvent ToEvent(LegData leg, Func<string, long> stamp)
        {
            long time = Time == null ? 0 : stamp(Time);
            return new TripEvent
            {
                ActionName = Action ?? "PASS_THROUGH",
                CurrentAction = Action == null ? TripEvent.Action.ENTER : TripEvent.Action.FOOTPATH,
                Location = Id == null ? new Odv { Name = Text } : EfaServer.GetStop(Id, null),
                Line = leg.Line,
                Distance = Distance,
                PlannedTime = time,
                RealtimeTime = time + leg.DepDelay * 60000L,
                IsRealtimeMonitored = leg.IsRealtimeMonitored,
            };
        }
    }

    public partial class EfaData
    {
        public List<TripData> Trips { get; set; } = new List<TripData>();
    }

    public static partial class EfaServer
    {
        /// <summary>The trips from origin to destination leaving within 24 hours from the given time, or before it, by category; none riding the excluded line.</summary>
        public static ILookup<string, Trip> GetTrips(string originId, string destinationId, DateTime from, bool before = false, string excludedLineId = null)
        {
            return Data.Trips.Where(t => t.Origin == originId && t.Destination == destinationId && (excludedLineId == null || t.Legs.All(l => l.Line.EfaLineID != excludedLineId)))
                .ToLookup(t => t.Category, t => Place(t, from, before));
        }

        /// <summary>A point of the file as the stop of a leg, with that leg's platform.</summary>
        public static Odv GetStop(string id, string platform)
        {
            Odv p = GetPoint(id);
            return new Odv { Id = p.Id, Kind = p.Kind, Type = p.Type, Name = p.Name, PlaceName = p.PlaceName, ForeignKey = p.ForeignKey, Latitude = p.Latitude, Longitude = p.Longitude, Links = p.Links, PlatformString = platform };
        }

        /// <summary>A trip of the file on the requested date, or on the next day when it leaves before the requested time (the day before when it leaves after it and trips before it are asked for).</summary>
        static Trip Place(TripData data, DateTime from, bool before)
        {
            long departure = At(from, data.Legs[0].Dep), requested = DateTimeHelper.ToStamp(from);
            DateTime date = before ? (departure > requested ? from.Date.AddDays(-1) : from.Date) : departure < requested ? from.Date.AddDays(1) : from.Date;
            long last = 0;
            Func<string, long> stamp = time =>
            {
                long value = At(date, time);
                return last = value < last ? value + 86400000 : value;
            };
            List<PartialTrip> legs = data.Legs.Select(l => l.Place(stamp)).ToList();
            return new Trip
            {
                PartialTrips = legs,
                Tickets = data.Tickets,
                IndividualTransport = data.IT,
                PlannedDepartureStamp = legs[0].PlannedDepartureStamp,
                RealtimeDepartureStamp = legs[0].RealtimeDepartureStamp,
                PlannedArrivalStamp = legs.Last().PlannedArrivalStamp,
                RealtimeArrivalStamp = legs.Last().RealtimeArrivalStamp,
                InterchangeCount = Math.Max(0, legs.Count(l => !TripEventBuilder.IsWalk(l.Line)) - 1),
            };
        }
    }
}

namespace Com.Mentz.Common.Efa.Basic
{
    /// <summary>
    /// Builds a trip's steps from its partial trips: a leg's start (ENTER_VEHICLE, ENTER_DRIVING or
    /// FOOTPATH), an EXIT_VEHICLE between two rides and the DESTINATION. A ride ends at an unshown
    /// arrival point, which is the predecessor of whatever follows it; a first walk's predecessor is
    /// the unshown origin point. A start's child events are its stops passed through or its turns.
    /// </summary>
    public static class TripEventBuilder
    {
        public static bool IsWalk(Line line) => line.MotTypeOrCode == 98 || line.MotTypeOrCode == 100;

        public static bool IsDriving(Line line) => line.MotTypeOrCode == 96 || line.MotTypeOrCode == 99 || line.MotTypeOrCode > 100;

        public static List<TripEvent> Build(Trip trip)
        {
            var events = new List<TripEvent>();
            TripEvent last = null, arrival = null;
            foreach (PartialTrip leg in trip.PartialTrips)
            {
                bool walk = IsWalk(leg.Line), driving = IsDriving(leg.Line);
                if (walk && last == null)
                {
                    arrival = Point(trip, "ORIGIN", TripEvent.Action.ENTER, leg.Origin, leg.Line, leg.PlannedDepartureStamp, leg.RealtimeDepartureStamp, leg.IsRealtimeMonitored);
                }
                if (!walk && arrival != null)
                {
                    last = Add(events, last, Point(trip, "EXIT_VEHICLE", IsDriving(arrival.Line) ? TripEvent.Action.GETOFF : TripEvent.Action.PT_EXIT_VEHICLE, arrival.Location, arrival.Line, arrival.PlannedTime, arrival.RealtimeTime, arrival.IsRealtimeMonitored), arrival);
                }
                TripEvent start = Point(trip, walk ? "FOOTPATH" : driving ? "ENTER_DRIVING" : "ENTER_VEHICLE", walk ? TripEvent.Action.FOOTPATH : driving ? TripEvent.Action.DRIVING : TripEvent.Action.ENTER,
                    leg.Origin, leg.Line, leg.PlannedDepartureStamp, leg.RealtimeDepartureStamp, leg.IsRealtimeMonitored);
                start.TowardsText = leg.TowardsText;
                start.LocationText = leg.LocationText;
                start.Notes = leg.Notes;
                start.Reports = leg.Reports;
                start.BookingInfo = leg.BookingInfo;
                start.VehicleInfo = leg.VehicleInfo;
                start.Duration = leg.PlannedArrivalStamp - leg.PlannedDepartureStamp;
                start.Distance = leg.Distance;
                start.ChildEvents = leg.ChildEvents;
                start.Tickets = walk || driving ? new List<Ticket>() : trip.Tickets;
                last = Add(events, last, start, walk ? arrival : last);
                TripEvent previous = start;
                foreach (TripEvent child in leg.ChildEvents)
                {
                    child.Predecessor = previous;
                    previous = child;
                }
                arrival = null;
                if (!walk)
                {
                    arrival = start.Successor = Point(trip, "ARRIVAL", TripEvent.Action.PT_EXIT_VEHICLE, leg.Destination, leg.Line, leg.PlannedArrivalStamp, leg.RealtimeArrivalStamp, leg.IsRealtimeMonitored);
                    arrival.Predecessor = start;
                }
            }
            PartialTrip end = trip.PartialTrips.Last();
            Add(events, last, Point(trip, "DESTINATION", TripEvent.Action.DESTINATION, end.Destination, end.Line, end.PlannedArrivalStamp, end.RealtimeArrivalStamp, end.IsRealtimeMonitored), arrival ?? last);
            return events;
        }

        static TripEvent Point(Trip trip, string actionName, TripEvent.Action action, Odv location, Line line, long planned, long realtime, bool monitored)
        {
            return new TripEvent { ActionName = actionName, CurrentAction = action, Location = location, Line = line, PlannedTime = planned, RealtimeTime = realtime, IsRealtimeMonitored = monitored, IsITEvent = trip.IndividualTransport };
        }

        static TripEvent Add(List<TripEvent> events, TripEvent last, TripEvent tripEvent, TripEvent predecessor)
        {
            tripEvent.Predecessor = predecessor;
            if (predecessor != null && predecessor.Successor == null)
            {
                predecessor.Successor = tripEvent;
            }
            if (last != null && last.Successor == null)
            {
                last.Successor = tripEvent;
            }
            events.Add(tripEvent);
            return tripEvent;
        }
    }
}
