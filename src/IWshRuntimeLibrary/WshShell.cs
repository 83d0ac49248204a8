using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary {
  /// <summary>The default interface of the Windows Script Host shell object, which creates shortcuts.</summary>
  [ComImport]
  [Guid("41904400-BE18-11D3-A28B-00104BD35090")]
  [TypeIdentifier]
  public interface WshShell {
    /// <summary>Creates a new shortcut object for the given path; the shortcut is written on Save.</summary>
    [DispId(1002)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object CreateShortcut([In] [MarshalAs(UnmanagedType.BStr)] string PathLink);
  }
}
