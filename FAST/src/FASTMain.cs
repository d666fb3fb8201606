/*
 * Declares the main window's working state and its controls: plain fields for paths, sizes, flags,
 * coordinate bounds, scale factors and regression and star data, then one field for each on-screen
 * control, a CreateParams override and a set of properties. The CreateParams override changes the
 * window and class styles once, when the window handle is created. The properties are thin
 * pass-throughs. The setters copy a caller's string straight into a text box, label or digit
 * display, and the getters hand out the toolbar buttons and log list boxes themselves. No property
 * keeps its own copy of a value, so the controls are the only store for what they show, and every
 * property dereferences a control field.
 */
using Owf.Controls;
using ProgressBars.Basic;
using System.Windows.Forms;

namespace FAST
{
	public partial class FASTMain : Form
	{
		#region FIELDS

		/// <summary>
		/// Every string field in this region has no initializer, so it starts as null rather than
		/// as an empty string, and a null check is the right test before it is used to build a path
		/// or a file name.
		/// </summary>
		private string _screenshotfolder;
		/// <summary>
		/// _originalW and its pair _originalH start at 0 until assigned, and integer division by
		/// either one while it is still 0 would throw DivideByZeroException.
		/// </summary>
		private int _originalW;
		/// <summary>
		/// The three flags on this line share only a type and are otherwise separate fields, and
		/// each one starts as false.
		/// </summary>
		private bool _resized, _canDrawAltitudeLine, _isexternalslew;
		private int _originalH;
		private string _imagepath;
		private string _vcurvefilepath;
		private string _testfilepath;
		private string _filenameforautofocuscheckimage;
		/// <summary>
		/// _maxx and _minx both start at 0.0, so until they are assigned they describe a range
		/// whose width is zero.
		/// </summary>
		private double _maxx;
		private double _minx;
		/// <summary>
		/// Both scale factors start at 0.0. Multiplying by one before it is set gives 0, and
		/// dividing by it gives infinity or NaN instead of throwing, because double division by
		/// zero raises no exception.
		/// </summary>
		private double _pixelsperunitverticalaxis;
		private double _unitsperpixelhorizontalaxis;
		/// <summary>
		/// _xmin and _ymin are separate from _minx above, and nothing shown ties them together, so
		/// each must be assigned on its own.
		/// </summary>
		private double _xmin;
		private double _ymin;
		/// <summary>
		/// _foundstarx and _foundstary start at 0.0, which is also a valid pixel coordinate, so a
		/// zero value alone cannot tell an unset position from a star at the image corner.
		/// </summary>
		private double _foundstarx;
		private double _foundstary;
		/// <summary>
		/// _qx, _qy, _lx and _ly are declared without an initializer, so they stay null until
		/// assigned and must be checked before they are indexed.
		/// </summary>
		private double[] _qx;
		private double[] _qy;
		private double[] _lx;
		private double[] _ly;
		/// <summary>
		/// This flag defaults to false until it is set.
		/// </summary>
		private bool _candrawstarprofile;
		/// <summary>
		/// _lrleft and _lrright start as null, and so does _focusstar, until code assigns them.
		/// </summary>
		private FASTTools.Tools.SimpleLinearRegression _lrleft;
		private FASTTools.Tools.SimpleLinearRegression _lrright;
		private FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel _focusstar;

		#endregion FIELDS

		#region CONTROLS

