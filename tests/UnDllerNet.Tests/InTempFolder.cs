using System;
using System.IO;
using System.Text;
using Archiver.Cald;
using Xunit;

// The native library keeps one selected archiver and one current folder for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnDllerNet.Tests
{
    /// <summary>
    /// Runs each test in a new temporary folder made current, holding hello.txt, with the first
    /// archiver selected.
    /// </summary>
    public abstract class InTempFolder : IDisposable
    {
        private readonly string previous = Environment.CurrentDirectory;
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected readonly CaldBase Cald = new CaldBase();

        protected InTempFolder()
        {
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            File.WriteAllText("hello.txt", "hello");
            Cald.SetDllIndex(0);
        }

        protected string Exec(string commandLine, int expected = 0)
        {
            StringBuilder output = new StringBuilder(4096);
            Assert.Equal(expected, Cald.Exec(IntPtr.Zero, commandLine, output, (uint)output.Capacity));
            return output.ToString();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(folder, true);
        }
    }
}
