using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// Runs the signed-in tests ([SignedInFact], trait Steam=SignedIn) in a test process of their own, started
    /// with STEAMWORKS_STANDIN_USER set, so that the game harness there starts the game signed in to the Steam
    /// stand-in while this process's game stays in DRM-free mode. Its settings store is its own, too.
    /// </summary>
    public class OnlineSignedInTests
    {
        [Fact]
        public async Task SignedInJobsPassInAGameStartedSignedIn()
        {
            string scratch = Path.Combine(Path.GetTempPath(), "hive-signed-in-" + Environment.ProcessId);
            // DOTNET_HOST_PATH names the dotnet host running this test. Without it, whatever
            // dotnet is on the path is used.
            ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet");
            foreach (string arg in new[] { "test", typeof(OnlineSignedInTests).Assembly.Location, "--filter", "Steam=SignedIn",
                "--results-directory", scratch, "--logger", "console;verbosity=normal" })
                start.ArgumentList.Add(arg);
            // Set only in the child's environment, so only the child's game starts signed in.
            start.Environment[SignedInFactAttribute.UserVariable] = "tester";
            // the game's PersistentKeyValueStore (isolated storage) of its own, apart from this process's game
            start.Environment["XDG_DATA_HOME"] = Path.Combine(scratch, "data");
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;

            using (Process child = Process.Start(start))
            {
                // Both pipes are drained while the child runs, so a full pipe cannot stall it
                // before it exits.
                Task<string> errors = child.StandardError.ReadToEndAsync();
                Task<string> output = child.StandardOutput.ReadToEndAsync();
                // Fifteen minutes. A child still running is killed with its process tree, and the
                // assert below then fails.
                if (!child.WaitForExit(15 * 60 * 1000))
                    child.Kill(true);
                string report = await output + await errors;
                // A zero exit alone could mean no test matched the filter. At least one signed-in
                // test must have passed.
                Assert.True(child.HasExited && child.ExitCode == 0 && Regex.IsMatch(report, @"Passed:\s+[1-9]"), report);
            }
        }
    }
}