		/// <summary>
		/// Each control field stays null until a control instance is assigned to it. The properties
		/// at the end dereference several of these fields, so those properties work only after the
		/// controls exist.
		/// </summary>
		private FASTCustomControls.FASTGroupBox grbTarget;
		private FASTCustomControls.FASTLabel lblTargetRightAscension;
		private FASTCustomControls.FASTLabel lblTargetDeclination;
		private FASTCustomControls.FASTGroupBox grbSession;
		private FASTCustomControls.FASTTextBox txtSessionName;
		private FASTCustomControls.FASTLabel lblSessionName;
		private FASTCustomControls.FASTTextBox txtSessionPath;
		private FASTCustomControls.FASTLabel lblSessionPath;
		private DataGridView dgvSession;
		private FASTCustomControls.FASTPSButton btnAddLine;
		private FASTCustomControls.FASTListBox lsbLog;
		private FASTCustomControls.FASTPSButton btnRemoveLine;
		private FASTCustomControls.FASTPSButton button1;
		private FASTCustomControls.FASTPSButton btnSort;
		/// <summary>
		/// NumericUpDown controls such as this one return Value as a decimal held between Minimum
		/// and Maximum, so code that needs a double or an int must convert it, and any value it
		/// sets must fall inside that range or the control throws ArgumentOutOfRangeException.
		/// </summary>
		private NumericUpDown nudTemperature;
		private FASTCustomControls.FASTPSPictureBox btnPause;
		private FASTCustomControls.FASTPSPictureBox btnAbort;
		private FASTCustomControls.FASTLabel lblCameraTemp;
		/// <summary>
		/// DigitalDisplayControl is the Owf.Controls type. It shows text through its DigitText
		/// property, which is the member the Remote* setters write for the RA, DEC, LST, time,
		/// altitude and TTT displays.
		/// </summary>
		private DigitalDisplayControl ddcCurrentRA;
		private DigitalDisplayControl ddcCurrentDEC;
		private FASTCustomControls.FASTLabel lblCurrentRA;
		private FASTCustomControls.FASTLabel lblCurrentDEC;
		/// <summary>
		/// A System.Windows.Forms.Timer raises Tick on the UI thread, so its handler can update the
		/// coordinate displays directly without Invoke, but a slow handler blocks the form while it
		/// runs.
		/// </summary>
		private System.Windows.Forms.Timer tmrCurrentCoordinates;
		private FASTCustomControls.FASTLabel lblDECSign;
		private FASTCustomControls.FASTPSPictureBox btnTargetGetFromASCOM;
		private FASTCustomControls.FASTGroupBox grbCameraControl;
		private NumericUpDown nudOSExposure;
		private FASTCustomControls.FASTLabel lblOSExposure;
		private FASTCustomControls.FASTLabel lblOSFilter;
		private ComboBox cmbOSFilter;
		private FASTCustomControls.FASTLabel lblOSExposureStatus;
		private FASTCustomControls.FASTLabel lblOSTemperatureSign;
		private FASTCustomControls.FASTLabel lblOSFrameType;
		private ComboBox cmbOSFrameType;
		private NumericUpDown nudOSFrameNumber;
		private FASTCustomControls.FASTLabel lblOSFrameNumber;
		private FASTCustomControls.FASTGroupBox grbRunningThreads;
		private FASTCustomControls.FASTLabel lblWarmingThread;
		private FASTCustomControls.FASTLabel lblCoolingThread;
		private FASTCustomControls.FASTLabel lblCheckPierSideThread;
		private FASTCustomControls.FASTLabel lblReadTemperatureThread;
		private FASTCustomControls.FASTLabel lblSlewingThread;
		private FASTCustomControls.FASTLabel lblManualExposureThread;
		private FASTCustomControls.FASTLabel lblCapturingThread;
		private FASTCustomControls.FASTLabel lblCheckMeridianFlipThread;
		private FASTCustomControls.FASTLabel lblReadGuideStatusThread;
		private FASTCustomControls.FASTLabel lblSessionThread;
		private FASTCustomControls.FASTLabel lblLST;
		private DigitalDisplayControl ddcLST;
		private FASTCustomControls.FASTLabel lblTelegram;
		private FASTCustomControls.FASTPSPictureBox btnManualFocus;
		private FASTCustomControls.FASTPSPictureBox pcbGuideGraph;
		private FASTCustomControls.FASTPSPictureBox pcbMEMCPUGraph;
		private FASTCustomControls.FASTPSPictureBox pcbIcon;
		private FASTCustomControls.FASTPSPictureBox pcbClose;
		private FASTCustomControls.FASTLabel lblMemoryUsageValue;
		private FASTCustomControls.FASTLabel lblMemoryUsageLabel;
		private FASTCustomControls.FASTLabel lblCPUUsageLabel;
		private FASTCustomControls.FASTLabel lblCPUUsageValue;
		private FASTCustomControls.FASTLabel lblCheckForHang;
		private FASTCustomControls.FASTLabel lblCheckForAINetworkStatus;
		private FASTCustomControls.FASTPSPictureBox pcbReadGuideStatusThread;
		private FASTCustomControls.FASTPSPictureBox pcbCoolingThread;
		private FASTCustomControls.FASTPSPictureBox pcbTelegram;
		private FASTCustomControls.FASTPSPictureBox pcbWarmingThread;
		private FASTCustomControls.FASTPSPictureBox pcbSlewingThread;
		private FASTCustomControls.FASTPSPictureBox pcbCheckPierSideThread;
		private FASTCustomControls.FASTPSPictureBox pcbReadTemperatureThread;
		private FASTCustomControls.FASTPSPictureBox pcbCapturingThread;
		private FASTCustomControls.FASTPSPictureBox pcbManualExposureThread;
		private FASTCustomControls.FASTPSPictureBox pcbCheckForAINetworkStatus;
		private FASTCustomControls.FASTPSPictureBox pcbSessionThread;
		private FASTCustomControls.FASTPSPictureBox pcbCheckMeridianFlipThread;
		private FASTCustomControls.FASTPSPictureBox pcbCheckForHang;
		private FASTCustomControls.FASTLabel lblPierSide;
		private FASTCustomControls.FASTLabel lblKernelSize;
		private FASTCustomControls.FASTTextBox txtKernelSize;
		private FASTCustomControls.FASTGroupBox grbAutofocus;
		private FASTCustomControls.FASTPSPictureBox pcbMinimize;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStrip tstMenu;
		private FASTCustomControls.FASTPSPictureBox pcbVCurve;
		private FASTCustomControls.FASTTextBox txtManualMoveStep;
		private FASTCustomControls.FASTPSPictureBox btnMoveRight;
		private FASTCustomControls.FASTPSPictureBox btnMoveLeft;
		private FASTCustomControls.FASTLabel txtFocuserCurrentPosition;
		private FASTCustomControls.FASTLabel lblFocuserCurrentPosition;
		private FASTCustomControls.FASTPSPictureBox pcbFocuseStar;
		private FASTCustomControls.FASTPSPictureBox pcbStarProfile;
		private FASTCustomControls.ListBoxWithoutScrollBar lsbPoints;
		private Panel pnlStellarium;
		private ToolStripSeparator toolStripSeparator7;
		/// <summary>
		/// Most toolbar buttons use ToolStripButtonWithClickSound. Because LoadSession, Warmup,
		/// ExecuteSession and Park return such fields as ToolStripButton, that type must convert
		/// implicitly to ToolStripButton, or the getters would not compile.
		/// </summary>
		private FASTCustomControls.ToolStripButtonWithClickSound tsbMosaicBuilder;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbConnect;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbConnectMount;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbConnectCamera;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbConnectPHD2;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbConnectFocuser;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbUploadSettings;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbSaveSettings;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbLoadSession;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbSaveSession;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbMultiScheduling;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbExecuteSession;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbExecuteScheduling;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbFWHM;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbAstrometry;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbFITPreview;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbManualFocusAssistant;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbParkMount;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbFASTAutoGuidingCalibration;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbFASTAutoGuidingStart;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbCapture;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbCooling;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbWarmingUp;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbAutoFocus;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbVCurve;
		/// <summary>
		/// tsbConnectDome is a plain ToolStripButton, unlike the connect buttons above it, so it is
		/// not of the click-sound type.
		/// </summary>
		private ToolStripButton tsbConnectDome;
		private FASTCustomControls.FASTPSPictureBox pcbStopAutofocus;
		private FASTCustomControls.FASTTextBox txtSIMBADObjectName;
		private FASTCustomControls.FASTPSPictureBox pcbSIMBADSearch;
		private FASTCustomControls.FASTPSPictureBox pcbGGYScaleZoomIn;
		private FASTCustomControls.FASTPSPictureBox pcbGGYScaleZoomOut;
		private ToolStripSeparator toolStripSeparator9;
		private FASTCustomControls.FASTPSPictureBox pcbActivatePHD2Graph;
		private CheckBox chkReadConnectionsFromFile;
		private FASTCustomControls.FASTGroupBox grbDeviceStatus;
		private FASTCustomControls.FASTPSPictureBox pcbCameraStatus;
		private FASTCustomControls.FASTLabel lblCameraStatus;
		private FASTCustomControls.FASTPSPictureBox pcbAltitude;
		private FASTCustomControls.FASTLabel lblAltitude0;
		private FASTCustomControls.FASTLabel lblAltitude12;
		private FASTCustomControls.FASTLabel lblAltitude24;
		private FASTCustomControls.FASTLabel lblAltitude6;
		private FASTCustomControls.FASTLabel lblAltitude18;
		private FASTCustomControls.FASTLabel lblAltitude45deg;
		private FASTCustomControls.FASTLabel lblAltitude90deg;
		private FASTCustomControls.FASTLabel lblAltitude0deg;
		private FASTCustomControls.FASTPSPictureBox pcbShowCurrentSessionProgress;
		private FASTCustomControls.FASTLabel lblPierSideNew;
		private FASTCustomControls.FASTPSPictureBox pcbFilterWheelStatus;
		private FASTCustomControls.FASTLabel lblFilterWheelStatus;
		private FASTCustomControls.FASTPSPictureBox pcbFocuserStatus;
		private FASTCustomControls.FASTLabel lblFocuserStatus;
		private FASTCustomControls.FASTPSPictureBox pcbMountStatus;
		private FASTCustomControls.FASTLabel lblMountStatus;
		private FASTCustomControls.FASTLabel lblTTT;
		private DigitalDisplayControl ddcTTT;
		private CheckBox chkTTTFromTarget;
		private FASTCustomControls.FASTPSPictureBox pcbAutoFindFocusStar;
		private ToolStripButton tsbScript;
		private ToolStripSeparator toolStripSeparator10;
		private FASTCustomControls.FASTPSPictureBox pcbPHD2Status;
		private FASTCustomControls.FASTLabel lblPHD2GuideStatus;
		private FASTCustomControls.FASTPSPictureBox pcbImageAnalysis;
		private FASTCustomControls.FASTLabel lblImageAnalysis;
		private FASTCustomControls.FASTPSPictureBox pcbShowFWHMGraph;
		private FASTCustomControls.FASTPSPictureBox pcbShowSolvedImage;
		private DigitalDisplayControl ddcCurrentTime;
		private FASTCustomControls.FASTLabel lblLocaTime;
		/// <summary>
		/// chkHardAbort is a check box, while tsmHardAbort and tsmSoftAbort further down are menu
		/// items. They are separate controls, and the code shown does not keep their states in
		/// step.
		/// </summary>
		private CheckBox chkHardAbort;
		private FASTCustomControls.FASTPSPictureBox pcbMoveInsideDefocusArea;
		private FASTCustomControls.FASTPSPictureBox pcbGetFASTUpdate;
		private FASTCustomControls.FASTPSPictureBox pcbSlewToTarget;
		private RadioButton rdbHipparcos;
		private RadioButton rdbNGCIC;
		private RadioButton rdbMessier;
		private RadioButton rdbHipparcosFocus;
		private RadioButton rdbNGCICFocus;
		private RadioButton rdbMessierFocus;
		private NumericUpDown nudBinning;
		private FASTCustomControls.FASTLabel lblManualExpBinning;
		private FASTCustomControls.FASTPSPictureBox pcbFormMinimize;
		private FASTCustomControls.FASTPSPictureBox pcbASTAPSolver;
		private FASTCustomControls.FASTPSPictureBox pcbSync;
		private DigitalDisplayControl ddcImageCounter;
		private FASTCustomControls.FASTLabel lblCurrentAltitude;
		private DigitalDisplayControl ddcCurrentAltitude;
		private ToolStripSeparator toolStripSeparator11;
		private FASTCustomControls.FASTLabel lblFASTAutoGuiding;
		private FASTCustomControls.FASTPSPictureBox pcbFASTAutoGuiding;
		private ListBox lsbFASTAutoGuidingLog;
		private FASTCustomControls.FASTPSPictureBox pcbGuidingStar;
		private FASTCustomControls.FASTLabel lblRMSRA;
		private FASTCustomControls.FASTLabel lblRMSDEC;
		private FASTCustomControls.FASTPSPictureBox pcbStopManualExposure;
		private FASTCustomControls.FASTNumericUpDown nudGain;
		private FASTCustomControls.FASTPSPictureBox btnTargetGetFromPS;
		private FASTCustomControls.FASTPSPictureBox pcbExpandActionGrid;
		private FASTCustomControls.FASTLabel lblImageCounter;
		private FASTCustomControls.FASTLabel lblTotaImageCounter;
		private DigitalDisplayControl ddcTotalImageCounter;
		private FASTCustomControls.FASTLabel lblCurrentExposureTTC;
		private DigitalDisplayControl ddcCurrentExposureTTC;
		private FASTCustomControls.FASTPSPictureBox pcbFindInSimbaAndComputeTransitTime;
		private FASTCustomControls.FASTLabel lblDummy3;
		private FASTCustomControls.FASTLabel lblTimeToNextFlipCheck;
		private DigitalDisplayControl ddcTimeToNextFLipCheck;
		private FASTCustomControls.FASTPSPictureBox pcbOpenSettings;
		private DataGridViewCheckBoxColumn clnClearFilter;
		private DataGridViewTextBoxColumn clnFilterName;
		private DataGridViewTextBoxColumn clnFilterID;
		private FASTCustomControls.FASTLabel lblTitle;
		private ToolStripSeparator toolStripSeparator12;
		private ContextMenuStrip cmsFASTVersion;
		private ToolStripMenuItem tsm64bit;
		private ToolStripMenuItem tsm32bit;
		private FASTCustomControls.FASTPSPictureBox pcbFASTExpandedTargetData;
		private ToolStripButton tsbStartServer;
		private ToolStripButton tsbConnectToServer;
		/// <summary>
		/// lsbRemoteLog and lsbRemoteAutoguidingLog are FASTListBox fields returned through
		/// ListBox-typed properties, so FASTListBox must derive from ListBox, and callers can reach
		/// only the ListBox members through those properties.
		/// </summary>
		private FASTCustomControls.FASTListBox lsbRemoteLog;
		private FASTCustomControls.FASTListBox lsbRemoteAutoguidingLog;
		private FASTCustomControls.FASTLabel lblOSCoolerUsage;
		private DigitalDisplayControl ddcOSCoolerUsage;
		private FASTCustomControls.FASTLabel lblOSCoolerUsagePerc;
		private FASTCustomControls.FASTLabel lblOSTemperature;
		private DigitalDisplayControl ddcOSTemperature;
		private FASTCustomControls.FASTLabel lblOSDegreeSign;
		private FASTCustomControls.FASTLabel lblRemoteDECSign;
		private FASTCustomControls.FASTLabel lblRemoteCurrentDEC;
		private FASTCustomControls.FASTLabel lblRemoteCurrentRA;
		private DigitalDisplayControl ddcRemoteCurrentDEC;
		private DigitalDisplayControl ddcRemoteCurrentRA;
		private FASTCustomControls.FASTGroupBox grbRemoteData;
		private FASTCustomControls.FASTLabel lblRemoteDECRMS;
		private FASTCustomControls.FASTLabel lblRemoteRARMS;
		private FASTCustomControls.FASTLabel lblRemoteCameraUsagePercentage;
		private FASTCustomControls.FASTLabel lblRemoteCameraCoolerUsage;
		private FASTCustomControls.FASTLabel lblRemoteCameraTemperatureUOM;
		private FASTCustomControls.FASTLabel lblRemoteCameraTemperature;
		private FASTCustomControls.FASTLabel lblRemoteCurrentAltitude;
		private FASTCustomControls.FASTLabel lblRemoteTTT;
		private DigitalDisplayControl ddcRemoteCurrentAltitude;
		private DigitalDisplayControl ddcRemoteTTT;
		private FASTCustomControls.FASTLabel lblRemoteLocalTime;
		private FASTCustomControls.FASTLabel lblRemoteLST;
		private DigitalDisplayControl ddcRemoteCurrentTime;
		private DigitalDisplayControl ddcRemoteLST;
		private FASTCustomControls.FASTLabel lblRemoteRARMSValue;
		private FASTCustomControls.FASTLabel lblRemoteDECRMSValue;
		private FASTCustomControls.FASTLabel lblRemoteCameraCoolerUsageValue;
		private FASTCustomControls.FASTLabel lblRemoteCameraTemperatureValue;
		private FASTCustomControls.FASTLabel lblRemoteSessionStatus;
		private FASTCustomControls.FASTLabel lblRemoteCurrentExpoureValue;
		private FASTCustomControls.FASTLabel lblRemoteCurrentExpoure;
		private FASTCustomControls.FASTLabel lblRemoteLASTFWHMValue;
		private FASTCustomControls.FASTLabel lblRemoteLASTFWHM;
		private FASTCustomControls.FASTPSPictureBox pcbRemotePark;
		private FASTCustomControls.FASTPSPictureBox btnRemoteExecuteSession;
		private FASTCustomControls.FASTPSPictureBox btnRemoteWarmup;
		private FASTCustomControls.FASTPSPictureBox btnRemoteOpenSession;
		private FASTCustomControls.FASTTextBox txtRemoteSessionName;
		private FASTCustomControls.FASTTextBox txtRemoteSessionPath;
		private FASTCustomControls.FASTTextBox txtRemoteCoolerTargetTemperture;
		private FASTCustomControls.FASTPSPictureBox btnRemoteCooling;
		private FASTCustomControls.FASTLabel lblRemoteActions;
		private FASTCustomControls.FASTPSPictureBox btnRemoteFASTAutoguidindStart;
		private FASTCustomControls.FASTPSPictureBox btnRemoteFASTAutoguidingCalibration;
		private FASTCustomControls.FASTPSPictureBox btnRemoteAbort;
		private ContextMenuStrip cmsFASTRemoteAbortType;
		private ToolStripMenuItem tsmHardAbort;
		private ToolStripMenuItem tsmSoftAbort;
		private FASTCustomControls.FASTPSPictureBox btnShowOnlyRemoteData;
		private FASTCustomControls.FASTLabel lblRemoteGuideStarFluxValue;
		private FASTCustomControls.FASTLabel lblRemoteGuideStarFlux;
		private FASTCustomControls.FASTPSPictureBox pcbRemoteGuidingStar;
		private FASTCustomControls.FASTLabel lblRemoteGuideStar;
		private FASTCustomControls.FASTLabel lblRemoteRemainingImagesValue;
		private FASTCustomControls.FASTLabel lblRemoteRemainingImages;
		private FASTCustomControls.FASTPSPictureBox btnRemoteAlwaysOnTop;
		private FASTCustomControls.FASTLabel lblRemoteTrackingValue;
		private FASTCustomControls.FASTLabel lblRemoteTracking;
		private ToolStripButton tsbEnableDisableConnectionToClient;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbSetNewParkPosition;
		private FASTCustomControls.FASTLabel lblRemoteFilterValue;
		private FASTCustomControls.FASTLabel lblRemoteFilter;
		private FASTCustomControls.FASTLabel lblRemotePierSideValue;
		private FASTCustomControls.FASTLabel lblRemotePierSide;
		private FASTCustomControls.FASTLabel lblExternalTemperature;
		private FASTCustomControls.FASTLabel lblRemoteExternalTemperatureUOM;
		private FASTCustomControls.FASTLabel lblRemoteExternalTemperatureValue;
		private FASTCustomControls.FASTLabel lblRemoteExternalTemperature;
		private FASTCustomControls.FASTPSPictureBox pcbSessionGeneralData;
		private FASTCustomControls.FASTPSPictureBox pcbSessionRealTimeFOV;
		private FASTCustomControls.FASTLabel lblSessionRealTimeFOV;
		private FASTCustomControls.FASTLabel lblNoRealTimeFOVAvailable;
		private FASTCustomControls.FASTPSPictureBox fastpsPictureBox2;
		private FASTCustomControls.FASTLabel txtDECTargetSign;
		private FASTCustomControls.FASTTextBox txtDECTargetDeg;
		private FASTCustomControls.FASTTextBox txtRATargetDeg;
		private FASTCustomControls.FASTTextBox txtDECTargetMM;
		private FASTCustomControls.FASTTextBox txtDECTargetSS;
		private FASTCustomControls.FASTTextBox txtDECTargetDD;
		private FASTCustomControls.FASTTextBox txtRATargetMM;
		private FASTCustomControls.FASTTextBox txtRATargetSS;
		private FASTCustomControls.FASTTextBox txtRATargetHH;
		private FASTCustomControls.FASTLabel lblGain;
		private FASTCustomControls.FASTLabel lblFocusRightAscension;
		private FASTCustomControls.FASTLabel lblFocusDeclination;
		private FASTCustomControls.FASTPSPictureBox btnFocusGetFromASCOM;
		private CheckBox chkUseRadiusForHipparcosSearch;
		private FASTCustomControls.FASTPSPictureBox pcbSlewToFocus;
		private FASTCustomControls.FASTPSPictureBox pcbCatalogueFocus;
		private FASTCustomControls.FASTPSPictureBox pcbFocusPoint;
		private FASTCustomControls.FASTLabel lblFocusTransitTime;
		private FASTCustomControls.FASTTextBox txtRAFocusHH;
		private FASTCustomControls.FASTTextBox txtRAFocusSS;
		private FASTCustomControls.FASTTextBox txtRAFocusMM;
		private FASTCustomControls.FASTTextBox txtDECFocusDD;
		private FASTCustomControls.FASTTextBox txtDECFocusSS;
		private FASTCustomControls.FASTTextBox txtDECFocusMM;
		private FASTCustomControls.FASTTextBox txtRAFocusDeg;
		private FASTCustomControls.FASTTextBox txtDECFocusDeg;
		private FASTCustomControls.FASTLabel txtDECFocusSign;
		private FASTCustomControls.FASTGroupBox grbFocusField;
		private FASTCustomControls.FASTLabel lblSeparator4;
		private FASTCustomControls.FASTLabel lblSeparator3;
		private FASTCustomControls.FASTLabel lblSeparator2;
		private FASTCustomControls.FASTLabel lblSeparator1;
		private FASTCustomControls.FASTLabel lblSeparator8;
		private FASTCustomControls.FASTLabel lblSeparator7;
		private FASTCustomControls.FASTLabel lblSeparator6;
		private FASTCustomControls.FASTLabel lblSeparator5;
		/// <summary>
		/// These BasicProgressBar fields are declared like the other controls and are null until
		/// assigned, so code that updates progress must not run before the form's controls are
		/// created.
		/// </summary>
		private BasicProgressBar bpbRealTimeFOV;
		private BasicProgressBar bpbCurrentExposure;
		private DigitalDisplayControl ddcExtTemperature;
		private FASTCustomControls.FASTLabel lblExtTemperatureSign;
		private FASTCustomControls.FASTLabel lblExtDegreeSign;
		private FASTCustomControls.FASTPSPictureBox pcbSessionRealTimeFOVZoomOut;
		private FASTCustomControls.FASTPSPictureBox pcbSessionRealTimeFOVZoomIn;
		private FASTCustomControls.FASTPSPictureBox fastpsPictureBox1;
		private FASTCustomControls.FASTPSPictureBox fastpsPictureBox3;
		private FASTCustomControls.FASTPSPictureBox fastpsPictureBox4;
		private FASTCustomControls.FASTPSPictureBox fastpsPictureBox5;
		private FASTCustomControls.FASTPSPictureBox fastpsPictureBox6;
		private FASTCustomControls.FASTLabel lblRMSRAValue;
		private FASTCustomControls.FASTLabel lblRMSDECValue;
		private BasicProgressBar bpbCoolingStatus;
		private FASTCustomControls.FASTPSPictureBox fastpsPictureBox7;
		private FASTCustomControls.FASTPSPictureBox pcbTrackingStatus;
		private FASTCustomControls.FASTLabel lblTrackingStatus;
		private FASTCustomControls.FASTLabel lblSlewing;
		private FASTCustomControls.FASTPSPictureBox pcbSlewing;
		private FASTCustomControls.FASTLabel lblFocuserType;
		private ContextMenuStrip cmsChangeLogDetails;
		private ToolStripMenuItem tsmShowLogWithTimestampToolStripMenuItem;
		private ToolStripMenuItem tsmShowLogWithoutTimestampToolStripMenuItem;
		private FASTCustomControls.FASTLabel lblGuideStarFluxValue;
		private FASTCustomControls.FASTLabel lblGuideStarFlux;
		private FASTCustomControls.FASTLabel lblCurrentFilter;
		private FASTCustomControls.FASTLabel lblLastFWHM;
		private FASTCustomControls.FASTLabel lblLastFWHMValue;
		private FASTCustomControls.FASTLabel lblLongitude;
		private DigitalDisplayControl ddcLongitude;
		private FASTCustomControls.FASTLabel lblLatitude;
		private DigitalDisplayControl ddcLatitude;
		private FASTCustomControls.FASTLabel lblLongitudeDirection;
		private FASTCustomControls.FASTLabel lblLatitudeDirection;
		/// <summary>
		/// The column types decide how each cell is edited. Combo-box columns limit the choice to
		/// their item list, check-box columns hold a checked state, and text-box columns hold typed
		/// text, which must be parsed before it is used as an exposure time, frame count,
		/// temperature or binning number.
		/// </summary>
		private DataGridViewImageColumn clnID;
		private DataGridViewComboBoxColumn clnActionType;
		private DataGridViewTextBoxColumn clnExposureTime;
		private DataGridViewTextBoxColumn clnFrameNumber;
		private DataGridViewComboBoxColumn clnFrameType;
		private DataGridViewComboBoxColumn clnFilter;
		private DataGridViewTextBoxColumn clnSensorTemp;
		private DataGridViewCheckBoxColumn clnDone;
		private DataGridViewTextBoxColumn clnBinning;
		private DataGridViewCheckBoxColumn clnDithering;
		private FASTCustomControls.FASTPSPictureBox pcbRunActions;
		private FASTCustomControls.FASTLabel lblLastAutofocusHFD;
		private FASTCustomControls.FASTLabel lblLastAutofocusHFDValue;
		private FASTCustomControls.ToolStripButtonWithClickSound tsbEnableDisableAINetwork;
		private ToolStripButton tsbConnectFilterWheel;
		private FASTCustomControls.FASTPSPictureBox pcbRetrieveRatesInformation;

