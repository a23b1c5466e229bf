// The loop and the host are one static state, as in Unity's player: the tests run one at a time, with their own
// persistent-data folder and the shipped data/ as the update host.
using System;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Setup
{
    /// <summary>The program's own table (player/scenes.txt), with a test's extra entries after it.</summary>
    public static string Table(string extra = "") { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scenes.txt")) + "\n" + extra; }

    /// <summary>Starts the program as the player does (with the table and a test's entries, or another table) and runs the loop
    /// until the boot download reaches the login scene.</summary>
    public static void Boot(string extra = "", string table = null)
    {
        // a new process: the boot download's singleton starts again from the first file (within one process it goes on
        // from where it stopped, for its retries)
        typeof(Utility.CDownloadFileManager).GetField("m_downloadFileMgr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // The table is the program's own plus the test's entries, unless a whole other table is
        // given in its place.
        UnityHost.Host.Start(table ?? Table(extra));
        // The loop runs for at most twenty seconds of loop time, waiting for the boot download to
        // end in the preLogin scene.
        UnityEngine.Loop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "preLogin", 20f);
    }

    /// <summary>A device that never played: no device file, no settings.</summary>
    public static void FreshDevice()
    {
        // Only files are deleted and the folders stay. PlayerPrefs is cleared separately because
        // it is not kept in this folder.
        foreach (string f in Directory.GetFiles(UnityEngine.Application.persistentDataPath, "*", SearchOption.AllDirectories)) File.Delete(f);
        UnityEngine.PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// This runs once when the test assembly loads, before any test starts the host, so both
    /// variables are already set when the host starts.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // Each test process gets its own folder, so two runs at the same time do not share device
        // files.
        string dir = Path.Combine(Path.GetTempPath(), "slot-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Environment.SetEnvironmentVariable("SLOT_UPDATE_URL", new Uri(Path.Combine(AppContext.BaseDirectory, "data")).AbsoluteUri);
    }
}
