// Stand-in for the framework's helpers: images, dates, main thread, HTML, translations, profile, extensions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Util;
using Xamarin.Forms;

namespace Com.Mentz.Common.Util.Helpers
{
    public static class ImageHelper
    {
        /// <summary>Folder of the images the app bundles (the host copies the app's drawables there).</summary>
        public static string ImageFolder { get; } = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable");

        public static ImageSource GetImageSource(string name, bool flag = false)
        {
            return ImageSource.FromFile(name);
        }

        public static bool IconExists(string name)
        {
            return File.Exists(Path.Combine(ImageFolder, name + ".png"));
        }

        public static ImageSource GetLineImageSource(string number, string net, int motTypeOrCode, string branch)
        {
            return GetImageSource("line_" + (number ?? "").ToLower() + "_" + motTypeOrCode);
        }

        public static ImageSource GetModeSharerImageSource(Odv odv)
        {
            return GetImageSource("modesharer_" + odv.Type);
        }
    }

    /// <summary>Stamps are milliseconds of DateTime.Ticks, local time.</summary>
    public static class DateTimeHelper
    {
        public static DateTime ToDateTime(long stamp)
        {
            return new DateTime(stamp * 10000);
        }

        public static long ToStamp(DateTime dateTime)
        {
            return dateTime.Ticks / 10000;
        }

        public static string GetDateString(long stamp, string format = null)
        {
            return ToDateTime(stamp).ToString(format ?? "dd.MM.yyyy", I18n.I18n.CULTURE);
        }

        public static string GetTimeString(long stamp, bool flag)
        {
            return ToDateTime(stamp).ToString("HH:mm", I18n.I18n.CULTURE);
        }

        public static int GetDateAsInt(long stamp)
        {
            DateTime date = ToDateTime(stamp);
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        public static long GetStamp(int date, int time)
        {
            return ToStamp(new DateTime(date / 10000, date / 100 % 100, date % 100, time / 100, time % 100, 0));
        }

        public static long GetDays(long millis)
        {
            return millis / 86400000;
        }

        public static int GetMinutes(long millis)
        {
            return (int)(millis / 60000);
        }

        public static string GetDurationStringFromDuration(long millis)
        {
            int minutes = GetMinutes(millis);
            return minutes < 60 ? minutes + " min" : string.Format("{0}:{1:00} h", minutes / 60, minutes % 60);
        }
    }

    public static class MainThreadHelper
    {
        public static void InvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }
    }

    public static class Html
    {
        public static string FromHTML(string html)
        {
            string text = Regex.Replace(html ?? "", "<br\\s*/?>", "\n", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
        }
    }
}

namespace Com.Mentz.Common.I18n
{
    public static class I18n
    {
        static Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static CultureInfo CULTURE = new CultureInfo("de-DE");

        public static void Load(Stream translations)
        {
            _texts = Json.Read<Dictionary<string, string>>(translations);
        }

        public static string Get(string key, params object[] args)
        {
            string text;
            return key != null && _texts.TryGetValue(key, out text) ? text : key;
        }

        public static bool Has(string key)
        {
            return key != null && _texts.ContainsKey(key);
        }
    }
}

namespace Com.Mentz.Common.Profile
{
    public class FavouriteOdv
    {
        public Odv Odv { get; set; }
    }

    public class Via
    {
        public Odv Point { get; set; }
    }

    public class FavouriteConnection
    {
        public Odv Origin { get; set; }
        public Odv Destination { get; set; }
        public List<Via> Vias { get; set; } = new List<Via>();
    }

    /// <summary>What the profile keeps in its file.</summary>
    public class ProfileData
    {
        public Dictionary<string, string> AppSettings { get; set; } = new Dictionary<string, string>();
        public List<FavouriteOdv> FavouriteOdvs { get; set; } = new List<FavouriteOdv>();
        public List<FavouriteConnection> FavouriteConnections { get; set; } = new List<FavouriteConnection>();
        public Dictionary<string, Odv> WidgetStops { get; set; } = new Dictionary<string, Odv>();
        public List<string> SeenMessages { get; set; } = new List<string>();
        public SharingRental ActiveRental { get; set; }
    }