		#endregion CONTROLS

		//ALLOWS MINIMIZING FROM THE TASKBAR AND DOUBLE CLICKS ON THE BORDERLESS FORM
		protected override CreateParams CreateParams
		{
			// This getter is read when the window handle is created, so changing these flags later
			// has no effect until the handle is recreated.
			get
			{
				// Start from the base parameters and add flags with OR, so the window and class
				// styles already set by Form are kept.
				CreateParams createParams = base.CreateParams;
				// The minimize-box style lets the taskbar minimize and restore the window even
				// though the form has no standard border.
				createParams.Style |= FASTGlobals.WS_MINIMIZEBOX;
				// Without this class style, Windows does not send double-click messages, so
				// double-click handlers on the form would never fire.
				createParams.ClassStyle |= FASTGlobals.CS_DBLCLKS;
				return createParams;
			}
		}

		#region PROPERTIES

		/// <summary>
		/// This property can only be set, and it writes straight to the text box. Like every setter
		/// here, it touches a control, so it must be called on the UI thread or marshalled with
		/// Invoke.
		/// </summary>
		public string SessionName { set { txtSessionName.Text = value; } }

		/// <summary>
		/// This property can only be set, and the session path is stored only in the text box, so
		/// it can be read back only from txtSessionPath.
		/// </summary>
		public string SessionPath { set { txtSessionPath.Text = value; } }

