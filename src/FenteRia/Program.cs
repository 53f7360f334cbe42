/*
 * Turns on visual styles and the default text rendering before any window exists, then runs
 * FormBestViewer until it closes.
 */
using System;
using System.Windows.Forms;

namespace FenteRia
{
    static class Program
    {
        #region MAIN
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormBestViewer());
        }
        #endregion
    }
}
