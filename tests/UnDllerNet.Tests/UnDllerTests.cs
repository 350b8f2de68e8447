/*
 * Drives the UnDller form through its controls, found by their designer names, in the temporary
 * folder InTempFolder prepares. One test adds two files with Exec, lists them, lists an empty
 * path, switches to the second archiver and reads its configuration text.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace UnDllerNet.Tests
{
    public class UnDllerTests : InTempFolder
    {
        /// <summary>
        /// Searches nested controls and takes the first match; a missing name throws because the
        /// result array is empty.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void WindowAddsListsAndSwitchesArchivers()
        {
            File.WriteAllText("world.txt", "world");
            using (UnDller form = new UnDller())
            {
                // Show raises Load, which fills the drop-down and selects archiver 0 before the
                // buttons are clicked.
                form.Show();
                TextBox output = Find<TextBox>(form, "textBoxOutput");
                Find<TextBox>(form, "textBoxCommand").Text = "a t.zip hello.txt world.txt";
                Find<Button>(form, "buttonExec").PerformClick();
                Assert.EndsWith("Return: 0x0", output.Text);
                Find<TextBox>(form, "textBoxArchive").Text = "t.zip";
                Find<Button>(form, "buttonList").PerformClick();
                Assert.Contains("2 file(s)", output.Text);
                Assert.Contains("hello.txt", output.Text);
                Assert.Contains("world.txt", output.Text);
                // An empty path fails CheckArchive, so List shows the "is not an archive" message
                // instead of a listing.
                Find<TextBox>(form, "textBoxArchive").Text = "";
                Find<Button>(form, "buttonList").PerformClick();
                Assert.Contains("is not an archive", output.Text);

                // Setting the index raises SelectedIndexChanged, switching the library to the
                // second archiver and updating the title.
                Find<ComboBox>(form, "comboBoxDll").SelectedIndex = 1;
                Assert.Equal("CaldTar.dll 105.1", form.Text);
                Find<Button>(form, "buttonConfig").PerformClick();
                Assert.Contains("DllName=CaldTar.dll", output.Lines);
            }
        }
    }
}
