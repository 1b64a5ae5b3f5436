/*
 * Starts the editor in a single-threaded apartment with visual styles and a handler that shows
 * exceptions thrown on the UI thread, and opens SKIN_APPLICATION from beside the editor's assembly
 * when that file exists.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DaldeRix.SkinEditor
{
    internal static class Program
    {
        /// <summary>
        /// The skinnable application the editor is shipped beside; it is opened at start.
        /// </summary>
        private const string SKIN_APPLICATION = "SkinApp.exe";

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // With this handler attached, an exception thrown in a Windows Forms event is shown by
            // MainForm.ShowException and the message loop keeps running.
            Application.ThreadException += delegate (object sender, System.Threading.ThreadExceptionEventArgs e) { MainForm.ShowException(e.Exception); };
            Application.Run(CreateMainForm());
        }

        internal static MainForm CreateMainForm()
        {
            MainForm mainForm = new MainForm();
            mainForm.MultyMode = true;
            // Resolved beside the assembly, not in the current directory; a missing file leaves
            // DefaultSkinAppInfo unset.
            string application = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), SKIN_APPLICATION);
            if (File.Exists(application))
                mainForm.DefaultSkinAppInfo = SkinAppInfo.Create(application);
            return mainForm;
        }
    }
}
