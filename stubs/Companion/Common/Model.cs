// Stand-in for the framework's journey-planner data model and requests (Com.Mentz.Common.Efa.*, .ModeSharing, .Http).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Com.Mentz.Common.Efa.Http.ModeSharing;
using Com.Mentz.Common.ModeSharing;
using Xamarin.Forms;

namespace Com.Mentz.Common.Efa.Basic
{
    /// <summary>A point: stop, POI, park object or sharing point.</summary>
    public class Odv
    {
        string _type;

        public string Id { get; set; }
        public string Kind { get; set; }
        public string Type { get => _type ?? Kind; set => _type = value; }
        public string Name { get; set; }
        public string PlaceName { get; set; }
        public string PlatformString { get; set; }
        public string ForeignKey { get; set; }
        public string PointClass { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public List<string> Infos { get; set; } = new List<string>();
        public List<Link> Links { get; set; } = new List<Link>();
        public CoordInfo CoordInfoDetail { get; set; }

        public string FullName => string.IsNullOrEmpty(PlaceName) ? Name : PlaceName + ", " + Name;

        public bool IsModeSharer() => CoordInfoDetail != null;
        public bool IsPoi() => Kind == "poi";
        public bool IsParkObj() => Kind == "parkobj";
        public bool IsStop() => Kind == "stop";
        public bool HasValidCoordinates() => Latitude != 0 || Longitude != 0;

        public class CoordInfo
        {
            public string ProviderID { get; set; }
            public Station Station { get; set; }
            public Vehicle Vehicle { get; set; }
        }

        public class Station
        {
            public string Address { get; set; }
            public List<Vehicle> Vehicles { get; set; } = new List<Vehicle>();
            public Dictionary<string, int> FreeVehicles { get; set; } = new Dictionary<string, int>();
            public string AndroidURI { get; set; }
            public string IosURI { get; set; }
        }

        public class Vehicle
        {
            public string Id { get; set; }
            public string OperatorId { get; set; }
            public string VehicleType { get; set; }
            public string Plate { get; set; }
            public string VehicleFuncClass { get; set; }
        }

        public class Link
        {
            public string Label { get; set; }
            public string Url { get; set; }
        }
    }

    public class Ticket : INotifyPropertyChanged
    {
        bool _purchasable;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public string Group { get; set; }
        public decimal Fare { get; set; }
        public string FormattedFare => Fare.ToString("0.00", Com.Mentz.Common.I18n.I18n.CULTURE) + " €";