		/// <summary>
		/// These getters return the toolbar buttons themselves rather than copies, so callers share
		/// the same Enabled and Visible state that the form shows.
		/// </summary>
		public ToolStripButton LoadSession { get { return tsbLoadSession; } }

		/// <summary>
		/// Warmup returns tsbWarmingUp and not tsbCooling, so a caller that disables warm-up
		/// through it leaves the cooling button as it was.
		/// </summary>
		public ToolStripButton Warmup { get { return tsbWarmingUp; } }

		/// <summary>
		/// ExecuteSession returns only tsbExecuteSession. tsbExecuteScheduling is a separate button
		/// that no property here exposes, so toggling this one does not affect scheduled
		/// execution's button.
		/// </summary>
		public ToolStripButton ExecuteSession { get { return tsbExecuteSession; } }

		/// <summary>
		/// Park returns tsbParkMount and not tsbSetNewParkPosition, so disabling parking through
		/// this property leaves the set-new-park-position button enabled.
		/// </summary>
		public ToolStripButton Park { get { return tsbParkMount; } }

		/// <summary>
		/// This returns the live list box, so anything added to its Items appears on screen at
		/// once. Changes must happen on the UI thread.
		/// </summary>
		public ListBox RemoteLog { get { return lsbRemoteLog; } }

