// The loop and the host are one static state, as in Unity's player: the tests run one at a time, with their own
// persistent-data folder and the shipped data/ as the update host.
using System;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Setup
{
    [ModuleInitializer]
    internal static void Init()
    {
        string dir = Path.Combine(Path.GetTempPath(), "slot-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Environment.SetEnvironmentVariable("SLOT_UPDATE_URL", new Uri(Path.Combine(AppContext.BaseDirectory, "data")).AbsoluteUri);
    }
}