        public bool Purchasable
        {
            get { return _purchasable; }
            set
            {
                _purchasable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Purchasable)));
            }
        }
    }

    public class Line
    {
        public string Number { get; set; }
        public string Name { get; set; }
        public int MotType { get; set; }
        public int MotCode { get; set; }
        public int MotTypeOrCode { get; set; }
        public string DestinationText { get; set; }
        public string EfaLineID { get; set; }
        public string Net { get; set; }
        public string Branch { get; set; }
    }

    public class Note
    {
        public string Priority { get; set; }
        public string Header { get; set; }

        public static int GetPriorityLevel(string priority)
        {
            switch (priority)
            {
                case "veryHigh": return 4;
                case "high": return 3;
                case "normal": return 2;
                case "low": return 1;
                default: return 0;
            }
        }

        public static bool HasNotes(List<Note> notes, string priority)
        {
            return notes != null && notes.Any(n => n.Priority == priority);
        }

        public static string GetNoteIndicatorIconPath(List<Note> notes)
        {
            Note top = notes?.OrderByDescending(n => GetPriorityLevel(n.Priority)).FirstOrDefault();
            return top == null ? "" : "notify_" + top.Priority;
        }
    }

    public class Report
    {
        public string Text { get; set; }
    }

    public class DeparturePoint
    {
        public long RealTime { get; set; }
    }

    public class Departure
    {
        public Line Line { get; set; }
        public string TowardsText { get; set; }
        public bool IsCanceled { get; set; }
        public List<Note> Notes { get; set; } = new List<Note>();
        public long PlannedDepartureTime { get; set; }
        public long RealtimeDepartureTime { get; set; }
        public DeparturePoint DeparturePoint => new DeparturePoint { RealTime = RealtimeDepartureTime };
    }

    public class RelationKey
    {
    }

    public class BookingInfo
    {
        public string Label { get; set; }
        public string PhoneNumber { get; set; }
        public string BookingLink { get; set; }
    }

    /// <summary>A leg of a trip: from origin to destination with one line (a walk, a ride or a drive).</summary>
    public class PartialTrip
    {
        public bool IsRealtimeMonitored { get; set; }
        public bool IsArtificialInterchange { get; set; }
        public Line Line { get; set; }
        public List<Note> Notes { get; set; } = new List<Note>();
        public List<Report> Reports { get; set; } = new List<Report>();
        public Odv Origin { get; set; }
        public Odv Destination { get; set; }
        public long PlannedDepartureStamp { get; set; }
        public long RealtimeDepartureStamp { get; set; }
        public long PlannedArrivalStamp { get; set; }
        public long RealtimeArrivalStamp { get; set; }
        public string TowardsText { get; set; }
        public string LocationText { get; set; }
        public int Distance { get; set; }
        public BookingInfo BookingInfo { get; set; }
        public Odv VehicleInfo { get; set; }
        public List<TripEvent> ChildEvents { get; set; } = new List<TripEvent>();
    }

    public class Trip
    {
        public long PlannedDepartureStamp { get; set; }
        public long RealtimeDepartureStamp { get; set; }
        public long PlannedArrivalStamp { get; set; }
        public long RealtimeArrivalStamp { get; set; }
        public int InterchangeCount { get; set; }
        public bool IndividualTransport { get; set; }
        public List<PartialTrip> PartialTrips { get; set; } = new List<PartialTrip>();
        public List<Ticket> Tickets { get; set; } = new List<Ticket>();

        public int PartialTripCount => PartialTrips.Count;

        public bool IsIndividualTransportTrip() => IndividualTransport;
    }

    /// <summary>One step of a trip's details.</summary>
    public class TripEvent
    {
        public enum Action
        {
            ENTER,
            PT_EXIT_VEHICLE,
            GETOFF,
            FOOTPATH,
            DRIVING,
            DESTINATION
        }

        public Line Line { get; set; }
        public string LocationText { get; set; }
        public Odv VehicleInfo { get; set; }
        public string TowardsText { get; set; }
        public List<Note> Notes { get; set; } = new List<Note>();
        public List<Report> Reports { get; set; } = new List<Report>();
        public Odv Location { get; set; }
        public IEnumerable<Ticket> Tickets { get; set; } = new List<Ticket>();
        public TripEvent Successor { get; set; }
        public TripEvent Predecessor { get; set; }
        public Action CurrentAction { get; set; }
        public string ActionName { get; set; }
        public bool IsITEvent { get; set; }
        public bool IsRealtimeMonitored { get; set; }
        public BookingInfo BookingInfo { get; set; }
        public long PlannedTime { get; set; }
        public long RealtimeTime { get; set; }
        public long Duration { get; set; }
        public int Distance { get; set; }
        public List<TripEvent> ChildEvents { get; set; } = new List<TripEvent>();

        public bool HasLineInformation() => Line != null;

        public string GetFormattedDistance() => Distance >= 1000 ? (Distance / 1000.0).ToString("0.0", Com.Mentz.Common.I18n.I18n.CULTURE) + " km" : Distance + " m";
    }
}

namespace Com.Mentz.Common.Efa.Content
{
    public class DateTimeSetting
    {
        public DateTime? Date { get; set; }
    }
}

namespace Com.Mentz.Common.Efa.Http.Trip
{
    public class RequestCustomizer
    {
        public virtual string GetAdditionalDrawClassesPoints()
        {
            return "";
        }
    }
}

namespace Com.Mentz.Common.Http
{
    /// <summary>A request to one of the servers (answered by the in-process stand-in).</summary>
    public class HttpRequest
    {
    }

    public class CoordRequest : HttpRequest
    {
        public List<Com.Mentz.Common.Efa.Basic.Odv> FoundMatches { get; set; } = new List<Com.Mentz.Common.Efa.Basic.Odv>();
    }
}

