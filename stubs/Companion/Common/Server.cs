// Stand-in for the journey planner, sharing backend and message-of-the-day servers: answers each request in process from efa-data.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;

namespace Com.Mentz.Common.Efa.Server
{
    /// <summary>The server's data file.</summary>
    public partial class EfaData
    {
        public double DefaultLatitude { get; set; }
        public double DefaultLongitude { get; set; }
        public List<Odv> Points { get; set; } = new List<Odv>();
    }

    public static partial class EfaServer
    {
        static EfaData _data;

        public static EfaData Data => _data ?? (_data = Load());

        static EfaData Load()
        {
            string path = Environment.GetEnvironmentVariable("BRAVOVO_EFA_DATA");
            using (Stream stream = string.IsNullOrEmpty(path) ? typeof(EfaServer).Assembly.GetManifestResourceStream("efa-data.json") : File.OpenRead(path))
            {
                return Json.Read<EfaData>(stream);
            }
        }

        /// <summary>Stop finder: the points whose name or place contains the text.</summary>
        public static List<Odv> FindStops(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return new List<Odv>();
            }
            return Data.Points.Where(p => Contains(p.Name, name) || Contains(p.PlaceName, name)).ToList();
        }

        public static Odv GetPoint(string id)
        {
            return Data.Points.FirstOrDefault(p => p.Id == id);
        }

        /// <summary>A time of day of the file ("HH:mm") placed on a date, as a stamp.</summary>
        public static long At(DateTime date, string timeOfDay, int dayOffset = 0)
        {
            TimeSpan time = TimeSpan.ParseExact(timeOfDay, "hh\\:mm", CultureInfo.InvariantCulture);
            return DateTimeHelper.ToStamp(date.Date.AddDays(dayOffset) + time);
        }

        static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
