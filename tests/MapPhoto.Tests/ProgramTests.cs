/*
 * Tests MapPhoto's command-line parsing by calling the private static Program.ReadCommandLineArgs
 * through reflection, and its end-to-end behaviour by starting the built exe under mono. Run puts
 * the stubs directory first on PATH and LD_LIBRARY_PATH, sets a German locale and captures
 * standard output. Each end-to-end test gives its own working directory: the data folder for the
 * map test, and a fresh temporary folder for the shortcut test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace MapPhoto.Tests {
  public class ProgramTests {
    /// <summary>
    /// CallerFilePath supplies this source file's path at compile time, so two levels up from
    /// tests/MapPhoto.Tests is the repository root.
    /// </summary>
    static string RepoRoot([CallerFilePath] string source = "") =>
      Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));

    static ArgumentValues Read(params string[] args) {
      MethodInfo read = typeof(ArgumentValues).Assembly.GetType("MapPhoto.Program")
        .GetMethod("ReadCommandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);
      return (ArgumentValues)read.Invoke(null, new object[] { args });
    }

    /// <summary>
    /// Runs the built MapPhoto.exe under mono with the stand-ins of stubs/ and returns what it printed;
    /// a run that waits on a message box is killed and fails the test.
    /// </summary>
    static string Run(string workDir, params string[] args) {
      string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MapPhoto.exe");
      string stubs = Path.Combine(RepoRoot(), "stubs");
      var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args)) {
        UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = workDir
      };
      start.EnvironmentVariables["PATH"] = stubs + ":" + start.EnvironmentVariables["PATH"];
      start.EnvironmentVariables["LD_LIBRARY_PATH"] = stubs;
      // German formatting uses a comma as the decimal separator, so the expected URL checks that
      // coordinates are still printed with dots.
      start.EnvironmentVariables["LANG"] = "de_DE.UTF-8";
      using (Process process = Process.Start(start)) {
        // Reading begins before the wait so the child cannot block on a full output pipe.
        var output = process.StandardOutput.ReadToEndAsync();
        if (!process.WaitForExit(30000)) {
          process.Kill();
          Assert.Fail("MapPhoto " + string.Join(" ", args) + " did not end: a message box waits for a click");
        }
        return output.Result;
      }
    }

    [Fact]
    public void CommandLineAsksForHelpAndPicksStyleAndFile() {
      Assert.True(Read().IsHelpRequest);
      Assert.True(Read("-?").IsHelpRequest);
      Assert.True(Read("/H").IsHelpRequest);
      ArgumentValues satellite = Read("-m", "K");
      Assert.Equal("k", satellite.MapMode);
      Assert.Equal("", satellite.FileName);
      // The mode "K" is lowercased to "k", while an unknown mode such as "x" falls back to "h".
      Assert.Equal("h", Read("-m", "x").MapMode);
      // When several file names are given, the later one wins.
      Assert.Equal("b.jpg", Read("a.jpg", "-s", "b.jpg").FileName);
    }

    [Fact]
    public void MapsPhotoInChosenStyleWhateverTheCulture() {
      string output = Run(Path.Combine(RepoRoot(), "tests", "MapPhoto.Tests", "data"), "-m", "K", "gps.jpg");
      Assert.Equal("https://www.google.com/maps?q=51.5+-0.12&t=k", output.Trim());
    }

    [Fact]
    public void InstallsAndUninstallsSendToShortcut() {
      string workDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      string shortcut = Path.Combine(workDir, "Google Maps.lnk");
      Directory.CreateDirectory(workDir);
      try {
        Run(workDir, "-i", "-s");
        Assert.Contains("MapPhoto.exe", File.ReadAllText(shortcut));
        Run(workDir, "-u", "-s");
        Assert.False(File.Exists(shortcut));
        // A missing shortcut is not reported, so this run ends without a message box.
        Run(workDir, "-u");
      }
      finally {
        // The recursive delete also removes anything the runs left behind, even when an assertion
        // failed.
        Directory.Delete(workDir, true);
      }
    }
  }
}
