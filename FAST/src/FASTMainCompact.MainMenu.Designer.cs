using ASCOM.DriverAccess;
using ASCOM.Utilities;
using ASCOM.Utilities.Exceptions;
using FAST.FASTSettings;
using FormsTimer = System.Windows.Forms.Timer;     //it is necessary because the .NET Framework class libraries define a type called "Timer" in the System.Windows.Forms namespace and another class called "Timer" in the System.Timers namespace
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using ProgressBars.Basic;
using Recognition.FITSUtilities;
using Recognition.MathUtilities;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.XPath;
using Telegram.Bot.Types;
using ASCOM;
using System.Text.RegularExpressions;
using E = System.Linq.Expressions;

namespace FAST
{
    public partial class FASTMainCompact : System.Windows.Forms.Form
    {
        #region Private designer
        
        /// <summary>
        /// Creates every control and suspends layout before setting any property. The remaining
        /// setup runs in InitializeComponentPart2 to Part5, called last so that every control field
        /// already exists.
        /// </summary>
        private void InitializeComponent()     //the content of this function is called by the constructor FASTMainCompact()
        {
            components = new System.ComponentModel.Container();
            cmsChangeLogDetails = new System.Windows.Forms.ContextMenuStrip(components);
            tsmShowLogWithTimestampToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            tsmShowLogWithoutTimestampToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            tmrCurrentCoordinates = new System.Windows.Forms.Timer(components);
            btnAutoFocus = new FASTCustomControls.FASTPSButton();
            btnConnectDome = new FASTCustomControls.FASTPSButton();
            btnConnectFocuser = new FASTCustomControls.FASTPSButton();
            btnConnectMount = new FASTCustomControls.FASTPSButton();
            btnCapture = new FASTCustomControls.FASTPSButton();
            btnConnectPHD2 = new FASTCustomControls.FASTPSButton();
            btnCooling = new FASTCustomControls.FASTPSButton();
            btnConnectCamera = new FASTCustomControls.FASTPSButton();
            btnConnectFilterWheel = new FASTCustomControls.FASTPSButton();
            btnConnect = new FASTCustomControls.FASTPSButton();
            btnExecuteMultiSession = new FASTCustomControls.FASTPSButton();
            btnMultiSession = new FASTCustomControls.FASTPSButton();
            btnVCurve = new FASTCustomControls.FASTPSButton();
            btnExecuteSession = new FASTCustomControls.FASTPSButton();
            btnWarmingUp = new FASTCustomControls.FASTPSButton();
            btnFASTAutoGuidingCalibration = new FASTCustomControls.FASTPSButton();
            btnFASTAutoGuidingStart = new FASTCustomControls.FASTPSButton();
            btnParkMount = new FASTCustomControls.FASTPSButton();
            btnASTAPAstrometry = new FASTCustomControls.FASTPSButton();
            btnEnableDisableConnectionToClient = new FASTCustomControls.FASTPSButton();
            btnSaveSettings = new FASTCustomControls.FASTPSButton();
            btnUploadSettings = new FASTCustomControls.FASTPSButton();
            btnSetNewParkPosition = new FASTCustomControls.FASTPSButton();
            lblTitle = new FASTCustomControls.FASTLabel();
            lblPierSide = new FASTCustomControls.FASTLabel();
            clnFilterID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            clnFilterName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            clnClearFilter = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            pcbIcon = new FASTCustomControls.FASTPSPictureBox();
            pnlMainMenu = new System.Windows.Forms.Panel();
            btnTest = new FASTCustomControls.FASTPSButton();
            btnClose = new FASTCustomControls.FASTPSButton();
            btnSettings = new FASTCustomControls.FASTPSButton();
            btnScripting = new FASTCustomControls.FASTPSButton();
            btnFocusHelper = new FASTCustomControls.FASTPSButton();
            btnMosaicBuilder = new FASTCustomControls.FASTPSButton();
            btnFITPreview = new FASTCustomControls.FASTPSButton();
            btnPlateSolve = new FASTCustomControls.FASTPSButton();
            btnSession = new FASTCustomControls.FASTPSButton();
            btnMain = new FASTCustomControls.FASTPSButton();
            pnlMain = new System.Windows.Forms.Panel();
            btnGetMoonCoordinates = new FASTCustomControls.FASTPSButton();
            btnStopMultiSession = new FASTCustomControls.FASTPSButton();
            btnShowSolvedImage = new FASTCustomControls.FASTPSButton();
            btnForceSync = new FASTCustomControls.FASTPSButton();
            chkReadConnectionsFromFile = new System.Windows.Forms.CheckBox();
            grbRunningThreads = new FASTCustomControls.FASTGroupBox();
            lblFASTAutoGuiding = new FASTCustomControls.FASTLabel();
            pcbFASTAutoGuiding = new FASTCustomControls.FASTPSPictureBox();
            pcbImageAnalysis = new FASTCustomControls.FASTPSPictureBox();
            lblImageAnalysis = new FASTCustomControls.FASTLabel();
            pcbCoolingThread = new FASTCustomControls.FASTPSPictureBox();
            pcbTelegram = new FASTCustomControls.FASTPSPictureBox();
            pcbWarmingThread = new FASTCustomControls.FASTPSPictureBox();
            pcbSlewingThread = new FASTCustomControls.FASTPSPictureBox();
            pcbCheckPierSideThread = new FASTCustomControls.FASTPSPictureBox();
            pcbReadTemperatureThread = new FASTCustomControls.FASTPSPictureBox();
            pcbCapturingThread = new FASTCustomControls.FASTPSPictureBox();
            pcbManualExposureThread = new FASTCustomControls.FASTPSPictureBox();
            pcbCheckForAINetworkStatus = new FASTCustomControls.FASTPSPictureBox();
            pcbSessionThread = new FASTCustomControls.FASTPSPictureBox();
            pcbCheckMeridianFlipThread = new FASTCustomControls.FASTPSPictureBox();
            pcbCheckForHang = new FASTCustomControls.FASTPSPictureBox();
            pcbReadGuideStatusThread = new FASTCustomControls.FASTPSPictureBox();
            lblCheckForAINetworkStatus = new FASTCustomControls.FASTLabel();
            lblCheckForHang = new FASTCustomControls.FASTLabel();
            lblTelegram = new FASTCustomControls.FASTLabel();
            lblWarmingThread = new FASTCustomControls.FASTLabel();
            lblCoolingThread = new FASTCustomControls.FASTLabel();
            lblCheckPierSideThread = new FASTCustomControls.FASTLabel();
            lblReadTemperatureThread = new FASTCustomControls.FASTLabel();
            lblSlewingThread = new FASTCustomControls.FASTLabel();
            lblManualExposureThread = new FASTCustomControls.FASTLabel();
            lblCapturingThread = new FASTCustomControls.FASTLabel();
            lblCheckMeridianFlipThread = new FASTCustomControls.FASTLabel();
            lblReadGuideStatusThread = new FASTCustomControls.FASTLabel();
            lblSessionThread = new FASTCustomControls.FASTLabel();
            pcbAltitude = new FASTCustomControls.FASTPSPictureBox();
            lblAltitude0 = new FASTCustomControls.FASTLabel();
            lsbLog = new FASTCustomControls.FASTListBox();
            lblAltitude12 = new FASTCustomControls.FASTLabel();
            lblDummy3 = new FASTCustomControls.FASTLabel();
            lblAltitude24 = new FASTCustomControls.FASTLabel();
            ddcTimeToNextFLipCheck = new Owf.Controls.DigitalDisplayControl();
            lblAltitude6 = new FASTCustomControls.FASTLabel();
            lblTimeToNextFlipCheck = new FASTCustomControls.FASTLabel();
            lblAltitude18 = new FASTCustomControls.FASTLabel();
            lblOSCoolerUsage = new FASTCustomControls.FASTLabel();
            lblAltitude45deg = new FASTCustomControls.FASTLabel();
            ddcOSCoolerUsage = new Owf.Controls.DigitalDisplayControl();
            lblAltitude90deg = new FASTCustomControls.FASTLabel();
            lblOSCoolerUsagePerc = new FASTCustomControls.FASTLabel();
            lblAltitude0deg = new FASTCustomControls.FASTLabel();
            lblOSTemperature = new FASTCustomControls.FASTLabel();
            ddcOSTemperature = new Owf.Controls.DigitalDisplayControl();
            lblOSTemperatureSign = new FASTCustomControls.FASTLabel();
            lblOSDegreeSign = new FASTCustomControls.FASTLabel();
            lblLocaTime = new FASTCustomControls.FASTLabel();
            ddcCurrentTime = new Owf.Controls.DigitalDisplayControl();
            lblTTT = new FASTCustomControls.FASTLabel();
            ddcTTT = new Owf.Controls.DigitalDisplayControl();
            lblCPUUsageLabel = new FASTCustomControls.FASTLabel();
            lblCPUUsageValue = new FASTCustomControls.FASTLabel();
            lblMemoryUsageLabel = new FASTCustomControls.FASTLabel();
            lblMemoryUsageValue = new FASTCustomControls.FASTLabel();
            lblLST = new FASTCustomControls.FASTLabel();
            ddcLST = new Owf.Controls.DigitalDisplayControl();
            chkTTTFromTarget = new System.Windows.Forms.CheckBox();
            fastpsPictureBox3 = new FASTCustomControls.FASTPSPictureBox();
            fastpsPictureBox6 = new FASTCustomControls.FASTPSPictureBox();
            lblDECSign = new FASTCustomControls.FASTLabel();
            pcbSlewing = new FASTCustomControls.FASTPSPictureBox();
            lblLatitudeDirection = new FASTCustomControls.FASTLabel();
            pcbTrackingStatus = new FASTCustomControls.FASTPSPictureBox();
            lblLongitudeDirection = new FASTCustomControls.FASTLabel();
            ddcLatitude = new Owf.Controls.DigitalDisplayControl();
            ddcLongitude = new Owf.Controls.DigitalDisplayControl();
            lblLatitude = new FASTCustomControls.FASTLabel();
            lblLongitude = new FASTCustomControls.FASTLabel();
            ddcCurrentDEC = new Owf.Controls.DigitalDisplayControl();
            lblSlewing = new FASTCustomControls.FASTLabel();
            lblCurrentAltitude = new FASTCustomControls.FASTLabel();
            lblTrackingStatus = new FASTCustomControls.FASTLabel();
            ddcCurrentAltitude = new Owf.Controls.DigitalDisplayControl();
            fastpsPictureBox7 = new FASTCustomControls.FASTPSPictureBox();
            lblCurrentDEC = new FASTCustomControls.FASTLabel();
            lblCurrentRA = new FASTCustomControls.FASTLabel();
            ddcCurrentRA = new Owf.Controls.DigitalDisplayControl();
            fastpsPictureBox1 = new FASTCustomControls.FASTPSPictureBox();
            pcbGuidingStar = new FASTCustomControls.FASTPSPictureBox();
            grbDeviceStatus = new FASTCustomControls.FASTGroupBox();
            pcbPHD2Status = new FASTCustomControls.FASTPSPictureBox();
            lblPHD2GuideStatus = new FASTCustomControls.FASTLabel();
            pcbFilterWheelStatus = new FASTCustomControls.FASTPSPictureBox();
            lblFilterWheelStatus = new FASTCustomControls.FASTLabel();
            pcbFocuserStatus = new FASTCustomControls.FASTPSPictureBox();
            lblFocuserStatus = new FASTCustomControls.FASTLabel();
            pcbMountStatus = new FASTCustomControls.FASTPSPictureBox();
            lblMountStatus = new FASTCustomControls.FASTLabel();
            pcbCameraStatus = new FASTCustomControls.FASTPSPictureBox();
            lblCameraStatus = new FASTCustomControls.FASTLabel();
            grbCameraControl = new FASTCustomControls.FASTGroupBox();
            bpbCoolingStatus = new ProgressBars.Basic.BasicProgressBar();
            cmbOSFrameType = new System.Windows.Forms.ComboBox();
            cmbOSFilter = new System.Windows.Forms.ComboBox();
            lblGain = new FASTCustomControls.FASTLabel();
            nudGain = new FASTCustomControls.FASTNumericUpDown();
            lblCameraTemp = new FASTCustomControls.FASTLabel();
            pcbStopManualExposure = new FASTCustomControls.FASTPSPictureBox();
            lblManualExpBinning = new FASTCustomControls.FASTLabel();
            nudBinning = new System.Windows.Forms.NumericUpDown();
            nudOSFrameNumber = new System.Windows.Forms.NumericUpDown();
            lblOSFrameNumber = new FASTCustomControls.FASTLabel();
            lblOSFrameType = new FASTCustomControls.FASTLabel();
            lblOSExposureStatus = new FASTCustomControls.FASTLabel();
            nudTemperature = new System.Windows.Forms.NumericUpDown();
            lblOSFilter = new FASTCustomControls.FASTLabel();
            lblOSExposure = new FASTCustomControls.FASTLabel();
            nudOSExposure = new System.Windows.Forms.NumericUpDown();
            grbFocusField = new FASTCustomControls.FASTGroupBox();
            txtDECFocusMM = new FASTCustomControls.FASTTextBox();
            txtDECFocusSS = new FASTCustomControls.FASTTextBox();
            txtRAFocusMM = new FASTCustomControls.FASTTextBox();
            txtRAFocusSS = new FASTCustomControls.FASTTextBox();
            lblSeparator8 = new FASTCustomControls.FASTLabel();
            lblSeparator7 = new FASTCustomControls.FASTLabel();
            txtDECFocusSign = new FASTCustomControls.FASTLabel();
            lblSeparator6 = new FASTCustomControls.FASTLabel();
            txtDECFocusDeg = new FASTCustomControls.FASTTextBox();
            lblSeparator5 = new FASTCustomControls.FASTLabel();
            txtRAFocusDeg = new FASTCustomControls.FASTTextBox();
            txtDECFocusDD = new FASTCustomControls.FASTTextBox();
            txtRAFocusHH = new FASTCustomControls.FASTTextBox();
            pcbCatalogueFocus = new FASTCustomControls.FASTPSPictureBox();
            pcbSlewToFocus = new FASTCustomControls.FASTPSPictureBox();
            chkUseRadiusForHipparcosSearch = new System.Windows.Forms.CheckBox();
            btnFocusGetFromASCOM = new FASTCustomControls.FASTPSPictureBox();
            lblFocusDeclination = new FASTCustomControls.FASTLabel();
            lblFocusRightAscension = new FASTCustomControls.FASTLabel();
            grbTarget = new FASTCustomControls.FASTGroupBox();
            txtDECTargetMM = new FASTCustomControls.FASTTextBox();
            txtDECTargetSS = new FASTCustomControls.FASTTextBox();
            lblSeparator4 = new FASTCustomControls.FASTLabel();
            lblSeparator3 = new FASTCustomControls.FASTLabel();
            txtRATargetSS = new FASTCustomControls.FASTTextBox();
            lblSeparator2 = new FASTCustomControls.FASTLabel();
            txtRATargetMM = new FASTCustomControls.FASTTextBox();
            lblSeparator1 = new FASTCustomControls.FASTLabel();
            txtDECTargetSign = new FASTCustomControls.FASTLabel();
            txtDECTargetDeg = new FASTCustomControls.FASTTextBox();
            txtRATargetDeg = new FASTCustomControls.FASTTextBox();
            txtDECTargetDD = new FASTCustomControls.FASTTextBox();
            txtRATargetHH = new FASTCustomControls.FASTTextBox();
            lblFocusTransitTime = new FASTCustomControls.FASTLabel();
            btnTargetGetFromPS = new FASTCustomControls.FASTPSPictureBox();
            pcbSlewToTarget = new FASTCustomControls.FASTPSPictureBox();
            btnTargetGetFromASCOM = new FASTCustomControls.FASTPSPictureBox();
            lblTargetDeclination = new FASTCustomControls.FASTLabel();
            lblTargetRightAscension = new FASTCustomControls.FASTLabel();
            grbSession = new FASTCustomControls.FASTGroupBox();
            btnLoadSession = new FASTCustomControls.FASTPSButton();
            btnSaveSession = new FASTCustomControls.FASTPSButton();
            pcbRunActions = new FASTCustomControls.FASTPSPictureBox();
            pcbExpandActionGrid = new FASTCustomControls.FASTPSButton();
            chkHardAbort = new System.Windows.Forms.CheckBox();
            pcbShowCurrentSessionProgress = new FASTCustomControls.FASTPSPictureBox();
            btnManualFocus = new FASTCustomControls.FASTPSPictureBox();
            btnAbort = new FASTCustomControls.FASTPSPictureBox();
            pcbFindInSimbaAndComputeTransitTime = new FASTCustomControls.FASTPSPictureBox();
            txtSIMBADObjectName = new FASTCustomControls.FASTTextBox();
            pcbFASTExpandedTargetData = new FASTCustomControls.FASTPSPictureBox();
            pcbSIMBADSearch = new FASTCustomControls.FASTPSPictureBox();
            btnPause = new FASTCustomControls.FASTPSPictureBox();
            dgvSession = new System.Windows.Forms.DataGridView();
            clnID = new System.Windows.Forms.DataGridViewImageColumn();
            clnActionType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            clnExposureTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            clnFrameNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            clnFrameType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            clnFilter = new System.Windows.Forms.DataGridViewComboBoxColumn();
            clnSensorTemp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            clnDone = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            clnBinning = new System.Windows.Forms.DataGridViewTextBoxColumn();
            clnDithering = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            txtSessionName = new FASTCustomControls.FASTTextBox();
            lblSessionName = new FASTCustomControls.FASTLabel();
            txtSessionPath = new FASTCustomControls.FASTTextBox();
            lblSessionPath = new FASTCustomControls.FASTLabel();
            lblKernelSize = new FASTCustomControls.FASTLabel();
            pcbGuideGraph = new FASTCustomControls.FASTPSPictureBox();
            pcbGGYScaleZoomIn = new FASTCustomControls.FASTPSPictureBox();
            pcbGGYScaleZoomOut = new FASTCustomControls.FASTPSPictureBox();
            pcbActivatePHD2Graph = new FASTCustomControls.FASTPSPictureBox();
            pcbSessionRealTimeFOV = new FASTCustomControls.FASTPSPictureBox();
            lblSessionRealTimeFOV = new FASTCustomControls.FASTLabel();
            lblNoRealTimeFOVAvailable = new FASTCustomControls.FASTLabel();
            lblPierSideNew = new FASTCustomControls.FASTLabel();
            pcbShowFWHMGraph = new FASTCustomControls.FASTPSPictureBox();
            pcbShowSolvedImage = new FASTCustomControls.FASTPSPictureBox();
            bpbRealTimeFOV = new ProgressBars.Basic.BasicProgressBar();
            pcbSessionRealTimeFOVZoomIn = new FASTCustomControls.FASTPSPictureBox();
            pcbSessionRealTimeFOVZoomOut = new FASTCustomControls.FASTPSPictureBox();
            lsbFASTAutoGuidingLog = new System.Windows.Forms.ListBox();
            grbAutofocus = new FASTCustomControls.FASTGroupBox();
            lblLastAutofocusHFDValue = new FASTCustomControls.FASTLabel();
            lblLastAutofocusHFD = new FASTCustomControls.FASTLabel();
            lblFocuserType = new FASTCustomControls.FASTLabel();
            pcbMoveInsideDefocusArea = new FASTCustomControls.FASTPSPictureBox();
            pcbAutoFindFocusStar = new FASTCustomControls.FASTPSPictureBox();
            pcbStopAutofocus = new FASTCustomControls.FASTPSPictureBox();
            pcbStarProfile = new FASTCustomControls.FASTPSPictureBox();
            pcbFocuseStar = new FASTCustomControls.FASTPSPictureBox();
            txtManualMoveStep = new FASTCustomControls.FASTTextBox();
            btnMoveRight = new FASTCustomControls.FASTPSPictureBox();
            btnMoveLeft = new FASTCustomControls.FASTPSPictureBox();
            pcbVCurve = new FASTCustomControls.FASTPSPictureBox();
            fastpsPictureBox5 = new FASTCustomControls.FASTPSPictureBox();
            lblRMSRA = new FASTCustomControls.FASTLabel();
            lblRMSDEC = new FASTCustomControls.FASTLabel();
            lblRMSRAValue = new FASTCustomControls.FASTLabel();
            lblRMSDECValue = new FASTCustomControls.FASTLabel();
            lblGuideStarFlux = new FASTCustomControls.FASTLabel();
            lblGuideStarFluxValue = new FASTCustomControls.FASTLabel();
            lblExternalTemperature = new FASTCustomControls.FASTLabel();
            lblFocuserCurrentPosition = new FASTCustomControls.FASTLabel();
            txtFocuserCurrentPosition = new FASTCustomControls.FASTLabel();
            lblExtDegreeSign = new FASTCustomControls.FASTLabel();
            lblExtTemperatureSign = new FASTCustomControls.FASTLabel();
            ddcExtTemperature = new Owf.Controls.DigitalDisplayControl();
            pcbSessionGeneralData = new FASTCustomControls.FASTPSPictureBox();
            lblCurrentExposureTTC = new FASTCustomControls.FASTLabel();
            ddcCurrentExposureTTC = new Owf.Controls.DigitalDisplayControl();
            lblTotaImageCounter = new FASTCustomControls.FASTLabel();
            ddcTotalImageCounter = new Owf.Controls.DigitalDisplayControl();
            lblImageCounter = new FASTCustomControls.FASTLabel();
            ddcImageCounter = new Owf.Controls.DigitalDisplayControl();
            bpbCurrentExposure = new ProgressBars.Basic.BasicProgressBar();
            lblCurrentFilter = new FASTCustomControls.FASTLabel();
            lblLastFWHM = new FASTCustomControls.FASTLabel();
            lblLastFWHMValue = new FASTCustomControls.FASTLabel();
            pnlSession = new System.Windows.Forms.Panel();
            cmsChangeLogDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pcbIcon).BeginInit();
            pnlMainMenu.SuspendLayout();
            pnlMain.SuspendLayout();
            grbRunningThreads.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pcbFASTAutoGuiding).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbImageAnalysis).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbCoolingThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbTelegram).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbWarmingThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSlewingThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbCheckPierSideThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbReadTemperatureThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbCapturingThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbManualExposureThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbCheckForAINetworkStatus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSessionThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbCheckMeridianFlipThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbCheckForHang).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbReadGuideStatusThread).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbAltitude).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fastpsPictureBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fastpsPictureBox6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSlewing).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbTrackingStatus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fastpsPictureBox7).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fastpsPictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbGuidingStar).BeginInit();
            grbDeviceStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pcbPHD2Status).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbFilterWheelStatus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbFocuserStatus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbMountStatus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbCameraStatus).BeginInit();
            grbCameraControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudGain).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbStopManualExposure).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudBinning).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudOSFrameNumber).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudTemperature).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudOSExposure).BeginInit();
            grbFocusField.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pcbCatalogueFocus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSlewToFocus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnFocusGetFromASCOM).BeginInit();
            grbTarget.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)btnTargetGetFromPS).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSlewToTarget).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnTargetGetFromASCOM).BeginInit();
            grbSession.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pcbRunActions).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbShowCurrentSessionProgress).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnManualFocus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnAbort).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbFindInSimbaAndComputeTransitTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbFASTExpandedTargetData).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSIMBADSearch).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnPause).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvSession).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbGuideGraph).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbGGYScaleZoomIn).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbGGYScaleZoomOut).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbActivatePHD2Graph).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSessionRealTimeFOV).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbShowFWHMGraph).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbShowSolvedImage).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSessionRealTimeFOVZoomIn).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSessionRealTimeFOVZoomOut).BeginInit();
            grbAutofocus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pcbMoveInsideDefocusArea).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbAutoFindFocusStar).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbStopAutofocus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbStarProfile).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbFocuseStar).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnMoveRight).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnMoveLeft).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbVCurve).BeginInit();
            ((System.ComponentModel.ISupportInitialize)fastpsPictureBox5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pcbSessionGeneralData).BeginInit();
            pnlSession.SuspendLayout();
            SuspendLayout();
            // 
            // cmsChangeLogDetails
            // 
            cmsChangeLogDetails.ImageScalingSize = new System.Drawing.Size(20, 20);
            cmsChangeLogDetails.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsmShowLogWithTimestampToolStripMenuItem, tsmShowLogWithoutTimestampToolStripMenuItem });
            cmsChangeLogDetails.Name = "cmsChangeLogDetails";
            cmsChangeLogDetails.Size = new System.Drawing.Size(229, 48);
            // 
            // tsmShowLogWithTimestampToolStripMenuItem
            // 
            tsmShowLogWithTimestampToolStripMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tsmShowLogWithTimestampToolStripMenuItem.Name = "tsmShowLogWithTimestampToolStripMenuItem";
            tsmShowLogWithTimestampToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            tsmShowLogWithTimestampToolStripMenuItem.Text = "Show log with timestamp";
            tsmShowLogWithTimestampToolStripMenuItem.Click += TsmShowLogWithTimestampToolStripMenuItem_Click;
            // 
            // tsmShowLogWithoutTimestampToolStripMenuItem
            // 
            tsmShowLogWithoutTimestampToolStripMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tsmShowLogWithoutTimestampToolStripMenuItem.Name = "tsmShowLogWithoutTimestampToolStripMenuItem";
            tsmShowLogWithoutTimestampToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            tsmShowLogWithoutTimestampToolStripMenuItem.Text = "Show log without timestamp";
            tsmShowLogWithoutTimestampToolStripMenuItem.Click += TsmShowLogWithoutTimestampToolStripMenuItem_Click;
            // 
            // tmrCurrentCoordinates
            // 
            tmrCurrentCoordinates.Enabled = true;
            tmrCurrentCoordinates.Interval = 2500;
            tmrCurrentCoordinates.Tick += tmrCurrentCoordinates_Tick;
            // 
            // btnAutoFocus
            // 
            btnAutoFocus.CustomTextRendering = false;
            btnAutoFocus.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnAutoFocus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnAutoFocus.Image = (System.Drawing.Image)FAST.Properties.Resources.star;
            btnAutoFocus.Location = new System.Drawing.Point(636, 436);
            btnAutoFocus.Name = "btnAutoFocus";
            btnAutoFocus.SilentClick = false;
            btnAutoFocus.Size = new System.Drawing.Size(23, 23);
            btnAutoFocus.TabIndex = 0;
            btnAutoFocus.Tooltip = "Perform autofocus";
            btnAutoFocus.Click += btnAutoFocus_Click;
            // 
            // btnConnectDome
            // 
            btnConnectDome.CustomTextRendering = false;
            btnConnectDome.Location = new System.Drawing.Point(0, 0);
            btnConnectDome.Name = "btnConnectDome";
            btnConnectDome.SilentClick = false;
            btnConnectDome.Size = new System.Drawing.Size(75, 23);
            btnConnectDome.TabIndex = 0;
            btnConnectDome.Tooltip = null;
            // 
            // btnConnectFocuser
            // 
            btnConnectFocuser.BackColor = System.Drawing.Color.Maroon;
            btnConnectFocuser.CustomTextRendering = false;
            btnConnectFocuser.FlatAppearance.BorderSize = 0;
            btnConnectFocuser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnConnectFocuser.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Bold);
            btnConnectFocuser.ForeColor = System.Drawing.Color.Moccasin;
            btnConnectFocuser.Location = new System.Drawing.Point(714, 330);
            btnConnectFocuser.Name = "btnConnectFocuser";
            btnConnectFocuser.SilentClick = false;
            btnConnectFocuser.Size = new System.Drawing.Size(23, 23);
            btnConnectFocuser.TabIndex = 0;
            btnConnectFocuser.Text = "F";
            btnConnectFocuser.Tooltip = "Connect Focuser";
            btnConnectFocuser.UseVisualStyleBackColor = false;
            btnConnectFocuser.Click += btnConnectFocuser_Click;
            // 
            // btnConnectMount
            // 
            btnConnectMount.BackColor = System.Drawing.Color.Maroon;
            btnConnectMount.CustomTextRendering = false;
            btnConnectMount.FlatAppearance.BorderSize = 0;
            btnConnectMount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnConnectMount.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnConnectMount.ForeColor = System.Drawing.Color.Moccasin;
            btnConnectMount.Location = new System.Drawing.Point(636, 330);
            btnConnectMount.Name = "btnConnectMount";
            btnConnectMount.SilentClick = false;
            btnConnectMount.Size = new System.Drawing.Size(23, 23);
            btnConnectMount.TabIndex = 0;
            btnConnectMount.Text = "M";
            btnConnectMount.Tooltip = "Connect Mount";
            btnConnectMount.UseVisualStyleBackColor = false;
            btnConnectMount.Click += btnConnectMount_Click;
            // 
            // btnCapture
            // 
            btnCapture.CustomTextRendering = false;
            btnCapture.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCapture.Image = (System.Drawing.Image)FAST.Properties.Resources.camera2;
            btnCapture.Location = new System.Drawing.Point(636, 410);
            btnCapture.Name = "btnCapture";
            btnCapture.SilentClick = false;
            btnCapture.Size = new System.Drawing.Size(23, 23);
            btnCapture.TabIndex = 0;
            btnCapture.Tooltip = "Capture";
            btnCapture.Click += btnCapture_Click;
            // 
            // btnConnectPHD2
            // 
            btnConnectPHD2.BackColor = System.Drawing.Color.Maroon;
            btnConnectPHD2.CustomTextRendering = false;
            btnConnectPHD2.FlatAppearance.BorderSize = 0;
            btnConnectPHD2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnConnectPHD2.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Bold);
            btnConnectPHD2.ForeColor = System.Drawing.Color.Moccasin;
            btnConnectPHD2.Location = new System.Drawing.Point(688, 330);
            btnConnectPHD2.Name = "btnConnectPHD2";
            btnConnectPHD2.SilentClick = false;
            btnConnectPHD2.Size = new System.Drawing.Size(23, 23);
            btnConnectPHD2.TabIndex = 0;
            btnConnectPHD2.Text = "G";
            btnConnectPHD2.Tooltip = "Connect Guider/PHD2";
            btnConnectPHD2.UseVisualStyleBackColor = false;
            btnConnectPHD2.Click += btnConnectPHD2_Click;
            // 
            // btnCooling
            // 
            btnCooling.CustomTextRendering = false;
            btnCooling.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnCooling.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCooling.Image = (System.Drawing.Image)FAST.Properties.Resources.weather_snow;
            btnCooling.Location = new System.Drawing.Point(688, 410);
            btnCooling.Name = "btnCooling";
            btnCooling.SilentClick = false;
            btnCooling.Size = new System.Drawing.Size(23, 23);
            btnCooling.TabIndex = 0;
            btnCooling.Tooltip = "Camera cooling";
            btnCooling.Click += btnCooling_Click;
            // 
            // btnConnectCamera
            // 
            btnConnectCamera.BackColor = System.Drawing.Color.Maroon;
            btnConnectCamera.CustomTextRendering = false;
            btnConnectCamera.FlatAppearance.BorderSize = 0;
            btnConnectCamera.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnConnectCamera.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Bold);
            btnConnectCamera.ForeColor = System.Drawing.Color.Moccasin;
            btnConnectCamera.Location = new System.Drawing.Point(662, 330);
            btnConnectCamera.Name = "btnConnectCamera";
            btnConnectCamera.SilentClick = false;
            btnConnectCamera.Size = new System.Drawing.Size(23, 23);
            btnConnectCamera.TabIndex = 0;
            btnConnectCamera.Text = "C";
            btnConnectCamera.Tooltip = "Connect Camera";
            btnConnectCamera.UseVisualStyleBackColor = false;
            btnConnectCamera.Click += btnConnectCamera_Click;
            // 
            // btnConnectFilterWheel
            // 
            btnConnectFilterWheel.BackColor = System.Drawing.Color.Maroon;
            btnConnectFilterWheel.CustomTextRendering = false;
            btnConnectFilterWheel.FlatAppearance.BorderSize = 0;
            btnConnectFilterWheel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnConnectFilterWheel.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Bold);
            btnConnectFilterWheel.ForeColor = System.Drawing.Color.Moccasin;
            btnConnectFilterWheel.Location = new System.Drawing.Point(740, 330);
            btnConnectFilterWheel.Name = "btnConnectFilterWheel";
            btnConnectFilterWheel.SilentClick = false;
            btnConnectFilterWheel.Size = new System.Drawing.Size(23, 23);
            btnConnectFilterWheel.TabIndex = 0;
            btnConnectFilterWheel.Text = "W";
            btnConnectFilterWheel.Tooltip = "Connect Filter Wheel";
            btnConnectFilterWheel.UseVisualStyleBackColor = false;
            btnConnectFilterWheel.Click += btnConnectFilterWheel_Click;
            // 
            // btnConnect
            // 
            btnConnect.CustomTextRendering = false;
            btnConnect.Location = new System.Drawing.Point(0, 0);
            btnConnect.Name = "btnConnect";
            btnConnect.SilentClick = false;
            btnConnect.Size = new System.Drawing.Size(75, 23);
            btnConnect.TabIndex = 0;
            btnConnect.Tooltip = null;
            // 
            // btnExecuteMultiSession
            // 
            btnExecuteMultiSession.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btnExecuteMultiSession.CustomTextRendering = false;
            btnExecuteMultiSession.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnExecuteMultiSession.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnExecuteMultiSession.Image = (System.Drawing.Image)FAST.Properties.Resources.control_fastforward_blue;
            btnExecuteMultiSession.Location = new System.Drawing.Point(688, 384);
            btnExecuteMultiSession.Name = "btnExecuteMultiSession";
            btnExecuteMultiSession.SilentClick = false;
            btnExecuteMultiSession.Size = new System.Drawing.Size(23, 23);
            btnExecuteMultiSession.TabIndex = 0;
            btnExecuteMultiSession.Tooltip = "Execute multisession";
            btnExecuteMultiSession.Click += btnExecuteMultiSession_Click;
            // 
            // btnMultiSession
            // 
            btnMultiSession.CustomTextRendering = false;
            btnMultiSession.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnMultiSession.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnMultiSession.Image = (System.Drawing.Image)FAST.Properties.Resources.date;
            btnMultiSession.Location = new System.Drawing.Point(714, 384);
            btnMultiSession.Name = "btnMultiSession";
            btnMultiSession.SilentClick = false;
            btnMultiSession.Size = new System.Drawing.Size(23, 23);
            btnMultiSession.TabIndex = 322;
            btnMultiSession.Tooltip = "Configure multisession";
            btnMultiSession.Click += btnMultiSession_Click;
            // 
            // btnVCurve
            // 
            btnVCurve.CustomTextRendering = false;
            btnVCurve.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnVCurve.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnVCurve.Image = (System.Drawing.Image)FAST.Properties.Resources.page_white_actionscript;
            btnVCurve.Location = new System.Drawing.Point(662, 436);
            btnVCurve.Name = "btnVCurve";
            btnVCurve.SilentClick = false;
            btnVCurve.Size = new System.Drawing.Size(23, 23);
            btnVCurve.TabIndex = 0;
            btnVCurve.Tooltip = "Run V-Curve";
            btnVCurve.Click += btnVCurve_Click;
            // 
            // btnExecuteSession
            // 
            btnExecuteSession.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btnExecuteSession.CustomTextRendering = false;
            btnExecuteSession.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnExecuteSession.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnExecuteSession.Image = (System.Drawing.Image)FAST.Properties.Resources.control_play_blue;
            btnExecuteSession.Location = new System.Drawing.Point(662, 384);
            btnExecuteSession.Name = "btnExecuteSession";
            btnExecuteSession.SilentClick = false;
            btnExecuteSession.Size = new System.Drawing.Size(23, 23);
            btnExecuteSession.TabIndex = 0;
            btnExecuteSession.Tooltip = "Execute session";
            btnExecuteSession.Click += btnExecuteSession_Click;
            // 
            // btnWarmingUp
            // 
            btnWarmingUp.CustomTextRendering = false;
            btnWarmingUp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnWarmingUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnWarmingUp.Image = (System.Drawing.Image)FAST.Properties.Resources.weather_sun;
            btnWarmingUp.Location = new System.Drawing.Point(662, 410);
            btnWarmingUp.Name = "btnWarmingUp";
            btnWarmingUp.SilentClick = false;
            btnWarmingUp.Size = new System.Drawing.Size(23, 23);
            btnWarmingUp.TabIndex = 0;
            btnWarmingUp.Tooltip = "Camera warming-up";
            btnWarmingUp.Click += btnWarmingUp_Click;
            // 
            // btnFASTAutoGuidingCalibration
            // 
            btnFASTAutoGuidingCalibration.CustomTextRendering = false;
            btnFASTAutoGuidingCalibration.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnFASTAutoGuidingCalibration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFASTAutoGuidingCalibration.Image = (System.Drawing.Image)FAST.Properties.Resources.television;
            btnFASTAutoGuidingCalibration.Location = new System.Drawing.Point(714, 436);
            btnFASTAutoGuidingCalibration.Name = "btnFASTAutoGuidingCalibration";
            btnFASTAutoGuidingCalibration.SilentClick = false;
            btnFASTAutoGuidingCalibration.Size = new System.Drawing.Size(23, 23);
            btnFASTAutoGuidingCalibration.TabIndex = 0;
            btnFASTAutoGuidingCalibration.Tooltip = "Run FAST autoguiding calibration";
            btnFASTAutoGuidingCalibration.Click += btnFASTAutoGuidingCalibration_Click;
            // 
            // btnFASTAutoGuidingStart
            // 
            btnFASTAutoGuidingStart.CustomTextRendering = false;
            btnFASTAutoGuidingStart.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnFASTAutoGuidingStart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFASTAutoGuidingStart.Image = (System.Drawing.Image)FAST.Properties.Resources.controller;
            btnFASTAutoGuidingStart.Location = new System.Drawing.Point(688, 436);
            btnFASTAutoGuidingStart.Name = "btnFASTAutoGuidingStart";
            btnFASTAutoGuidingStart.SilentClick = false;
            btnFASTAutoGuidingStart.Size = new System.Drawing.Size(23, 23);
            btnFASTAutoGuidingStart.TabIndex = 0;
            btnFASTAutoGuidingStart.Tooltip = "Start FAST autoguiding";
            btnFASTAutoGuidingStart.Click += btnFASTAutoGuidingStart_Click;
            // 
            // btnParkMount
            // 
            btnParkMount.CustomTextRendering = false;
            btnParkMount.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnParkMount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnParkMount.Image = (System.Drawing.Image)FAST.Properties.Resources.control_stop_blue;
            btnParkMount.Location = new System.Drawing.Point(714, 410);
            btnParkMount.Name = "btnParkMount";
            btnParkMount.SilentClick = false;
            btnParkMount.Size = new System.Drawing.Size(23, 23);
            btnParkMount.TabIndex = 0;
            btnParkMount.Tooltip = "Park mount";
            btnParkMount.Click += btnParkMount_Click;
            // 
            // btnASTAPAstrometry
            // 
            btnASTAPAstrometry.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            btnASTAPAstrometry.CustomTextRendering = false;
            btnASTAPAstrometry.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnASTAPAstrometry.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnASTAPAstrometry.Image = (System.Drawing.Image)FAST.Properties.Resources.ASTAP;
            btnASTAPAstrometry.Location = new System.Drawing.Point(688, 358);
            btnASTAPAstrometry.Name = "btnASTAPAstrometry";
            btnASTAPAstrometry.SilentClick = false;
            btnASTAPAstrometry.Size = new System.Drawing.Size(23, 23);
            btnASTAPAstrometry.TabIndex = 0;
            btnASTAPAstrometry.Tooltip = "Run ASTAP astrometry engine";
            btnASTAPAstrometry.Click += btnASTAPAstrometry_Click;
            // 
            // btnEnableDisableConnectionToClient
            // 
            btnEnableDisableConnectionToClient.CustomTextRendering = false;
            btnEnableDisableConnectionToClient.Location = new System.Drawing.Point(0, 0);
            btnEnableDisableConnectionToClient.Name = "btnEnableDisableConnectionToClient";
            btnEnableDisableConnectionToClient.SilentClick = false;
            btnEnableDisableConnectionToClient.Size = new System.Drawing.Size(75, 23);
            btnEnableDisableConnectionToClient.TabIndex = 0;
            btnEnableDisableConnectionToClient.Tooltip = null;
            // 
            // btnSaveSettings
            // 
            btnSaveSettings.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btnSaveSettings.CustomTextRendering = false;
            btnSaveSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnSaveSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSaveSettings.Image = (System.Drawing.Image)FAST.Properties.Resources.database_save;
            btnSaveSettings.Location = new System.Drawing.Point(662, 358);
            btnSaveSettings.Name = "btnSaveSettings";
            btnSaveSettings.SilentClick = false;
            btnSaveSettings.Size = new System.Drawing.Size(23, 23);
            btnSaveSettings.TabIndex = 0;
            btnSaveSettings.Tooltip = "Save settings";
            btnSaveSettings.Click += btnSaveSettings_Click;
            // 
            // btnUploadSettings
            // 
            btnUploadSettings.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btnUploadSettings.CustomTextRendering = false;
            btnUploadSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnUploadSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnUploadSettings.Image = (System.Drawing.Image)FAST.Properties.Resources.database_refresh;
            btnUploadSettings.Location = new System.Drawing.Point(636, 358);
            btnUploadSettings.Name = "btnUploadSettings";
            btnUploadSettings.SilentClick = false;
            btnUploadSettings.Size = new System.Drawing.Size(23, 23);
            btnUploadSettings.TabIndex = 0;
            btnUploadSettings.Tooltip = "Load settings";
            btnUploadSettings.Click += btnUploadSettings_Click;
            // 
            // btnSetNewParkPosition
            // 
            btnSetNewParkPosition.CustomTextRendering = false;
            btnSetNewParkPosition.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnSetNewParkPosition.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSetNewParkPosition.Image = (System.Drawing.Image)FAST.Properties.Resources.pencil;
            btnSetNewParkPosition.Location = new System.Drawing.Point(740, 410);
            btnSetNewParkPosition.Name = "btnSetNewParkPosition";
            btnSetNewParkPosition.SilentClick = false;
            btnSetNewParkPosition.Size = new System.Drawing.Size(23, 23);
            btnSetNewParkPosition.TabIndex = 323;
            btnSetNewParkPosition.Tooltip = "Set new park position";
            btnSetNewParkPosition.Click += btnSetNewParkPosition_Click;
            // 
            // lblTitle
            // 
            lblTitle.ForeColor = System.Drawing.Color.Moccasin;
            lblTitle.Location = new System.Drawing.Point(13, 426);
            lblTitle.Name = "lblTitle";
            lblTitle.SilentOnClick = false;
            lblTitle.SilentOnDoubleClick = false;
            lblTitle.Size = new System.Drawing.Size(93, 22);
            lblTitle.TabIndex = 322;
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblTitle.Tooltip = null;
            // 
            // lblPierSide
            // 
            lblPierSide.Location = new System.Drawing.Point(0, 0);
            lblPierSide.Name = "lblPierSide";
            lblPierSide.SilentOnClick = false;
            lblPierSide.SilentOnDoubleClick = false;
            lblPierSide.Size = new System.Drawing.Size(100, 23);
            lblPierSide.TabIndex = 0;
            lblPierSide.Tooltip = null;
            // 
            // clnFilterID
            // 
            clnFilterID.Name = "clnFilterID";
            // 
            // clnFilterName
            // 
            clnFilterName.Name = "clnFilterName";
            // 
            // clnClearFilter
            // 
            clnClearFilter.Name = "clnClearFilter";
            // 
            // pcbIcon
            // 
            pcbIcon.BackgroundImage = (System.Drawing.Image)FAST.Properties.Resources.FASTLogoNoLabel1;
            pcbIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            pcbIcon.Location = new System.Drawing.Point(26, 456);
            pcbIcon.Name = "pcbIcon";
            pcbIcon.SilentClick = true;
            pcbIcon.Size = new System.Drawing.Size(66, 22);
            pcbIcon.TabIndex = 140;
            pcbIcon.TabStop = false;
            pcbIcon.Tooltip = null;
            pcbIcon.MouseDown += pcbIcon_MouseDown;
            pcbIcon.MouseMove += pcbIcon_MouseMove;
            // 
            // pnlMainMenu
            // 
            pnlMainMenu.BackColor = System.Drawing.Color.FromArgb(15, 25, 34);
            pnlMainMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnlMainMenu.Controls.Add(btnTest);
            pnlMainMenu.Controls.Add(btnClose);
            pnlMainMenu.Controls.Add(lblTitle);
            pnlMainMenu.Controls.Add(btnSettings);
            pnlMainMenu.Controls.Add(btnScripting);
            pnlMainMenu.Controls.Add(btnFocusHelper);
            pnlMainMenu.Controls.Add(btnMosaicBuilder);
            pnlMainMenu.Controls.Add(btnFITPreview);
            pnlMainMenu.Controls.Add(btnPlateSolve);
            pnlMainMenu.Controls.Add(btnSession);
            pnlMainMenu.Controls.Add(btnMain);
            pnlMainMenu.Controls.Add(pcbIcon);
            pnlMainMenu.Dock = System.Windows.Forms.DockStyle.Left;
            pnlMainMenu.Location = new System.Drawing.Point(0, 0);
            pnlMainMenu.Name = "pnlMainMenu";
            pnlMainMenu.Size = new System.Drawing.Size(118, 485);
            pnlMainMenu.TabIndex = 147;
            pnlMainMenu.MouseDown += pnlMainMenu_MouseDown;
            // 
            // btnTest
            // 
            btnTest.CustomTextRendering = true;
            btnTest.Dock = System.Windows.Forms.DockStyle.Top;
            btnTest.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            btnTest.FlatAppearance.BorderSize = 0;
            btnTest.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnTest.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnTest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnTest.Font = new System.Drawing.Font("Segoe UI", 8F);
            btnTest.ForeColor = System.Drawing.Color.Moccasin;
            btnTest.Image = (System.Drawing.Image)FAST.Properties.Resources.lightbulb;
            btnTest.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnTest.Location = new System.Drawing.Point(0, 360);
            btnTest.Name = "btnTest";
            btnTest.SilentClick = false;
            btnTest.Size = new System.Drawing.Size(116, 40);
            btnTest.TabIndex = 324;
            btnTest.Text = "TESTS";
            btnTest.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnTest.Tooltip = null;
            btnTest.UseCompatibleTextRendering = true;
            btnTest.UseVisualStyleBackColor = false;
            btnTest.Visible = false;
            btnTest.Click += btnTest_Click;
            // 
            // btnClose
            // 
            btnClose.CustomTextRendering = true;
            btnClose.Dock = System.Windows.Forms.DockStyle.Top;
            btnClose.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClose.Font = new System.Drawing.Font("Segoe UI", 8F);
            btnClose.ForeColor = System.Drawing.Color.Moccasin;
            btnClose.Image = (System.Drawing.Image)FAST.Properties.Resources.disconnect;
            btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnClose.Location = new System.Drawing.Point(0, 320);
            btnClose.Name = "btnClose";
            btnClose.SilentClick = false;
            btnClose.Size = new System.Drawing.Size(116, 40);
            btnClose.TabIndex = 323;
            btnClose.Text = "CLOSE";
            btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnClose.Tooltip = null;
            btnClose.UseCompatibleTextRendering = true;
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += btnClose_Click;
            // 
            // btnSettings
            // 
            btnSettings.CustomTextRendering = true;
            btnSettings.Dock = System.Windows.Forms.DockStyle.Top;
            btnSettings.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            btnSettings.FlatAppearance.BorderSize = 0;
            btnSettings.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            btnSettings.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnSettings.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSettings.Font = new System.Drawing.Font("Segoe UI", 8F);
            btnSettings.ForeColor = System.Drawing.Color.Moccasin;
            btnSettings.Image = (System.Drawing.Image)FAST.Properties.Resources.cog;
            btnSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnSettings.Location = new System.Drawing.Point(0, 280);
            btnSettings.Name = "btnSettings";
            btnSettings.SilentClick = false;
            btnSettings.Size = new System.Drawing.Size(116, 40);
            btnSettings.TabIndex = 156;
            btnSettings.Text = "SETTINGS";
            btnSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSettings.Tooltip = null;
            btnSettings.UseCompatibleTextRendering = true;
            btnSettings.UseVisualStyleBackColor = true;
            btnSettings.Click += btnSettings_Click;
            // 
            // btnScripting
            // 
            btnScripting.CustomTextRendering = true;
            btnScripting.Dock = System.Windows.Forms.DockStyle.Top;
            btnScripting.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            btnScripting.FlatAppearance.BorderSize = 0;
            btnScripting.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            btnScripting.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnScripting.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnScripting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnScripting.Font = new System.Drawing.Font("Segoe UI", 8F);
            btnScripting.ForeColor = System.Drawing.Color.Moccasin;
            btnScripting.Image = (System.Drawing.Image)FAST.Properties.Resources.application_osx_terminal;
            btnScripting.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnScripting.Location = new System.Drawing.Point(0, 240);
            btnScripting.Name = "btnScripting";
            btnScripting.SilentClick = false;
            btnScripting.Size = new System.Drawing.Size(116, 40);
            btnScripting.TabIndex = 155;
            btnScripting.Text = "SCRIPTS";
            btnScripting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnScripting.Tooltip = null;
            btnScripting.UseCompatibleTextRendering = true;
            btnScripting.UseVisualStyleBackColor = true;
            // 
            // btnFocusHelper
            // 
            btnFocusHelper.CustomTextRendering = true;
            btnFocusHelper.Dock = System.Windows.Forms.DockStyle.Top;
            btnFocusHelper.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            btnFocusHelper.FlatAppearance.BorderSize = 0;
            btnFocusHelper.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            btnFocusHelper.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnFocusHelper.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnFocusHelper.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFocusHelper.Font = new System.Drawing.Font("Segoe UI", 8F);
            btnFocusHelper.ForeColor = System.Drawing.Color.Moccasin;
            btnFocusHelper.Image = (System.Drawing.Image)FAST.Properties.Resources.wand;
            btnFocusHelper.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnFocusHelper.Location = new System.Drawing.Point(0, 200);
            btnFocusHelper.Name = "btnFocusHelper";
            btnFocusHelper.SilentClick = false;
            btnFocusHelper.Size = new System.Drawing.Size(116, 40);
            btnFocusHelper.TabIndex = 154;
            btnFocusHelper.Text = "FOCUS ASSIST.";
            btnFocusHelper.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnFocusHelper.Tooltip = null;
            btnFocusHelper.UseCompatibleTextRendering = true;
            btnFocusHelper.UseVisualStyleBackColor = true;
            btnFocusHelper.Click += btnFocusHelper_Click;
            // 
            // btnMosaicBuilder
            // 
            btnMosaicBuilder.CustomTextRendering = true;
            btnMosaicBuilder.Dock = System.Windows.Forms.DockStyle.Top;
            btnMosaicBuilder.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            btnMosaicBuilder.FlatAppearance.BorderSize = 0;
            btnMosaicBuilder.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            btnMosaicBuilder.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnMosaicBuilder.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnMosaicBuilder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnMosaicBuilder.Font = new System.Drawing.Font("Segoe UI", 8F);
            btnMosaicBuilder.ForeColor = System.Drawing.Color.Moccasin;
            btnMosaicBuilder.Image = (System.Drawing.Image)FAST.Properties.Resources.bricks;
            btnMosaicBuilder.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnMosaicBuilder.Location = new System.Drawing.Point(0, 160);
            btnMosaicBuilder.Name = "btnMosaicBuilder";
            btnMosaicBuilder.SilentClick = false;
            btnMosaicBuilder.Size = new System.Drawing.Size(116, 40);
            btnMosaicBuilder.TabIndex = 153;
            btnMosaicBuilder.Text = "MOSAICS";
            btnMosaicBuilder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnMosaicBuilder.Tooltip = null;
            btnMosaicBuilder.UseCompatibleTextRendering = true;
            btnMosaicBuilder.UseVisualStyleBackColor = true;
            btnMosaicBuilder.Click += btnMosaicBuilder_Click;
            // 
            // btnFITPreview
            // 
            btnFITPreview.CustomTextRendering = true;
            btnFITPreview.Dock = System.Windows.Forms.DockStyle.Top;
            btnFITPreview.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            btnFITPreview.FlatAppearance.BorderSize = 0;
            btnFITPreview.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            btnFITPreview.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnFITPreview.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            btnFITPreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFITPreview.Font = new System.Drawing.Font("Segoe UI", 8F);
            btnFITPreview.ForeColor = System.Drawing.Color.Moccasin;
            btnFITPreview.Image = (System.Drawing.Image)FAST.Properties.Resources.color_wheel;
            btnFITPreview.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnFITPreview.Location = new System.Drawing.Point(0, 120);
            btnFITPreview.Name = "btnFITPreview";
            btnFITPreview.SilentClick = false;
            btnFITPreview.Size = new System.Drawing.Size(116, 40);
            btnFITPreview.TabIndex = 152;
            btnFITPreview.Text = "FIT VIEWER";
            btnFITPreview.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnFITPreview.Tooltip = null;
            btnFITPreview.UseCompatibleTextRendering = true;
            btnFITPreview.UseVisualStyleBackColor = true;
            btnFITPreview.Click += btnFITPreview_Click;
            // 
            // btnPlateSolve
            // 
            btnPlateSolve.CustomTextRendering = true;
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
        }

        #endregion
    }
}
