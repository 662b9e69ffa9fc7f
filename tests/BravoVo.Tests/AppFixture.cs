using System;
using System.IO;
using System.Reflection;
using AndroidHost;
using Com.Mentz.Common.Profile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BravoVo.Tests
{
    /// <summary>Starts the app on the phone stand-in with a fresh data folder, as the start command does.</summary>
    public static class AppFixture
    {
        public static Host Start()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "bravovo-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("BRAVOVO_DATA_DIR", dataDir);
            return Restart();
        }

        /// <summary>Starts the app again as a fresh process does: the profile is read from its file anew.</summary>
        public static Host Restart()
        {
            ForgetProfile();
            return Host.Start();
        }

        /// <summary>Forgets the kept profile, as a fresh process has none, so the next set-up reads its file.</summary>
        public static void ForgetProfile()
        {
            typeof(ProfileManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