namespace Com.Mentz.Common.Efa.Http.ModeSharing
{
    public class ModeSharingAccessTokenRequest
    {
        public class TokenParameters
        {
            public string CustomerNumber { get; set; }
        }
    }

    public class SharingState
    {
        public string Type { get; set; }
    }

    /// <summary>Asks the sharing operator's backend for a vehicle's state.</summary>
    public class ModeSharingStateRequest : Com.Mentz.Common.Http.HttpRequest
    {
        public enum VehicleState
        {
            OK,
            RESERVED,
            RENTED,
            DEFECT
        }

        public ModeSharingStateRequest(string operatorId, string vehicleId, ModeSharingAccessTokenRequest.TokenParameters parameters)
        {
            OperatorId = operatorId;
            VehicleId = vehicleId;
            Parameters = parameters;
        }

        public event EventHandler OnRequestFinished;
        public event EventHandler<ModeSharingRentalPostRequest.ModeSharingErrorArgs> OnRequestFailed;

        public string OperatorId { get; }
        public string VehicleId { get; }
        public ModeSharingAccessTokenRequest.TokenParameters Parameters { get; }
        public VehicleState State { get; set; }
        public SharingState SharingState { get; set; }
        public bool IsAborted { get; private set; }

        /// <summary>Asks the sharing backend stand-in: finishes with the vehicle's state and type, or fails for an unknown operator or vehicle.</summary>
        public void Start()
        {
            var states = Com.Mentz.Common.Efa.Server.EfaServer.Data.VehicleStates.Where(v => v.OperatorId == OperatorId).ToList();
            var data = states.FirstOrDefault(v => v.VehicleId == VehicleId);
            if (IsAborted)
            {
                return;
            }
            if (data == null)
            {
                RaiseFailed(states.Count == 0 ? ModeSharingUtils.ModeSharingError.OPERATOR_NOT_FOUND : ModeSharingUtils.ModeSharingError.VEHICLE_NOT_FOUND);
                return;
            }
            State = (VehicleState)Enum.Parse(typeof(VehicleState), data.State);
            SharingState = new SharingState { Type = data.Type };
            RaiseFinished();
        }

        public void Abort()
        {
            IsAborted = true;
        }

        protected void RaiseFinished()
        {
            OnRequestFinished?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseFailed(ModeSharingUtils.ModeSharingError error)
        {
            OnRequestFailed?.Invoke(this, new ModeSharingRentalPostRequest.ModeSharingErrorArgs(error));
        }
    }

    public class ModeSharingRentalPostRequest
    {
        public class ModeSharingErrorArgs : EventArgs
        {
            public ModeSharingErrorArgs(ModeSharingUtils.ModeSharingError error)
            {
                Error = error;
            }

            public ModeSharingUtils.ModeSharingError Error { get; }
        }
    }
}

namespace Com.Mentz.Common.Efa.Realtime
{
    public class RealtimeCustomizer
    {
        public Color GetRealtimeColor(int delayInMinutes)
        {
            var config = Com.Mentz.Common.Util.AppConfig.Instance.Trips_RealtimeDisplayConfig;
            return delayInMinutes > 0 ? config.DelayColorDelayed : config.DelayColorOnTime;
        }
    }
}

namespace Com.Mentz.Common.ModeSharing
{
    public class ModeSharingQRCodeVehicleIDExtractor
    {
        public virtual bool ExtractIdFromUrl(string url, out Com.Mentz.Common.Efa.Basic.Odv.Vehicle vehicle)
        {
            vehicle = null;
            return false;
        }
    }

    public class ModeSharingUtils
    {
        public enum ModeSharingError
        {
            UNKNOWN,
            VEHICLE_NOT_FOUND,
            OPERATOR_NOT_FOUND,
            ACTION_UNSUPPORTED_BY_OPERATOR
        }
    }
}

namespace Com.Mentz.Common.ModeSharing.Basics
{
    public class SharingRental
    {
        public Com.Mentz.Common.Efa.Basic.Odv.Vehicle Vehicle { get; set; }
    }
}
