/*
 * Starts the Windows Forms app and runs an UnDller form as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace UnDllerNet
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new UnDller());
        }
    }
}
