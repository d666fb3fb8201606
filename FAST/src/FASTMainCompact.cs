/*
 * Declares the state and controls of the main compact form: fields with no initializer for
 * autofocus chart scaling, the found star position, star profile arrays and regression objects, a
 * long list of control fields, and read-only accessors that hand those controls to other code. A
 * CreateParams override widens the native window style so the form gets a minimize box and
 * receives double-click messages. Three setter-only properties push values into the session name,
 * session path and cooler temperature controls. PierSide reduces a label's text to one of two
 * strings and falls back to an empty string when reading the label throws.
 */
#region Used namespaces

using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Taskbar;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Management;
using System.Windows.Forms;
using ASCOM.DriverAccess;
using System.Threading;
using Telegram.Bot;
using Telegram.Bot.Args;
using ASCOM.Utilities;
using FAST;
using FASTCustomControls;
using Ookii.Dialogs.WinForms;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Ports;
using System.Timers;
using System.Linq;
using MACTrackBarLib;
using System.Net.Http;
using ArrayOperations;
using ProDeviceInterface;

#endregion

namespace FAST
{
    //Main FAST form
    public partial class FASTMainCompact : Form
    {
        #region Variables declarations

        #region Not initialized variables declarations

        //folder where images are captured
        private string _screenshotfolder;

        //original screen dimensions
        private int _originalW;
        /// <summary>
        /// Paired with _originalW; like every field in this region it has no initializer, so it
        /// reads 0 until something assigns it.
        /// </summary>
        private int _originalH;

        //Images folder
        private string _imagepath;

        //VCurve csv file (full path)
        private string _vcurvefilepath;

        //Test file (path)
        private string _testfilepath;

        //File name for autofocus check image
        private string _filenameforautofocuscheckimage;

        //horizontal axis max and min values
        private double _maxx;
        /// <summary>
        /// Together with _maxx this bounds the horizontal axis; both start at 0.0, so a span
        /// computed as _maxx - _minx is 0 until at least one of them is assigned, and a later
        /// division by that span would give infinity or NaN rather than throwing, because these are
        /// doubles.
        /// </summary>
        private double _minx;

        //scale factors
        private double _pixelsperunitverticalaxis;
        /// <summary>
        /// Both factors are doubles that read 0.0 until assigned, so any pixel position scaled by
        /// them before that collapses to 0.
        /// </summary>
        private double _unitsperpixelhorizontalaxis;

        //movement lengths to draw simple autofocus axes
        private double _xmin;
        /// <summary>
        /// Like the other doubles here these start at 0.0, so an unassigned minimum is
        /// indistinguishable from a real minimum of zero.
        /// </summary>
        private double _ymin;

        //autofocuser star position
        private double _foundstarx;
        /// <summary>
        /// Both coordinates start at 0.0, so these two fields alone cannot tell an unset star
        /// position from a star found at pixel (0, 0).
        /// </summary>
        private double _foundstary;

        //Star profile data
        private double[] _qx;
        /// <summary>
        /// The four profile arrays are null until assigned; reading an element or Length before
        /// then throws NullReferenceException, and the flag below starts false by default.
        /// </summary>
        private double[] _qy;
        private double[] _lx;
        private double[] _ly;

        //If true star profile (the triangle containing the star profile) can be draw
        private bool _candrawstarprofile;

        //Left linear regression straight lines of the simple autofocus V path
        private FASTTools.Tools.SimpleLinearRegression _lrleft;

        //Right linear regression straight lines of the simple autofocus V path
        private FASTTools.Tools.SimpleLinearRegression _lrright;

        #endregion

        //Star of which the profile is drawn
        FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel _focusstar;

        #endregion  

        #region Controls

