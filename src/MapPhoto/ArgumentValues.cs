/*
 * Holds the options parsed from the command line; a fresh instance has an empty file name and
 * hybrid map mode.
 */
namespace MapPhoto {
  public class ArgumentValues {
    public ArgumentValues() {
      FileName = "";
      MapMode = Program.MapStyle_Hybrid;
    }

    public bool IsInstall { get; set; }
    public bool IsUninstall { get; set; }
    public bool IsHelpRequest { get; set; }
    public bool IsSilent { get; set; }
    public string FileName { get; set; }
    public string MapMode { get; set; }
  }
}
