using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static FAST.FASTGlobals;
using StarProfile = FASTTools.Tools.PlateSolve.ImageHandler.StarProfile;

namespace FAST
{
    /// <summary>
    /// Fields and helpers used by the other FASTMain files and declared nowhere else.
    /// </summary>
    public partial class FASTMain : Form
    {
        private List<StarProfile> _starprofile = new();
        private static List<ControlData> _controls = new();
        private List<FASTSession.FWHMMeasuresClass> _fwhm = new();

        /// <summary>
        /// Starts PHD2 (PHD2Folder holds its exe) unless already running and connects to its
        /// server on the local machine (PHD2's port 4400); a second click drops the connection.
        /// </summary>
        private void btnLaunchPHD2_Click(object sender, EventArgs e)
        {
            if (tsbConnectPHD2.ForeColor == ConnectedColor)
            {
                PHD2.PHD2Object = new FASTPHD2.PHD2();
                tsbConnectPHD2.ForeColor = DisconnectedColor;
                return;
            }
            writelog("> Launching PHD2...");
            Cursor = Cursors.WaitCursor;
            PHD2.PHD2Object = new FASTPHD2.PHD2("localhost", 4400, PHD2.PHD2Folder);
            if (PHD2.PHD2Object.LaunchPHD2())
            {
                writelog("OK", true);
                tsbConnectPHD2.ForeColor = ConnectedColor;
            }
            else writelog("Failed --> " + PHD2.PHD2Object.ErrorMessage, true);
            Cursor = Cursors.Default;
        }
    }
}
