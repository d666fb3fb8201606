using FAST.Properties;
using static FAST.FASTCustomControls;
using Owf.Controls;
using ProgressBars.Basic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Initialise component designer variables, control layout and events for the main
        /// FAST application form.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle Clnstyle = new DataGridViewCellStyle();
            DataGridViewCellStyle Frameclnstyle = new DataGridViewCellStyle();

            grbTarget = new FASTGroupBox();
            txtDECTargetMM = new FASTTextBox();
            txtDECTargetSS = new FASTTextBox();
            lblSeparator4 = new FASTLabel();
            lblSeparator3 = new FASTLabel();
            txtRATargetSS = new FASTTextBox();
            lblSeparator2 = new FASTLabel();
            txtRATargetMM = new FASTTextBox();
            lblSeparator1 = new FASTLabel();
            txtDECTargetSign = new FASTLabel();
            txtDECTargetDeg = new FASTTextBox();
            txtRATargetDeg = new FASTTextBox();
            txtDECTargetDD = new FASTTextBox();
            txtRATargetHH = new FASTTextBox();
            lblFocusTransitTime = new FASTLabel();
            btnTargetGetFromPS = new FASTPSPictureBox();
            pcbSlewToTarget = new FASTPSPictureBox();
            btnTargetGetFromASCOM = new FASTPSPictureBox();
            lblTargetDeclination = new FASTLabel();
            lblTargetRightAscension = new FASTLabel();
            rdbHipparcos = new RadioButton();
            rdbNGCIC = new RadioButton();
            rdbMessier = new RadioButton();
            rdbHipparcosFocus = new RadioButton();
            rdbNGCICFocus = new RadioButton();
            rdbMessierFocus = new RadioButton();
            grbSession = new FASTGroupBox();
            pcbRunActions = new FASTPSPictureBox();
            pcbExpandActionGrid = new FASTPSPictureBox();
            chkHardAbort = new CheckBox();
            pcbShowCurrentSessionProgress = new FASTPSPictureBox();
            btnManualFocus = new FASTPSPictureBox();
            
            btnAbort = new FASTPSPictureBox();
            pcbFindInSimbaAndComputeTransitTime = new FASTPSPictureBox();
            txtSIMBADObjectName = new FASTTextBox();
            pcbFASTExpandedTargetData = new FASTPSPictureBox();
            pcbSIMBADSearch = new FASTPSPictureBox();
            btnPause = new FASTPSPictureBox();
            dgvSession = new DataGridView();
            clnID = new DataGridViewImageColumn();
            clnActionType = new DataGridViewComboBoxColumn();
            clnExposureTime = new DataGridViewTextBoxColumn();
            clnFrameNumber = new DataGridViewTextBoxColumn();
            clnFrameType = new DataGridViewComboBoxColumn();
            clnFilter = new DataGridViewComboBoxColumn();
            clnSensorTemp = new DataGridViewTextBoxColumn();
            clnDone = new DataGridViewCheckBoxColumn();
            clnBinning = new DataGridViewTextBoxColumn();
            clnDithering = new DataGridViewCheckBoxColumn();
            txtSessionName = new FASTTextBox();
            lblSessionName = new FASTLabel();
            txtSessionPath = new FASTTextBox();
            lblSessionPath = new FASTLabel();
            btnSort = new FASTPSButton();
            btnRemoveLine = new FASTPSButton();
            btnAddLine = new FASTPSButton();
            lblCameraTemp = new FASTLabel();
            nudTemperature = new NumericUpDown();
            lblDummy3 = new FASTLabel();
            lblTimeToNextFlipCheck = new FASTLabel();
            ddcTimeToNextFLipCheck = new DigitalDisplayControl();
            ddcImageCounter = new DigitalDisplayControl();
            lsbLog = new FASTListBox();
            button1 = new FASTPSButton();
            ddcCurrentRA = new DigitalDisplayControl();
            ddcCurrentDEC = new DigitalDisplayControl();
            lblCurrentRA = new FASTLabel();
            lblCurrentDEC = new FASTLabel();
            tmrCurrentCoordinates = new System.Windows.Forms.Timer(components);
            lblDECSign = new FASTLabel();
            grbCameraControl = new FASTGroupBox();
            bpbCoolingStatus = new BasicProgressBar();
            cmbOSFrameType = new ComboBox();
            cmbOSFilter = new ComboBox();
            lblGain = new FASTLabel();
            nudGain = new FASTNumericUpDown();
            pcbStopManualExposure = new FASTPSPictureBox();
            lblManualExpBinning = new FASTLabel();
            nudBinning = new NumericUpDown();
            nudOSFrameNumber = new NumericUpDown();
            lblOSFrameNumber = new FASTLabel();
            lblOSFrameType = new FASTLabel();
            lblOSExposureStatus = new FASTLabel();
            lblOSFilter = new FASTLabel();
            lblOSExposure = new FASTLabel();
            nudOSExposure = new NumericUpDown();
            lblOSCoolerUsage = new FASTLabel();
            ddcOSCoolerUsage = new DigitalDisplayControl();
            lblOSCoolerUsagePerc = new FASTLabel();
            lblOSTemperature = new FASTLabel();
            ddcOSTemperature = new DigitalDisplayControl();
            lblOSTemperatureSign = new FASTLabel();
            lblOSDegreeSign = new FASTLabel();
            grbRunningThreads = new FASTGroupBox();
            lblFASTAutoGuiding = new FASTLabel();
            pcbFASTAutoGuiding = new FASTPSPictureBox();
            pcbImageAnalysis = new FASTPSPictureBox();
            lblImageAnalysis = new FASTLabel();
            pcbCoolingThread = new FASTPSPictureBox();
            pcbTelegram = new FASTPSPictureBox();
            pcbWarmingThread = new FASTPSPictureBox();
            pcbSlewingThread = new FASTPSPictureBox();
            pcbCheckPierSideThread = new FASTPSPictureBox();
            pcbReadTemperatureThread = new FASTPSPictureBox();
            pcbCapturingThread = new FASTPSPictureBox();
            pcbManualExposureThread = new FASTPSPictureBox();
            pcbCheckForAINetworkStatus = new FASTPSPictureBox();
            pcbSessionThread = new FASTPSPictureBox();
            pcbCheckMeridianFlipThread = new FASTPSPictureBox();
            pcbCheckForHang = new FASTPSPictureBox();
            pcbReadGuideStatusThread = new FASTPSPictureBox();
            lblCheckForAINetworkStatus = new FASTLabel();
            lblCheckForHang = new FASTLabel();
            lblTelegram = new FASTLabel();
            lblWarmingThread = new FASTLabel();
            lblCoolingThread = new FASTLabel();
            lblCheckPierSideThread = new FASTLabel();
            lblReadTemperatureThread = new FASTLabel();
            lblSlewingThread = new FASTLabel();
            lblManualExposureThread = new FASTLabel();
            lblCapturingThread = new FASTLabel();
            lblCheckMeridianFlipThread = new FASTLabel();
            lblReadGuideStatusThread = new FASTLabel();
            lblSessionThread = new FASTLabel();
            lblLST = new FASTLabel();
            ddcLST = new DigitalDisplayControl();
            pcbGuideGraph = new FASTPSPictureBox();
            pcbMEMCPUGraph = new FASTPSPictureBox();
            pcbIcon = new FASTPSPictureBox();
            pcbClose = new FASTPSPictureBox();
            lblMemoryUsageValue = new FASTLabel();
            lblMemoryUsageLabel = new FASTLabel();
            lblCPUUsageLabel = new FASTLabel();
            lblCPUUsageValue = new FASTLabel();
            lblPierSide = new FASTLabel();
            lblKernelSize = new FASTLabel();
            txtKernelSize = new FASTTextBox();
            grbAutofocus = new FASTGroupBox();
            lblLastAutofocusHFDValue = new FASTLabel();
            lblLastAutofocusHFD = new FASTLabel();
            lblFocuserType = new FASTLabel();
            pcbMoveInsideDefocusArea = new FASTPSPictureBox();
            pcbAutoFindFocusStar = new FASTPSPictureBox();
            pcbStopAutofocus = new FASTPSPictureBox();
            pcbStarProfile = new FASTPSPictureBox();
            pcbFocuseStar = new FASTPSPictureBox();
            txtManualMoveStep = new FASTTextBox();
            btnMoveRight = new FASTPSPictureBox();
            btnMoveLeft = new FASTPSPictureBox();
            pcbVCurve = new FASTPSPictureBox();
            lsbPoints = new ListBoxWithoutScrollBar();
            txtFocuserCurrentPosition = new FASTLabel();
            lblFocuserCurrentPosition = new FASTLabel();
            pcbMinimize = new FASTPSPictureBox();
            tsbConnect = new ToolStripButtonWithClickSound();
            tsbConnectMount = new ToolStripButtonWithClickSound();
            tsbConnectCamera = new ToolStripButtonWithClickSound();
            tsbConnectPHD2 = new ToolStripButtonWithClickSound();
            tsbConnectFocuser = new ToolStripButtonWithClickSound();
            toolStripSeparator1 = new ToolStripSeparator();
            tsbUploadSettings = new ToolStripButtonWithClickSound();
            tsbSaveSettings = new ToolStripButtonWithClickSound();
            toolStripSeparator2 = new ToolStripSeparator();
            tsbLoadSession = new ToolStripButtonWithClickSound();
            tsbSaveSession = new ToolStripButtonWithClickSound();
            tsbMultiScheduling = new ToolStripButtonWithClickSound();
            tsbExecuteSession = new ToolStripButtonWithClickSound();
            tsbExecuteScheduling = new ToolStripButtonWithClickSound();
            toolStripSeparator4 = new ToolStripSeparator();
            tsbFWHM = new ToolStripButtonWithClickSound();
            tsbAstrometry = new ToolStripButtonWithClickSound();
            tsbFITPreview = new ToolStripButtonWithClickSound();
            toolStripSeparator5 = new ToolStripSeparator();
            tsbManualFocusAssistant = new ToolStripButtonWithClickSound();
            toolStripSeparator6 = new ToolStripSeparator();
            tsbParkMount = new ToolStripButtonWithClickSound();
            tsbFASTAutoGuidingCalibration = new ToolStripButtonWithClickSound();
            tsbFASTAutoGuidingStart = new ToolStripButtonWithClickSound();
            toolStripSeparator8 = new ToolStripSeparator();
            tsbCapture = new ToolStripButtonWithClickSound();
            tsbCooling = new ToolStripButtonWithClickSound();
            tsbWarmingUp = new ToolStripButtonWithClickSound();
            tsbAutoFocus = new ToolStripButtonWithClickSound();
            tstMenu = new ToolStrip();
            tsbConnectFilterWheel = new ToolStripButton();
            tsbConnectDome = new System.Windows.Forms.ToolStripButton();
            tsbEnableDisableAINetwork = new ToolStripButtonWithClickSound();
            tsbSetNewParkPosition = new ToolStripButtonWithClickSound();
            toolStripSeparator11 = new ToolStripSeparator();
            toolStripSeparator12 = new ToolStripSeparator();
            tsbVCurve = new ToolStripButtonWithClickSound();
            toolStripSeparator7 = new ToolStripSeparator();
            tsbMosaicBuilder = new ToolStripButtonWithClickSound();
            toolStripSeparator9 = new ToolStripSeparator();
            tsbScript = new ToolStripButton();
            toolStripSeparator10 = new ToolStripSeparator();
            tsbStartServer = new ToolStripButton();
            tsbConnectToServer = new ToolStripButton();
            tsbEnableDisableConnectionToClient = new ToolStripButton();
            pnlStellarium = new Panel();
            clnFilterID = new DataGridViewTextBoxColumn();
            clnFilterName = new DataGridViewTextBoxColumn();
            clnClearFilter = new DataGridViewCheckBoxColumn();
            pcbGGYScaleZoomIn = new FASTPSPictureBox();
            pcbGGYScaleZoomOut = new FASTPSPictureBox();
            pcbActivatePHD2Graph = new FASTPSPictureBox();
            chkReadConnectionsFromFile = new CheckBox();
            grbDeviceStatus = new FASTGroupBox();
            pcbPHD2Status = new FASTPSPictureBox();
            lblPHD2GuideStatus = new FASTLabel();
            pcbFilterWheelStatus = new FASTPSPictureBox();
            lblFilterWheelStatus = new FASTLabel();
            pcbFocuserStatus = new FASTPSPictureBox();
            lblFocuserStatus = new FASTLabel();
            pcbMountStatus = new FASTPSPictureBox();
            lblMountStatus = new FASTLabel();
            pcbCameraStatus = new FASTPSPictureBox();
            lblCameraStatus = new FASTLabel();
            lblPierSideNew = new FASTLabel();
            pcbAltitude = new FASTPSPictureBox();
            lblAltitude0 = new FASTLabel();
            lblAltitude12 = new FASTLabel();
            lblAltitude24 = new FASTLabel();
            lblAltitude6 = new FASTLabel();
            lblAltitude18 = new FASTLabel();
            lblAltitude45deg = new FASTLabel();
            lblAltitude90deg = new FASTLabel();
            lblAltitude0deg = new FASTLabel();
            lblTTT = new FASTLabel();
            ddcTTT = new DigitalDisplayControl();
            chkTTTFromTarget = new CheckBox();
            pcbShowFWHMGraph = new FASTPSPictureBox();
            pcbShowSolvedImage = new FASTPSPictureBox();
            ddcCurrentTime = new DigitalDisplayControl();
            lblLocaTime = new FASTLabel();
            pcbGetFASTUpdate = new FASTPSPictureBox();
            cmsFASTVersion = new ContextMenuStrip(components);
            tsm64bit = new ToolStripMenuItem();
            tsm32bit = new ToolStripMenuItem();
            pcbFormMinimize = new FASTPSPictureBox();
            pcbASTAPSolver = new FASTPSPictureBox();
            pcbSync = new FASTPSPictureBox();
            lblCurrentAltitude = new FASTLabel();
            ddcCurrentAltitude = new DigitalDisplayControl();
            lsbFASTAutoGuidingLog = new ListBox();
            pcbGuidingStar = new FASTPSPictureBox();
            lblRMSRA = new FASTLabel();
            lblRMSDEC = new FASTLabel();
            lblImageCounter = new FASTLabel();
            lblTotaImageCounter = new FASTLabel();
            ddcTotalImageCounter = new DigitalDisplayControl();
            lblCurrentExposureTTC = new FASTLabel();
            ddcCurrentExposureTTC = new DigitalDisplayControl();
            pcbOpenSettings = new FASTPSPictureBox();
            lblTitle = new FASTLabel();
            lsbRemoteLog = new FASTListBox();
            lsbRemoteAutoguidingLog = new FASTListBox();
            lblRemoteDECSign = new FASTLabel();
            lblRemoteCurrentDEC = new FASTLabel();
            lblRemoteCurrentRA = new FASTLabel();
            ddcRemoteCurrentDEC = new DigitalDisplayControl();
            ddcRemoteCurrentRA = new DigitalDisplayControl();
            grbRemoteData = new FASTGroupBox();
            lblRemoteExternalTemperatureUOM = new FASTLabel();
            lblRemoteExternalTemperatureValue = new FASTLabel();
            lblRemoteExternalTemperature = new FASTLabel();
            lblRemotePierSideValue = new FASTLabel();
            lblRemotePierSide = new FASTLabel();
            lblRemoteFilterValue = new FASTLabel();
            lblRemoteFilter = new FASTLabel();
            lblRemoteTrackingValue = new FASTLabel();
            lblRemoteTracking = new FASTLabel();
            lblRemoteCameraTemperatureUOM = new FASTLabel();
            btnRemoteAlwaysOnTop = new FASTPSPictureBox();
            lblRemoteRemainingImagesValue = new FASTLabel();
            lblRemoteRemainingImages = new FASTLabel();
            lblRemoteGuideStar = new FASTLabel();
            pcbRemoteGuidingStar = new FASTPSPictureBox();
            lblRemoteGuideStarFluxValue = new FASTLabel();
            lblRemoteGuideStarFlux = new FASTLabel();
            btnShowOnlyRemoteData = new FASTPSPictureBox();
            btnRemoteAbort = new FASTPSPictureBox();
            cmsFASTRemoteAbortType = new ContextMenuStrip(components);
            tsmHardAbort = new ToolStripMenuItem();
            tsmSoftAbort = new ToolStripMenuItem();
            btnRemoteFASTAutoguidindStart = new FASTPSPictureBox();
            btnRemoteFASTAutoguidingCalibration = new FASTPSPictureBox();
            txtRemoteCoolerTargetTemperture = new FASTTextBox();
            btnRemoteCooling = new FASTPSPictureBox();
            pcbRemotePark = new FASTPSPictureBox();
            btnRemoteExecuteSession = new FASTPSPictureBox();
            btnRemoteWarmup = new FASTPSPictureBox();
            btnRemoteOpenSession = new FASTPSPictureBox();
            txtRemoteSessionName = new FASTTextBox();
            txtRemoteSessionPath = new FASTTextBox();
            lblRemoteSessionStatus = new FASTLabel();
            lblRemoteCurrentExpoureValue = new FASTLabel();
            lblRemoteCurrentExpoure = new FASTLabel();
            lblRemoteLASTFWHMValue = new FASTLabel();
            lblRemoteLASTFWHM = new FASTLabel();
            lblRemoteCameraCoolerUsageValue = new FASTLabel();
            lblRemoteCameraTemperatureValue = new FASTLabel();
            lblRemoteDECRMSValue = new FASTLabel();
            lblRemoteRARMSValue = new FASTLabel();
            lblRemoteDECRMS = new FASTLabel();
            lblRemoteRARMS = new FASTLabel();
            lblRemoteCameraUsagePercentage = new FASTLabel();
            lblRemoteCameraCoolerUsage = new FASTLabel();
            lblRemoteCameraTemperature = new FASTLabel();
            lblRemoteCurrentAltitude = new FASTLabel();
            lblRemoteTTT = new FASTLabel();
            ddcRemoteCurrentAltitude = new DigitalDisplayControl();
            ddcRemoteTTT = new DigitalDisplayControl();
            lblRemoteLocalTime = new FASTLabel();
            lblRemoteLST = new FASTLabel();
            ddcRemoteCurrentTime = new DigitalDisplayControl();
            ddcRemoteLST = new DigitalDisplayControl();
            lblRemoteActions = new FASTLabel();
            lblExternalTemperature = new FASTLabel();
            pcbSessionGeneralData = new FASTPSPictureBox();
            pcbSessionRealTimeFOV = new FASTPSPictureBox();
            lblSessionRealTimeFOV = new FASTLabel();
            lblNoRealTimeFOVAvailable = new FASTLabel();
            fastpsPictureBox2 = new FASTPSPictureBox();
            lblFocusRightAscension = new FASTLabel();
            lblFocusDeclination = new FASTLabel();
            btnFocusGetFromASCOM = new FASTPSPictureBox();
            chkUseRadiusForHipparcosSearch = new CheckBox();
            pcbSlewToFocus = new FASTPSPictureBox();
            pcbCatalogueFocus = new FASTPSPictureBox();
            pcbFocusPoint = new FASTPSPictureBox();
            txtRAFocusHH = new FASTTextBox();
            txtRAFocusSS = new FASTTextBox();
            txtRAFocusMM = new FASTTextBox();
            txtDECFocusDD = new FASTTextBox();
            txtDECFocusSS = new FASTTextBox();
            txtDECFocusMM = new FASTTextBox();
            txtRAFocusDeg = new FASTTextBox();
            txtDECFocusDeg = new FASTTextBox();
            txtDECFocusSign = new FASTLabel();
            grbFocusField = new FASTGroupBox();
            lblSeparator8 = new FASTLabel();
            lblSeparator7 = new FASTLabel();
            lblSeparator6 = new FASTLabel();
            lblSeparator5 = new FASTLabel();
            bpbRealTimeFOV = new BasicProgressBar();
            bpbCurrentExposure = new BasicProgressBar();
            ddcExtTemperature = new DigitalDisplayControl();
            lblExtTemperatureSign = new FASTLabel();
            lblExtDegreeSign = new FASTLabel();
            pcbSessionRealTimeFOVZoomOut = new FASTPSPictureBox();
            pcbSessionRealTimeFOVZoomIn = new FASTPSPictureBox();
            fastpsPictureBox1 = new FASTPSPictureBox();
            fastpsPictureBox3 = new FASTPSPictureBox();
            fastpsPictureBox4 = new FASTPSPictureBox();
            fastpsPictureBox5 = new FASTPSPictureBox();
            fastpsPictureBox6 = new FASTPSPictureBox();
            lblRMSRAValue = new FASTLabel();
            lblRMSDECValue = new FASTLabel();
            fastpsPictureBox7 = new FASTPSPictureBox();
            pcbTrackingStatus = new FASTPSPictureBox();
            lblTrackingStatus = new FASTLabel();
            lblSlewing = new FASTLabel();
            pcbSlewing = new FASTPSPictureBox();
            cmsChangeLogDetails = new ContextMenuStrip(components);
            tsmShowLogWithTimestampToolStripMenuItem = new ToolStripMenuItem();
            tsmShowLogWithoutTimestampToolStripMenuItem = new ToolStripMenuItem();
            lblGuideStarFluxValue = new FASTLabel();
            lblGuideStarFlux = new FASTLabel();
            lblCurrentFilter = new FASTLabel();
            lblLastFWHM = new FASTLabel();
            lblLastFWHMValue = new FASTLabel();
            lblLongitude = new FASTLabel();
            ddcLongitude = new DigitalDisplayControl();
            lblLatitude = new FASTLabel();
            ddcLatitude = new DigitalDisplayControl();
            lblLongitudeDirection = new FASTLabel();
            lblLatitudeDirection = new FASTLabel();
            pcbRetrieveRatesInformation = new FASTPSPictureBox();
            grbTarget.SuspendLayout();
            ((ISupportInitialize)btnTargetGetFromPS).BeginInit();
            ((ISupportInitialize)pcbSlewToTarget).BeginInit();
            ((ISupportInitialize)btnTargetGetFromASCOM).BeginInit();
            grbSession.SuspendLayout();
            ((ISupportInitialize)pcbRunActions).BeginInit();
            ((ISupportInitialize)pcbExpandActionGrid).BeginInit();
            ((ISupportInitialize)pcbShowCurrentSessionProgress).BeginInit();
            ((ISupportInitialize)btnManualFocus).BeginInit();
            ((ISupportInitialize)btnAbort).BeginInit();
            ((ISupportInitialize)pcbFindInSimbaAndComputeTransitTime).BeginInit();
            ((ISupportInitialize)pcbFASTExpandedTargetData).BeginInit();
            ((ISupportInitialize)pcbSIMBADSearch).BeginInit();
            ((ISupportInitialize)btnPause).BeginInit();
            ((ISupportInitialize)dgvSession).BeginInit();
            ((ISupportInitialize)nudTemperature).BeginInit();
            grbCameraControl.SuspendLayout();
            ((ISupportInitialize)nudGain).BeginInit();
            ((ISupportInitialize)pcbStopManualExposure).BeginInit();
            ((ISupportInitialize)nudBinning).BeginInit();
            ((ISupportInitialize)nudOSFrameNumber).BeginInit();
            ((ISupportInitialize)nudOSExposure).BeginInit();
            grbRunningThreads.SuspendLayout();
            ((ISupportInitialize)pcbFASTAutoGuiding).BeginInit();
            ((ISupportInitialize)pcbImageAnalysis).BeginInit();
            ((ISupportInitialize)pcbCoolingThread).BeginInit();
            ((ISupportInitialize)pcbTelegram).BeginInit();
            ((ISupportInitialize)pcbWarmingThread).BeginInit();
            ((ISupportInitialize)pcbSlewingThread).BeginInit();
            ((ISupportInitialize)pcbCheckPierSideThread).BeginInit();
            ((ISupportInitialize)pcbReadTemperatureThread).BeginInit();
            ((ISupportInitialize)pcbCapturingThread).BeginInit();
            ((ISupportInitialize)pcbManualExposureThread).BeginInit();
            ((ISupportInitialize)pcbCheckForAINetworkStatus).BeginInit();
            ((ISupportInitialize)pcbSessionThread).BeginInit();
            ((ISupportInitialize)pcbCheckMeridianFlipThread).BeginInit();
            ((ISupportInitialize)pcbCheckForHang).BeginInit();
            ((ISupportInitialize)pcbReadGuideStatusThread).BeginInit();
            ((ISupportInitialize)pcbGuideGraph).BeginInit();
            ((ISupportInitialize)pcbMEMCPUGraph).BeginInit();
            ((ISupportInitialize)pcbIcon).BeginInit();
            ((ISupportInitialize)pcbClose).BeginInit();
            grbAutofocus.SuspendLayout();
            ((ISupportInitialize)pcbMoveInsideDefocusArea).BeginInit();
            ((ISupportInitialize)pcbAutoFindFocusStar).BeginInit();
            ((ISupportInitialize)pcbStopAutofocus).BeginInit();
            ((ISupportInitialize)pcbStarProfile).BeginInit();
            ((ISupportInitialize)pcbFocuseStar).BeginInit();
            ((ISupportInitialize)btnMoveRight).BeginInit();
            ((ISupportInitialize)btnMoveLeft).BeginInit();
            ((ISupportInitialize)pcbVCurve).BeginInit();
            ((ISupportInitialize)pcbMinimize).BeginInit();
            tstMenu.SuspendLayout();
            pnlStellarium.SuspendLayout();
            ((ISupportInitialize)pcbGGYScaleZoomIn).BeginInit();
            ((ISupportInitialize)pcbGGYScaleZoomOut).BeginInit();
            ((ISupportInitialize)pcbActivatePHD2Graph).BeginInit();
            grbDeviceStatus.SuspendLayout();
            ((ISupportInitialize)pcbPHD2Status).BeginInit();
            ((ISupportInitialize)pcbFilterWheelStatus).BeginInit();
            ((ISupportInitialize)pcbFocuserStatus).BeginInit();
            ((ISupportInitialize)pcbMountStatus).BeginInit();
            ((ISupportInitialize)pcbCameraStatus).BeginInit();
            ((ISupportInitialize)pcbAltitude).BeginInit();
            ((ISupportInitialize)pcbShowFWHMGraph).BeginInit();
            ((ISupportInitialize)pcbShowSolvedImage).BeginInit();
            ((ISupportInitialize)pcbGetFASTUpdate).BeginInit();
            cmsFASTVersion.SuspendLayout();
            ((ISupportInitialize)pcbFormMinimize).BeginInit();
            ((ISupportInitialize)pcbASTAPSolver).BeginInit();
            ((ISupportInitialize)pcbSync).BeginInit();
            ((ISupportInitialize)pcbGuidingStar).BeginInit();
            ((ISupportInitialize)pcbOpenSettings).BeginInit();
            grbRemoteData.SuspendLayout();
            ((ISupportInitialize)btnRemoteAlwaysOnTop).BeginInit();
            ((ISupportInitialize)pcbRemoteGuidingStar).BeginInit();
            ((ISupportInitialize)btnShowOnlyRemoteData).BeginInit();
            ((ISupportInitialize)btnRemoteAbort).BeginInit();
            cmsFASTRemoteAbortType.SuspendLayout();
            ((ISupportInitialize)btnRemoteFASTAutoguidindStart).BeginInit();
            ((ISupportInitialize)btnRemoteFASTAutoguidingCalibration).BeginInit();
            ((ISupportInitialize)btnRemoteCooling).BeginInit();
            ((ISupportInitialize)pcbRemotePark).BeginInit();
            ((ISupportInitialize)btnRemoteExecuteSession).BeginInit();
            ((ISupportInitialize)btnRemoteWarmup).BeginInit();
            ((ISupportInitialize)btnRemoteOpenSession).BeginInit();
            ((ISupportInitialize)pcbSessionGeneralData).BeginInit();
            ((ISupportInitialize)pcbSessionRealTimeFOV).BeginInit();
            ((ISupportInitialize)fastpsPictureBox2).BeginInit();

            ((ISupportInitialize)btnFocusGetFromASCOM).BeginInit();
            ((ISupportInitialize)pcbSlewToFocus).BeginInit();
            ((ISupportInitialize)pcbCatalogueFocus).BeginInit();
            ((ISupportInitialize)pcbFocusPoint).BeginInit();
            grbFocusField.SuspendLayout();
            ((ISupportInitialize)pcbSessionRealTimeFOVZoomOut).BeginInit();
            ((ISupportInitialize)pcbSessionRealTimeFOVZoomIn).BeginInit();
            ((ISupportInitialize)fastpsPictureBox1).BeginInit();
            ((ISupportInitialize)fastpsPictureBox3).BeginInit();
            ((ISupportInitialize)fastpsPictureBox4).BeginInit();
            ((ISupportInitialize)fastpsPictureBox5).BeginInit();
            ((ISupportInitialize)fastpsPictureBox6).BeginInit();
            ((ISupportInitialize)fastpsPictureBox7).BeginInit();
            ((ISupportInitialize)pcbTrackingStatus).BeginInit();
            ((ISupportInitialize)pcbSlewing).BeginInit();
            cmsChangeLogDetails.SuspendLayout();
            ((ISupportInitialize)pcbRetrieveRatesInformation).BeginInit();
            SuspendLayout();
            // 
            // grbTarget
            // 
            grbTarget.AllowChangeBorderColor = true;
            grbTarget.BorderColor = Color.Gray;
            grbTarget.Controls.Add(txtDECTargetMM);
            grbTarget.Controls.Add(txtDECTargetSS);
            grbTarget.Controls.Add(lblSeparator4);
            grbTarget.Controls.Add(lblSeparator3);
            grbTarget.Controls.Add(txtRATargetSS);
            grbTarget.Controls.Add(lblSeparator2);
            grbTarget.Controls.Add(txtRATargetMM);
            grbTarget.Controls.Add(lblSeparator1);
            grbTarget.Controls.Add(txtDECTargetSign);
            grbTarget.Controls.Add(txtDECTargetDeg);
            grbTarget.Controls.Add(txtRATargetDeg);
            grbTarget.Controls.Add(txtDECTargetDD);
            grbTarget.Controls.Add(txtRATargetHH);
            grbTarget.Controls.Add(lblFocusTransitTime);
            grbTarget.Controls.Add(btnTargetGetFromPS);
            grbTarget.Controls.Add(pcbSlewToTarget);
            grbTarget.Controls.Add(btnTargetGetFromASCOM);
            grbTarget.Controls.Add(lblTargetDeclination);
            grbTarget.Controls.Add(lblTargetRightAscension);
            grbTarget.Font = new Font("Microsoft Sans Serif", 6.5F);
            grbTarget.ForeColor = Color.Moccasin;
            grbTarget.Location = new Point(6, 21);
            grbTarget.Name = "grbTarget";
            grbTarget.SilentClick = false;
            grbTarget.Size = new Size(242, 76);
            grbTarget.TabIndex = 1;
            grbTarget.TabStop = false;
            grbTarget.Text = "Target";
            grbTarget.Tooltip = null;
            // 
            // txtDECTargetMM
            // 
            txtDECTargetMM.BackColor = Color.FromArgb(18, 6, 10);
            txtDECTargetMM.BorderStyle = BorderStyle.None;
            txtDECTargetMM.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtDECTargetMM.ForeColor = Color.Moccasin;
            txtDECTargetMM.Location = new Point(65, 30);
            txtDECTargetMM.MaxLength = 2;
            txtDECTargetMM.Name = "txtDECTargetMM";
            txtDECTargetMM.Size = new Size(28, 31);
            txtDECTargetMM.TabIndex = 4;
            txtDECTargetMM.Text = "00";
            txtDECTargetMM.TextAlign = HorizontalAlignment.Center;
            txtDECTargetMM.Tooltip = null;
            txtDECTargetMM.TextChanged += new EventHandler(TxtDECTargetMM_TextChanged);
            txtDECTargetMM.Enter += new EventHandler(TxtDECTargetMM_Enter);
            txtDECTargetMM.KeyPress += new KeyPressEventHandler(TxtDECTargetMM_KeyPress);
            txtDECTargetMM.Leave += new EventHandler(TxtDECTargetMM_Leave);
            // 
            // txtDECTargetSS
            // 
            txtDECTargetSS.BackColor = Color.FromArgb(18, 6, 10);
            txtDECTargetSS.BorderStyle = BorderStyle.None;
            txtDECTargetSS.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtDECTargetSS.ForeColor = Color.Moccasin;
            txtDECTargetSS.Location = new Point(96, 30);
            txtDECTargetSS.MaxLength = 2;
            txtDECTargetSS.Name = "txtDECTargetSS";
            txtDECTargetSS.Size = new Size(28, 31);
            txtDECTargetSS.TabIndex = 5;
            txtDECTargetSS.Text = "00";
            txtDECTargetSS.TextAlign = HorizontalAlignment.Center;
            txtDECTargetSS.Tooltip = null;
            txtDECTargetSS.TextChanged += new EventHandler(TxtDECTargetSS_TextChanged);
            txtDECTargetSS.Enter += new EventHandler(TxtDECTargetSS_Enter);
            txtDECTargetSS.KeyPress += new KeyPressEventHandler(TxtDECTargetSS_KeyPress);
            txtDECTargetSS.Leave += new EventHandler(TxtDECTargetSS_Leave);
            // 
            // lblSeparator4
            // 
            lblSeparator4.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator4.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            lblSeparator4.ForeColor = Color.Bisque;
            lblSeparator4.Location = new Point(91, 30);
            lblSeparator4.Name = "lblSeparator4";
            lblSeparator4.SilentOnDoubleClick = true;
            lblSeparator4.Size = new Size(10, 17);
            lblSeparator4.TabIndex = 201;
            lblSeparator4.Text = ":";
            lblSeparator4.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator4.Tooltip = null;
            // 
            // lblSeparator3
            // 
            lblSeparator3.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator3.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            lblSeparator3.ForeColor = Color.Bisque;
            lblSeparator3.Location = new Point(60, 30);
            lblSeparator3.Name = "lblSeparator3";
            lblSeparator3.SilentOnDoubleClick = true;
            lblSeparator3.Size = new Size(10, 17);
            lblSeparator3.TabIndex = 200;
            lblSeparator3.Text = ":";
            lblSeparator3.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator3.Tooltip = null;
            // 
            // txtRATargetSS
            // 
            txtRATargetSS.BackColor = Color.FromArgb(18, 6, 10);
            txtRATargetSS.BorderStyle = BorderStyle.None;
            txtRATargetSS.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtRATargetSS.ForeColor = Color.Moccasin;
            txtRATargetSS.Location = new Point(96, 12);
            txtRATargetSS.MaxLength = 2;
            txtRATargetSS.Name = "txtRATargetSS";
            txtRATargetSS.Size = new Size(28, 31);
            txtRATargetSS.TabIndex = 2;
            txtRATargetSS.Text = "00";
            txtRATargetSS.TextAlign = HorizontalAlignment.Center;
            txtRATargetSS.Tooltip = null;
            txtRATargetSS.TextChanged += new EventHandler(TxtRATargetSS_TextChanged);
            txtRATargetSS.Enter += new EventHandler(TxtRATargetSS_Enter);
            txtRATargetSS.KeyPress += new KeyPressEventHandler(TxtRATargetSS_KeyPress);
            txtRATargetSS.Leave += new EventHandler(TxtRATargetSS_Leave);
            // 
            // lblSeparator2
            // 
            lblSeparator2.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator2.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            lblSeparator2.ForeColor = Color.Bisque;
            lblSeparator2.Location = new Point(91, 13);
            lblSeparator2.Name = "lblSeparator2";
            lblSeparator2.SilentOnDoubleClick = true;
            lblSeparator2.Size = new Size(10, 17);
            lblSeparator2.TabIndex = 199;
            lblSeparator2.Text = ":";
            lblSeparator2.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator2.Tooltip = null;
            // 
            // txtRATargetMM
            // 
            txtRATargetMM.BackColor = Color.FromArgb(18, 6, 10);
            txtRATargetMM.BorderStyle = BorderStyle.None;
            txtRATargetMM.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtRATargetMM.ForeColor = Color.Moccasin;
            txtRATargetMM.Location = new Point(65, 12);
            txtRATargetMM.MaxLength = 2;
            txtRATargetMM.Name = "txtRATargetMM";
            txtRATargetMM.Size = new Size(28, 31);
            txtRATargetMM.TabIndex = 1;
            txtRATargetMM.Text = "00";
            txtRATargetMM.TextAlign = HorizontalAlignment.Center;
            txtRATargetMM.Tooltip = null;
            txtRATargetMM.TextChanged += new EventHandler(TxtRATargetMM_TextChanged);
            txtRATargetMM.Enter += new EventHandler(TxtRATargetMM_Enter);
            txtRATargetMM.KeyPress += new KeyPressEventHandler(TxtRATargetMM_KeyPress);
            txtRATargetMM.Leave += new EventHandler(TxtRATargetMM_Leave);
            // 
            // lblSeparator1
            // 
            lblSeparator1.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator1.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            lblSeparator1.ForeColor = Color.Bisque;
            lblSeparator1.Location = new Point(60, 13);
            lblSeparator1.Name = "lblSeparator1";
            lblSeparator1.SilentOnDoubleClick = true;
            lblSeparator1.Size = new Size(10, 17);
            lblSeparator1.TabIndex = 198;
            lblSeparator1.Text = ":";
            lblSeparator1.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator1.Tooltip = null;
            // 
            // txtDECTargetSign
            // 
            txtDECTargetSign.AutoSize = true;
            txtDECTargetSign.BackColor = Color.FromArgb(18, 6, 10);
            txtDECTargetSign.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            txtDECTargetSign.ForeColor = Color.Bisque;
            txtDECTargetSign.Location = new Point(121, 32);
            txtDECTargetSign.Name = "txtDECTargetSign";
            txtDECTargetSign.SilentOnDoubleClick = true;
            txtDECTargetSign.Size = new Size(22, 20);
            txtDECTargetSign.TabIndex = 197;
            txtDECTargetSign.Text = "N";
            txtDECTargetSign.Tooltip = "Double click to change declination sign";
            txtDECTargetSign.TextChanged += new EventHandler(TxtDECTargetSign_TextChanged);
            txtDECTargetSign.DoubleClick += new EventHandler(TxtDECTargetSign_DoubleClick);
            // 
            // txtDECTargetDeg
            // 
            txtDECTargetDeg.BackColor = Color.FromArgb(18, 6, 10);
            txtDECTargetDeg.BorderStyle = BorderStyle.None;
            txtDECTargetDeg.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtDECTargetDeg.ForeColor = Color.Moccasin;
            txtDECTargetDeg.Location = new Point(156, 30);
            txtDECTargetDeg.Name = "txtDECTargetDeg";
            txtDECTargetDeg.ReadOnly = true;
            txtDECTargetDeg.Size = new Size(77, 31);
            txtDECTargetDeg.TabIndex = 84;
            txtDECTargetDeg.Text = "+00.000";
            txtDECTargetDeg.TextAlign = HorizontalAlignment.Right;
            txtDECTargetDeg.Tooltip = null;
            // 
            // txtRATargetDeg
            // 
            txtRATargetDeg.BackColor = Color.FromArgb(18, 6, 10);
            txtRATargetDeg.BorderStyle = BorderStyle.None;
            txtRATargetDeg.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtRATargetDeg.ForeColor = Color.Moccasin;
            txtRATargetDeg.Location = new Point(155, 12);
            txtRATargetDeg.Name = "txtRATargetDeg";
            txtRATargetDeg.ReadOnly = true;
            txtRATargetDeg.Size = new Size(78, 31);
            txtRATargetDeg.TabIndex = 83;
            txtRATargetDeg.Text = "000.000";
            txtRATargetDeg.TextAlign = HorizontalAlignment.Right;
            txtRATargetDeg.Tooltip = null;
            // 
            // txtDECTargetDD
            // 
            txtDECTargetDD.BackColor = Color.FromArgb(18, 6, 10);
            txtDECTargetDD.BorderStyle = BorderStyle.None;
            txtDECTargetDD.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtDECTargetDD.ForeColor = Color.Moccasin;
            txtDECTargetDD.Location = new Point(34, 30);
            txtDECTargetDD.MaxLength = 2;
            txtDECTargetDD.Name = "txtDECTargetDD";
            txtDECTargetDD.Size = new Size(28, 31);
            txtDECTargetDD.TabIndex = 3;
            txtDECTargetDD.Text = "00";
            txtDECTargetDD.TextAlign = HorizontalAlignment.Center;
            txtDECTargetDD.Tooltip = null;
            txtDECTargetDD.TextChanged += new EventHandler(TxtDECTargetDD_TextChanged);
            txtDECTargetDD.Enter += new EventHandler(TxtDECTargetDD_Enter);
            txtDECTargetDD.KeyPress += new KeyPressEventHandler(TxtDECTargetDD_KeyPress);
            txtDECTargetDD.Leave += new EventHandler(TxtDECTargetDD_Leave);
            // 
            // txtRATargetHH
            // 
            txtRATargetHH.BackColor = Color.FromArgb(18, 6, 10);
            txtRATargetHH.BorderStyle = BorderStyle.None;
            txtRATargetHH.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtRATargetHH.ForeColor = Color.Moccasin;
            txtRATargetHH.Location = new Point(34, 12);
            txtRATargetHH.Margin = new Padding(6, 5, 6, 5);
            txtRATargetHH.MaxLength = 2;
            txtRATargetHH.Name = "txtRATargetHH";
            txtRATargetHH.Size = new Size(28, 31);
            txtRATargetHH.TabIndex = 0;
            txtRATargetHH.Text = "00";
            txtRATargetHH.TextAlign = HorizontalAlignment.Center;
            txtRATargetHH.Tooltip = null;
            txtRATargetHH.TextChanged += new EventHandler(TxtRATargetHH_TextChanged);
            txtRATargetHH.Enter += new EventHandler(TxtRATargetHH_Enter);
            txtRATargetHH.KeyPress += new KeyPressEventHandler(TxtRATargetHH_KeyPress);
            txtRATargetHH.Leave += new EventHandler(TxtRATargetHH_Leave);
            // 
            // lblFocusTransitTime
            // 
            lblFocusTransitTime.AutoSize = true;
            lblFocusTransitTime.BackColor = Color.FromArgb(18, 6, 10);
            lblFocusTransitTime.Font = new Font("Microsoft Sans Serif", 6.5F);
            lblFocusTransitTime.ForeColor = Color.Orange;
            lblFocusTransitTime.Location = new Point(71, 56);
            lblFocusTransitTime.Name = "lblFocusTransitTime";
            lblFocusTransitTime.SilentOnDoubleClick = true;
            lblFocusTransitTime.Size = new Size(23, 17);
            lblFocusTransitTime.TabIndex = 80;
            lblFocusTransitTime.Text = "N/A";
            lblFocusTransitTime.Tooltip = null;
            lblFocusTransitTime.UseCompatibleTextRendering = true;
            lblFocusTransitTime.Visible = false;
            // 
            // btnTargetGetFromPS
            // 
            btnTargetGetFromPS.BackColor = Color.FromArgb(17, 5, 9);
            btnTargetGetFromPS.BackgroundImage = Resources.calculator_add;
            btnTargetGetFromPS.BackgroundImageLayout = ImageLayout.Stretch;
            btnTargetGetFromPS.Location = new Point(27, 54);
            btnTargetGetFromPS.Margin = new Padding(2, 3, 2, 3);
            btnTargetGetFromPS.Name = "btnTargetGetFromPS";
            btnTargetGetFromPS.SilentClick = false;
            btnTargetGetFromPS.Size = new Size(16, 16);
            btnTargetGetFromPS.TabIndex = 76;
            btnTargetGetFromPS.TabStop = false;
            btnTargetGetFromPS.Tooltip = "Get coordinates from ASCOM";
            btnTargetGetFromPS.Click += new EventHandler(BtnTargetGetFromPS_Click);
            // 
            // pcbSlewToTarget
            // 
            pcbSlewToTarget.BackColor = Color.FromArgb(17, 5, 9);
            pcbSlewToTarget.BackgroundImage = Resources.tab_go;
            pcbSlewToTarget.BackgroundImageLayout = ImageLayout.Stretch;
            pcbSlewToTarget.Location = new Point(47, 54);
            pcbSlewToTarget.Margin = new Padding(2, 3, 2, 3);
            pcbSlewToTarget.Name = "pcbSlewToTarget";
            pcbSlewToTarget.SilentClick = false;
            pcbSlewToTarget.Size = new Size(16, 16);
            pcbSlewToTarget.TabIndex = 71;
            pcbSlewToTarget.TabStop = false;
            pcbSlewToTarget.Tooltip = "Slew To Target (CTRL+T)";
            pcbSlewToTarget.Click += new EventHandler(PcbSlewToTarget_Click);
            // 
            // btnTargetGetFromASCOM
            // 
            btnTargetGetFromASCOM.BackColor = Color.FromArgb(17, 5, 9);
            btnTargetGetFromASCOM.BackgroundImage = Resources.Get;
            btnTargetGetFromASCOM.BackgroundImageLayout = ImageLayout.Stretch;
            btnTargetGetFromASCOM.Location = new Point(7, 54);
            btnTargetGetFromASCOM.Margin = new Padding(2, 3, 2, 3);
            btnTargetGetFromASCOM.Name = "btnTargetGetFromASCOM";
            btnTargetGetFromASCOM.SilentClick = false;
            btnTargetGetFromASCOM.Size = new Size(16, 16);
            btnTargetGetFromASCOM.TabIndex = 70;
            btnTargetGetFromASCOM.TabStop = false;
            btnTargetGetFromASCOM.Tooltip = "Get coordinates from ASCOM";
            btnTargetGetFromASCOM.Click += new EventHandler(btnTargetGetFromASCOM_Click);
            // 
            // lblTargetDeclination
            // 
            lblTargetDeclination.AutoSize = true;
            lblTargetDeclination.BackColor = Color.FromArgb(18, 6, 10);
            lblTargetDeclination.Font = new Font("Microsoft Sans Serif", 9F);
            lblTargetDeclination.ForeColor = Color.DarkOrange;
            lblTargetDeclination.Location = new Point(4, 32);
            lblTargetDeclination.Name = "lblTargetDeclination";
            lblTargetDeclination.SilentOnDoubleClick = true;
            lblTargetDeclination.Size = new Size(40, 18);
            lblTargetDeclination.TabIndex = 9;
            lblTargetDeclination.Text = "DEC";
            lblTargetDeclination.Tooltip = null;
            // 
            // lblTargetRightAscension
            // 
            lblTargetRightAscension.AutoSize = true;
            lblTargetRightAscension.BackColor = Color.FromArgb(18, 6, 10);
            lblTargetRightAscension.Font = new Font("Microsoft Sans Serif", 9F);
            lblTargetRightAscension.ForeColor = Color.DarkOrange;
            lblTargetRightAscension.Location = new Point(4, 14);
            lblTargetRightAscension.Name = "lblTargetRightAscension";
            lblTargetRightAscension.SilentOnDoubleClick = true;
            lblTargetRightAscension.Size = new Size(28, 18);
            lblTargetRightAscension.TabIndex = 4;
            lblTargetRightAscension.Text = "RA";
            lblTargetRightAscension.Tooltip = null;
            // 
            // rdbHipparcos
            // 
            rdbHipparcos.AutoSize = true;
            rdbHipparcos.Checked = true;
            rdbHipparcos.Location = new Point(1043, 266);
            rdbHipparcos.Name = "rdbHipparcos";
            rdbHipparcos.Size = new Size(51, 21);
            rdbHipparcos.TabIndex = 74;
            rdbHipparcos.TabStop = true;
            rdbHipparcos.Text = "HIP";
            rdbHipparcos.UseVisualStyleBackColor = true;
            // 
            // rdbNGCIC
            // 
            rdbNGCIC.AutoSize = true;
            rdbNGCIC.Location = new Point(1043, 249);
            rdbNGCIC.Name = "rdbNGCIC";
            rdbNGCIC.Size = new Size(76, 21);
            rdbNGCIC.TabIndex = 73;
            rdbNGCIC.Text = "NGC-IC";
            rdbNGCIC.UseVisualStyleBackColor = true;
            // 
            // rdbMessier
            // 
            rdbMessier.AutoSize = true;
            rdbMessier.Location = new Point(1043, 232);
            rdbMessier.Name = "rdbMessier";
            rdbMessier.Size = new Size(78, 21);
            rdbMessier.TabIndex = 72;
            rdbMessier.Text = "Messier";
            rdbMessier.UseVisualStyleBackColor = true;
            // 
            // rdbHipparcosFocus
            // 
            rdbHipparcosFocus.AutoSize = true;
            rdbHipparcosFocus.Checked = true;
            rdbHipparcosFocus.Location = new Point(143, 554);
            rdbHipparcosFocus.Name = "rdbHipparcosFocus";
            rdbHipparcosFocus.Size = new Size(51, 21);
            rdbHipparcosFocus.TabIndex = 78;
            rdbHipparcosFocus.TabStop = true;
            rdbHipparcosFocus.Text = "HIP";
            rdbHipparcosFocus.UseVisualStyleBackColor = true;
            // 
            // rdbNGCICFocus
            // 
            rdbNGCICFocus.AutoSize = true;
            rdbNGCICFocus.Location = new Point(143, 537);
            rdbNGCICFocus.Name = "rdbNGCICFocus";
            rdbNGCICFocus.Size = new Size(76, 21);
            rdbNGCICFocus.TabIndex = 77;
            rdbNGCICFocus.Text = "NGC-IC";
            rdbNGCICFocus.UseVisualStyleBackColor = true;
            // 
            // rdbMessierFocus
            // 
            rdbMessierFocus.AutoSize = true;
            rdbMessierFocus.Location = new Point(143, 520);
            rdbMessierFocus.Name = "rdbMessierFocus";
            rdbMessierFocus.Size = new Size(78, 21);
            rdbMessierFocus.TabIndex = 76;
            rdbMessierFocus.Text = "Messier";
            rdbMessierFocus.UseVisualStyleBackColor = true;
            // 
            // grbSession
            // 
            grbSession.AllowChangeBorderColor = true;
            grbSession.BorderColor = Color.Gray;
            grbSession.Controls.Add(pcbRunActions);
            grbSession.Controls.Add(pcbExpandActionGrid);
            grbSession.Controls.Add(chkHardAbort);
            grbSession.Controls.Add(pcbShowCurrentSessionProgress);
            grbSession.Controls.Add(btnManualFocus);
            grbSession.Controls.Add(btnAbort);
            grbSession.Controls.Add(pcbFindInSimbaAndComputeTransitTime);
            grbSession.Controls.Add(txtSIMBADObjectName);
            grbSession.Controls.Add(pcbFASTExpandedTargetData);
            grbSession.Controls.Add(pcbSIMBADSearch);
            grbSession.Controls.Add(btnPause);
            grbSession.Controls.Add(dgvSession);
            grbSession.Controls.Add(txtSessionName);
            grbSession.Controls.Add(lblSessionName);
            grbSession.Controls.Add(txtSessionPath);
            grbSession.Controls.Add(lblSessionPath);
            grbSession.Font = new Font("Microsoft Sans Serif", 6.5F);
            grbSession.ForeColor = Color.Moccasin;
            grbSession.Location = new Point(6, 172);
            grbSession.Name = "grbSession";
            grbSession.SilentClick = false;
            grbSession.Size = new Size(486, 234);
            btnAddLine.Bounds = new Rectangle(205, 383, 20, 20);
            btnRemoveLine.Bounds = new Rectangle(228, 383, 20, 20);
            btnSort.Bounds = new Rectangle(251, 383, 20, 20);
            button1.Bounds = new Rectangle(274, 383, 20, 20);
            grbSession.TabIndex = 3;
            grbSession.TabStop = false;
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
            InitializeComponentPart6();
        }

        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FASTMain));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            // 
            // grbRunningThreads
            // 
            this.grbRunningThreads.AllowChangeBorderColor = true;
            this.grbRunningThreads.BorderColor = System.Drawing.Color.Gray;
            this.grbRunningThreads.Controls.Add(this.lblFASTAutoGuiding);
            this.grbRunningThreads.Controls.Add(this.pcbFASTAutoGuiding);
            this.grbRunningThreads.Controls.Add(this.pcbImageAnalysis);
            this.grbRunningThreads.Controls.Add(this.lblImageAnalysis);
            this.grbRunningThreads.Controls.Add(this.pcbCoolingThread);
            this.grbRunningThreads.Controls.Add(this.pcbTelegram);
            this.grbRunningThreads.Controls.Add(this.pcbWarmingThread);
            this.grbRunningThreads.Controls.Add(this.pcbSlewingThread);
            this.grbRunningThreads.Controls.Add(this.pcbCheckPierSideThread);
            this.grbRunningThreads.Controls.Add(this.pcbReadTemperatureThread);
            this.grbRunningThreads.Controls.Add(this.pcbCapturingThread);
            this.grbRunningThreads.Controls.Add(this.pcbManualExposureThread);
            this.grbRunningThreads.Controls.Add(this.pcbCheckForAINetworkStatus);
            this.grbRunningThreads.Controls.Add(this.pcbSessionThread);
            this.grbRunningThreads.Controls.Add(this.pcbCheckMeridianFlipThread);
            this.grbRunningThreads.Controls.Add(this.pcbCheckForHang);
            this.grbRunningThreads.Controls.Add(this.pcbReadGuideStatusThread);
            this.grbRunningThreads.Controls.Add(this.lblCheckForAINetworkStatus);
            this.grbRunningThreads.Controls.Add(this.lblCheckForHang);
            this.grbRunningThreads.Controls.Add(this.lblTelegram);
            this.grbRunningThreads.Controls.Add(this.lblWarmingThread);
            this.grbRunningThreads.Controls.Add(this.lblCoolingThread);
            this.grbRunningThreads.Controls.Add(this.lblCheckPierSideThread);
            this.grbRunningThreads.Controls.Add(this.lblReadTemperatureThread);
            this.grbRunningThreads.Controls.Add(this.lblSlewingThread);
            this.grbRunningThreads.Controls.Add(this.lblManualExposureThread);
            this.grbRunningThreads.Controls.Add(this.lblCapturingThread);
            this.grbRunningThreads.Controls.Add(this.lblCheckMeridianFlipThread);
            this.grbRunningThreads.Controls.Add(this.lblReadGuideStatusThread);
            this.grbRunningThreads.Controls.Add(this.lblSessionThread);
            this.grbRunningThreads.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.grbRunningThreads.ForeColor = System.Drawing.Color.Moccasin;
            this.grbRunningThreads.Location = new System.Drawing.Point(769, 15);
            this.grbRunningThreads.Name = "grbRunningThreads";
            this.grbRunningThreads.SilentClick = false;
            this.grbRunningThreads.Size = new System.Drawing.Size(470, 62);
            this.grbRunningThreads.TabIndex = 320;
            this.grbRunningThreads.TabStop = false;
            this.grbRunningThreads.Text = "Running Threads";
            this.grbRunningThreads.Tooltip = null;
            // 
            // lblFASTAutoGuiding
            // 
            this.lblFASTAutoGuiding.AutoSize = true;
            this.lblFASTAutoGuiding.ForeColor = System.Drawing.Color.Moccasin;
            this.lblFASTAutoGuiding.Location = new System.Drawing.Point(25, 431);
            this.lblFASTAutoGuiding.Name = "lblFASTAutoGuiding";
            this.lblFASTAutoGuiding.SilentOnClick = false;
            this.lblFASTAutoGuiding.SilentOnDoubleClick = true;
            this.lblFASTAutoGuiding.Size = new System.Drawing.Size(68, 14);
            this.lblFASTAutoGuiding.TabIndex = 65;
            this.lblFASTAutoGuiding.Text = "FAST AutoGuid.";
            this.lblFASTAutoGuiding.Tooltip = null;
            this.lblFASTAutoGuiding.UseCompatibleTextRendering = true;
            // 
            // pcbFASTAutoGuiding
            // 
            this.pcbFASTAutoGuiding.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbFASTAutoGuiding.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbFASTAutoGuiding.BackgroundImage")));
            this.pcbFASTAutoGuiding.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbFASTAutoGuiding.Location = new System.Drawing.Point(8, 430);
            this.pcbFASTAutoGuiding.Name = "pcbFASTAutoGuiding";
            this.pcbFASTAutoGuiding.SilentClick = true;
            this.pcbFASTAutoGuiding.Size = new System.Drawing.Size(15, 15);
            this.pcbFASTAutoGuiding.TabIndex = 64;
            this.pcbFASTAutoGuiding.TabStop = false;
            this.pcbFASTAutoGuiding.Tooltip = null;
            // 
            // lsbLog
            // 
            this.lsbLog.AllowDrop = true;
            this.lsbLog.BackColor = System.Drawing.Color.Black;
            this.lsbLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lsbLog.ContextMenuStrip = this.cmsChangeLogDetails;
            this.lsbLog.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lsbLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lsbLog.ForeColor = System.Drawing.Color.Moccasin;
            this.lsbLog.FormattingEnabled = true;
            this.lsbLog.HorizontalScrollbar = true;
            this.lsbLog.Location = new System.Drawing.Point(992, 80);
            this.lsbLog.Name = "lsbLog";
            this.lsbLog.ScrollAlwaysVisible = true;
            this.lsbLog.SilentClick = false;
            this.lsbLog.Size = new System.Drawing.Size(374, 634);
            this.lsbLog.TabIndex = 319;
            this.lsbLog.Tooltip = "Main log: double click to switch to the next log";
            this.lsbLog.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lsbLog_DrawItem);
            this.lsbLog.DragEnter += new System.Windows.Forms.DragEventHandler(this.lsbLog_DragEnter);
            this.lsbLog.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lsbLog_MouseDown);
            // 
            // lblDummy3
            // 
            this.lblDummy3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblDummy3.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.lblDummy3.ForeColor = System.Drawing.Color.Moccasin;
            this.lblDummy3.Location = new System.Drawing.Point(749, 113);
            this.lblDummy3.Name = "lblDummy3";
            this.lblDummy3.SilentOnClick = false;
            this.lblDummy3.SilentOnDoubleClick = true;
            this.lblDummy3.Size = new System.Drawing.Size(10, 20);
            this.lblDummy3.TabIndex = 311;
            this.lblDummy3.Text = "s";
            this.lblDummy3.Tooltip = null;
            this.lblDummy3.UseCompatibleTextRendering = true;
            // 
            // ddcTimeToNextFLipCheck
            // 
            this.ddcTimeToNextFLipCheck.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcTimeToNextFLipCheck.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcTimeToNextFLipCheck.DigitText = "000";
            this.ddcTimeToNextFLipCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcTimeToNextFLipCheck.ForeColor = System.Drawing.Color.Moccasin;
            this.ddcTimeToNextFLipCheck.Location = new System.Drawing.Point(713, 115);
            this.ddcTimeToNextFLipCheck.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcTimeToNextFLipCheck.Name = "ddcTimeToNextFLipCheck";
            this.ddcTimeToNextFLipCheck.Size = new System.Drawing.Size(40, 15);
            this.ddcTimeToNextFLipCheck.TabIndex = 309;
            // 
            // lblTimeToNextFlipCheck
            // 
            this.lblTimeToNextFlipCheck.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblTimeToNextFlipCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblTimeToNextFlipCheck.ForeColor = System.Drawing.Color.Moccasin;
            this.lblTimeToNextFlipCheck.Location = new System.Drawing.Point(637, 116);
            this.lblTimeToNextFlipCheck.Name = "lblTimeToNextFlipCheck";
            this.lblTimeToNextFlipCheck.SilentOnClick = false;
            this.lblTimeToNextFlipCheck.SilentOnDoubleClick = true;
            this.lblTimeToNextFlipCheck.Size = new System.Drawing.Size(82, 17);
            this.lblTimeToNextFlipCheck.TabIndex = 310;
            this.lblTimeToNextFlipCheck.Text = "FLIP CHK IN";
            this.lblTimeToNextFlipCheck.Tooltip = "Time to next flip check";
            this.lblTimeToNextFlipCheck.UseCompatibleTextRendering = true;
            // 
            // lblOSCoolerUsage
            // 
            this.lblOSCoolerUsage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblOSCoolerUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblOSCoolerUsage.ForeColor = System.Drawing.Color.Moccasin;
            this.lblOSCoolerUsage.Location = new System.Drawing.Point(637, 47);
            this.lblOSCoolerUsage.Name = "lblOSCoolerUsage";
            this.lblOSCoolerUsage.SilentOnClick = false;
            this.lblOSCoolerUsage.SilentOnDoubleClick = true;
            this.lblOSCoolerUsage.Size = new System.Drawing.Size(61, 17);
            this.lblOSCoolerUsage.TabIndex = 295;
            this.lblOSCoolerUsage.Text = "USAGE";
            this.lblOSCoolerUsage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOSCoolerUsage.Tooltip = "Cooler usage";
            this.lblOSCoolerUsage.UseCompatibleTextRendering = true;
            // 
            // ddcOSCoolerUsage
            // 
            this.ddcOSCoolerUsage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcOSCoolerUsage.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcOSCoolerUsage.DigitText = "000";
            this.ddcOSCoolerUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcOSCoolerUsage.Location = new System.Drawing.Point(699, 45);
            this.ddcOSCoolerUsage.Margin = new System.Windows.Forms.Padding(4);
            this.ddcOSCoolerUsage.Name = "ddcOSCoolerUsage";
            this.ddcOSCoolerUsage.Size = new System.Drawing.Size(25, 19);
            this.ddcOSCoolerUsage.TabIndex = 293;
            // 
            // lblOSCoolerUsagePerc
            // 
            this.lblOSCoolerUsagePerc.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblOSCoolerUsagePerc.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.lblOSCoolerUsagePerc.ForeColor = System.Drawing.Color.Moccasin;
            this.lblOSCoolerUsagePerc.Location = new System.Drawing.Point(724, 47);
            this.lblOSCoolerUsagePerc.Name = "lblOSCoolerUsagePerc";
            this.lblOSCoolerUsagePerc.SilentOnClick = false;
            this.lblOSCoolerUsagePerc.SilentOnDoubleClick = true;
            this.lblOSCoolerUsagePerc.Size = new System.Drawing.Size(20, 17);
            this.lblOSCoolerUsagePerc.TabIndex = 294;
            this.lblOSCoolerUsagePerc.Text = "%";
            this.lblOSCoolerUsagePerc.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOSCoolerUsagePerc.Tooltip = null;
            // 
            // lblOSTemperature
            // 
            this.lblOSTemperature.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblOSTemperature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblOSTemperature.ForeColor = System.Drawing.Color.Moccasin;
            this.lblOSTemperature.Location = new System.Drawing.Point(637, 25);
            this.lblOSTemperature.Name = "lblOSTemperature";
            this.lblOSTemperature.SilentOnClick = false;
            this.lblOSTemperature.SilentOnDoubleClick = true;
            this.lblOSTemperature.Size = new System.Drawing.Size(61, 17);
            this.lblOSTemperature.TabIndex = 292;
            this.lblOSTemperature.Text = "TEMP.";
            this.lblOSTemperature.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOSTemperature.Tooltip = "Camera temperature";
            this.lblOSTemperature.UseCompatibleTextRendering = true;
            // 
            // ddcOSTemperature
            // 
            this.ddcOSTemperature.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcOSTemperature.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcOSTemperature.DigitText = "00.0";
            this.ddcOSTemperature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcOSTemperature.Location = new System.Drawing.Point(712, 25);
            this.ddcOSTemperature.Margin = new System.Windows.Forms.Padding(4);
            this.ddcOSTemperature.Name = "ddcOSTemperature";
            this.ddcOSTemperature.Size = new System.Drawing.Size(26, 16);
            this.ddcOSTemperature.TabIndex = 290;
            // 
            // lblOSTemperatureSign
            // 
            this.lblOSTemperatureSign.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblOSTemperatureSign.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOSTemperatureSign.ForeColor = System.Drawing.Color.Moccasin;
            this.lblOSTemperatureSign.Location = new System.Drawing.Point(697, 24);
            this.lblOSTemperatureSign.Name = "lblOSTemperatureSign";
            this.lblOSTemperatureSign.SilentOnClick = false;
            this.lblOSTemperatureSign.SilentOnDoubleClick = true;
            this.lblOSTemperatureSign.Size = new System.Drawing.Size(15, 19);
            this.lblOSTemperatureSign.TabIndex = 291;
            this.lblOSTemperatureSign.Text = "+";
            this.lblOSTemperatureSign.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOSTemperatureSign.Tooltip = null;
            this.lblOSTemperatureSign.UseCompatibleTextRendering = true;
            // 
            // lblOSDegreeSign
            // 
            this.lblOSDegreeSign.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblOSDegreeSign.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.lblOSDegreeSign.ForeColor = System.Drawing.Color.Moccasin;
            this.lblOSDegreeSign.Location = new System.Drawing.Point(740, 26);
            this.lblOSDegreeSign.Name = "lblOSDegreeSign";
            this.lblOSDegreeSign.SilentOnClick = false;
            this.lblOSDegreeSign.SilentOnDoubleClick = true;
            this.lblOSDegreeSign.Size = new System.Drawing.Size(20, 17);
            this.lblOSDegreeSign.TabIndex = 289;
            this.lblOSDegreeSign.Text = "°C";
            this.lblOSDegreeSign.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOSDegreeSign.Tooltip = null;
            //
            // lblDECSign
            //
            lblDECSign.BackColor = Color.FromArgb(22, 22, 22);
            lblDECSign.Font = new Font("Microsoft Sans Serif", 7.5f);
            lblDECSign.ForeColor = System.Drawing.Color.Wheat;
            lblDECSign.Location = new System.Drawing.Point(901, 414);
            lblDECSign.Name = "lblDECSign";
            lblDECSign.SilentOnClick = false;
            lblDECSign.SilentOnDoubleClick = true;
            lblDECSign.Size = new System.Drawing.Size(16, 17);
            lblDECSign.TabIndex = 273;
            lblDECSign.Text = "N";
            lblDECSign.TextAlign = ContentAlignment.MiddleCenter;
            lblDECSign.Tooltip = null;
            //
            // ddcCurrentDEC
            //
            ddcCurrentDEC.BackColor = Color.FromArgb(22, 22, 22);
            ddcCurrentDEC.DigitColor = System.Drawing.Color.Moccasin;
            ddcCurrentDEC.DigitText = "00:00:00";
            ddcCurrentDEC.Font = new Font("Microsoft Sans Serif", 8.25f);
            ddcCurrentDEC.ForeColor = System.Drawing.Color.Moccasin;
            ddcCurrentDEC.Location = new System.Drawing.Point(917, 412);
            ddcCurrentDEC.Margin = new Padding(3, 4, 3, 4);
            ddcCurrentDEC.Name = "ddcCurrentDEC";
            ddcCurrentDEC.Size = new System.Drawing.Size(60, 20);
            ddcCurrentDEC.TabIndex = 275;
            //
            // lblCurrentDEC
            //
            lblCurrentDEC.BackColor = Color.FromArgb(22, 22, 22);
            lblCurrentDEC.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblCurrentDEC.ForeColor = System.Drawing.Color.Wheat;
            lblCurrentDEC.Location = new System.Drawing.Point(855, 415);
            lblCurrentDEC.Name = "lblCurrentDEC";
            lblCurrentDEC.SilentOnClick = false;
            lblCurrentDEC.SilentOnDoubleClick = true;
            lblCurrentDEC.Size = new System.Drawing.Size(50, 17);
            lblCurrentDEC.TabIndex = 274;
            lblCurrentDEC.Text = "DEC";
            lblCurrentDEC.Tooltip = null;
            lblCurrentDEC.UseCompatibleTextRendering = true;
            //
            // lblCurrentRA
            //
            lblCurrentRA.BackColor = Color.FromArgb(22, 22, 22);
            lblCurrentRA.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblCurrentRA.ForeColor = System.Drawing.Color.Wheat;
            lblCurrentRA.Location = new System.Drawing.Point(856, 397);
            lblCurrentRA.Name = "lblCurrentRA";
            lblCurrentRA.SilentOnClick = false;
            lblCurrentRA.SilentOnDoubleClick = true;
            lblCurrentRA.Size = new System.Drawing.Size(60, 17);
            lblCurrentRA.TabIndex = 271;
            lblCurrentRA.Text = "RA";
            lblCurrentRA.Tooltip = null;
            lblCurrentRA.UseCompatibleTextRendering = true;
            //
            // ddcCurrentRA
            //
            ddcCurrentRA.BackColor = Color.FromArgb(22, 22, 22);
            ddcCurrentRA.DigitColor = System.Drawing.Color.Moccasin;
            ddcCurrentRA.DigitText = "00:00:00";
            ddcCurrentRA.Font = new Font("Microsoft Sans Serif", 8.25f);
            ddcCurrentRA.ForeColor = System.Drawing.Color.Moccasin;
            ddcCurrentRA.Location = new System.Drawing.Point(917, 394);
            ddcCurrentRA.Margin = new Padding(3, 4, 3, 4);
            ddcCurrentRA.Name = "ddcCurrentRA";
            ddcCurrentRA.Size = new System.Drawing.Size(60, 20);
            ddcCurrentRA.TabIndex = 272;
            //
            // grbCameraControl
            //
            grbCameraControl.AllowChangeBorderColor = true;
            grbCameraControl.BorderColor = System.Drawing.Color.Gray;
            grbCameraControl.Controls.Add(bpbCoolingStatus);
            grbCameraControl.Controls.Add(cmbOSFrameType);
            grbCameraControl.Controls.Add(cmbOSFilter);
            grbCameraControl.Controls.Add(lblGain);
            grbCameraControl.Controls.Add(nudGain);
            grbCameraControl.Controls.Add(lblCameraTemp);
            grbCameraControl.Controls.Add(pcbStopManualExposure);
            grbCameraControl.Controls.Add(lblManualExpBinning);
            grbCameraControl.Controls.Add(nudBinning);
            grbCameraControl.Controls.Add(nudOSFrameNumber);
            grbCameraControl.Controls.Add(lblOSFrameNumber);
            grbCameraControl.Controls.Add(lblOSFrameType);
            grbCameraControl.Controls.Add(lblOSExposureStatus);
            grbCameraControl.Controls.Add(nudTemperature);
            grbCameraControl.Controls.Add(lblOSFilter);
            grbCameraControl.Controls.Add(lblOSExposure);
            grbCameraControl.Controls.Add(nudOSExposure);
            grbCameraControl.Font = new Font("Microsoft Sans Serif", 6.5f);
            grbCameraControl.ForeColor = System.Drawing.Color.Moccasin;
            grbCameraControl.Location = new System.Drawing.Point(255, 15);
            grbCameraControl.Name = "grbCameraControl";
            grbCameraControl.SilentClick = false;
            grbCameraControl.Size = new System.Drawing.Size(242, 109);
            grbCameraControl.TabIndex = 138;
            grbCameraControl.TabStop = false;
            grbCameraControl.Text = "Camera Control";
            grbCameraControl.Tooltip = null;
            //
            // bpbCoolingStatus
            //
            bpbCoolingStatus.BackColor = Color.FromArgb(65, 90, 140);
            bpbCoolingStatus.Font = new Font("Microsoft Sans Serif", 10.0f);
            bpbCoolingStatus.ForeColor = System.Drawing.Color.ForestGreen;
            bpbCoolingStatus.Location = new System.Drawing.Point(115, 88);
            bpbCoolingStatus.Name = "bpbCoolingStatus";
            bpbCoolingStatus.Orientation = Orientation.Horizontal;
            bpbCoolingStatus.Size = new System.Drawing.Size(122, 15);
            bpbCoolingStatus.TabIndex = 256;
            bpbCoolingStatus.Text = "basicProgressBar1";
            bpbCoolingStatus.TextColor = System.Drawing.Color.White;
            bpbCoolingStatus.Value = 0;
            //
            // cmbOSFrameType
            //
            cmbOSFrameType.BackColor = Color.FromArgb(65, 90, 140);
            cmbOSFrameType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbOSFrameType.FlatStyle = FlatStyle.Popup;
            cmbOSFrameType.Font = new Font("Microsoft Sans Serif", 7.0f);
            cmbOSFrameType.ForeColor = System.Drawing.Color.White;
            cmbOSFrameType.FormattingEnabled = true;
            cmbOSFrameType.Items.AddRange(new object[] { "Light", "Bias", "Flat", "Dark" });
            cmbOSFrameType.Location = new System.Drawing.Point(160, 41);
            cmbOSFrameType.Name = "cmbOSFrameType";
            cmbOSFrameType.Size = new System.Drawing.Size(77, 20);
            cmbOSFrameType.TabIndex = 3;
            //
            // cmbOSFilter
            //
            cmbOSFilter.BackColor = Color.FromArgb(65, 90, 140);
            cmbOSFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbOSFilter.FlatStyle = FlatStyle.Popup;
            cmbOSFilter.Font = new Font("Microsoft Sans Serif", 7.0f);
            cmbOSFilter.ForeColor = System.Drawing.Color.White;
            cmbOSFilter.FormattingEnabled = true;
            cmbOSFilter.Items.AddRange(new object[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" });
            cmbOSFilter.Location = new System.Drawing.Point(160, 17);
            cmbOSFilter.Name = "cmbOSFilter";
            cmbOSFilter.Size = new System.Drawing.Size(77, 20);
            cmbOSFilter.TabIndex = 2;
            //
            // lblGain
            //
            lblGain.ForeColor = System.Drawing.Color.Moccasin;
            lblGain.Location = new System.Drawing.Point(4, 15);
            lblGain.Name = "lblGain";
            lblGain.SilentOnClick = false;
            lblGain.SilentOnDoubleClick = true;
            lblGain.Size = new System.Drawing.Size(52, 15);
            lblGain.TabIndex = 168;
            lblGain.Text = "GAIN";
            lblGain.TextAlign = ContentAlignment.MiddleLeft;
            lblGain.Tooltip = "Camera gain";
            lblGain.UseCompatibleTextRendering = true;
            //
            // nudGain
            //
            nudGain.BackColor = Color.FromArgb(65, 90, 140);
            nudGain.BorderStyle = BorderStyle.None;
            nudGain.Font = new Font("Microsoft Sans Serif", 7.0f);
            nudGain.ForeColor = System.Drawing.Color.Gainsboro;
            nudGain.Location = new System.Drawing.Point(57, 16);
            nudGain.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            nudGain.Name = "nudGain";
            nudGain.Size = new System.Drawing.Size(40, 14);
            nudGain.TabIndex = 167;
            nudGain.TextAlign = HorizontalAlignment.Center;
            nudGain.Tooltip = "Gain";
            nudGain.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // lblCameraTemp
            //
            lblCameraTemp.Anchor = AnchorStyles.None;
            lblCameraTemp.Font = new Font("Microsoft Sans Serif", 6.5f);
            lblCameraTemp.Location = new System.Drawing.Point(4, 87);
            lblCameraTemp.Name = "lblCameraTemp";
            lblCameraTemp.SilentOnClick = false;
            lblCameraTemp.SilentOnDoubleClick = true;
            lblCameraTemp.Size = new System.Drawing.Size(52, 13);
            lblCameraTemp.TabIndex = 69;
            lblCameraTemp.Text = "TEMP. (°C)";
            lblCameraTemp.TextAlign = ContentAlignment.MiddleLeft;
            lblCameraTemp.Tooltip = null;
            lblCameraTemp.UseCompatibleTextRendering = true;
            //
            // pcbStopManualExposure
            //
            pcbStopManualExposure.BackColor = Color.FromArgb(17, 5, 9);
            pcbStopManualExposure.BackgroundImage = Properties.Resources.cross;
            pcbStopManualExposure.BackgroundImageLayout = ImageLayout.Stretch;
            pcbStopManualExposure.Enabled = false;
            pcbStopManualExposure.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            pcbStopManualExposure.Location = new System.Drawing.Point(122, 68);
            pcbStopManualExposure.Margin = new Padding(2, 3, 2, 3);
            pcbStopManualExposure.Name = "pcbStopManualExposure";
            pcbStopManualExposure.SilentClick = false;
            pcbStopManualExposure.Size = new System.Drawing.Size(18, 18);
            pcbStopManualExposure.TabIndex = 166;
            pcbStopManualExposure.TabStop = false;
            pcbStopManualExposure.Tooltip = "Stop manual exposure";
            //
            // lblManualExpBinning
            //
            lblManualExpBinning.ForeColor = System.Drawing.Color.Moccasin;
            lblManualExpBinning.Location = new System.Drawing.Point(4, 51);
            lblManualExpBinning.Name = "lblManualExpBinning";
            lblManualExpBinning.SilentOnClick = false;
            lblManualExpBinning.SilentOnDoubleClick = true;
            lblManualExpBinning.Size = new System.Drawing.Size(52, 15);
            lblManualExpBinning.TabIndex = 89;
            lblManualExpBinning.Text = "BINNING";
            lblManualExpBinning.TextAlign = ContentAlignment.MiddleLeft;
            lblManualExpBinning.Tooltip = "Binning";
            lblManualExpBinning.UseCompatibleTextRendering = true;
            //
            // nudBinning
            //
            nudBinning.BackColor = Color.FromArgb(65, 90, 140);
            nudBinning.BorderStyle = BorderStyle.None;
            nudBinning.Font = new Font("Microsoft Sans Serif", 7.0f);
            nudBinning.ForeColor = System.Drawing.Color.Gainsboro;
            nudBinning.Location = new System.Drawing.Point(57, 52);
            nudBinning.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            nudBinning.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudBinning.Name = "nudBinning";
            nudBinning.Size = new System.Drawing.Size(40, 14);
            nudBinning.TabIndex = 88;
            nudBinning.TextAlign = HorizontalAlignment.Center;
            nudBinning.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // nudOSFrameNumber
            //
            nudOSFrameNumber.BackColor = Color.FromArgb(65, 90, 140);
            nudOSFrameNumber.BorderStyle = BorderStyle.None;
            nudOSFrameNumber.Font = new Font("Microsoft Sans Serif", 7.0f);
            nudOSFrameNumber.ForeColor = System.Drawing.Color.Gainsboro;
            nudOSFrameNumber.Location = new System.Drawing.Point(57, 34);
            nudOSFrameNumber.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            nudOSFrameNumber.Name = "nudOSFrameNumber";
            nudOSFrameNumber.Size = new System.Drawing.Size(40, 14);
            nudOSFrameNumber.TabIndex = 4;
            nudOSFrameNumber.TextAlign = HorizontalAlignment.Center;
            nudOSFrameNumber.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // lblOSFrameNumber
            //
            lblOSFrameNumber.ForeColor = System.Drawing.Color.Moccasin;
            lblOSFrameNumber.Location = new System.Drawing.Point(4, 33);
            lblOSFrameNumber.Name = "lblOSFrameNumber";
            lblOSFrameNumber.SilentOnClick = false;
            lblOSFrameNumber.SilentOnDoubleClick = true;
            lblOSFrameNumber.Size = new System.Drawing.Size(52, 15);
            lblOSFrameNumber.TabIndex = 86;
            lblOSFrameNumber.Text = "FRM. NR.";
            lblOSFrameNumber.TextAlign = ContentAlignment.MiddleLeft;
            lblOSFrameNumber.Tooltip = "Number of frames to be taken";
            lblOSFrameNumber.UseCompatibleTextRendering = true;
            //
            // lblOSFrameType
            //
            lblOSFrameType.ForeColor = System.Drawing.Color.Moccasin;
            lblOSFrameType.Location = new System.Drawing.Point(106, 44);
            lblOSFrameType.Name = "lblOSFrameType";
            lblOSFrameType.SilentOnClick = false;
            lblOSFrameType.SilentOnDoubleClick = true;
            lblOSFrameType.Size = new System.Drawing.Size(53, 15);
            lblOSFrameType.TabIndex = 84;
            lblOSFrameType.Text = "FRM. TYPE";
            lblOSFrameType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblOSFrameType.Tooltip = "Frame type";
            lblOSFrameType.UseCompatibleTextRendering = true;
            //
            // lblOSExposureStatus
            //
            lblOSExposureStatus.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            lblOSExposureStatus.AutoSize = true;
            lblOSExposureStatus.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            lblOSExposureStatus.ForeColor = System.Drawing.Color.Firebrick;
            lblOSExposureStatus.Location = new System.Drawing.Point(275, 13);
            lblOSExposureStatus.Name = "lblOSExposureStatus";
            lblOSExposureStatus.SilentOnClick = false;
            lblOSExposureStatus.SilentOnDoubleClick = true;
            lblOSExposureStatus.Size = new System.Drawing.Size(43, 13);
            lblOSExposureStatus.TabIndex = 74;
            lblOSExposureStatus.Text = "Status";
            lblOSExposureStatus.Tooltip = null;
            lblOSExposureStatus.Visible = false;
            //
            // nudTemperature
            //
            nudTemperature.Anchor = AnchorStyles.None;
            nudTemperature.BackColor = Color.FromArgb(65, 90, 140);
            nudTemperature.BorderStyle = BorderStyle.None;
            nudTemperature.DecimalPlaces = 1;
            nudTemperature.Font = new Font("Microsoft Sans Serif", 7.0f);
            nudTemperature.ForeColor = System.Drawing.Color.Gainsboro;
            nudTemperature.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            nudTemperature.Location = new System.Drawing.Point(57, 88);
            nudTemperature.Maximum = new decimal(new int[] { 35, 0, 0, 0 });
            nudTemperature.Minimum = new decimal(new int[] { 100, 0, 0, int.MinValue });
            nudTemperature.Name = "nudTemperature";
            nudTemperature.Size = new System.Drawing.Size(48, 14);
            nudTemperature.TabIndex = 7;
            nudTemperature.TextAlign = HorizontalAlignment.Center;
            //
            // lblOSFilter
            //
            lblOSFilter.ForeColor = System.Drawing.Color.Moccasin;
            lblOSFilter.Location = new System.Drawing.Point(106, 20);
            lblOSFilter.Name = "lblOSFilter";
            lblOSFilter.SilentOnClick = false;
            lblOSFilter.SilentOnDoubleClick = true;
            lblOSFilter.Size = new System.Drawing.Size(53, 15);
            lblOSFilter.TabIndex = 72;
            lblOSFilter.Text = "FILTER";
            lblOSFilter.TextAlign = ContentAlignment.MiddleLeft;
            lblOSFilter.Tooltip = "Filter";
            lblOSFilter.UseCompatibleTextRendering = true;
            //
            // lblOSExposure
            //
            lblOSExposure.ForeColor = System.Drawing.Color.Moccasin;
            lblOSExposure.Location = new System.Drawing.Point(4, 71);
            lblOSExposure.Name = "lblOSExposure";
            lblOSExposure.SilentOnClick = false;
            lblOSExposure.SilentOnDoubleClick = true;
            lblOSExposure.Size = new System.Drawing.Size(52, 13);
            lblOSExposure.TabIndex = 70;
            lblOSExposure.Text = "EXP.";
            lblOSExposure.Tooltip = "Exposure duration";
            lblOSExposure.UseCompatibleTextRendering = true;
            //
            // nudOSExposure
            //
            nudOSExposure.BackColor = Color.FromArgb(65, 90, 140);
            nudOSExposure.BorderStyle = BorderStyle.None;
            nudOSExposure.DecimalPlaces = 3;
            nudOSExposure.Font = new Font("Microsoft Sans Serif", 7.0f);
            nudOSExposure.ForeColor = System.Drawing.Color.Gainsboro;
            nudOSExposure.Increment = new decimal(new int[] { 250, 0, 0, 196608 });
            nudOSExposure.Location = new System.Drawing.Point(57, 70);
            nudOSExposure.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            nudOSExposure.Name = "nudOSExposure";
            nudOSExposure.Size = new System.Drawing.Size(64, 14);
            nudOSExposure.TabIndex = 1;
            nudOSExposure.TextAlign = HorizontalAlignment.Center;
            nudOSExposure.Value = new decimal(new int[] { 1000, 0, 0, 196608 });
            // pcbRunActions
            this.pcbRunActions.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcbRunActions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbRunActions.BackgroundImage = global::FAST.Properties.Resources.cog;
            this.pcbRunActions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbRunActions.Enabled = false;
            this.pcbRunActions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbRunActions.Location = new System.Drawing.Point(431, 218);
            this.pcbRunActions.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbRunActions.Name = "pcbRunActions";
            this.pcbRunActions.SilentClick = false;
            this.pcbRunActions.Size = new System.Drawing.Size(15, 15);
            this.pcbRunActions.TabIndex = 187;
            this.pcbRunActions.TabStop = false;
            this.pcbRunActions.Tooltip = "Run actions";
            // pcbExpandActionGrid
            this.pcbExpandActionGrid.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcbExpandActionGrid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbExpandActionGrid.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbExpandActionGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbExpandActionGrid.Location = new System.Drawing.Point(433, 16);
            this.pcbExpandActionGrid.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbExpandActionGrid.Name = "pcbExpandActionGrid";
            this.pcbExpandActionGrid.SilentClick = false;
            this.pcbExpandActionGrid.Size = new System.Drawing.Size(18, 18);
            this.pcbExpandActionGrid.TabIndex = 172;
            this.pcbExpandActionGrid.TabStop = false;
            this.pcbExpandActionGrid.Tooltip = "Open expanded session grid";
            // chkHardAbort
            this.chkHardAbort.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkHardAbort.AutoSize = true;
            this.chkHardAbort.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.chkHardAbort.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkHardAbort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkHardAbort.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.chkHardAbort.ForeColor = System.Drawing.Color.Moccasin;
            this.chkHardAbort.Location = new System.Drawing.Point(313, 218);
            this.chkHardAbort.Name = "chkHardAbort";
            this.chkHardAbort.Size = new System.Drawing.Size(66, 16);
            this.chkHardAbort.TabIndex = 149;
            this.chkHardAbort.Text = "Hard Abort";
            this.chkHardAbort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkHardAbort.UseVisualStyleBackColor = false;
            // pcbShowCurrentSessionProgress
            this.pcbShowCurrentSessionProgress.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcbShowCurrentSessionProgress.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbShowCurrentSessionProgress.BackgroundImage = global::FAST.Properties.Resources.information;
            this.pcbShowCurrentSessionProgress.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pcbShowCurrentSessionProgress.Location = new System.Drawing.Point(411, 218);
            this.pcbShowCurrentSessionProgress.Name = "pcbShowCurrentSessionProgress";
            this.pcbShowCurrentSessionProgress.SilentClick = false;
            this.pcbShowCurrentSessionProgress.Size = new System.Drawing.Size(15, 15);
            this.pcbShowCurrentSessionProgress.TabIndex = 148;
            this.pcbShowCurrentSessionProgress.TabStop = false;
            this.pcbShowCurrentSessionProgress.Tooltip = "Show current session progress";
            // btnManualFocus
            this.btnManualFocus.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnManualFocus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnManualFocus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnManualFocus.Enabled = false;
            this.btnManualFocus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.btnManualFocus.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnManualFocus.Location = new System.Drawing.Point(471, 218);
            this.btnManualFocus.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnManualFocus.Name = "btnManualFocus";
            this.btnManualFocus.SilentClick = false;
            this.btnManualFocus.Size = new System.Drawing.Size(15, 15);
            this.btnManualFocus.TabIndex = 70;
            this.btnManualFocus.TabStop = false;
            this.btnManualFocus.Text = "Manual Focus";
            this.btnManualFocus.Tooltip = "Trigger manual focus";
            // btnAbort
            this.btnAbort.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnAbort.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnAbort.BackgroundImage = global::FAST.Properties.Resources.cross;
            this.btnAbort.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnAbort.Enabled = false;
            this.btnAbort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAbort.Location = new System.Drawing.Point(391, 218);
            this.btnAbort.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.SilentClick = false;
            this.btnAbort.Size = new System.Drawing.Size(15, 15);
            this.btnAbort.TabIndex = 8;
            this.btnAbort.TabStop = false;
            this.btnAbort.Tooltip = "Session abort";
            // pcbFindInSimbaAndComputeTransitTime
            this.pcbFindInSimbaAndComputeTransitTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbFindInSimbaAndComputeTransitTime.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbFindInSimbaAndComputeTransitTime.Location = new System.Drawing.Point(157, 218);
            this.pcbFindInSimbaAndComputeTransitTime.Name = "pcbFindInSimbaAndComputeTransitTime";
            this.pcbFindInSimbaAndComputeTransitTime.SilentClick = false;
            this.pcbFindInSimbaAndComputeTransitTime.Size = new System.Drawing.Size(15, 15);
            this.pcbFindInSimbaAndComputeTransitTime.TabIndex = 183;
            this.pcbFindInSimbaAndComputeTransitTime.TabStop = false;
            this.pcbFindInSimbaAndComputeTransitTime.Tooltip = "Search on SIMBAD and Compute Transit Time";
            // txtSIMBADObjectName
            this.txtSIMBADObjectName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.txtSIMBADObjectName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSIMBADObjectName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.txtSIMBADObjectName.ForeColor = System.Drawing.Color.Moccasin;
            this.txtSIMBADObjectName.Location = new System.Drawing.Point(8, 216);
            this.txtSIMBADObjectName.Name = "txtSIMBADObjectName";
            this.txtSIMBADObjectName.Size = new System.Drawing.Size(128, 18);
            this.txtSIMBADObjectName.TabIndex = 71;
            this.txtSIMBADObjectName.Tooltip = null;
            // pcbFASTExpandedTargetData
            this.pcbFASTExpandedTargetData.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbFASTExpandedTargetData.BackgroundImage = global::FAST.Properties.Resources.Expand1;
            this.pcbFASTExpandedTargetData.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbFASTExpandedTargetData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbFASTExpandedTargetData.Location = new System.Drawing.Point(175, 218);
            this.pcbFASTExpandedTargetData.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbFASTExpandedTargetData.Name = "pcbFASTExpandedTargetData";
            this.pcbFASTExpandedTargetData.SilentClick = false;
            this.pcbFASTExpandedTargetData.Size = new System.Drawing.Size(15, 15);
            this.pcbFASTExpandedTargetData.TabIndex = 186;
            this.pcbFASTExpandedTargetData.TabStop = false;
            this.pcbFASTExpandedTargetData.Tooltip = "Expand Target Data";
            // pcbSIMBADSearch
            this.pcbSIMBADSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbSIMBADSearch.BackgroundImage = global::FAST.Properties.Resources.find;
            this.pcbSIMBADSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSIMBADSearch.Location = new System.Drawing.Point(139, 218);
            this.pcbSIMBADSearch.Name = "pcbSIMBADSearch";
            this.pcbSIMBADSearch.SilentClick = false;
            this.pcbSIMBADSearch.Size = new System.Drawing.Size(15, 15);
            this.pcbSIMBADSearch.TabIndex = 128;
            this.pcbSIMBADSearch.TabStop = false;
            this.pcbSIMBADSearch.Tooltip = "Search on SIMBAD";
            // btnPause
            this.btnPause.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPause.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnPause.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnPause.Enabled = false;
            this.btnPause.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPause.Location = new System.Drawing.Point(451, 218);
            this.btnPause.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnPause.Name = "btnPause";
            this.btnPause.SilentClick = false;
            this.btnPause.Size = new System.Drawing.Size(15, 15);
            this.btnPause.TabIndex = 9;
            this.btnPause.TabStop = false;
            this.btnPause.Tooltip = "Session pause";
            // dgvSession
            this.dgvSession.AllowUserToAddRows = false;
            this.dgvSession.AllowUserToDeleteRows = false;
            this.dgvSession.AllowUserToResizeColumns = false;
            this.dgvSession.AllowUserToResizeRows = false;
            this.dgvSession.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.dgvSession.BackgroundColor = System.Drawing.Color.Black;
            this.dgvSession.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvSession.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(13)))), ((int)(((byte)(28)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Moccasin;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvSession.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvSession.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSession.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clnID,
            this.clnActionType,
            this.clnExposureTime,
            this.clnFrameNumber,
            this.clnFrameType,
            this.clnFilter,
            this.clnSensorTemp,
            this.clnDone,
            this.clnBinning,
            this.clnDithering});
            this.dgvSession.EnableHeadersVisualStyles = false;
            this.dgvSession.Location = new System.Drawing.Point(9, 39);
            this.dgvSession.MultiSelect = false;
            this.dgvSession.Name = "dgvSession";
            this.dgvSession.RowHeadersVisible = false;
            this.dgvSession.RowHeadersWidth = 51;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Moccasin;
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            this.dgvSession.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvSession.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.dgvSession.Size = new System.Drawing.Size(479, 174);
            this.dgvSession.TabIndex = 18;
            // clnID
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.NullValue = null;
            this.clnID.DefaultCellStyle = dataGridViewCellStyle3;
            this.clnID.HeaderText = "";
            this.clnID.MinimumWidth = 6;
            this.clnID.Name = "clnID";
            this.clnID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clnID.Width = 23;
            // clnActionType
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            this.clnActionType.DefaultCellStyle = dataGridViewCellStyle4;
            this.clnActionType.HeaderText = "Action Type";
            this.clnActionType.Items.AddRange(new object[] {
            "Target",
            "Focus",
            "Park",
            "Warm up",
            "Disconnect",
            "Stop Tracking",
            "Start Tracking",
            "Wait till",
            "Get Forecasts",
            "Idle After MF",
            "Autofind Focus Star",
            "Cooling",
            "Idle"});
            this.clnActionType.MinimumWidth = 6;
            this.clnActionType.Name = "clnActionType";
            this.clnActionType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnActionType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clnActionType.Width = 125;
            // clnExposureTime
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Black;
            this.clnExposureTime.DefaultCellStyle = dataGridViewCellStyle5;
            this.clnExposureTime.HeaderText = "Exp. (s)";
            this.clnExposureTime.MinimumWidth = 6;
            this.clnExposureTime.Name = "clnExposureTime";
            this.clnExposureTime.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnExposureTime.Width = 60;
            // clnFrameNumber
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
            this.clnFrameNumber.DefaultCellStyle = dataGridViewCellStyle6;
            this.clnFrameNumber.HeaderText = "Frame #";
            this.clnFrameNumber.MinimumWidth = 6;
            this.clnFrameNumber.Name = "clnFrameNumber";
            this.clnFrameNumber.Width = 48;
            // clnFrameType
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
            this.clnFrameType.DefaultCellStyle = dataGridViewCellStyle7;
            this.clnFrameType.HeaderText = "Type";
            this.clnFrameType.Items.AddRange(new object[] {
            "Light",
            "Flat",
            "Dark",
            "Bias"});
            this.clnFrameType.MinimumWidth = 6;
            this.clnFrameType.Name = "clnFrameType";
            this.clnFrameType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnFrameType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clnFrameType.Width = 50;
            // clnFilter
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.Black;
            this.clnFilter.DefaultCellStyle = dataGridViewCellStyle8;
            this.clnFilter.HeaderText = "Filter";
            this.clnFilter.MinimumWidth = 6;
            this.clnFilter.Name = "clnFilter";
            this.clnFilter.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnFilter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clnFilter.Width = 60;
            // clnSensorTemp
            dataGridViewCellStyle9.ForeColor = System.Drawing.Color.Black;
            this.clnSensorTemp.DefaultCellStyle = dataGridViewCellStyle9;
            this.clnSensorTemp.HeaderText = "Sensor Temp.";
            this.clnSensorTemp.MinimumWidth = 6;
            this.clnSensorTemp.Name = "clnSensorTemp";
            this.clnSensorTemp.Visible = false;
            this.clnSensorTemp.Width = 60;
            // clnDone
            this.clnDone.HeaderText = "Action Done";
            this.clnDone.MinimumWidth = 6;
            this.clnDone.Name = "clnDone";
            this.clnDone.Visible = false;
            this.clnDone.Width = 125;
            // clnBinning
            dataGridViewCellStyle10.ForeColor = System.Drawing.Color.Black;
            this.clnBinning.DefaultCellStyle = dataGridViewCellStyle10;
            this.clnBinning.HeaderText = "Bin.";
            this.clnBinning.MinimumWidth = 6;
            this.clnBinning.Name = "clnBinning";
            this.clnBinning.Width = 30;
            // clnDithering
            this.clnDithering.HeaderText = "Dither.";
            this.clnDithering.MinimumWidth = 6;
            this.clnDithering.Name = "clnDithering";
            this.clnDithering.Width = 42;
            // txtSessionName
            this.txtSessionName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtSessionName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.txtSessionName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSessionName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.txtSessionName.ForeColor = System.Drawing.Color.Moccasin;
            this.txtSessionName.Location = new System.Drawing.Point(46, 16);
            this.txtSessionName.Name = "txtSessionName";
            this.txtSessionName.Size = new System.Drawing.Size(86, 18);
            this.txtSessionName.TabIndex = 1;
            this.txtSessionName.Tooltip = null;
            // lblSessionName
            this.lblSessionName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblSessionName.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblSessionName.ForeColor = System.Drawing.Color.Moccasin;
            this.lblSessionName.Location = new System.Drawing.Point(12, 19);
            this.lblSessionName.Name = "lblSessionName";
            this.lblSessionName.SilentOnClick = false;
            this.lblSessionName.SilentOnDoubleClick = true;
            this.lblSessionName.Size = new System.Drawing.Size(34, 13);
            this.lblSessionName.TabIndex = 16;
            this.lblSessionName.Text = "Name";
            this.lblSessionName.Tooltip = null;
            this.lblSessionName.UseCompatibleTextRendering = true;
            // txtSessionPath
            this.txtSessionPath.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtSessionPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.txtSessionPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSessionPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.txtSessionPath.ForeColor = System.Drawing.Color.Moccasin;
            this.txtSessionPath.Location = new System.Drawing.Point(167, 16);
            this.txtSessionPath.Name = "txtSessionPath";
            this.txtSessionPath.ReadOnly = true;
            this.txtSessionPath.Size = new System.Drawing.Size(261, 18);
            this.txtSessionPath.TabIndex = 0;
            this.txtSessionPath.Tooltip = null;
            // lblSessionPath
            this.lblSessionPath.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblSessionPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblSessionPath.ForeColor = System.Drawing.Color.Moccasin;
            this.lblSessionPath.Location = new System.Drawing.Point(138, 18);
            this.lblSessionPath.Name = "lblSessionPath";
            this.lblSessionPath.SilentOnClick = false;
            this.lblSessionPath.SilentOnDoubleClick = true;
            this.lblSessionPath.Size = new System.Drawing.Size(27, 13);
            this.lblSessionPath.TabIndex = 4;
            this.lblSessionPath.Text = "Path";
            this.lblSessionPath.Tooltip = null;
            this.lblSessionPath.UseCompatibleTextRendering = true;
            // 
            // ddcImageCounter
            // 
            this.ddcImageCounter.AutoSize = true;
            this.ddcImageCounter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcImageCounter.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcImageCounter.DigitText = "000";
            this.ddcImageCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcImageCounter.ForeColor = System.Drawing.Color.Gainsboro;
            this.ddcImageCounter.Location = new System.Drawing.Point(950, 335);
            this.ddcImageCounter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcImageCounter.Name = "ddcImageCounter";
            this.ddcImageCounter.Size = new System.Drawing.Size(28, 15);
            this.ddcImageCounter.TabIndex = 323;
        }
    }
}