        /// <summary>
        /// Every control field below is declared without an initializer and is therefore null until
        /// assigned; the accessors and properties further down dereference several of them, so
        /// those members only work once these fields hold real controls.
        /// </summary>
        private FASTPSPictureBox pcbIcon;
        private Panel pnlMainMenu;
        private FASTPSButton btnMain;
        private FASTPSButton btnFocusHelper;
        private FASTPSButton btnMosaicBuilder;
        private FASTPSButton btnFITPreview;
        private FASTPSButton btnPlateSolve;
        private FASTPSButton btnSession;
        private FASTPSButton btnSettings;
        private FASTPSButton btnScripting;
        private Panel pnlMain;
        private FASTGroupBox grbDeviceStatus;
        private FASTPSPictureBox pcbPHD2Status;
        private FASTLabel lblPHD2GuideStatus;
        private FASTPSPictureBox pcbFilterWheelStatus;
        private FASTLabel lblFilterWheelStatus;
        private FASTPSPictureBox pcbFocuserStatus;
        private FASTLabel lblFocuserStatus;
        private FASTPSPictureBox pcbMountStatus;
        private FASTLabel lblMountStatus;
        private FASTPSPictureBox pcbCameraStatus;
        private FASTLabel lblCameraStatus;
        private FASTGroupBox grbCameraControl;
        private ProgressBars.Basic.BasicProgressBar bpbCoolingStatus;
        private ComboBox cmbOSFrameType;
        private ComboBox cmbOSFilter;
        private FASTLabel lblGain;
        private FASTNumericUpDown nudGain;
        private FASTLabel lblCameraTemp;
        private FASTPSPictureBox pcbStopManualExposure;
        private FASTLabel lblManualExpBinning;
        private NumericUpDown nudBinning;
        private NumericUpDown nudOSFrameNumber;
        private FASTLabel lblOSFrameNumber;
        private FASTLabel lblOSFrameType;
        private FASTLabel lblOSExposureStatus;
        private NumericUpDown nudTemperature;
        private FASTLabel lblOSFilter;
        private FASTLabel lblOSExposure;
        private NumericUpDown nudOSExposure;
        private FASTGroupBox grbFocusField;
        private FASTTextBox txtDECFocusMM;
        private FASTTextBox txtDECFocusSS;
        private FASTTextBox txtRAFocusMM;
        private FASTTextBox txtRAFocusSS;
        private FASTLabel lblSeparator8;
        private FASTLabel lblSeparator7;
        private FASTLabel txtDECFocusSign;
        private FASTLabel lblSeparator6;
        private FASTTextBox txtDECFocusDeg;
        private FASTLabel lblSeparator5;
        private FASTTextBox txtRAFocusDeg;
        private FASTTextBox txtDECFocusDD;
        private FASTTextBox txtRAFocusHH;
        private FASTPSPictureBox pcbCatalogueFocus;
        private FASTPSPictureBox pcbSlewToFocus;
        private CheckBox chkUseRadiusForHipparcosSearch;
        private FASTPSPictureBox btnFocusGetFromASCOM;
        private FASTLabel lblFocusDeclination;
        private FASTLabel lblFocusRightAscension;
        private FASTGroupBox grbTarget;
        private FASTTextBox txtDECTargetMM;
        private FASTTextBox txtDECTargetSS;
        private FASTLabel lblSeparator4;
        private FASTLabel lblSeparator3;
        private FASTTextBox txtRATargetSS;
        private FASTLabel lblSeparator2;
        private FASTTextBox txtRATargetMM;
        private FASTLabel lblSeparator1;
        private FASTLabel txtDECTargetSign;
        private FASTTextBox txtDECTargetDeg;
        private FASTTextBox txtRATargetDeg;
        private FASTTextBox txtDECTargetDD;
        private FASTTextBox txtRATargetHH;
        private FASTLabel lblFocusTransitTime;
        private FASTPSPictureBox btnTargetGetFromPS;
        private FASTPSPictureBox pcbSlewToTarget;
        private FASTPSPictureBox btnTargetGetFromASCOM;
        private FASTLabel lblTargetDeclination;
        private FASTLabel lblTargetRightAscension;
        private FASTLabel lblSlewing;
        private FASTLabel lblTrackingStatus;
        private FASTPSPictureBox fastpsPictureBox7;
        private FASTPSPictureBox pcbGuidingStar;
        private FASTPSPictureBox pcbSlewing;
        private FASTPSPictureBox pcbTrackingStatus;
        private FASTLabel lblDECSign;
        private FASTLabel lblLatitudeDirection;
        private FASTLabel lblLongitudeDirection;
        /// <summary>
        /// Several position, time and temperature values are shown through this digital display
        /// control type instead of plain labels.
        /// </summary>
        private Owf.Controls.DigitalDisplayControl ddcLatitude;
        private Owf.Controls.DigitalDisplayControl ddcLongitude;
        private FASTLabel lblLatitude;
        private FASTLabel lblLongitude;
        private Owf.Controls.DigitalDisplayControl ddcCurrentDEC;
        private FASTLabel lblCurrentAltitude;
        private Owf.Controls.DigitalDisplayControl ddcCurrentAltitude;
        private FASTLabel lblCurrentDEC;
        private FASTLabel lblCurrentRA;
        private Owf.Controls.DigitalDisplayControl ddcCurrentRA;
        private FASTPSPictureBox fastpsPictureBox1;
        private FASTLabel lblDummy3;
        private Owf.Controls.DigitalDisplayControl ddcTimeToNextFLipCheck;
        private FASTLabel lblTimeToNextFlipCheck;
        private FASTLabel lblOSCoolerUsage;
        private Owf.Controls.DigitalDisplayControl ddcOSCoolerUsage;
        private FASTLabel lblOSCoolerUsagePerc;
        private FASTLabel lblOSTemperature;
        private Owf.Controls.DigitalDisplayControl ddcOSTemperature;
        private FASTLabel lblOSTemperatureSign;
        private FASTLabel lblOSDegreeSign;
        private FASTLabel lblLocaTime;
        private Owf.Controls.DigitalDisplayControl ddcCurrentTime;
        private FASTLabel lblTTT;
        private Owf.Controls.DigitalDisplayControl ddcTTT;
        private FASTLabel lblCPUUsageLabel;
        private FASTLabel lblCPUUsageValue;
        private FASTLabel lblMemoryUsageLabel;
        private FASTLabel lblMemoryUsageValue;
        private FASTLabel lblLST;
        private Owf.Controls.DigitalDisplayControl ddcLST;
        private CheckBox chkTTTFromTarget;
        private FASTPSPictureBox fastpsPictureBox3;
        private FASTPSPictureBox fastpsPictureBox6;
        private FASTListBox lsbLog;
        private FASTGroupBox grbRunningThreads;
        private FASTLabel lblFASTAutoGuiding;
        private FASTPSPictureBox pcbFASTAutoGuiding;
        private FASTPSPictureBox pcbImageAnalysis;
        private FASTLabel lblImageAnalysis;
        private FASTPSPictureBox pcbCoolingThread;
        private FASTPSPictureBox pcbTelegram;
        private FASTPSPictureBox pcbWarmingThread;
        private FASTPSPictureBox pcbSlewingThread;
        private FASTPSPictureBox pcbCheckPierSideThread;
        private FASTPSPictureBox pcbReadTemperatureThread;
        private FASTPSPictureBox pcbCapturingThread;
        private FASTPSPictureBox pcbManualExposureThread;
        private FASTPSPictureBox pcbCheckForAINetworkStatus;
        private FASTPSPictureBox pcbSessionThread;
        private FASTPSPictureBox pcbCheckMeridianFlipThread;
        private FASTPSPictureBox pcbCheckForHang;
        private FASTPSPictureBox pcbReadGuideStatusThread;
        private FASTLabel lblCheckForAINetworkStatus;
        private FASTLabel lblCheckForHang;
        private FASTLabel lblTelegram;
        private FASTLabel lblWarmingThread;
        private FASTLabel lblCoolingThread;
        private FASTLabel lblCheckPierSideThread;
        private FASTLabel lblReadTemperatureThread;
        private FASTLabel lblSlewingThread;
        private FASTLabel lblManualExposureThread;
        private FASTLabel lblCapturingThread;
        private FASTLabel lblCheckMeridianFlipThread;
        private FASTLabel lblReadGuideStatusThread;
        private FASTLabel lblSessionThread;
        private FASTPSPictureBox pcbAltitude;
        private FASTLabel lblAltitude0deg;
        private FASTLabel lblAltitude90deg;
        private FASTLabel lblAltitude45deg;
        private FASTLabel lblAltitude18;
        private FASTLabel lblAltitude6;
        private FASTLabel lblAltitude24;
        private FASTLabel lblAltitude12;
        private FASTLabel lblAltitude0;
        private CheckBox chkReadConnectionsFromFile;
        private ContextMenuStrip cmsChangeLogDetails;
        private FASTLabel lblTitle;
        private FASTPSButton btnAutoFocus;
        private FASTPSButton btnCooling;
        private FASTPSButton btnCapture;
        private FASTPSButton btnConnectPHD2;
        private FASTPSButton btnConnectMount;
        private FASTPSButton btnConnectCamera;
        private FASTPSButton btnConnectFilterWheel;
        private FASTPSButton btnConnect;
        private FASTPSButton btnConnectDome;
        private FASTPSButton btnConnectFocuser;
        private FASTPSButton btnExecuteMultiSession;
        private FASTPSButton btnMultiSession;
        private FASTPSButton btnVCurve;
        private FASTPSButton btnExecuteSession;
        private FASTPSButton btnWarmingUp;
        private FASTPSButton btnFASTAutoGuidingCalibration;
        private FASTPSButton btnFASTAutoGuidingStart;
        private FASTPSButton btnParkMount;
        private FASTPSButton btnEnableDisableConnectionToClient;
        private FASTPSButton btnASTAPAstrometry;
        private FASTPSButton btnSaveSettings;
        private FASTPSButton btnUploadSettings;
        private FASTPSButton btnSetNewParkPosition;
        private FASTLabel lblPierSide;
        private DataGridViewCheckBoxColumn clnClearFilter;
        private DataGridViewTextBoxColumn clnFilterName;
        private DataGridViewTextBoxColumn clnFilterID;
        private ToolStripMenuItem tsmShowLogWithTimestampToolStripMenuItem;
        private ToolStripMenuItem tsmShowLogWithoutTimestampToolStripMenuItem;
        /// <summary>
        /// The type is written out in full because System.Timers and System.Threading are also
        /// imported and both define a Timer, so a bare Timer here would be ambiguous and would not
        /// compile.
        /// </summary>
        private System.Windows.Forms.Timer tmrCurrentCoordinates;
        private FASTPSButton btnClose;
        private FASTPSButton btnForceSync;
        private FASTPSButton btnShowSolvedImage;
        private FASTGroupBox grbSession;
        private FASTPSButton btnLoadSession;
        private FASTPSButton btnSaveSession;
        private FASTPSPictureBox pcbRunActions;
        private FASTPSButton pcbExpandActionGrid;
        private CheckBox chkHardAbort;
        private FASTPSPictureBox pcbShowCurrentSessionProgress;
        private FASTPSPictureBox btnManualFocus;
        private FASTPSPictureBox btnAbort;
        private FASTPSPictureBox pcbFindInSimbaAndComputeTransitTime;
        private FASTTextBox txtSIMBADObjectName;
        private FASTPSPictureBox pcbFASTExpandedTargetData;
        private FASTPSPictureBox pcbSIMBADSearch;
        private FASTPSPictureBox btnPause;
        /// <summary>
        /// The session grid pairs with the column fields declared just below it, one field per
        /// column.
        /// </summary>
        private DataGridView dgvSession;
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
        private FASTTextBox txtSessionName;
        private FASTLabel lblSessionName;
        private FASTTextBox txtSessionPath;
        private FASTLabel lblSessionPath;
        private FASTLabel lblKernelSize;
        private FASTPSPictureBox pcbGuideGraph;
        private FASTPSPictureBox pcbGGYScaleZoomIn;
        private FASTPSPictureBox pcbGGYScaleZoomOut;
        private FASTPSPictureBox pcbActivatePHD2Graph;
        private FASTPSPictureBox pcbSessionRealTimeFOV;
        private FASTLabel lblSessionRealTimeFOV;
        private FASTLabel lblNoRealTimeFOVAvailable;
        private FASTLabel lblPierSideNew;
        private FASTPSPictureBox pcbShowFWHMGraph;
        private FASTPSPictureBox pcbShowSolvedImage;
        private ProgressBars.Basic.BasicProgressBar bpbRealTimeFOV;
        private FASTPSPictureBox pcbSessionRealTimeFOVZoomIn;
        private FASTPSPictureBox pcbSessionRealTimeFOVZoomOut;
        private ListBox lsbFASTAutoGuidingLog;
        private FASTGroupBox grbAutofocus;
        private FASTLabel lblLastAutofocusHFDValue;
        private FASTLabel lblLastAutofocusHFD;
        private FASTLabel lblFocuserType;
        private FASTPSPictureBox pcbMoveInsideDefocusArea;
        private FASTPSPictureBox pcbAutoFindFocusStar;
        private FASTPSPictureBox pcbStopAutofocus;
        private FASTPSPictureBox pcbStarProfile;
        private FASTPSPictureBox pcbFocuseStar;
        private FASTTextBox txtManualMoveStep;
        private FASTPSPictureBox btnMoveRight;
        private FASTPSPictureBox btnMoveLeft;
        private FASTPSPictureBox pcbVCurve;
        private FASTPSPictureBox fastpsPictureBox5;
        private FASTLabel lblRMSRA;
        private FASTLabel lblRMSDEC;
        private FASTLabel lblRMSRAValue;
        private FASTLabel lblRMSDECValue;
        private FASTLabel lblGuideStarFlux;
        private FASTLabel lblGuideStarFluxValue;
        private FASTLabel lblExternalTemperature;
        private FASTLabel lblFocuserCurrentPosition;
        private FASTLabel txtFocuserCurrentPosition;
        private FASTLabel lblExtDegreeSign;
        private FASTLabel lblExtTemperatureSign;
        private Owf.Controls.DigitalDisplayControl ddcExtTemperature;
        private FASTPSPictureBox pcbSessionGeneralData;
        private FASTLabel lblCurrentExposureTTC;
        private Owf.Controls.DigitalDisplayControl ddcCurrentExposureTTC;
        private FASTLabel lblTotaImageCounter;
        private Owf.Controls.DigitalDisplayControl ddcTotalImageCounter;
        private FASTLabel lblImageCounter;
        private Owf.Controls.DigitalDisplayControl ddcImageCounter;
        private ProgressBars.Basic.BasicProgressBar bpbCurrentExposure;
        private FASTLabel lblCurrentFilter;
        private FASTLabel lblLastFWHM;
        private FASTLabel lblLastFWHMValue;
        private Panel pnlSession;
        private FASTPSButton btnTest;
        private FASTPSButton btnStopMultiSession;
        private FASTPSButton btnGetMoonCoordinates;

