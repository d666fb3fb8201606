namespace FAST
{
    using ASCOM.DeviceInterface;
    using ASCOM.DriverAccess;
    using ASCOM.Utilities;
    using ASCOM.Utilities.Exceptions;
    using FAST.Properties;
    using FASTTools;
    using MACTrackBarLib;
    using Microsoft.Win32;
    using Microsoft.WindowsAPICodePack.Dialogs;
    using Newtonsoft.Json;
    using Ookii.Dialogs.WinForms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Management;
    using System.Net.Http;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Timers;
    using System.Windows.Forms;
    using Telegram.Bot;
    using Telegram.Bot.Args;
    using Telegram.Bot.Exceptions;
    using Telegram.Bot.Types.Enums;
    using Point = System.Drawing.Point;
    using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;


    /// <summary>
    ///     Class <c>FASTMain</c> is the main form of the FAST application code.
    /// </summary>
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Lays out the status lights, readouts, autofocus panel and toolbar buttons. Images are
        /// looked up by control name in FASTMain's resources, so renaming a control without its
        /// resource key leaves that image null.
        /// </summary>
        private void InitializeComponentPart3()
        {
            var resources = new ComponentResourceManager(typeof(FASTMain));
            this.pcbImageAnalysis.BackgroundImage = (Image)resources.GetObject("pcbImageAnalysis.BackgroundImage");
            this.pcbImageAnalysis.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbImageAnalysis.Location = new Point(92, 27);
            this.pcbImageAnalysis.Name = "pcbImageAnalysis";
            this.pcbImageAnalysis.SilentClick = true;
            this.pcbImageAnalysis.Size = new Size(15, 15);
            this.pcbImageAnalysis.TabIndex = 63;
            this.pcbImageAnalysis.TabStop = false;
            this.pcbImageAnalysis.Tooltip = null;
            // 
            // lblImageAnalysis
            // 
            this.lblImageAnalysis.AutoSize = true;
            this.lblImageAnalysis.ForeColor = Color.Moccasin;
            this.lblImageAnalysis.Location = new Point(106, 28);
            this.lblImageAnalysis.Name = "lblImageAnalysis";
            this.lblImageAnalysis.SilentOnDoubleClick = true;
            this.lblImageAnalysis.Size = new Size(80, 17);
            this.lblImageAnalysis.TabIndex = 62;
            this.lblImageAnalysis.Text = "Image Analysis";
            this.lblImageAnalysis.Tooltip = null;
            this.lblImageAnalysis.UseCompatibleTextRendering = true;
            // 
            // pcbCoolingThread
            // 
            this.pcbCoolingThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbCoolingThread.BackgroundImage = (Image)resources.GetObject("pcbCoolingThread.BackgroundImage");
            this.pcbCoolingThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbCoolingThread.Location = new Point(282, 14);
            this.pcbCoolingThread.Name = "pcbCoolingThread";
            this.pcbCoolingThread.SilentClick = true;
            this.pcbCoolingThread.Size = new Size(15, 15);
            this.pcbCoolingThread.TabIndex = 61;
            this.pcbCoolingThread.TabStop = false;
            this.pcbCoolingThread.Tooltip = null;
            // 
            // pcbTelegram
            // 
            this.pcbTelegram.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbTelegram.BackgroundImage = (Image)resources.GetObject("pcbTelegram.BackgroundImage");
            this.pcbTelegram.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbTelegram.Location = new Point(282, 40);
            this.pcbTelegram.Name = "pcbTelegram";
            this.pcbTelegram.SilentClick = true;
            this.pcbTelegram.Size = new Size(15, 15);
            this.pcbTelegram.TabIndex = 60;
            this.pcbTelegram.TabStop = false;
            this.pcbTelegram.Tooltip = null;
            // 
            // pcbWarmingThread
            // 
            this.pcbWarmingThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbWarmingThread.BackgroundImage = (Image)resources.GetObject("pcbWarmingThread.BackgroundImage");
            this.pcbWarmingThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbWarmingThread.Location = new Point(282, 27);
            this.pcbWarmingThread.Name = "pcbWarmingThread";
            this.pcbWarmingThread.SilentClick = true;
            this.pcbWarmingThread.Size = new Size(15, 15);
            this.pcbWarmingThread.TabIndex = 59;
            this.pcbWarmingThread.TabStop = false;
            this.pcbWarmingThread.Tooltip = null;
            // 
            // pcbSlewingThread
            // 
            this.pcbSlewingThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbSlewingThread.BackgroundImage = (Image)resources.GetObject("pcbSlewingThread.BackgroundImage");
            this.pcbSlewingThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbSlewingThread.Location = new Point(186, 14);
            this.pcbSlewingThread.Name = "pcbSlewingThread";
            this.pcbSlewingThread.SilentClick = true;
            this.pcbSlewingThread.Size = new Size(15, 15);
            this.pcbSlewingThread.TabIndex = 58;
            this.pcbSlewingThread.TabStop = false;
            this.pcbSlewingThread.Tooltip = null;
            // 
            // pcbCheckPierSideThread
            // 
            this.pcbCheckPierSideThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbCheckPierSideThread.BackgroundImage = (Image)resources.GetObject("pcbCheckPierSideThread.BackgroundImage");
            this.pcbCheckPierSideThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbCheckPierSideThread.Location = new Point(186, 40);
            this.pcbCheckPierSideThread.Name = "pcbCheckPierSideThread";
            this.pcbCheckPierSideThread.SilentClick = true;
            this.pcbCheckPierSideThread.Size = new Size(15, 15);
            this.pcbCheckPierSideThread.TabIndex = 57;
            this.pcbCheckPierSideThread.TabStop = false;
            this.pcbCheckPierSideThread.Tooltip = null;
            // 
            // pcbReadTemperatureThread
            // 
            this.pcbReadTemperatureThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbReadTemperatureThread.BackgroundImage = (Image)resources.GetObject("pcbReadTemperatureThread.BackgroundImage");
            this.pcbReadTemperatureThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbReadTemperatureThread.Location = new Point(186, 27);
            this.pcbReadTemperatureThread.Name = "pcbReadTemperatureThread";
            this.pcbReadTemperatureThread.SilentClick = true;
            this.pcbReadTemperatureThread.Size = new Size(15, 15);
            this.pcbReadTemperatureThread.TabIndex = 56;
            this.pcbReadTemperatureThread.TabStop = false;
            this.pcbReadTemperatureThread.Tooltip = null;
            // 
            // pcbCapturingThread
            // 
            this.pcbCapturingThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbCapturingThread.BackgroundImage = (Image)resources.GetObject("pcbCapturingThread.BackgroundImage");
            this.pcbCapturingThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbCapturingThread.Location = new Point(92, 14);
            this.pcbCapturingThread.Name = "pcbCapturingThread";
            this.pcbCapturingThread.SilentClick = true;
            this.pcbCapturingThread.Size = new Size(15, 15);
            this.pcbCapturingThread.TabIndex = 55;
            this.pcbCapturingThread.TabStop = false;
            this.pcbCapturingThread.Tooltip = null;
            // 
            // pcbManualExposureThread
            // 
            this.pcbManualExposureThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbManualExposureThread.BackgroundImage = (Image)resources.GetObject("pcbManualExposureThread.BackgroundImage");
            this.pcbManualExposureThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbManualExposureThread.Location = new Point(92, 40);
            this.pcbManualExposureThread.Name = "pcbManualExposureThread";
            this.pcbManualExposureThread.SilentClick = true;
            this.pcbManualExposureThread.Size = new Size(15, 15);
            this.pcbManualExposureThread.TabIndex = 54;
            this.pcbManualExposureThread.TabStop = false;
            this.pcbManualExposureThread.Tooltip = null;
            // 
            // pcbCheckForAINetworkStatus
            // 
            this.pcbCheckForAINetworkStatus.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbCheckForAINetworkStatus.BackgroundImage = (Image)resources.GetObject("pcbCheckForAINetworkStatus.BackgroundImage");
            this.pcbCheckForAINetworkStatus.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbCheckForAINetworkStatus.Location = new Point(359, 14);
            this.pcbCheckForAINetworkStatus.Name = "pcbCheckForAINetworkStatus";
            this.pcbCheckForAINetworkStatus.SilentClick = true;
            this.pcbCheckForAINetworkStatus.Size = new Size(15, 15);
            this.pcbCheckForAINetworkStatus.TabIndex = 53;
            this.pcbCheckForAINetworkStatus.TabStop = false;
            this.pcbCheckForAINetworkStatus.Tooltip = null;
            // 
            // pcbSessionThread
            // 
            this.pcbSessionThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbSessionThread.BackgroundImage = (Image)resources.GetObject("pcbSessionThread.BackgroundImage");
            this.pcbSessionThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbSessionThread.Location = new Point(10, 14);
            this.pcbSessionThread.Name = "pcbSessionThread";
            this.pcbSessionThread.SilentClick = true;
            this.pcbSessionThread.Size = new Size(15, 15);
            this.pcbSessionThread.TabIndex = 51;
            this.pcbSessionThread.TabStop = false;
            this.pcbSessionThread.Tooltip = null;
            // 
            // pcbCheckMeridianFlipThread
            // 
            this.pcbCheckMeridianFlipThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbCheckMeridianFlipThread.BackgroundImage = (Image)resources.GetObject("pcbCheckMeridianFlipThread.BackgroundImage");
            this.pcbCheckMeridianFlipThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbCheckMeridianFlipThread.Location = new Point(10, 40);
            this.pcbCheckMeridianFlipThread.Name = "pcbCheckMeridianFlipThread";
            this.pcbCheckMeridianFlipThread.SilentClick = true;
            this.pcbCheckMeridianFlipThread.Size = new Size(15, 15);
            this.pcbCheckMeridianFlipThread.TabIndex = 50;
            this.pcbCheckMeridianFlipThread.TabStop = false;
            this.pcbCheckMeridianFlipThread.Tooltip = null;
            // 
            // pcbCheckForHang
            // 
            this.pcbCheckForHang.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbCheckForHang.BackgroundImage = (Image)resources.GetObject("pcbCheckForHang.BackgroundImage");
            this.pcbCheckForHang.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbCheckForHang.Location = new Point(359, 27);
            this.pcbCheckForHang.Name = "pcbCheckForHang";
            this.pcbCheckForHang.SilentClick = true;
            this.pcbCheckForHang.Size = new Size(15, 15);
            this.pcbCheckForHang.TabIndex = 49;
            this.pcbCheckForHang.TabStop = false;
            this.pcbCheckForHang.Tooltip = null;
            // 
            // pcbReadGuideStatusThread
            // 
            this.pcbReadGuideStatusThread.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbReadGuideStatusThread.BackgroundImage = (Image)resources.GetObject("pcbReadGuideStatusThread.BackgroundImage");
            this.pcbReadGuideStatusThread.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbReadGuideStatusThread.Location = new Point(10, 27);
            this.pcbReadGuideStatusThread.Name = "pcbReadGuideStatusThread";
            this.pcbReadGuideStatusThread.SilentClick = true;
            this.pcbReadGuideStatusThread.Size = new Size(15, 15);
            this.pcbReadGuideStatusThread.TabIndex = 48;
            this.pcbReadGuideStatusThread.TabStop = false;
            this.pcbReadGuideStatusThread.Tooltip = null;
            // 
            // lblCheckForAINetworkStatus
            // 
            this.lblCheckForAINetworkStatus.AutoSize = true;
            this.lblCheckForAINetworkStatus.ForeColor = Color.Moccasin;
            this.lblCheckForAINetworkStatus.Location = new Point(373, 15);
            this.lblCheckForAINetworkStatus.Name = "lblCheckForAINetworkStatus";
            this.lblCheckForAINetworkStatus.SilentOnDoubleClick = true;
            this.lblCheckForAINetworkStatus.Size = new Size(93, 17);
            this.lblCheckForAINetworkStatus.TabIndex = 47;
            this.lblCheckForAINetworkStatus.Text = "AI Network Status";
            this.lblCheckForAINetworkStatus.Tooltip = null;
            this.lblCheckForAINetworkStatus.UseCompatibleTextRendering = true;
            // 
            // lblCheckForHang
            // 
            this.lblCheckForHang.AutoSize = true;
            this.lblCheckForHang.ForeColor = Color.Moccasin;
            this.lblCheckForHang.Location = new Point(373, 28);
            this.lblCheckForHang.Name = "lblCheckForHang";
            this.lblCheckForHang.SilentOnDoubleClick = true;
            this.lblCheckForHang.Size = new Size(85, 17);
            this.lblCheckForHang.TabIndex = 46;
            this.lblCheckForHang.Text = "Check For Hang";
            this.lblCheckForHang.Tooltip = null;
            this.lblCheckForHang.UseCompatibleTextRendering = true;
            // 
            // lblTelegram
            // 
            this.lblTelegram.AutoSize = true;
            this.lblTelegram.ForeColor = Color.Moccasin;
            this.lblTelegram.Location = new Point(296, 41);
            this.lblTelegram.Name = "lblTelegram";
            this.lblTelegram.SilentOnDoubleClick = true;
            this.lblTelegram.Size = new Size(51, 17);
            this.lblTelegram.TabIndex = 45;
            this.lblTelegram.Text = "Telegram";
            this.lblTelegram.Tooltip = null;
            this.lblTelegram.UseCompatibleTextRendering = true;
            // 
            // lblWarmingThread
            // 
            this.lblWarmingThread.AutoSize = true;
            this.lblWarmingThread.ForeColor = Color.Moccasin;
            this.lblWarmingThread.Location = new Point(296, 28);
            this.lblWarmingThread.Name = "lblWarmingThread";
            this.lblWarmingThread.SilentOnDoubleClick = true;
            this.lblWarmingThread.Size = new Size(49, 17);
            this.lblWarmingThread.TabIndex = 44;
            this.lblWarmingThread.Text = "Warming";
            this.lblWarmingThread.Tooltip = null;
            this.lblWarmingThread.UseCompatibleTextRendering = true;
            // 
            // lblCoolingThread
            // 
            this.lblCoolingThread.AutoSize = true;
            this.lblCoolingThread.ForeColor = Color.Moccasin;
            this.lblCoolingThread.Location = new Point(296, 15);
            this.lblCoolingThread.Name = "lblCoolingThread";
            this.lblCoolingThread.SilentOnDoubleClick = true;
            this.lblCoolingThread.Size = new Size(42, 17);
            this.lblCoolingThread.TabIndex = 43;
            this.lblCoolingThread.Text = "Cooling";
            this.lblCoolingThread.Tooltip = null;
            this.lblCoolingThread.UseCompatibleTextRendering = true;
            // 
            // lblCheckPierSideThread
            // 
            this.lblCheckPierSideThread.AutoSize = true;
            this.lblCheckPierSideThread.ForeColor = Color.Moccasin;
            this.lblCheckPierSideThread.Location = new Point(201, 41);
            this.lblCheckPierSideThread.Name = "lblCheckPierSideThread";
            this.lblCheckPierSideThread.SilentOnDoubleClick = true;
            this.lblCheckPierSideThread.Size = new Size(84, 17);
            this.lblCheckPierSideThread.TabIndex = 42;
            this.lblCheckPierSideThread.Text = "Check Pier Side";
            this.lblCheckPierSideThread.Tooltip = null;
            this.lblCheckPierSideThread.UseCompatibleTextRendering = true;
            // 
            // lblReadTemperatureThread
            // 
            this.lblReadTemperatureThread.AutoSize = true;
            this.lblReadTemperatureThread.ForeColor = Color.Moccasin;
            this.lblReadTemperatureThread.Location = new Point(201, 28);
            this.lblReadTemperatureThread.Name = "lblReadTemperatureThread";
            this.lblReadTemperatureThread.SilentOnDoubleClick = true;
            this.lblReadTemperatureThread.Size = new Size(80, 17);
            this.lblReadTemperatureThread.TabIndex = 41;
            this.lblReadTemperatureThread.Text = "Temp. Reading";
            this.lblReadTemperatureThread.Tooltip = null;
            this.lblReadTemperatureThread.UseCompatibleTextRendering = true;
            // 
            // lblSlewingThread
            // 
            this.lblSlewingThread.AutoSize = true;
            this.lblSlewingThread.ForeColor = Color.Moccasin;
            this.lblSlewingThread.Location = new Point(201, 15);
            this.lblSlewingThread.Name = "lblSlewingThread";
            this.lblSlewingThread.SilentOnDoubleClick = true;
            this.lblSlewingThread.Size = new Size(43, 17);
            this.lblSlewingThread.TabIndex = 40;
            this.lblSlewingThread.Text = "Slewing";
            this.lblSlewingThread.Tooltip = null;
            this.lblSlewingThread.UseCompatibleTextRendering = true;
            // 
            // lblManualExposureThread
            // 
            this.lblManualExposureThread.AutoSize = true;
            this.lblManualExposureThread.ForeColor = Color.Moccasin;
            this.lblManualExposureThread.Location = new Point(106, 41);
            this.lblManualExposureThread.Name = "lblManualExposureThread";
            this.lblManualExposureThread.SilentOnDoubleClick = true;
            this.lblManualExposureThread.Size = new Size(79, 17);
            this.lblManualExposureThread.TabIndex = 39;
            this.lblManualExposureThread.Text = "Man. Exposure";
            this.lblManualExposureThread.Tooltip = null;
            this.lblManualExposureThread.UseCompatibleTextRendering = true;
            // 
            // lblCapturingThread
            // 
            this.lblCapturingThread.AutoSize = true;
            this.lblCapturingThread.ForeColor = Color.Moccasin;
            this.lblCapturingThread.Location = new Point(106, 15);
            this.lblCapturingThread.Name = "lblCapturingThread";
            this.lblCapturingThread.SilentOnDoubleClick = true;
            this.lblCapturingThread.Size = new Size(53, 17);
            this.lblCapturingThread.TabIndex = 37;
            this.lblCapturingThread.Text = "Capturing";
            this.lblCapturingThread.Tooltip = null;
            this.lblCapturingThread.UseCompatibleTextRendering = true;
            // 
            // lblCheckMeridianFlipThread
            // 
            this.lblCheckMeridianFlipThread.AutoSize = true;
            this.lblCheckMeridianFlipThread.ForeColor = Color.Moccasin;
            this.lblCheckMeridianFlipThread.Location = new Point(24, 41);
            this.lblCheckMeridianFlipThread.Name = "lblCheckMeridianFlipThread";
            this.lblCheckMeridianFlipThread.SilentOnDoubleClick = true;
            this.lblCheckMeridianFlipThread.Size = new Size(68, 17);
            this.lblCheckMeridianFlipThread.TabIndex = 36;
            this.lblCheckMeridianFlipThread.Text = "Meridian Flip";
            this.lblCheckMeridianFlipThread.Tooltip = null;
            this.lblCheckMeridianFlipThread.UseCompatibleTextRendering = true;
            // 
            // lblReadGuideStatusThread
            // 
            this.lblReadGuideStatusThread.AutoSize = true;
            this.lblReadGuideStatusThread.ForeColor = Color.Moccasin;
            this.lblReadGuideStatusThread.Location = new Point(24, 28);
            this.lblReadGuideStatusThread.Name = "lblReadGuideStatusThread";
            this.lblReadGuideStatusThread.SilentOnDoubleClick = true;
            this.lblReadGuideStatusThread.Size = new Size(69, 17);
            this.lblReadGuideStatusThread.TabIndex = 35;
            this.lblReadGuideStatusThread.Text = "Guide Status";
            this.lblReadGuideStatusThread.Tooltip = null;
            this.lblReadGuideStatusThread.UseCompatibleTextRendering = true;
            // 
            // lblSessionThread
            // 
            this.lblSessionThread.AutoSize = true;
            this.lblSessionThread.ForeColor = Color.Moccasin;
            this.lblSessionThread.Location = new Point(24, 15);
            this.lblSessionThread.Name = "lblSessionThread";
            this.lblSessionThread.SilentOnDoubleClick = true;
            this.lblSessionThread.Size = new Size(44, 17);
            this.lblSessionThread.TabIndex = 34;
            this.lblSessionThread.Text = "Session";
            this.lblSessionThread.Tooltip = null;
            this.lblSessionThread.UseCompatibleTextRendering = true;
            // 
            // lblLST
            // 
            this.lblLST.BackColor = Color.FromArgb(22, 22, 22);
            this.lblLST.Font = new Font("Microsoft Sans Serif", 8f);
            this.lblLST.ForeColor = Color.Moccasin;
            this.lblLST.Location = new Point(855, 535);
            this.lblLST.Name = "lblLST";
            this.lblLST.SilentOnDoubleClick = true;
            this.lblLST.Size = new Size(57, 17);
            this.lblLST.TabIndex = 88;
            this.lblLST.Text = "LST";
            this.lblLST.Tooltip = "Local sideral time";
            this.lblLST.UseCompatibleTextRendering = true;
            // 
            // ddcLST
            // 
            this.ddcLST.BackColor = Color.FromArgb(22, 22, 22);
            this.ddcLST.DigitColor = Color.Moccasin;
            this.ddcLST.DigitText = "00:00:00";
            this.ddcLST.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ddcLST.ForeColor = Color.DarkOrange;
            this.ddcLST.Location = new Point(917, 531);
            this.ddcLST.Margin = new Padding(3, 4, 3, 4);
            this.ddcLST.Name = "ddcLST";
            this.ddcLST.Size = new Size(60, 20);
            this.ddcLST.TabIndex = 89;
            // 
            // pcbGuideGraph
            // 
            this.pcbGuideGraph.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbGuideGraph.BorderStyle = BorderStyle.FixedSingle;
            this.pcbGuideGraph.Location = new Point(526, 101);
            this.pcbGuideGraph.Name = "pcbGuideGraph";
            this.pcbGuideGraph.SilentClick = true;
            this.pcbGuideGraph.Size = new Size(301, 66);
            this.pcbGuideGraph.TabIndex = 99;
            this.pcbGuideGraph.TabStop = false;
            this.pcbGuideGraph.Tooltip = null;
            this.pcbGuideGraph.Paint += this.pcbGuideGraph_Paint;
            // 
            // pcbMEMCPUGraph
            // 
            this.pcbMEMCPUGraph.BackColor = Color.FromArgb(3, 22, 50);
            this.pcbMEMCPUGraph.BorderStyle = BorderStyle.FixedSingle;
            this.pcbMEMCPUGraph.Location = new Point(1014, 399);
            this.pcbMEMCPUGraph.Name = "pcbMEMCPUGraph";
            this.pcbMEMCPUGraph.SilentClick = true;
            this.pcbMEMCPUGraph.Size = new Size(90, 45);
            this.pcbMEMCPUGraph.TabIndex = 104;
            this.pcbMEMCPUGraph.TabStop = false;
            this.pcbMEMCPUGraph.Tooltip = null;
            this.pcbMEMCPUGraph.Paint += this.pcbMEMCPUGraph_Paint;
            // 
            // pcbIcon
            // 
            this.pcbIcon.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbIcon.BackgroundImage = Resources.FASTLogoNoLabel1;
            this.pcbIcon.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbIcon.Location = new Point(6, 4);
            this.pcbIcon.Name = "pcbIcon";
            this.pcbIcon.SilentClick = true;
            this.pcbIcon.Size = new Size(50, 16);
            this.pcbIcon.TabIndex = 109;
            this.pcbIcon.TabStop = false;
            this.pcbIcon.Tooltip = null;
            this.pcbIcon.MouseDown += this.pcbIcon_MouseDown;
            this.pcbIcon.MouseMove += this.pcbIcon_MouseMove;
            // 
            // pcbClose
            // 
            this.pcbClose.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbClose.BackgroundImage = (Image)resources.GetObject("pcbClose.BackgroundImage");
            this.pcbClose.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbClose.Location = new Point(968, 8);
            this.pcbClose.Name = "pcbClose";
            this.pcbClose.SilentClick = false;
            this.pcbClose.Size = new Size(14, 14);
            this.pcbClose.TabIndex = 110;
            this.pcbClose.TabStop = false;
            this.pcbClose.Tooltip = null;
            this.pcbClose.Click += this.pcbClose_Click;
            // 
            // lblMemoryUsageValue
            // 
            this.lblMemoryUsageValue.BackColor = Color.FromArgb(22, 22, 22);
            this.lblMemoryUsageValue.Font = new Font("Microsoft Sans Serif", 8f);
            this.lblMemoryUsageValue.ForeColor = Color.Moccasin;
            this.lblMemoryUsageValue.Location = new Point(929, 695);
            this.lblMemoryUsageValue.Name = "lblMemoryUsageValue";
            this.lblMemoryUsageValue.SilentOnDoubleClick = true;
            this.lblMemoryUsageValue.Size = new Size(51, 17);
            this.lblMemoryUsageValue.TabIndex = 115;
            this.lblMemoryUsageValue.Text = "0";
            this.lblMemoryUsageValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblMemoryUsageValue.Tooltip = null;
            this.lblMemoryUsageValue.UseCompatibleTextRendering = true;
            // 
            // lblMemoryUsageLabel
            // 
            this.lblMemoryUsageLabel.BackColor = Color.FromArgb(22, 22, 22);
            this.lblMemoryUsageLabel.Font = new Font("Microsoft Sans Serif", 8f);
            this.lblMemoryUsageLabel.ForeColor = Color.Moccasin;
            this.lblMemoryUsageLabel.Location = new Point(856, 697);
            this.lblMemoryUsageLabel.Name = "lblMemoryUsageLabel";
            this.lblMemoryUsageLabel.SilentOnDoubleClick = true;
            this.lblMemoryUsageLabel.Size = new Size(60, 17);
            this.lblMemoryUsageLabel.TabIndex = 114;
            this.lblMemoryUsageLabel.Text = "MEMORY";
            this.lblMemoryUsageLabel.Tooltip = null;
            this.lblMemoryUsageLabel.UseCompatibleTextRendering = true;
            // 
            // lblCPUUsageLabel
            // 
            this.lblCPUUsageLabel.BackColor = Color.FromArgb(22, 22, 22);
            this.lblCPUUsageLabel.Font = new Font("Microsoft Sans Serif", 8f);
            this.lblCPUUsageLabel.ForeColor = Color.Moccasin;
            this.lblCPUUsageLabel.Location = new Point(856, 680);
            this.lblCPUUsageLabel.Name = "lblCPUUsageLabel";
            this.lblCPUUsageLabel.SilentOnDoubleClick = true;
            this.lblCPUUsageLabel.Size = new Size(32, 17);
            this.lblCPUUsageLabel.TabIndex = 116;
            this.lblCPUUsageLabel.Text = "CPU";
            this.lblCPUUsageLabel.Tooltip = null;
            this.lblCPUUsageLabel.UseCompatibleTextRendering = true;
            // 
            // lblCPUUsageValue
            // 
            this.lblCPUUsageValue.BackColor = Color.FromArgb(22, 22, 22);
            this.lblCPUUsageValue.Font = new Font("Microsoft Sans Serif", 8f);
            this.lblCPUUsageValue.ForeColor = Color.Moccasin;
            this.lblCPUUsageValue.Location = new Point(947, 680);
            this.lblCPUUsageValue.Name = "lblCPUUsageValue";
            this.lblCPUUsageValue.SilentOnDoubleClick = true;
            this.lblCPUUsageValue.Size = new Size(34, 13);
            this.lblCPUUsageValue.TabIndex = 117;
            this.lblCPUUsageValue.Text = "0 %";
            this.lblCPUUsageValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblCPUUsageValue.Tooltip = null;
            this.lblCPUUsageValue.UseCompatibleTextRendering = true;
            // 
            // lblPierSide
            // 
            this.lblPierSide.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            this.lblPierSide.ForeColor = Color.Gainsboro;
            this.lblPierSide.Location = new Point(28, 634);
            this.lblPierSide.Name = "lblPierSide";
            this.lblPierSide.SilentOnDoubleClick = true;
            this.lblPierSide.Size = new Size(108, 19);
            this.lblPierSide.TabIndex = 120;
            this.lblPierSide.Text = "PIER SIDE";
            this.lblPierSide.TextAlign = ContentAlignment.MiddleLeft;
            this.lblPierSide.Tooltip = null;
            this.lblPierSide.Visible = false;
            // 
            // lblKernelSize
            // 
            this.lblKernelSize.AutoSize = true;
            this.lblKernelSize.Font = new Font("Microsoft Sans Serif", 6.5f);
            this.lblKernelSize.ForeColor = Color.Gainsboro;
            this.lblKernelSize.Location = new Point(635, 142);
            this.lblKernelSize.Name = "lblKernelSize";
            this.lblKernelSize.SilentOnDoubleClick = true;
            this.lblKernelSize.Size = new Size(80, 13);
            this.lblKernelSize.TabIndex = 30;
            this.lblKernelSize.Text = "Kernel Size (px)";
            this.lblKernelSize.Tooltip = null;
            // 
            // txtKernelSize
            // 
            this.txtKernelSize.BackColor = Color.FromArgb(65, 90, 140);
            this.txtKernelSize.Font = new Font("Microsoft Sans Serif", 6.5f);
            this.txtKernelSize.ForeColor = Color.Gainsboro;
            this.txtKernelSize.Location = new Point(193, 463);
            this.txtKernelSize.Name = "txtKernelSize";
            this.txtKernelSize.Size = new Size(36, 20);
            this.txtKernelSize.TabIndex = 29;
            this.txtKernelSize.Text = "1";
            this.txtKernelSize.Tooltip = null;
            // 
            // grbAutofocus
            // 
            this.grbAutofocus.AllowChangeBorderColor = true;
            this.grbAutofocus.BorderColor = Color.Gray;
            this.grbAutofocus.Controls.Add(this.lblLastAutofocusHFDValue);
            this.grbAutofocus.Controls.Add(this.lblLastAutofocusHFD);
            this.grbAutofocus.Controls.Add(this.lblFocuserType);
            this.grbAutofocus.Controls.Add(this.pcbMoveInsideDefocusArea);
            this.grbAutofocus.Controls.Add(this.pcbAutoFindFocusStar);
            this.grbAutofocus.Controls.Add(this.pcbStopAutofocus);
            this.grbAutofocus.Controls.Add(this.pcbStarProfile);
            this.grbAutofocus.Controls.Add(this.pcbFocuseStar);
            this.grbAutofocus.Controls.Add(this.txtManualMoveStep);
            this.grbAutofocus.Controls.Add(this.btnMoveRight);
            this.grbAutofocus.Controls.Add(this.btnMoveLeft);
            this.grbAutofocus.Controls.Add(this.pcbVCurve);
            this.grbAutofocus.Font = new Font("Microsoft Sans Serif", 6.5f);
            this.grbAutofocus.ForeColor = Color.Moccasin;
            this.grbAutofocus.Location = new Point(496, 257);
            this.grbAutofocus.Name = "grbAutofocus";
            this.grbAutofocus.SilentClick = false;
            this.grbAutofocus.Size = new Size(354, 149);
            this.grbAutofocus.TabIndex = 123;
            this.grbAutofocus.TabStop = false;
            this.grbAutofocus.Text = "AutoFocus";
            this.grbAutofocus.Tooltip = null;
            // 
            // lblLastAutofocusHFDValue
            // 
            this.lblLastAutofocusHFDValue.BackColor = Color.FromArgb(17, 5, 9);
            this.lblLastAutofocusHFDValue.Font = new Font("Microsoft Sans Serif", 7.5f);
            this.lblLastAutofocusHFDValue.ForeColor = Color.Moccasin;
            this.lblLastAutofocusHFDValue.Location = new Point(273, 93);
            this.lblLastAutofocusHFDValue.Name = "lblLastAutofocusHFDValue";
            this.lblLastAutofocusHFDValue.SilentOnDoubleClick = true;
            this.lblLastAutofocusHFDValue.Size = new Size(78, 16);
            this.lblLastAutofocusHFDValue.TabIndex = 272;
            this.lblLastAutofocusHFDValue.Text = "0";
            this.lblLastAutofocusHFDValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblLastAutofocusHFDValue.Tooltip = null;
            // 
            // lblLastAutofocusHFD
            // 
            this.lblLastAutofocusHFD.BackColor = Color.FromArgb(17, 5, 9);
            this.lblLastAutofocusHFD.Font = new Font("Microsoft Sans Serif", 7.5f);
            this.lblLastAutofocusHFD.ForeColor = Color.Moccasin;
            this.lblLastAutofocusHFD.Location = new Point(190, 93);
            this.lblLastAutofocusHFD.Name = "lblLastAutofocusHFD";
            this.lblLastAutofocusHFD.SilentOnDoubleClick = true;
            this.lblLastAutofocusHFD.Size = new Size(89, 17);
            this.lblLastAutofocusHFD.TabIndex = 271;
            this.lblLastAutofocusHFD.Text = "LAST AF HFD:";
            this.lblLastAutofocusHFD.TextAlign = ContentAlignment.MiddleLeft;
            this.lblLastAutofocusHFD.Tooltip = "Last image FWHM ";
            this.lblLastAutofocusHFD.UseCompatibleTextRendering = true;
            // 
            // lblFocuserType
            // 
            this.lblFocuserType.BackColor = Color.FromArgb(17, 5, 9);
            this.lblFocuserType.Font = new Font("Microsoft Sans Serif", 7.5f);
            this.lblFocuserType.ForeColor = Color.Moccasin;
            this.lblFocuserType.Location = new Point(190, 109);
            this.lblFocuserType.Name = "lblFocuserType";
            this.lblFocuserType.SilentOnDoubleClick = true;
            this.lblFocuserType.Size = new Size(156, 17);
            this.lblFocuserType.TabIndex = 203;
            this.lblFocuserType.Text = "FOCUSER TYPE: N/A";
            this.lblFocuserType.TextAlign = ContentAlignment.MiddleLeft;
            this.lblFocuserType.Tooltip = "Focuser type: absolute or relative";
            this.lblFocuserType.UseCompatibleTextRendering = true;
            // 
            // pcbMoveInsideDefocusArea
            // 
            this.pcbMoveInsideDefocusArea.Anchor = AnchorStyles.Bottom;
            this.pcbMoveInsideDefocusArea.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbMoveInsideDefocusArea.BackgroundImage = Resources.lightning_go;
            this.pcbMoveInsideDefocusArea.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbMoveInsideDefocusArea.Enabled = false;
            this.pcbMoveInsideDefocusArea.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pcbMoveInsideDefocusArea.Location = new Point(313, 127);
            this.pcbMoveInsideDefocusArea.Margin = new Padding(2, 3, 2, 3);
            this.pcbMoveInsideDefocusArea.Name = "pcbMoveInsideDefocusArea";
            this.pcbMoveInsideDefocusArea.SilentClick = false;
            this.pcbMoveInsideDefocusArea.Size = new Size(18, 18);
            this.pcbMoveInsideDefocusArea.TabIndex = 165;
            this.pcbMoveInsideDefocusArea.TabStop = false;
            this.pcbMoveInsideDefocusArea.Tooltip = "Move Inside Defocus Area";
            this.pcbMoveInsideDefocusArea.Click += this.PcbMoveInsideDefocusArea_Click;
            // 
            // pcbAutoFindFocusStar
            // 
            this.pcbAutoFindFocusStar.Anchor = AnchorStyles.Bottom;
            this.pcbAutoFindFocusStar.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbAutoFindFocusStar.BackgroundImage = Resources.wand;
            this.pcbAutoFindFocusStar.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbAutoFindFocusStar.Enabled = false;
            this.pcbAutoFindFocusStar.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pcbAutoFindFocusStar.Location = new Point(294, 127);
            this.pcbAutoFindFocusStar.Margin = new Padding(2, 3, 2, 3);
            this.pcbAutoFindFocusStar.Name = "pcbAutoFindFocusStar";
            this.pcbAutoFindFocusStar.SilentClick = false;
            this.pcbAutoFindFocusStar.Size = new Size(18, 18);
            this.pcbAutoFindFocusStar.TabIndex = 164;
            this.pcbAutoFindFocusStar.TabStop = false;
            this.pcbAutoFindFocusStar.Tooltip = "Automatic focus star detection";
            this.pcbAutoFindFocusStar.Click += this.PcbAutoFindFocusStar_Click;
            // 
            // pcbStopAutofocus
            // 
            this.pcbStopAutofocus.Anchor = AnchorStyles.Bottom;
            this.pcbStopAutofocus.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbStopAutofocus.BackgroundImage = Resources.cross;
            this.pcbStopAutofocus.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbStopAutofocus.Enabled = false;
            this.pcbStopAutofocus.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pcbStopAutofocus.Location = new Point(332, 127);
            this.pcbStopAutofocus.Margin = new Padding(2, 3, 2, 3);
            this.pcbStopAutofocus.Name = "pcbStopAutofocus";
            this.pcbStopAutofocus.SilentClick = false;
            this.pcbStopAutofocus.Size = new Size(18, 18);
            this.pcbStopAutofocus.TabIndex = 71;
            this.pcbStopAutofocus.TabStop = false;
            this.pcbStopAutofocus.Tooltip = "Stop focus routines";
            this.pcbStopAutofocus.Click += this.PcbStopAutofocus_Click;
            // 
            // pcbStarProfile
            // 
            this.pcbStarProfile.Anchor = AnchorStyles.Bottom;
            this.pcbStarProfile.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbStarProfile.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbStarProfile.BorderStyle = BorderStyle.FixedSingle;
            this.pcbStarProfile.Location = new Point(192, 15);
            this.pcbStarProfile.Name = "pcbStarProfile";
            this.pcbStarProfile.SilentClick = true;
            this.pcbStarProfile.Size = new Size(77, 77);
            this.pcbStarProfile.TabIndex = 162;
            this.pcbStarProfile.TabStop = false;
            this.pcbStarProfile.Tooltip = null;
            this.pcbStarProfile.Paint += this.PcbStarProfile_Paint;
            // 
            // pcbFocuseStar
            // 
            this.pcbFocuseStar.Anchor = AnchorStyles.Bottom;
            this.pcbFocuseStar.BackColor = Color.Black;
            this.pcbFocuseStar.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbFocuseStar.BorderStyle = BorderStyle.FixedSingle;
            this.pcbFocuseStar.Location = new Point(273, 15);
            this.pcbFocuseStar.Name = "pcbFocuseStar";
            this.pcbFocuseStar.SilentClick = true;
            this.pcbFocuseStar.Size = new Size(77, 77);
            this.pcbFocuseStar.TabIndex = 156;
            this.pcbFocuseStar.TabStop = false;
            this.pcbFocuseStar.Tooltip = null;
            // 
            // txtManualMoveStep
            // 
            this.txtManualMoveStep.Anchor = AnchorStyles.Bottom;
            this.txtManualMoveStep.BackColor = Color.FromArgb(17, 5, 9);
            this.txtManualMoveStep.BorderStyle = BorderStyle.None;
            this.txtManualMoveStep.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.txtManualMoveStep.ForeColor = Color.Moccasin;
            this.txtManualMoveStep.Location = new Point(217, 129);
            this.txtManualMoveStep.Name = "txtManualMoveStep";
            this.txtManualMoveStep.Size = new Size(41, 23);
            this.txtManualMoveStep.TabIndex = 143;
            this.txtManualMoveStep.Text = "250";
            this.txtManualMoveStep.TextAlign = HorizontalAlignment.Center;
            this.txtManualMoveStep.Tooltip = "Manual focuser move steps  ";
            this.txtManualMoveStep.TextChanged += this.txtManualMoveStep_TextChanged;
            this.txtManualMoveStep.Validated += this.TxtManualMoveStep_Validated;
            // 
            // btnMoveRight
            // 
            this.btnMoveRight.Anchor = AnchorStyles.Bottom;
            this.btnMoveRight.BackColor = Color.FromArgb(17, 5, 9);
            this.btnMoveRight.BackgroundImage = Resources.Right;
            this.btnMoveRight.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnMoveRight.Font = new Font("Arial", 6.25f);
            this.btnMoveRight.ForeColor = Color.Black;
            this.btnMoveRight.Location = new Point(264, 129);
            this.btnMoveRight.Name = "btnMoveRight";
            this.btnMoveRight.SilentClick = false;
            this.btnMoveRight.Size = new Size(15, 15);
            this.btnMoveRight.TabIndex = 142;
            this.btnMoveRight.TabStop = false;
            this.btnMoveRight.Text = ">";
            this.btnMoveRight.Tooltip = "Move Focuser";
            this.btnMoveRight.Click += this.BtnMoveRight_Click;
            // 
            // btnMoveLeft
            // 
            this.btnMoveLeft.Anchor = AnchorStyles.Bottom;
            this.btnMoveLeft.BackColor = Color.FromArgb(17, 5, 9);
            this.btnMoveLeft.BackgroundImage = Resources.Left;
            this.btnMoveLeft.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnMoveLeft.Font = new Font("Arial", 6.25f);
            this.btnMoveLeft.ForeColor = Color.Black;
            this.btnMoveLeft.Location = new Point(195, 129);
            this.btnMoveLeft.Name = "btnMoveLeft";
            this.btnMoveLeft.SilentClick = false;
            this.btnMoveLeft.Size = new Size(15, 15);
            this.btnMoveLeft.TabIndex = 141;
            this.btnMoveLeft.TabStop = false;
            this.btnMoveLeft.Text = "<";
            this.btnMoveLeft.Tooltip = "Move Focuser";
            this.btnMoveLeft.Click += this.BtnMoveLeft_Click;
            // 
            // pcbVCurve
            // 
            this.pcbVCurve.Anchor = AnchorStyles.Bottom;
            this.pcbVCurve.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbVCurve.BorderStyle = BorderStyle.FixedSingle;
            this.pcbVCurve.Location = new Point(4, 15);
            this.pcbVCurve.Name = "pcbVCurve";
            this.pcbVCurve.SilentClick = true;
            this.pcbVCurve.Size = new Size(185, 131);
            this.pcbVCurve.TabIndex = 116;
            this.pcbVCurve.TabStop = false;
            this.pcbVCurve.Tooltip = null;
            this.pcbVCurve.Paint += this.PcbVCurve_Paint;
            // 
            // lsbPoints
            // 
            this.lsbPoints.Anchor = AnchorStyles.Bottom;
            this.lsbPoints.BackColor = Color.Black;
            this.lsbPoints.BorderStyle = BorderStyle.FixedSingle;
            this.lsbPoints.DrawMode = DrawMode.OwnerDrawFixed;
            this.lsbPoints.Font = new Font("Microsoft Sans Serif", 6.5f);
            this.lsbPoints.ForeColor = Color.Moccasin;
            this.lsbPoints.FormattingEnabled = true;
            this.lsbPoints.Items.AddRange(new object[] { "> Ready" });
            this.lsbPoints.Location = new Point(26, 343);
            this.lsbPoints.Name = "lsbPoints";
            this.lsbPoints.Size = new Size(110, 93);
            this.lsbPoints.TabIndex = 125;
            this.lsbPoints.DrawItem += this.LsbPoints_DrawItem;
            // 
            // txtFocuserCurrentPosition
            // 
            this.txtFocuserCurrentPosition.BackColor = Color.FromArgb(22, 22, 22);
            this.txtFocuserCurrentPosition.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Bold);
            this.txtFocuserCurrentPosition.ForeColor = Color.Moccasin;
            this.txtFocuserCurrentPosition.Location = new Point(917, 655);
            this.txtFocuserCurrentPosition.Name = "txtFocuserCurrentPosition";
            this.txtFocuserCurrentPosition.SilentOnDoubleClick = true;
            this.txtFocuserCurrentPosition.Size = new Size(63, 16);
            this.txtFocuserCurrentPosition.TabIndex = 140;
            this.txtFocuserCurrentPosition.Text = "0";
            this.txtFocuserCurrentPosition.TextAlign = ContentAlignment.MiddleRight;
            this.txtFocuserCurrentPosition.Tooltip = null;
            this.txtFocuserCurrentPosition.UseCompatibleTextRendering = true;
            // 
            // lblFocuserCurrentPosition
            // 
            this.lblFocuserCurrentPosition.BackColor = Color.FromArgb(22, 22, 22);
            this.lblFocuserCurrentPosition.Font = new Font("Microsoft Sans Serif", 8f);
            this.lblFocuserCurrentPosition.ForeColor = Color.Moccasin;
            this.lblFocuserCurrentPosition.Location = new Point(855, 655);
            this.lblFocuserCurrentPosition.Name = "lblFocuserCurrentPosition";
            this.lblFocuserCurrentPosition.SilentOnDoubleClick = true;
            this.lblFocuserCurrentPosition.Size = new Size(74, 17);
            this.lblFocuserCurrentPosition.TabIndex = 139;
            this.lblFocuserCurrentPosition.Text = "FOC. POS.";
            this.lblFocuserCurrentPosition.Tooltip = "Current focuser position";
            this.lblFocuserCurrentPosition.UseCompatibleTextRendering = true;
            // 
            // pcbMinimize
            // 
            this.pcbMinimize.Anchor = AnchorStyles.Left;
            this.pcbMinimize.BackgroundImage = Resources.Minimize;
            this.pcbMinimize.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbMinimize.Location = new Point(1118, -36);
            this.pcbMinimize.Name = "pcbMinimize";
            this.pcbMinimize.SilentClick = false;
            this.pcbMinimize.Size = new Size(13, 13);
            this.pcbMinimize.TabIndex = 124;
            this.pcbMinimize.TabStop = false;
            this.pcbMinimize.Tooltip = null;
            this.pcbMinimize.Click += this.pcbMinimize_Click;
            // 
            // tsbConnect
            // 
            this.tsbConnect.AutoSize = false;
            this.tsbConnect.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbConnect.Image = (Image)Resources.connect2;
            this.tsbConnect.ImageTransparentColor = Color.Magenta;
            this.tsbConnect.Name = "tsbConnect";
            this.tsbConnect.Size = new Size(22, 22);
            this.tsbConnect.Text = "tsbConnect";
            this.tsbConnect.ToolTipText = "Connect Setup";
            this.tsbConnect.Click += this.tsbConnect_Click;
            // 
            // tsbConnectMount
            // 
            this.tsbConnectMount.AutoSize = false;
            this.tsbConnectMount.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbConnectMount.ForeColor = Color.Gainsboro;
            this.tsbConnectMount.Image = (Image)resources.GetObject("tsbConnectMount.Image");
            this.tsbConnectMount.ImageTransparentColor = Color.Magenta;
            this.tsbConnectMount.Name = "tsbConnectMount";
            this.tsbConnectMount.Size = new Size(22, 22);
            this.tsbConnectMount.Text = "M";
            this.tsbConnectMount.ToolTipText = "Connect/Disconnect Mount";
            this.tsbConnectMount.Click += this.tsbConnectMount_Click;
            // 
            // tsbConnectCamera
            // 
            this.tsbConnectCamera.AutoSize = false;
            this.tsbConnectCamera.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbConnectCamera.ForeColor = Color.Gainsboro;
            this.tsbConnectCamera.Image = (Image)resources.GetObject("tsbConnectCamera.Image");
            this.tsbConnectCamera.ImageTransparentColor = Color.Magenta;
            this.tsbConnectCamera.Name = "tsbConnectCamera";
            this.tsbConnectCamera.Size = new Size(22, 22);
            this.tsbConnectCamera.Text = "C";
            this.tsbConnectCamera.ToolTipText = "Connect/Disconnect Camera";
            this.tsbConnectCamera.Click += this.tsbConnectCamera_Click;
            // 
            // tsbConnectPHD2
            // 
            this.tsbConnectPHD2.AutoSize = false;
            this.tsbConnectPHD2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbConnectPHD2.ForeColor = Color.Gainsboro;
            this.tsbConnectPHD2.Image = (Image)resources.GetObject("tsbConnectPHD2.Image");
            this.tsbConnectPHD2.ImageTransparentColor = Color.Magenta;
            this.tsbConnectPHD2.Name = "tsbConnectPHD2";
            this.tsbConnectPHD2.Size = new Size(22, 22);
            this.tsbConnectPHD2.Text = "P";
            this.tsbConnectPHD2.ToolTipText = "Connect/Disconnect PHD2";
            this.tsbConnectPHD2.Click += this.tsbConnectPHD2_Click;
            // 
            // tsbConnectFocuser
            // 
            this.tsbConnectFocuser.AutoSize = false;
            this.tsbConnectFocuser.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbConnectFocuser.ForeColor = Color.Gainsboro;
            this.tsbConnectFocuser.Image = (Image)resources.GetObject("tsbConnectFocuser.Image");
            this.tsbConnectFocuser.ImageTransparentColor = Color.Magenta;
            this.tsbConnectFocuser.Name = "tsbConnectFocuser";
            this.tsbConnectFocuser.Size = new Size(22, 22);
            this.tsbConnectFocuser.Text = "F";
            this.tsbConnectFocuser.ToolTipText = "Connect/Disconnect Focuser";
            this.tsbConnectFocuser.Click += this.tsbConnectFocuser_Click;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 22);
            // 
            // tsbUploadSettings
            // 
            this.tsbUploadSettings.AutoSize = false;
            this.tsbUploadSettings.BackgroundImage = Resources.application_get;
            this.tsbUploadSettings.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbUploadSettings.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbUploadSettings.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tsbUploadSettings.ImageTransparentColor = Color.Magenta;
            this.tsbUploadSettings.Name = "tsbUploadSettings";
            this.tsbUploadSettings.Size = new Size(22, 22);
            this.tsbUploadSettings.ToolTipText = "Load Settings";
            this.tsbUploadSettings.Click += this.tsbUploadSettings_Click;
            // 
            // tsbSaveSettings
            // 
            this.tsbSaveSettings.AutoSize = false;
            this.tsbSaveSettings.BackgroundImage = Resources.disk;
            this.tsbSaveSettings.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbSaveSettings.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbSaveSettings.ImageTransparentColor = Color.Magenta;
            this.tsbSaveSettings.Name = "tsbSaveSettings";
            this.tsbSaveSettings.Size = new Size(22, 22);
            this.tsbSaveSettings.Text = "Save Settings";
            this.tsbSaveSettings.Click += this.tsbSaveSettings_Click;
            // 
            //toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 22);
            // 
            // tsbLoadSession
            // 
            this.tsbLoadSession.AutoSize = false;
            this.tsbLoadSession.BackgroundImage = Resources.folder_table;
            this.tsbLoadSession.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbLoadSession.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbLoadSession.ImageTransparentColor = Color.Magenta;
            this.tsbLoadSession.Name = "tsbLoadSession";
            this.tsbLoadSession.Size = new Size(22, 22);
            this.tsbLoadSession.Text = "Open Session (CTRL+O)";
            this.tsbLoadSession.Click += this.tsbLoadSession_Click;
            // 
            // tsbSaveSession
            // 
            this.tsbSaveSession.AutoSize = false;
            this.tsbSaveSession.BackgroundImage = Resources.disk;
            this.tsbSaveSession.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbSaveSession.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbSaveSession.ImageTransparentColor = Color.Magenta;
            this.tsbSaveSession.Name = "tsbSaveSession";
            this.tsbSaveSession.Size = new Size(22, 22);
            this.tsbSaveSession.Text = "Save Session (CTRL+S)";
            this.tsbSaveSession.Click += this.tsbSaveSession_Click;
            // 
            // tsbMultiScheduling
            // 
            this.tsbMultiScheduling.AutoSize = false;
            this.tsbMultiScheduling.BackgroundImage = Resources.date;
            this.tsbMultiScheduling.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbMultiScheduling.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbMultiScheduling.ImageTransparentColor = Color.Magenta;
            this.tsbMultiScheduling.Name = "tsbMultiScheduling";
            this.tsbMultiScheduling.Size = new Size(22, 22);
            this.tsbMultiScheduling.Text = "Create multi sessions";
            this.tsbMultiScheduling.Click += this.tsbMultiScheduling_Click;
            // 
            //tsbExecuteSession
            // 
            this.tsbExecuteSession.AutoSize = false;
            this.tsbExecuteSession.BackgroundImage = Resources.cog_go;
            this.tsbExecuteSession.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbExecuteSession.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbExecuteSession.ImageTransparentColor = Color.Magenta;
            this.tsbExecuteSession.Name = "tsbExecuteSession";
            this.tsbExecuteSession.Size = new Size(22, 22);
            this.tsbExecuteSession.Text = "Execute Session (CTRL+E)";
            this.tsbExecuteSession.Click += this.tsbExecuteSession_Click;
            // 
            // tsbExecuteScheduling
            // 
            this.tsbExecuteScheduling.AutoSize = false;
            this.tsbExecuteScheduling.BackgroundImage = Resources.cogs_icon_scaled1;
            this.tsbExecuteScheduling.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbExecuteScheduling.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbExecuteScheduling.ImageTransparentColor = Color.Magenta;
            this.tsbExecuteScheduling.Name = "tsbExecuteScheduling";
            this.tsbExecuteScheduling.Size = new Size(22, 22);
            this.tsbExecuteScheduling.Text = "Execute multi sessions";
            this.tsbExecuteScheduling.Click += this.tsbExecuteScheduling_Click;
            // 
            //toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 22);
            // 
            // tsbFWHM
            // 
            this.tsbFWHM.AutoSize = false;
            this.tsbFWHM.BackgroundImage = Resources.chart_line;
            this.tsbFWHM.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbFWHM.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbFWHM.ImageTransparentColor = Color.Magenta;
            this.tsbFWHM.Name = "tsbFWHM";
            this.tsbFWHM.Size = new Size(22, 22);
            this.tsbFWHM.Text = "toolStripButton1";
            this.tsbFWHM.ToolTipText = "Compute FWHM";
            this.tsbFWHM.Click += this.tsbFWHM_Click;
            // 
            // tsbAstrometry
            // 
            this.tsbAstrometry.AutoSize = false;
            this.tsbAstrometry.BackgroundImage = Resources.calculator;
            this.tsbAstrometry.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbAstrometry.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbAstrometry.ImageTransparentColor = Color.Magenta;
            this.tsbAstrometry.Name = "tsbAstrometry";
            this.tsbAstrometry.Size = new Size(22, 22);
            this.tsbAstrometry.Text = "toolStripButton1";
            this.tsbAstrometry.ToolTipText = "Astrometry";
            this.tsbAstrometry.Click += this.tsbAstrometry_Click;
            // 
            // tsbFITPreview
            // 
            this.tsbFITPreview.AutoSize = false;
            this.tsbFITPreview.BackgroundImage = Resources.color_wheel;
            this.tsbFITPreview.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbFITPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbFITPreview.ImageTransparentColor = Color.Magenta;
            this.tsbFITPreview.Name = "tsbFITPreview";
            this.tsbFITPreview.Size = new Size(22, 22);
            this.tsbFITPreview.Text = "FIT Preview";
            this.tsbFITPreview.Click += this.tsbFITPreview_Click;
            // 
            //toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 22);
            // 
            // tsbManualFocusAssistant
            // 
            this.tsbManualFocusAssistant.AutoSize = false;
            this.tsbManualFocusAssistant.BackgroundImage = Resources.wand;
            this.tsbManualFocusAssistant.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbManualFocusAssistant.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbManualFocusAssistant.Enabled = false;
            this.tsbManualFocusAssistant.ImageTransparentColor = Color.Magenta;
            this.tsbManualFocusAssistant.Name = "tsbManualFocusAssistant";
            this.tsbManualFocusAssistant.Size = new Size(22, 22);
            this.tsbManualFocusAssistant.Text = "Manual Focus Assistant";
            this.tsbManualFocusAssistant.ToolTipText = "Manual Focus Assistant";
            this.tsbManualFocusAssistant.Click += this.tsbManualFocusAssistant_Click;
            // 
            //toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(6, 22);
            // 
            // tsbParkMount
            // 
            this.tsbParkMount.AutoSize = false;
            this.tsbParkMount.BackgroundImage = Resources.control_stop_blue;
            this.tsbParkMount.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbParkMount.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbParkMount.ImageTransparentColor = Color.Magenta;
            this.tsbParkMount.Name = "tsbParkMount";
            this.tsbParkMount.Size = new Size(22, 22);
            this.tsbParkMount.Text = "toolStripButton1";
            this.tsbParkMount.ToolTipText = "Park Mount";
            this.tsbParkMount.Click += this.tsbParkMount_Click;
            // 
            // tsbFASTAutoGuidingCalibration
            // 
            this.tsbFASTAutoGuidingCalibration.AutoSize = false;
            this.tsbFASTAutoGuidingCalibration.BackgroundImage = Resources.network_modem_icon1;
            this.tsbFASTAutoGuidingCalibration.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbFASTAutoGuidingCalibration.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbFASTAutoGuidingCalibration.ForeColor = Color.Gainsboro;
            this.tsbFASTAutoGuidingCalibration.Image = Resources.Calibration;
            this.tsbFASTAutoGuidingCalibration.ImageTransparentColor = Color.Magenta;
            this.tsbFASTAutoGuidingCalibration.Name = "tsbFASTAutoGuidingCalibration";
            this.tsbFASTAutoGuidingCalibration.Size = new Size(22, 22);
            this.tsbFASTAutoGuidingCalibration.ToolTipText = "FAST AutoGuiding - Calibration";
            this.tsbFASTAutoGuidingCalibration.Click += this.TsbFASTAutoGuidingCalibration_Click;
            // 
            // tsbFASTAutoGuidingStart
            // 
            this.tsbFASTAutoGuidingStart.AutoSize = false;
            this.tsbFASTAutoGuidingStart.BackgroundImage = Resources.star;
            this.tsbFASTAutoGuidingStart.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbFASTAutoGuidingStart.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbFASTAutoGuidingStart.ForeColor = Color.Gainsboro;
            this.tsbFASTAutoGuidingStart.Image = (Image)resources.GetObject("tsbFASTAutoGuidingStart.Image");
            this.tsbFASTAutoGuidingStart.ImageTransparentColor = Color.Magenta;
            this.tsbFASTAutoGuidingStart.Name = "tsbFASTAutoGuidingStart";
            this.tsbFASTAutoGuidingStart.Size = new Size(22, 22);
            this.tsbFASTAutoGuidingStart.ToolTipText = "FAST AutoGuiding - Start/Stop guiding";
            this.tsbFASTAutoGuidingStart.Click += this.TsbFASTAutoGuidingStart_Click;
            // 
            //toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(6, 22);
            // 
            // tsbCapture
            // 
            this.tsbCapture.AutoSize = false;
            this.tsbCapture.BackgroundImage = Resources.camera_go;
            this.tsbCapture.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbCapture.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbCapture.ImageTransparentColor = Color.Magenta;
            this.tsbCapture.Name = "tsbCapture";
            this.tsbCapture.Size = new Size(22, 22);
            this.tsbCapture.Text = "Manual Exposure";
            this.tsbCapture.ToolTipText = "Capture";
            this.tsbCapture.Click += this.tsbCapture_Click;
            // 
            // tsbCooling
            // 
            this.tsbCooling.AutoSize = false;
            this.tsbCooling.BackgroundImage = Resources.weather_snow;
            this.tsbCooling.BackgroundImageLayout = ImageLayout.Stretch;
            this.tsbCooling.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbCooling.ImageTransparentColor = Color.Magenta;
            this.tsbCooling.Name = "tsbCooling";
            this.tsbCooling.Size = new Size(22, 22);
            this.tsbCooling.Text = "Camera Cooling";
            this.tsbCooling.ToolTipText = "Cooling";
            this.tsbCooling.Click += this.tsbCooling_Click;
            // 
            // tsbWarmingUp
            // 
            this.tsbWarmingUp.AutoSize = false;
            this.tsbWarmingUp.BackgroundImage = Resources.weather_sun;
        }
    }
}
