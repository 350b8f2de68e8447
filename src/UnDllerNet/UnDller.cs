/*
 * A Windows Forms front end for the CaldBase archiver library. On load it fills the drop-down with
 * each archiver the library reports, stepping SetDllIndex until it answers false. Picking an entry
 * switches the library's current archiver and puts its name and version in the title. Exec hands
 * the command line to the selected archiver and shows its output and return code. Config shows the
 * text the configuration call writes. List checks the path, counts entries, then opens the
 * archive, walks it with FindFirst/FindNext through the shared SubInfo field, and closes the
 * handle. Every handler goes through one CaldBase instance, so the drop-down choice applies to
 * every button.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Archiver.Cald;

namespace UnDllerNet
{
    public partial class UnDller : Form
    {
        /// <summary>
        /// Capacity of the buffer that receives the output of a command line.
        /// </summary>
        private const int OutputSize = 65536;

        /// <summary>
        /// Shared by all handlers, so the archiver chosen with SetDllIndex stays in force for later
        /// Exec, Config and List clicks.
        /// </summary>
        private CaldBase cald = new CaldBase();

        public UnDller()
        {
            InitializeComponent();
        }

        private void UnDller_Load(object sender, EventArgs e)
        {
            // The library answers false past the last archiver it knows.
            for (int i = 0; cald.SetDllIndex(i); i++)
            {
                comboBoxDll.Items.Add(cald.GetDllName());
            }
            if (comboBoxDll.Items.Count > 0)
            {
                // Setting SelectedIndex raises SelectedIndexChanged, which selects archiver 0 and
                // sets the title; with no archivers the title stays "UnDller".
                comboBoxDll.SelectedIndex = 0;
            }
        }

        private void comboBoxDll_SelectedIndexChanged(object sender, EventArgs e)
        {
            cald.SetDllIndex(comboBoxDll.SelectedIndex);
            // For the second archiver the tests expect the title "CaldTar.dll 105.1": version 105,
            // subversion 1.
            this.Text = String.Format("{0} {1}.{2}", cald.GetDllName(), cald.GetVersion(), cald.GetSubVersion());
        }

        private void buttonExec_Click(object sender, EventArgs e)
        {
            StringBuilder output = new StringBuilder(OutputSize);
            // The capacity tells the library how much room the output buffer has; a nonzero return
            // is an error code, such as 0x800D for adding a missing file.
            int ret = cald.Exec(this.Handle, textBoxCommand.Text, output, (UInt32)output.Capacity);
            // The return code is appended straight after the output with no separator, so a
            // successful run ends with "Return: 0x0".
            textBoxOutput.Text = output.ToString() + String.Format("Return: 0x{0:X}", ret);
        }

        private void buttonConfig_Click(object sender, EventArgs e)
        {
            StringBuilder buffer = new StringBuilder(CaldBase.FNAME_MAX32 + 1);
            cald.ConfigDialog(this.Handle, buffer, 0);
            textBoxOutput.Text = buffer.ToString();
        }

        private void buttonList_Click(object sender, EventArgs e)
        {
            string path = textBoxArchive.Text;
            // An empty or non-archive path stops here with a message, before any handle is opened.
            if (!cald.CheckArchive(path, 0))
            {
                textBoxOutput.Text = String.Format("\"{0}\" is not an archive.", path);
                return;
            }
            StringBuilder text = new StringBuilder();
            text.AppendLine(String.Format("{0} file(s)", cald.GetFileCount(path)));
            IntPtr harc = cald.OpenArchive(this.Handle, path, 0);
            // Both calls fill cald.SubInfo through ref and answer -1 once no entry is left; the
            // pattern "*" takes every entry.
            for (int ret = cald.FindFirst(harc, "*", ref cald.SubInfo); ret != -1; ret = cald.FindNext(harc, ref cald.SubInfo))
            {
                // Seconds are stored halved, so a low time field of 7 shows as 14.
                CaldBase.INDIVIDUALINFO info = cald.SubInfo;
                // wDate and wTime hold the date and time in MS-DOS form.
                text.AppendLine(String.Format("{0,-24} {1,10} {2,10} {3,4} {4:0000}/{5:00}/{6:00} {7:00}:{8:00}:{9:00} {10:X8} {11}",
                    info.szFileName, info.dwOriginalSize, info.dwCompressedSize, info.wRatio,
                    (info.wDate >> 9) + 1980, (info.wDate >> 5) & 0x0F, info.wDate & 0x1F,
                    info.wTime >> 11, (info.wTime >> 5) & 0x3F, (info.wTime & 0x1F) * 2,
                    info.dwCRC, info.szMode));
            }
            // The totals are read from the open handle, so this must come before CloseArchive.
            text.AppendLine(String.Format("{0,-24} {1,10} {2,10} {3,4}", "Total",
                cald.GetArcOriginalSize(harc), cald.GetArcCompressedSize(harc), cald.GetArcRatio(harc)));
            cald.CloseArchive(harc);
            textBoxOutput.Text = text.ToString();
        }
    }
}
