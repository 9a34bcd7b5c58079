/*
 * Writes a shell link for a hibernate option into a temporary file and reads its binary layout
 * back. The arguments stored in the link must parse back into the same method, delay and display
 * setting. A target path whose directory does not exist must throw.
 */
using System;
using System.IO;
using System.Text;

using Xunit;

using static Smdn.Windows.BaseServices.Halt;

namespace Smdn.Applications.SimpleHalt.Tests {
  public class ShortcutTests {
    [Fact]
    public void ShortcutCarriesTheOption()
    {
      var path = Path.GetTempFileName();
      var option = new HaltOption(HaltMethod.Hibernate, TimeSpan.FromHours(2));

      option.KeepDisplayActive = true;

      try {
        SimpleHalt.CreateShortcut(option, path);

        using (var reader = new BinaryReader(File.OpenRead(path), Encoding.Unicode)) {
          Assert.Equal(0x4C, reader.ReadInt32());
          Assert.Equal(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(reader.ReadBytes(16)));
          // The link flags are compared as a whole; the reads below assume the blocks they select:
          // LinkInfo, the working directory and the arguments.
          Assert.Equal(0xB2, reader.ReadInt32());

          reader.BaseStream.Position = 0x4C;
          // LinkInfo starts with its own size, so adding that size skips the whole block.
          reader.BaseStream.Position += reader.ReadInt32(); // LinkInfo

          // Each string entry is a 16-bit character count followed by that many UTF-16 characters,
          // which is why the reader uses Encoding.Unicode.
          var workingDir = new string(reader.ReadChars(reader.ReadInt16()));
          var args = new string(reader.ReadChars(reader.ReadInt16()));
          var parsed = HaltOption.CreateFromArgs(args);

          Assert.True(Directory.Exists(workingDir));
          Assert.Equal(HaltMethod.Hibernate, parsed.Method);
          Assert.Equal(TimeSpan.FromHours(2), parsed.HaltAfter);
          Assert.True(parsed.KeepDisplayActive);
          // A zero 32-bit value closes the extra data. The reader must then be at the end of the
          // file, so nothing follows it.
          Assert.Equal(0, reader.ReadInt32()); // terminal block
          Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
        }
      }
      finally {
        // Runs even when an assertion fails, so the temporary file never remains.
        File.Delete(path);
      }

      // A random name under the temp path gives a directory that does not exist.
      Assert.Throws<DirectoryNotFoundException>(() => SimpleHalt.CreateShortcut(option, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "a.lnk")));
    }
  }
}