        #endregion


        //readonly accessors
        public FASTPSButton LoadSession => btnLoadSession;
        /// <summary>
        /// Each accessor returns the control object itself, not a copy of its state, so callers can
        /// change its properties or attach handlers directly; being expression-bodied, it reads the
        /// field on every call and returns null if the field has not been assigned yet.
        /// </summary>
        public FASTPSButton Warmup => btnWarmingUp;
        public FASTPSButton ExecuteSession => btnExecuteSession;
        public FASTPSButton Park => btnParkMount;
        public FASTPSButton Cooling => btnCooling;
        public FASTPSButton StartFASTAutoguider => btnFASTAutoGuidingStart;
        public FASTPSButton StartFASTAutoguiderCalibration => btnFASTAutoGuidingCalibration;
        /// <summary>
        /// Abort and FocusStar hand out picture boxes rather than buttons, so callers that want to
        /// react to them work with picture box events and properties.
        /// </summary>
        public FASTPSPictureBox Abort => btnAbort;
        /// <summary>
        /// Exposes the check box itself, so a caller reads its Checked state at the moment of use
        /// rather than a value captured earlier.
        /// </summary>
        public CheckBox HardAbortFlag => chkHardAbort;
        /// <summary>
        /// Unlike the other accessors this reads a property of the control at call time, so it
        /// returns whatever background image is set on pcbGuidingStar at that moment, or null if
        /// none is set, and it throws NullReferenceException if pcbGuidingStar itself is null.
        /// </summary>
        public Image GuideStarImage => pcbGuidingStar.BackgroundImage;
        public FASTPSPictureBox FocuserOut => btnMoveRight;
        public FASTPSPictureBox FocuserIn => btnMoveLeft;
        /// <summary>
        /// The field is a FASTLabel but is handed out typed as Label, so callers see only Label
        /// members unless they cast; the same holds for MainLog, which returns a FASTListBox typed
        /// as ListBox.
        /// </summary>
        public Label CurrentFocuserPosition => lblFocuserCurrentPosition;
        public ListBox MainLog => lsbLog;
        public FASTPSPictureBox FocusStar => pcbFocuseStar;


