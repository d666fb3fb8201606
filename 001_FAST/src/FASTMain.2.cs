using ASCOM.DriverAccess;
using ASCOM.Utilities;
using static FAST.FASTCustomControls;
using FASTTools;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Ookii.Dialogs.WinForms;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Net.Http;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMain : Form
    {

        #region Form Controls

        #region Remote

        #region Remote Guide Star Image

        public Image RemoteGuideStarImage
        {
            // Invalidate forces a repaint so a new image object assigned to the same box is drawn
            // at once rather than on the next unrelated paint.
            set { this.pcbRemoteGuidingStar.BackgroundImage = value; pcbRemoteGuidingStar.Invalidate(); }
        }

        #endregion

        #region Remote Guide Star Flux

        public string RemoteGuideStarFlux
        {
            set { this.lblRemoteGuideStarFluxValue.Text = value; }
        }

        #endregion

        #region RemoteSessionStatus

        public string RemoteSessionStatus
        {
            // The colour test runs before the text is assigned and is a case-sensitive substring
            // match, so any status containing "NOTACTIVE" shows red and every other value,
            // including an empty string, shows green. A null value throws before the label
            // changes.
            set { lblRemoteSessionStatus.ForeColor = ((value.Contains("NOTACTIVE") ? Color.Red : Color.LimeGreen)); lblRemoteSessionStatus.Text = value; }
        }

        #endregion

        #region Remaining Images

        /// <summary>
        /// Setters here only copy text to labels; formatting is the caller's responsibility.
        /// </summary>
        public string RemoteRemainingImages
        {
            set { lblRemoteRemainingImagesValue.Text = value; }
        }

        #endregion

        #region RemoteTracking

        public string RemoteTracking
        {
            set { lblRemoteTrackingValue.Text = value; }
        }

        #endregion

        #region RemoteDECSign

        public string RemoteDECSign
        {
            set { lblRemoteDECSign.Text = value; }
        }

        #endregion

        #region RemoteFilter

        public string RemoteFilter
        {
            set { lblRemoteFilterValue.Text = value; }
        }

        #endregion

        #region RemotePierSide

        public string RemotePierSide
        {
            set { lblRemotePierSideValue.Text = value; }
        }

        #endregion

        #region RemoteExternalTemperature

        public string RemoteExternalTemperature
        {
            set { lblRemoteExternalTemperatureValue.Text = value; }
        }

        #endregion

        #endregion

        #region Cooling

        /// <summary>
        /// Exposes the control itself rather than its state, so callers can read or change its
        /// checked state and subscribe to its events directly.
        /// </summary>
        public ToolStripButton Cooling
        {
            get { return this.tsbCooling; }
        }

        #endregion

        #region Cooler Temperature

        public decimal CoolerTemperature
        {
            // NumericUpDown throws ArgumentOutOfRangeException when the value lies outside its
            // Minimum and Maximum, so callers must keep cooler temperatures within the control's
            // configured range.
            set { this.nudTemperature.Value = value; }
        }

        #endregion

        #region Focuser

        #region Focuser Position

        public Label CurrentFocuserPosition
        {
            get { return this.lblFocuserCurrentPosition; }
        }

        #endregion
        
        #region Focuser In

        public FASTPSPictureBox FocuserIn
        {
            get { return this.btnMoveLeft; }
        }

        #endregion

        #region Focuser Out

        public FASTPSPictureBox FocuserOut
        {
            get { return this.btnMoveRight; }
        }

        #endregion

        #endregion

        #region Progress Indicator

        #region Abort

        public FASTPSPictureBox Abort
        {
            get { return this.btnAbort; }
        }

        #endregion

        #region HardAbortFlag

        /// <summary>
        /// Callers read the checked state to choose how an abort is carried out.
        /// </summary>
        public CheckBox HardAbortFlag
        {
            get { return this.chkHardAbort; }
        }

        #endregion

        #region GuideStarImage

        /// <summary>
        /// Read-only and returns the image currently held by the box, which is null until one is
        /// assigned.
        /// </summary>
        public Image GuideStarImage
        {
            get { return this.pcbGuidingStar.BackgroundImage; }
        }

        #endregion

        #endregion

        #region FAST Autoguiding

        #region Start FAST Autoguiding

        public ToolStripButton StartFASTAutoguider
        {
            get { return this.tsbFASTAutoGuidingStart; }
        }

        #endregion

        #region Start FAST Autoguiding Calibration

        public ToolStripButton StartFASTAutoguiderCalibration
        {
            get { return this.tsbFASTAutoGuidingCalibration; }
        }

        #endregion

        #endregion

        #endregion
    }
}
