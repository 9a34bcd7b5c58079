using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Smdn.Applications.SimpleHalt {
  public static class SimpleHalt {
    [STAThread]
    public static int Main(string[] args)
    {
      // MainDialog fills its address list from the configuration, so it is loaded first.
      Config.Load(Path.GetDirectoryName(Application.ExecutablePath));

      HaltOption option = null;

      if (0 < args.Length) {
        try {
          option = HaltOption.CreateFromArgs(args);
        }
        catch (ArgumentException ex) {
          MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return 1;
        }
      }

      Application.EnableVisualStyles();
      Application.Run(new SimpleHaltApplicationContext(option));

      Config.Save();

      return 0;
    }

    /// <summary>
    /// Writes a shortcut (MS-SHLLINK) that starts this program with the option's arguments.
    /// </summary>
    internal static void CreateShortcut(HaltOption option, string path)
    {
      var target = Application.ExecutablePath;
      var localBasePath = Encoding.Default.GetBytes(target);
      var localBasePathOffset = 0x1C + 0x11;
      var commonPathSuffixOffset = localBasePathOffset + localBasePath.Length + 1;

      using (var writer = new BinaryWriter(File.Create(path), Encoding.Unicode)) {
        // ShellLinkHeader
        writer.Write(0x4C); // HeaderSize
        writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray()); // LinkCLSID
        writer.Write(0x02 | 0x10 | 0x20 | 0x80); // HasLinkInfo | HasWorkingDir | HasArguments | IsUnicode
        writer.Write(0); // FileAttributes
        writer.Write(new byte[8 * 3]); // CreationTime, AccessTime, WriteTime
        writer.Write(0); // FileSize
        writer.Write(0); // IconIndex
        writer.Write(1); // ShowCommand (SW_SHOWNORMAL)
        writer.Write((short)0); // HotKey
        writer.Write(new byte[10]); // Reserved

        // LinkInfo
        writer.Write(commonPathSuffixOffset + 1); // LinkInfoSize
        writer.Write(0x1C); // LinkInfoHeaderSize
        writer.Write(1); // LinkInfoFlags (VolumeIDAndLocalBasePath)
        writer.Write(0x1C); // VolumeIDOffset
        writer.Write(localBasePathOffset);
        writer.Write(0); // CommonNetworkRelativeLinkOffset
        writer.Write(commonPathSuffixOffset);
        // VolumeID
        writer.Write(0x11); // VolumeIDSize
        writer.Write(3); // DriveType (DRIVE_FIXED)
        writer.Write(0); // DriveSerialNumber
        writer.Write(0x10); // VolumeLabelOffset
        writer.Write((byte)0); // empty label
        writer.Write(localBasePath);
        writer.Write((byte)0);
        writer.Write((byte)0); // CommonPathSuffix

        // StringData: WORKING_DIR, COMMAND_LINE_ARGUMENTS
        foreach (var str in new[] {Path.GetDirectoryName(target), option.GetJoinedCommandLineArgs()}) {
          writer.Write((short)str.Length);
          writer.Write(str.ToCharArray());
        }

        writer.Write(0); // TerminalBlock
      }
    }
  }
}
