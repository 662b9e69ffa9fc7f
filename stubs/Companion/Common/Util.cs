// Stand-in for the framework's Com.Mentz.Common.Util settings, registry and managers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Http.Trip;
using Com.Mentz.Common.ModeSharing;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Util.Config;
using Xamarin.Forms;

namespace Com.Mentz.Common.Util
{
    /// <summary>The one registry: the app registers its classes against the framework types they replace.</summary>
    public static class Registry
    {
        static readonly Dictionary<string, Func<object[], object>> _factories = new Dictionary<string, Func<object[], object>>();

        public static void Register(Type baseType, Type implType)
        {
            _factories[baseType.FullName] = args => Construct(implType, args);
        }

        public static void Register(string key, Func<object[], object> factory)
        {
            _factories[key] = factory;
        }

        public static T Create<T>(params object[] args)
        {
            return CreateNamed<T>(typeof(T).FullName, args);
        }

        /// <summary>Creates what is registered under a name, else a T.</summary>
        public static T CreateNamed<T>(string key, params object[] args)
        {
            Func<object[], object> factory;
            return _factories.TryGetValue(key, out factory) ? (T)factory(args) : (T)Construct(typeof(T), args);
        }

        public static object Construct(Type type, object[] args)
        {
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }
    }

    /// <summary>Reads and writes the JSON files of the stand-in.</summary>
    public static class Json
    {
        static DataContractJsonSerializer Serializer(Type type)
        {
            return new DataContractJsonSerializer(type, new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
        }

        public static T Read<T>(Stream stream)
        {
            return (T)Serializer(typeof(T)).ReadObject(stream);
        }

        public static T Read<T>(string text)
        {
            return Read<T>(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        }

        public static void Write<T>(string path, T value)
        {
            using (var stream = File.Create(path))
            {
                Serializer(typeof(T)).WriteObject(stream, value);
            }
        }
    }

    public class RealtimeDisplayConfig
    {
        public string DelayedColor { get; set; } = "#d00000";
        public string OnTimeColor { get; set; } = "#008000";
        public TimeDisplayType TimeDisplayType { get; set; }
        public Color DelayColorDelayed => Color.FromHex(DelayedColor);
        public Color DelayColorOnTime => Color.FromHex(OnTimeColor);
    }

    public class ModeSharingBookingConfig
    {
        public string OperatorID { get; set; }
    }

    public class EfaConfig
    {
        public string SurroundingMaps_BaseUrl { get; set; }
    }

    public class ModeSharingProvider
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string StoreUrl_Android { get; set; }
        public string StoreUrl_Ios { get; set; }
    }

    public class MapFilter
    {
        public string Key { get; set; }
        public string PointClass { get; set; }
        public bool Default { get; set; }
    }

    /// <summary>The app's settings, read from its settings file.</summary>
    public class AppConfig
    {
        public static AppConfig Instance { get; private set; } = new AppConfig();

        public static void Load(Stream settings)
        {
            Instance = Json.Read<AppConfig>(settings);
        }

        public ModeSharingBookingConfig ModeSharingBookingConfig { get; set; }
        public RealtimeDisplayConfig Departures_RealtimeDisplayConfig { get; set; } = new RealtimeDisplayConfig();
        public RealtimeDisplayConfig Trips_RealtimeDisplayConfig { get; set; } = new RealtimeDisplayConfig();
        public bool TripOverview_SortITLast { get; set; }
        public int TripCalculation_NumberOfAllowedViaPoints { get; set; }
        public int TripView_MaxMotDescriptionLength { get; set; }
        public bool TripView_ShowTicketView { get; set; }
        public bool Lines_Section_Enabled { get; set; }
        public bool TripEvents_ShiftTripEnabled { get; set; }
        public string ActiveEfaKey { get; set; }
        public Dictionary<string, EfaConfig> EfaConfigs { get; set; } = new Dictionary<string, EfaConfig>();
        public int PersonalArea_MaxNumberOfOdvs { get; set; }
        public bool PersonalArea_ShowDisruption { get; set; }
        public Dictionary<string, string> ModeSharing_Additional_Provider_AGB { get; set; } = new Dictionary<string, string>();
        public List<string> ModeSharing_VehicleType_BookingWhiteList { get; set; } = new List<string>();
        public List<string> Booking_AddBookingText_MatchList { get; set; } = new List<string>();
        public List<int> TripEvents_ForceShortLineNameForMOTs { get; set; }
        public List<ModeSharingProvider> ModeSharingProviders { get; set; } = new List<ModeSharingProvider>();
        public List<MapFilter> MapFilters { get; set; } = new List<MapFilter>();
        public List<string> SidebarEntries { get; set; } = new List<string>();

