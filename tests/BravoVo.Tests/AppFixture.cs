using System;
using System.IO;
using AndroidHost;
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
            return Host.Start();
        }
    }
}
