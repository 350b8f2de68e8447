/*
 * Tests CaldBase against the native library. Each test runs through InTempFolder: a fresh current
 * folder holding hello.txt, with archiver 0 selected. Its Exec helper asserts the return code (0
 * unless given) and returns the output text. The tests cover command-line add, list and extract
 * and their error codes, and archive checks and counts. They also cover handle-based entry walks,
 * in-memory compress and extract, switching archivers by index and by name, and the configuration
 * text. One test runs a separate csharp process without LD_LIBRARY_PATH to see the failure values
 * when the library cannot be found.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Archiver.Cald;
using Xunit;

namespace UnDllerNet.Tests
{
    public class CaldBaseTests : InTempFolder
    {
        [Fact]
        public void ExecAddsListsAndExtracts()
        {
            File.WriteAllText("two words.txt", "second");
            // The quoted name stays one argument, so the file with a space in its name is added as
            // a single entry.
            Assert.Contains("two words.txt", Exec("a t.zip hello.txt \"two words.txt\""));
            string list = Exec("l t.zip *.txt");
            Assert.Contains("hello.txt", list);
            Assert.Contains("2 file(s)", list);
            // Extracts only hello.txt into out/; the next assertion confirms the other entry was
            // left in the archive.
            Exec("e t.zip out/ hello.txt");
            Assert.Equal("hello", File.ReadAllText("out/hello.txt"));
            Assert.False(File.Exists("out/two words.txt"));
            Exec("a t.zip missing.txt", 0x800D);
            // "x" is expected to fail with 0x801C on archiver 0, whose extract command is "e", as
            // the last test shows.
            Exec("x t.zip", 0x801C);
        }

        [Fact]
        public void ExecAndCloseArchiveReportFailureWithoutTheLibrary()
        {
            // A child process that can't find the library; this one already has it loaded.
            ProcessStartInfo start = new ProcessStartInfo("csharp", "-r:" + typeof(CaldBase).Assembly.Location + " -e '" +
                "var c = new Archiver.Cald.CaldBase(); var o = new System.Text.StringBuilder(64);" +
                "print(c.Exec(System.IntPtr.Zero, \"l t.zip\", o, 64) + \" \" + c.CloseArchive(System.IntPtr.Zero));'");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // Without this variable the child cannot locate the native library.
            start.EnvironmentVariables.Remove("LD_LIBRARY_PATH");
            using (Process child = Process.Start(start))
            {
                // Both calls give -1 rather than throwing, since print still runs and writes both
                // values.
                Assert.Equal("-1 -1", child.StandardOutput.ReadToEnd().Trim());
            }
        }

        [Fact]
        public void CheckArchiveAndGetFileCountTellArchivesFromText()
        {
            Exec("a t.zip hello.txt");
            // The path may be quoted, and mode 2 is accepted as well as the 0 used elsewhere.
            Assert.True(Cald.CheckArchive("\"t.zip\"", 2));
            Assert.Equal(1, Cald.GetFileCount("\"t.zip\""));
            Assert.False(Cald.CheckArchive("hello.txt", 0));
            // A plain text file gives a count of -1 rather than 0.
            Assert.Equal(-1, Cald.GetFileCount("hello.txt"));
        }

        [Fact]
        public void WalkFindsMatchingEntriesWithSizesAndCrc()
        {
            File.WriteAllText("other.dat", "other");
            Exec("a t.zip other.dat hello.txt");
            IntPtr harc = Cald.OpenArchive(IntPtr.Zero, "t.zip", 0);
            StringBuilder name = new StringBuilder(CaldBase.FNAME_MAX32 + 1);
            // Before any FindFirst the handle answers 0x8022; after closing it answers 0x8021, so
            // the two states give different codes.
            Assert.Equal(0x8022, Cald.GetFileName(harc, name, (uint)name.Capacity));
            Assert.Equal(0, Cald.FindFirst(harc, "*.txt", ref Cald.SubInfo));
            Assert.Equal("hello.txt", Cald.SubInfo.szFileName);
            Assert.Equal(5u, Cald.SubInfo.dwOriginalSize);
            Assert.Equal(0x3610A686u, Cald.SubInfo.dwCRC);
            // "*.txt" leaves out other.dat, so hello.txt is the only match and the walk ends here.
            Assert.Equal(-1, Cald.FindNext(harc, ref Cald.SubInfo));
            Assert.Equal(5u, Cald.GetArcOriginalSize(harc));
            Assert.Equal(0, Cald.CloseArchive(harc));
            Assert.Equal(0x8021, Cald.GetFileName(harc, name, (uint)name.Capacity));
        }

        [Fact]
        public void CompressMemThenExtractMem()
        {
            uint written = 0, time = 0;
            ushort attr = 0;
            // Arguments are the archive and entry name, the 9-character content, its length, a
            // time value and an attribute; written receives the archive's byte size.
            Assert.Equal(0, Cald.CompressMem(IntPtr.Zero, "m.zip note.txt", "in memory", 9, 1700000000, 0x01, ref written));
            Assert.Equal(new FileInfo("m.zip").Length, written);
            StringBuilder buffer = new StringBuilder(64);
            Assert.Equal(0, Cald.ExtractMem(IntPtr.Zero, "m.zip note.txt", buffer, 64, ref time, ref attr, ref written));
            Assert.Equal("in memory", buffer.ToString());
            Assert.Equal(1700000000u, time);
            // The attribute passed as 0x01 reads back as 0x21.
            Assert.Equal(0x21, attr);
            // Asking for an entry the archive lacks returns 0x800F, not 0.
            Assert.Equal(0x800F, Cald.ExtractMem(IntPtr.Zero, "m.zip other.txt", buffer, 64, ref time, ref attr, ref written));
        }

        [Fact]
        public void SetDllIndexAndNameSwitchTheArchiver()
        {
            StringBuilder command = new StringBuilder(8);
            Assert.True(Cald.SetDllIndex(1));
            // Only indexes 0 and 1 exist; the failed call leaves archiver 1 selected, as the next
            // line shows.
            Assert.False(Cald.SetDllIndex(2));
            Assert.Equal("CaldTar.dll", Cald.GetDllName());
            Cald.GetExtractCommand(command);
            Assert.Equal("x", command.ToString());
            Exec("c t.tar hello.txt");
            // A tar archive has "ustar" at byte offset 257 of its first header.
            Assert.Equal("ustar", Encoding.ASCII.GetString(File.ReadAllBytes("t.tar"), 257, 5));
            // The name matches regardless of case and returns 1; an unknown name returns 0 and
            // leaves the selection, which reads back as "CaldZip.dll".
            Assert.Equal(1, Cald.SetDllName("caldzip.DLL"));
            Assert.Equal(0, Cald.SetDllName("CaldRar.dll"));
            Assert.Equal("CaldZip.dll", Cald.GetDllName());
            Cald.GetExtractCommand(command.Clear());
            Assert.Equal("e", command.ToString());
        }

        [Fact]
        public void ConfigDialogShowsModesJustSet()
        {
            // ConfigDialog returns 1 and writes one key=value line per setting, separated by
            // Environment.NewLine.
            Cald.SetBackGroundMode(true);
            Cald.SetCursorInterval(120);
            StringBuilder buffer = new StringBuilder(CaldBase.FNAME_MAX32 + 1);
            Assert.Equal(1, Cald.ConfigDialog(IntPtr.Zero, buffer, 0));
            string[] lines = buffer.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("BackGroundMode=1", lines);
            Assert.Contains("CursorInterval=120", lines);
        }
    }
}
