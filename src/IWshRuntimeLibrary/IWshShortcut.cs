using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary {
  /// <summary>An interface which allows .NET programmers to interact with shortcuts in the same way that scripting programmers can using WshShortcut. </summary>
  [ComImport]
  [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
  [DefaultMember("FullName")]
  [TypeIdentifier]
  public interface IWshShortcut {
    /// <summary>Holds the full path to the file used to launch the shortcut.</summary>
    /// <remarks>The FullName property specifies the fully qualified name of the shortcut file and can be used either to retrieve the shortcut's location, name, and extension, or to set the location and save the shortcut.</remarks>
    [DispId(0)]
    string FullName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    /// <summary>Holds the description stored in the shortcut file.</summary>
    [DispId(1001)]
    string Description { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1001)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1001)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

    /// <summary>Holds the location (complete path and file name) of the icon for the shortcut.</summary>
    /// <remarks>The IconLocation property specifies the name and location of the icon file that appears in the corresponding shortcut window. The value for this property should include the complete path and file name of the icon file.</remarks>
    [DispId(1003)]
    string IconLocation { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1003)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1003)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
    /// <summary>Holds the path and file name to the shortcut link.</summary>
    /// <remarks>Use this property to specify the full path and name of the source file for the shortcut you are creating. The file specified will be the executable file that launches when this Shortcut is activated.</remarks>
    [DispId(1005)]
    string TargetPath { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1005)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1005)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
    /// <summary>Saves the shortcut object to storage.</summary>
    [DispId(2001)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Save();
  }
}