		/// <summary>
		/// This log is a different control from lsbFASTAutoGuidingLog, which no property here
		/// exposes, so lines added through RemoteAutoguidingLog never appear in the local
		/// autoguiding log.
		/// </summary>
		public ListBox RemoteAutoguidingLog { get { return lsbRemoteAutoguidingLog; } }

		/// <summary>
		/// The Remote* setters only copy text into the remote-station displays. They do no
		/// formatting or checking, so the caller must pass text that is already formatted.
		/// </summary>
		public string RemoteTTT { set { ddcRemoteTTT.DigitText = value; } }

		/// <summary>
		/// RA and DEC go to separate digit displays, and neither setter touches lblRemoteDECSign,
		/// so setting a negative declination through RemoteCurrentDEC leaves that sign label
		/// unchanged.
		/// </summary>
		public string RemoteCurrentRA { set { ddcRemoteCurrentRA.DigitText = value; } }

		public string RemoteCurrentDEC { set { ddcRemoteCurrentDEC.DigitText = value; } }

		/// <summary>
		/// RemoteLST and RemoteCurrentTime write two different digit displays and share no state,
		/// so updating one does not refresh the other.
		/// </summary>
		public string RemoteLST { set { ddcRemoteLST.DigitText = value; } }

		/// <summary>
		/// The RMS values are shown exactly as they are passed in, and an empty string clears the
		/// label.
		/// </summary>
		public string RemoteRARMS { set { lblRemoteRARMSValue.Text = value; } }

