/*
 * Each test copies the built updater and application into a fresh temp install folder and a setup
 * under temp/config, starts the application, runs the updater on it with a time limit, and returns
 * the updater's output. AssertUpdated and AssertUnchanged then check that output, whether the
 * application still runs, the installed file version and whether the setup remains. Dispose kills
 * any leftover application and deletes the temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Runs the built updater with mono in a temp folder, as the Forex Copier Remote application starts it,
// with the stand-ins in stubs/ as the application and its setup.
public class UpdaterTests : IDisposable
{
    private const string Receiver = "ForexCopierRemoteReceiver";
    private const string Provider = "ForexCopierRemoteProvider";

    // The tests run from tests/bin/<Configuration>/net10.0/.
    private static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    /// <summary>
    /// Resolving .. against a base like .../bin/Debug/net10.0/ gives .../bin/Debug, whose last
    /// segment is the configuration name.
    /// </summary>
    private static readonly string Configuration = Path.GetFileName(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..")));
    /// <summary>
    /// This takes the first PATH folder that holds a file named mono; First throws if none does, so
    /// every test fails before running.
    /// </summary>
    private static readonly string Mono = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator)
        .Select(folder => Path.Combine(folder, "mono")).First(File.Exists);

    /// <summary>
    /// These are net48 builds, so those projects must be built with the same configuration as the
    /// tests.
    /// </summary>
    private static readonly string Updater = Built("UpdateForexCopierRemote", "UpdateForexCopierRemote");
    private static readonly string Application = Built("stubs/ForexCopierRemoteReceiver", Receiver);
    private static readonly string Setup = Built("stubs/ForexCopierRemoteSetup", "ForexCopierRemoteSetup");

    private readonly string temp = Directory.CreateTempSubdirectory().FullName;
    private readonly string install;
    private Process app;

    public UpdaterTests()
    {
        install = Directory.CreateDirectory(Path.Combine(temp, "install")).FullName;
    }

    private static string Built(string project, string name)
    {
        return Path.Combine(Root, project, "bin", Configuration, "net48", name + ".exe");
    }

    private string Installed(string name)
    {
        return Path.Combine(install, name + ".exe");
    }

    private string SetupFile(string name)
    {
        // Because Update sets XDG_CONFIG_HOME to temp/config, this is the application's folder
        // under ApplicationData on mono, e.g.
        // temp/config/ForexCopierRemoteReceiver/ForexCopierRemoteReceiverSetup.exe.
        return Path.Combine(temp, "config", name, name + "Setup.exe");
    }

    // Installs the application as <name>.exe beside the updater, puts the setup into its ApplicationData folder,
    // starts the application under its own name, and runs the updater with the arguments ({0}: the application's pid).
    private string Update(string name, string setup, string arguments)
    {
        // The setup folder is created even when no setup is copied.
        Directory.CreateDirectory(Path.GetDirectoryName(SetupFile(name)));
        File.Copy(Updater, Installed("UpdateForexCopierRemote"));
        File.Copy(Application, Installed(name));
        if (setup != null)
        {
            File.Copy(setup, SetupFile(name));
        }
        // Copying mono under the application's name makes the started process carry that name
        // rather than mono.
        File.Copy(Mono, Path.Combine(temp, name));
        app = Process.Start(Path.Combine(temp, name), Installed(name));

        // The pid replaces {0}: with pid 4242, "{0} Provider" becomes UpdateForexCopierRemote.exe
        // 4242 Provider, while an empty string passes no arguments.
        var start = new ProcessStartInfo(Mono, "UpdateForexCopierRemote.exe " + string.Format(arguments, app.Id))
        {
            WorkingDirectory = install,
            RedirectStandardOutput = true
        };
        // This is set only for the updater, so its ApplicationData resolves under temp/config,
        // where SetupFile placed the setup.
        start.Environment["XDG_CONFIG_HOME"] = Path.Combine(temp, "config");
        using (Process updater = Process.Start(start))
        {
            // After 60 s, the updater and its child processes are killed and the test fails.
            if (!updater.WaitForExit(60000))
            {
                updater.Kill(true);
                Assert.Fail("the updater did not finish");
            }
            return updater.StandardOutput.ReadToEnd();
        }
    }

    private void AssertUpdated(string name, string output)
    {
        Assert.Contains("Update successfully", output);
        Assert.True(app.WaitForExit(10000), "the application still runs");
        Assert.Equal("1.1.0.0", FileVersionInfo.GetVersionInfo(Installed(name)).FileVersion);
        Assert.False(File.Exists(SetupFile(name)));
    }

    private void AssertUnchanged(string output, bool setupKept)
    {
        Assert.DoesNotContain("Starting to install application", output);
        Assert.False(app.HasExited, "the application was closed");
        Assert.Equal("1.0.0.0", FileVersionInfo.GetVersionInfo(Installed(Receiver)).FileVersion);
        // The value is true when a setup was placed but not installed, and false when none was
        // ever copied.
        Assert.Equal(setupKept, File.Exists(SetupFile(Receiver)));
    }

    [Fact]
    public void UpdatesTheReceiver()
    {
        AssertUpdated(Receiver, Update(Receiver, Setup, "{0}"));
    }

    [Fact]
    public void UpdatesTheProvider()
    {
        AssertUpdated(Provider, Update(Provider, Setup, "{0} Provider"));
    }

    [Fact]
    public void WithoutArgumentClosesEveryReceiverAndUpdates()
    {
        string output = Update(Receiver, Setup, "");

        // With no pid given, the output must report closing the process by the application's name.
        Assert.Contains("Process killed - " + Receiver, output);
        AssertUpdated(Receiver, output);
    }

    [Fact]
    public void SetupNotNewerIsNotInstalled()
    {
        string output = Update(Receiver, Application, "{0}");

        Assert.Contains("update is not required", output);
        AssertUnchanged(output, true);
    }

    [Fact]
    public void WithoutSetupNothingChanges()
    {
        string output = Update(Receiver, null, "{0}");

        Assert.Contains("one or more files not found. Application will close", output);
        AssertUnchanged(output, false);
    }

    public void Dispose()
    {
        if (app != null && !app.HasExited)
        {
            app.Kill();
        }
        Directory.Delete(temp, true);
    }
}