    /// <summary>The user's profile: app settings and favourites, kept in one JSON file in the app's data folder.</summary>
    public class ProfileManager
    {
        static ProfileManager _instance;

        public static ProfileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new ArgumentNullException(nameof(Instance), "The profile is not set up.");
                }
                return _instance;
            }
        }

        public static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("BRAVOVO_DATA_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BravoVo") : folder;
            }
        }

        static string FilePath => Path.Combine(DataFolder, "profile.json");

        /// <summary>Reads the profile from its file; while the app runs, the profile that is there is kept.</summary>
        public static void Setup()
        {
            if (_instance != null)
            {
                return;
            }
            var profile = new ProfileManager();
            if (File.Exists(FilePath))
            {
                using (var stream = File.OpenRead(FilePath))
                {
                    profile.Data = Json.Read<ProfileData>(stream);
                }
            }
            _instance = profile;
        }

        public ProfileData Data { get; private set; } = new ProfileData();

        public void Save()
        {
            Directory.CreateDirectory(DataFolder);
            Json.Write(FilePath, Data);
        }

        public bool HasAppSetting(string key)
        {
            return Data.AppSettings.ContainsKey(key);
        }

        public object GetAppSetting(string key)
        {
            string value;
            return Data.AppSettings.TryGetValue(key, out value) ? value : null;
        }

        public void AddAppSetting(string key, string value)
        {
            Data.AppSettings[key] = value;
            Save();
        }

        public void RemoveAppSetting(string key)
        {
            Data.AppSettings.Remove(key);
            Save();
        }

        public event EventHandler FavouritesChanged;

        public bool IsFavouriteOdv(Odv odv)
        {
            return Data.FavouriteOdvs.Any(f => f.Odv.Id == odv.Id);
        }

        public void AddFavouriteOdv(Odv odv)
        {
            if (!IsFavouriteOdv(odv))
            {
                Data.FavouriteOdvs.Add(new FavouriteOdv { Odv = odv });
                SaveFavourites();
            }
        }

        public void RemoveFavouriteOdv(Odv odv)
        {
            Data.FavouriteOdvs.RemoveAll(f => f.Odv.Id == odv.Id);
            SaveFavourites();
        }

        public void AddFavouriteConnection(FavouriteConnection connection)
        {
            Data.FavouriteConnections.Add(connection);
            SaveFavourites();
        }

        void SaveFavourites()
        {
            Save();
            FavouritesChanged?.Invoke(this, EventArgs.Empty);
        }

        public List<FavouriteOdv> GetFavouriteOdvsPersonalArea()
        {
            return Data.FavouriteOdvs.Take(AppConfig.Instance.PersonalArea_MaxNumberOfOdvs).ToList();
        }

        public string GetActiveEfaKey()
        {
            return AppConfig.Instance.ActiveEfaKey;
        }
    }
}

namespace Com.Mentz.Common.Extensions
{
    public static class AccessibilityExtension
    {
        public static void SetAutomationProperties(this VisualElement element, string automationId, string name = null, string helpText = null)
        {
            if (automationId != null && element.AutomationId == null)
            {
                element.AutomationId = automationId;
            }
            AutomationProperties.SetName(element, name);
            AutomationProperties.SetHelpText(element, helpText);
        }
    }

    public static class DateTimeExtension
    {
        public static bool IsSameDay(this DateTime date, DateTime other)
        {
            return date.Date == other.Date;
        }
    }
}

namespace Com.Mentz.Common.Util
{
    /// <summary>Builds the ticket row of the trip detail overview.</summary>
    public class TicketingCustomizer
    {
        public virtual Layout<View> GetTicketInfoForTripDetailOverview(Trip trip, ICommand ticketButtonClickedCommand)
        {
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(15, 10) };
            if (trip.Tickets.Count > 0)
            {
                layout.Children.Add(new Image { Source = Helpers.ImageHelper.GetImageSource("ticket") });
                layout.Children.Add(new Label { AutomationId = "TripDetail.Tickets", Text = I18n.I18n.Get("TripDetail_TicketsFrom").Replace("-price-", trip.Tickets.OrderBy(t => t.Fare).First().FormattedFare) });
            }
            return layout;
        }
    }
}
