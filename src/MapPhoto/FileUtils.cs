/*
 * Static helpers for the Send To shortcut and for opening a web address. CreateShortcut builds a
 * .lnk file through a COM shell object created from a class id. DeleteShortcut removes one and
 * reports whether a file was actually deleted. LaunchUrl hands an address to the desktop's default
 * handler. Callers pass shortcut names without an extension; both shortcut methods append ".lnk"
 * and join the result with the folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IWshRuntimeLibrary;
using File = System.IO.File;

namespace MapPhoto {
  public static class FileUtils {
    /// <summary>
    /// Description and icon stay unset when empty; properties reach disk only through Save, so it
    /// must come last.
    /// </summary>
    public static void CreateShortcut(string name, string path, string target, string desc = "", string iconPath = "") {
      const string iwshClassName = "{72C24DD5-D70A-438B-8A42-98424B88AFB8}";
      string shortcutLocation = Path.Combine(path, name + ".lnk");
      WshShell shell = (WshShell)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(iwshClassName)));
      IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutLocation);
      shortcut.TargetPath = target;
      if (!string.IsNullOrEmpty(desc))
        shortcut.Description = desc;
      if (!string.IsNullOrEmpty(iconPath))
        shortcut.IconLocation = iconPath;
      shortcut.Save();
    }

    /// <summary>
    /// Returns false when no shortcut file exists or deletion throws; with silent set, errors are
    /// swallowed without a dialog.
    /// </summary>
    public static bool DeleteShortcut(string shortcutName, string shortcutPath, bool silent = false) {
      bool success = false;
      try {
        string filename = Path.Combine(shortcutPath, shortcutName + ".lnk");
        if (File.Exists(filename)) {
          File.Delete(filename);
          success = true;
        }
      }
      catch (Exception ex) {
        if (!silent) {
          MessageBox.Show("A problem occurred removing the SendTo shortcut: " + ex.Message, Program.DialogCaption);
        }
      }
      return success;
    }

    public static void LaunchUrl(string url) {
      System.Diagnostics.Process pr = new System.Diagnostics.Process();
      pr.StartInfo = new System.Diagnostics.ProcessStartInfo(url);
      // Shell execution lets Windows open the URL in the default browser rather than treating it
      // as an executable; on Unix the desktop's opener, xdg-open, is started with the URL.
      pr.StartInfo.UseShellExecute = true;
      if (Environment.OSVersion.Platform == PlatformID.Unix)
        pr.StartInfo = new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false };
      pr.Start();
    }
  }
}
