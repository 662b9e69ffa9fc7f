// Stand-in for the message-of-the-day server and the planner's current disruption notes, answered from efa-data.json.
using System.Collections.Generic;
using System.Linq;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Profile;

namespace Com.Mentz.Common.Efa.Server
{
    /// <summary>A message of the day for one sidebar section, as HTML.</summary>
    public class MessageData
    {
        public string Id { get; set; }
        public string Section { get; set; }
        public string Html { get; set; }
    }

    public partial class EfaData
    {
        public List<MessageData> Messages { get; set; } = new List<MessageData>();
        public List<Note> Disruptions { get; set; } = new List<Note>();
    }

    public static partial class EfaServer
    {
        /// <summary>The section's first message that the profile has not marked seen, else null.</summary>
        public static MessageData GetMessageOfTheDay(string section)
        {
            return Data.Messages.FirstOrDefault(m => m.Section == section && !ProfileManager.Instance.Data.SeenMessages.Contains(m.Id));
        }

        public static List<Note> GetDisruptions()
        {
            return Data.Disruptions;
        }
    }
}