		public string RemoteDECRMS { set { lblRemoteDECRMSValue.Text = value; } }

		/// <summary>
		/// The time string is shown exactly as passed. No clock or time zone conversion happens
		/// here, so the caller decides whether it is local or remote time.
		/// </summary>
		public string RemoteCurrentTime { set { ddcRemoteCurrentTime.DigitText = value; } }

		/// <summary>
		/// The altitude text is shown as given, and nothing here checks that it lies within the
		/// range of minus 90 to plus 90 degrees.
		/// </summary>
		public string RemoteCurrentAltitude { set { ddcRemoteCurrentAltitude.DigitText = value; } }

		/// <summary>
		/// Only the value label changes. lblRemoteCameraTemperatureUOM, the unit label beside it,
		/// is not written by this setter, so the passed text needs only the number.
		/// </summary>
		public string RemoteCameraTemperature { set { lblRemoteCameraTemperatureValue.Text = value; } }

		/// <summary>
		/// Only lblRemoteCameraCoolerUsageValue is set here. lblRemoteCameraUsagePercentage is a
		/// separate label that this setter leaves unchanged.
		/// </summary>
		public string RemoteCameraCoolerUsage { set { lblRemoteCameraCoolerUsageValue.Text = value; } }

		/// <summary>
		/// The last FWHM reaches lblRemoteLASTFWHMValue as text with no rounding here, so the
		/// caller decides how many decimals appear.
		/// </summary>
		public string RemoteLASTFWHM { set { lblRemoteLASTFWHMValue.Text = value; } }

		/// <summary>
		/// The property name matches lblRemoteCurrentExpoureValue, the label it writes, and
		/// renaming the property breaks every caller that sets it by this name.
		/// </summary>
		public string RemoteCurrentExpoure { set { lblRemoteCurrentExpoureValue.Text = value; } }

		#endregion PROPERTIES
	}
}
