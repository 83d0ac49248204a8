/*
 * Reads GPS coordinates from an image file and opens Google Maps at that spot, or installs or
 * removes the program's own Send To shortcut. Main parses the arguments into ArgumentValues, then
 * checks in order for help, install or uninstall, and a missing or absent file before reading
 * metadata. The first GPS directory found supplies latitude and longitude, which fill
 * GoogleUrlTemplate together with the map mode letter. Failures end in a message box rather than
 * an exit code.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using File = System.IO.File;

namespace MapPhoto {
  static class Program {
    public const string DialogCaption = "Map Photo to Google Maps";

    public const string ShortcutName = "Google Maps";
    /// <summary>
    /// Placeholders are latitude, longitude and map type letter; for example 47.6, -122.3 and h
    /// give q=47.6+-122.3&amp;t=h.
    /// </summary>
    public const string GoogleUrlTemplate = "https://www.google.com/maps?q={0}+{1}&t={2}";

    /// <summary>
    /// Single-letter map type codes accepted by -m and placed in the t parameter; IsLegalMapStyle
    /// accepts exactly these four.
    /// </summary>
    public const string MapStyle_Normal = "m";
    public const string MapStyle_Satellite = "k";
    public const string MapStyle_Hybrid = "h";
    public const string MapStyle_Terrain = "p";

    /// <summary>
    /// Windows Forms dialogs expect a single-threaded apartment thread.
    /// </summary>
    [STAThread]
    static void Main(params string[] args) {
      System.Windows.Forms.Application.EnableVisualStyles();
      ArgumentValues avs = ReadCommandLineArgs(args);
      try {
        // Help is checked first, so it wins over -i or -u; running with no arguments also lands
        // here.
        if (avs.IsHelpRequest) {
          DisplayHelp();
          return;
        }
        // Install and uninstall end the run without touching any file argument.
        if (HandleSpecialRequest(avs)) return;
        if (string.IsNullOrEmpty(avs.FileName)) {
          System.Windows.Forms.MessageBox.Show("Please specify a filename", DialogCaption);
          return;
        }
        if (!File.Exists(avs.FileName)) {
          System.Windows.Forms.MessageBox.Show("The file " + avs.FileName + " was not found.", DialogCaption);
          return;
        }
        // Stays false when the file has no GPS directory or no readable location, and both cases
        // share the message below.
        bool didMap = false;
        try {
          var directories = ImageMetadataReader.ReadMetadata(avs.FileName);
          var gpsDirectory = directories.OfType<GpsDirectory>().FirstOrDefault();
          if (gpsDirectory != null) {
            var location = gpsDirectory.GetGeoLocation();
            if (location != null) {
              // The invariant culture keeps a point as the decimal separator in the query.
              FileUtils.LaunchUrl(string.Format(System.Globalization.CultureInfo.InvariantCulture, GoogleUrlTemplate, location.Latitude, location.Longitude, avs.MapMode));
              didMap = true;
            }
          }
        }
        catch (ImageProcessingException) {
          // doesn't seem to be an image that has GPS coords
          didMap = false;
        }
        if (!didMap) {
          string name = Path.GetFileName(avs.FileName);
          System.Windows.Forms.MessageBox.Show("The file " + name + " does not seem to contain GPS coordinates.", DialogCaption);
        }
      }
      catch (Exception ex) {
        System.Windows.Forms.MessageBox.Show("A problem occurred: " + ex.Message, DialogCaption);
      }
    }

    /// <summary>
    /// Scans the arguments left to right; switches start with - or / and compare
    /// case-insensitively. Any other argument becomes the file name, so the last one wins. No
    /// arguments at all means a help request.
    /// </summary>
    static ArgumentValues ReadCommandLineArgs(string[] args) {
      ArgumentValues avs = new ArgumentValues();
      if (args.Length == 0) {
        avs.IsHelpRequest = true;
        return avs;
      }
      for (int i = 0; i < args.Length; i++) {
        string arg = args[i];
        if (arg.StartsWith("-") || arg.StartsWith("/")) {
          string switchArg = arg.Substring(1).Trim();
          if (switchArg.Equals("I", StringComparison.CurrentCultureIgnoreCase)) {
            avs.IsInstall = true;
          }
          else if (switchArg.Equals("U", StringComparison.CurrentCultureIgnoreCase)) {
            avs.IsUninstall = true;
          }
          else if (switchArg.Equals("S", StringComparison.CurrentCultureIgnoreCase)) {
            avs.IsSilent = true;
          }
          else if (switchArg.Equals("?") || switchArg.Equals("H", StringComparison.CurrentCultureIgnoreCase)) {
            avs.IsHelpRequest = true;
          }
          else if (switchArg.StartsWith("M", StringComparison.CurrentCultureIgnoreCase) && i + 1 < args.Length &&
                 args[i + 1].Length == 1) {
            string mapStyle = args[i + 1].ToLower();
            if (IsLegalMapStyle(mapStyle)) {
              avs.MapMode = mapStyle;
              i += 1;
            }
          }
        }
        else {
          avs.FileName = arg;
        }
      }
      return avs;
    }

    /// <summary>
    /// Compares in lower case, so "K" is accepted as satellite.
    /// </summary>
    static bool IsLegalMapStyle(string style) {
      bool isLegal = false;
      style = style.ToLower();
      if (style == MapStyle_Normal || style == MapStyle_Satellite || style == MapStyle_Hybrid || style == MapStyle_Terrain) isLegal = true;
      return isLegal;
    }

    /// <summary>
    /// Returns true when an install or uninstall was done, which tells Main to stop; install takes
    /// precedence if both are set.
    /// </summary>
    static bool HandleSpecialRequest(ArgumentValues avs) {
      if (avs.IsInstall) {
        InstallShortcut(avs.IsSilent);
        return true;
      }
      if (avs.IsUninstall) {
        UninstallShortcut(avs.IsSilent);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Points the shortcut at this executable, so the Send To menu passes the chosen file as the
    /// argument Main reads.
    /// </summary>
    static void InstallShortcut(bool silent) {
      try {
        string path = System.Windows.Forms.Application.ExecutablePath;
        string sendToPath = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
        // The old shortcut is removed quietly first, so a reinstall starts from a fresh one.
        FileUtils.DeleteShortcut(ShortcutName, sendToPath, silent: true);
        try {
          FileUtils.CreateShortcut(ShortcutName, sendToPath, path,
                                   "Launch Google Maps to the location specified by GPS coordinates in file's properties.", "");
          if (!silent) ShowMessageTopmost("The Google Maps shortcut has been created under the \"Send To\" menu.");
        }
        catch (Exception ex) {
          // Errors are shown even in silent mode.
          ShowMessageTopmost("A problem occurred creating the SendTo shortcut: " + ex.Message);
        }
      }
      catch (Exception ex) {
        ShowMessageTopmost("A problem occurred when trying to install the SendTo shortcut: " + ex.Message);
      }
    }

    static void UninstallShortcut(bool silent) {
      string sendToPath = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
      // Not silent here, so delete errors always show; the success message appears only when a
      // shortcut file existed and was removed.
      if (FileUtils.DeleteShortcut(ShortcutName, sendToPath) && !silent) {
        ShowMessageTopmost("The Google Maps has been removed from the \"Send To\" menu.");
      }
    }

    /// <summary>
    /// An owner form set TopMost keeps the dialog above other windows; the form is disposed after
    /// the dialog closes.
    /// </summary>
    public static void ShowMessageTopmost(string message) {
      using (var form = new System.Windows.Forms.Form() { TopMost = true }) {
        System.Windows.Forms.MessageBox.Show(form, message, DialogCaption);
      }
    }

    /// <summary>
    /// Builds the usage text line by line and shows it in one message box; the -m letters listed
    /// here match the MapStyle constants.
    /// </summary>
    static void DisplayHelp() {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("Send to Google Map Utility");
      sb.AppendLine();
      sb.AppendLine(
        "This tool will read the GPS coordinates from a passed filename and then launch Google Maps to that location");
      sb.AppendLine();
      sb.AppendLine("MapPhoto [-?][-i][-u][-s][-m mode] filename");
      sb.AppendLine();
      sb.AppendLine("-? - Displays this help information");
      sb.AppendLine("-i - Installs a Send to \"Google Maps\" shortcut");
      sb.AppendLine("-u - Uninstalls the Send to \"Google Maps\" shortcut");
      sb.AppendLine("-s - Do install/uninstall silently (excluding errors)");
      sb.AppendLine("-m mode - Specifies the mapping mode: m/k/h/p");
      sb.AppendLine("   m: Normal");
      sb.AppendLine("   k: Satellite");
      sb.AppendLine("   h: Hybrid (default)");
      sb.AppendLine("   p: Terrain");
      System.Windows.Forms.MessageBox.Show(sb.ToString(), DialogCaption);
    }

    public static void ReadShellProperties() {
    }

  }
}