        [IgnoreDataMember] public List<SidebarMenuEntry> SidebarMenuEntries { get; set; } = new List<SidebarMenuEntry>();
        [IgnoreDataMember] public TicketingCustomizer Ticketing_Customizer { get; set; } = new TicketingCustomizer();
        [IgnoreDataMember] public RequestCustomizer RequestCustomizer { get; set; } = new RequestCustomizer();
        [IgnoreDataMember] public OdvNamingCustomizer OdvNamingCustomizer { get; set; } = new OdvNamingCustomizer();
        [IgnoreDataMember] public ModeSharingQRCodeVehicleIDExtractor ModeSharingQRCodeVehicleIDExtractor { get; set; } = new ModeSharingQRCodeVehicleIDExtractor();
        [IgnoreDataMember] public Com.Mentz.Companion.Efa.Views.Trips.TripViewCustomiser TripViewCustomiser { get; set; } = new Com.Mentz.Companion.Efa.Views.Trips.TripViewCustomiser();

        /// <summary>An entry of the sidebar: the section id and the page it opens.</summary>
        public class SidebarMenuEntry
        {
            public const string INTERACTIVEMAP = "InteractiveMap";
            public const string PERSONAL_AREA_MANAGEMENT = "PersonalAreaManagement";

            public SidebarMenuEntry(string entryId, Type pageType, string icon, MentzBundle bundle)
            {
                EntryId = entryId;
                PageType = pageType;
                Icon = icon;
                Bundle = bundle;
            }

            public string EntryId { get; }
            public Type PageType { get; }
            public string Icon { get; }
            public MentzBundle Bundle { get; }
        }
    }

    public class Keys
    {
        public const string MapFilter_CheckedValue = "checked";

        public Keys()
        {
        }
    }

    public class GlobalDataManager
    {
        public static GlobalDataManager Instance { get; } = new GlobalDataManager();

        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object GetGlobalValue(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? value : null;
        }

        public void SetGlobalValue(string key, object value)
        {
            _values[key] = value;
        }
    }

    public class ModeSharingManager
    {
        public static ModeSharingManager Instance { get; } = new ModeSharingManager();

        public ModeSharingProvider GetProvider(string providerId)
        {
            return AppConfig.Instance.ModeSharingProviders.Find(p => p.Id == providerId);
        }
    }

    /// <summary>Names points for lists and headers.</summary>
    public class OdvNamingCustomizer
    {
        protected virtual string GetFullNameForModeSharerVehicle(Com.Mentz.Common.Efa.Basic.Odv odv)
        {
            return odv.Name;
        }

        public virtual string GetNameText(Com.Mentz.Common.Efa.Basic.Odv odv)
        {
            return odv.CoordInfoDetail?.Vehicle != null ? GetFullNameForModeSharerVehicle(odv) : odv.Name;
        }

        /// <summary>A sharing vehicle's full name (e.g. in headers and the stop finder's place line), else the point's full name.</summary>
        public string GetFullName(Com.Mentz.Common.Efa.Basic.Odv odv)
        {
            return odv.CoordInfoDetail?.Vehicle != null ? GetFullNameForModeSharerVehicle(odv) : odv.FullName;
        }
    }

    public interface IOpenExternalApp
    {
        bool Launch(string url);
    }

    /// <summary>Device inputs the framework waits for: the scanned QR text and the position.</summary>
    public static class DeviceInput
    {
        public static Action<string> PendingScan { get; set; }
        public static Action OpenScanner { get; set; }
        public static Position? CurrentPosition { get; set; }
        public static event EventHandler PositionChanged;

        public static void SetPosition(double latitude, double longitude)
        {
            CurrentPosition = new Position(latitude, longitude);
            PositionChanged?.Invoke(null, EventArgs.Empty);
        }

        public static bool Scan(string text)
        {
            var pending = PendingScan;
            PendingScan = null;
            pending?.Invoke(text);
            return pending != null;
        }
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }
}

namespace Com.Mentz.Common.Util.Config
{
    public enum TimeDisplayType
    {
        Planned,
        Realtime
    }
}

namespace Com.Mentz.Common.Util.Basic
{
    public class MentzBundle
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public MentzBundle(string key, string value)
        {
            _values[key] = value;
        }

        public bool HasValue(string key)
        {
            return _values.ContainsKey(key);
        }
    }
}
