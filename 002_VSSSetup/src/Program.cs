/*
 * Runs the Setup form on a single-threaded apartment thread, with visual styles, until the form
 * closes.
 */
using System;
using System.Windows.Forms;

namespace VSS_Setup
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Setup());
        }
    }
}