        //override createparams to enable MINIMIZEBOX and DOUBLECLICK
        protected override CreateParams CreateParams
        {
            // WinForms reads CreateParams when it creates the native window handle, so these style
            // bits take effect at handle creation, not when the getter happens to be called later.
            get
            {
                // Starting from the base value keeps every style bit the Form already asks for;
                // building a fresh CreateParams would drop them.
                CreateParams cp = base.CreateParams;
                // The |= only adds the minimize-box bit and leaves every other style bit as it
                // was; if the base style already contains that bit, the OR changes nothing.
                cp.Style |= FASTGlobals.WS_MINIMIZEBOX; //enable to be minimized
                // The class style applies to the window class, and with the double-click bit set
                // Windows sends double-click messages to the window instead of delivering the
                // second click as a plain click.
                cp.ClassStyle |= FASTGlobals.CS_DBLCLKS; //enable DOUBLECLICK
                // The modified copy is returned so the handle is created with both added bits.
                return cp;
            }
        }

        /// <summary>
        /// These three properties have no getter, so code that needs the current values reads the
        /// controls directly; assigning Text raises the control's TextChanged event like any other
        /// change.
        /// </summary>
        public string SessionName { set { txtSessionName.Text = value; } }
        /// <summary>
        /// Writes straight into the session path text box without checking the value, so whatever
        /// string is passed, including an empty one, is shown as is.
        /// </summary>
        public string SessionPath { set { txtSessionPath.Text = value; } }
        /// <summary>
        /// NumericUpDown.Value throws ArgumentOutOfRangeException for a value outside the control's
        /// Minimum to Maximum range; for example, with a Maximum of 20, assigning 25 throws instead
        /// of clamping.
        /// </summary>
        public decimal CoolerTemperature { set { nudTemperature.Value = value; } }

        /// <summary>
        /// Gives pier side
        /// </summary>
        public string PierSide
        {
            // The result is derived on each read from the label's current text, so it follows
            // whatever was last written there and is never stored separately.
            get
            {
                // The try covers the whole read of the label, so a failure there turns into an
                // empty result instead of an exception for the caller.
                try
                {
                    // Contains is an ordinal, case-sensitive search, so only an upper-case WEST
                    // anywhere in the text yields "WEST"; for example "Pier side: WEST" gives
                    // "WEST", while "west", "EAST" or empty text all give "EAST".
                    return lblPierSideNew.Text.Contains("WEST") ? "WEST" : "EAST";

                }
                catch
                {
                    // Any exception, such as the NullReferenceException thrown when lblPierSideNew
                    // is null, is caught here, so callers get an empty string and must treat it as
                    // a third possible result besides "WEST" and "EAST".
                    return string.Empty;
                }
            }
        }
    }
}
