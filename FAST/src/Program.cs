using System;
using System.Windows.Forms;

namespace FAST
{
    static class Program
    {
        /// <summary>
        /// The main form is FASTMain; its constructor publishes itself as FASTGlobals.MainFormCompact.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FASTMain());
        }
    }
}
