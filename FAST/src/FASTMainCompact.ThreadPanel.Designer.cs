using FAST;
using FASTTools;
using FASTTools.Astrometry;
using FASTTools.Definitions;
using FASTTools.FITS;
using FASTTools.FITSHandling;
using FASTTools.FOV;
using FASTTools.ImageProcessing;
using FASTTools.Simulation;
using FASTTools.Simulation.CameraSimulation;
using FASTTools.Telegram;
using FASTTools.Telescopes;
using FASTTools.Utilities;

using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

using Newtonsoft.Json;

using ProgressBars;

using System;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Media;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

using static FAST.Enumerations;
using static FAST.FASTMain;
using static FASTTools.FOV.ConfigurationFOV;
using static FASTTools.Utilities.SupportFunctions;
using static FASTTools.Global;
using static System.Net.WebRequestMethods;
using File = System.IO.File;
using System.Runtime;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Sets properties only, so every control field must already be constructed before this
        /// runs. Background images load from this form's resources by keys like
        /// "pcbSessionThread.BackgroundImage"; renaming a control requires renaming its key.
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FASTMainCompact));
            this.btnPlateSolve.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnPlateSolve.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnPlateSolve.FlatAppearance.BorderSize = 0;
            this.btnPlateSolve.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnPlateSolve.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnPlateSolve.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnPlateSolve.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlateSolve.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.btnPlateSolve.ForeColor = System.Drawing.Color.Moccasin;
            this.btnPlateSolve.Image = FAST.Properties.Resources.chart_line;
            this.btnPlateSolve.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPlateSolve.Location = new System.Drawing.Point(0, 80);
            this.btnPlateSolve.Name = "btnPlateSolve";
            this.btnPlateSolve.SilentClick = false;
            this.btnPlateSolve.Size = new System.Drawing.Size(116, 40);
            this.btnPlateSolve.TabIndex = 151;
            this.btnPlateSolve.Text = "ASTROMETRY";
            this.btnPlateSolve.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPlateSolve.Tooltip = null;
            this.btnPlateSolve.UseCompatibleTextRendering = true;
            this.btnPlateSolve.UseVisualStyleBackColor = true;
            this.btnPlateSolve.Click += new System.EventHandler(this.btnPlateSolve_Click);
            // 
            // btnSession
            // 
            this.btnSession.CustomTextRendering = true;
            this.btnSession.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSession.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnSession.FlatAppearance.BorderSize = 0;
            this.btnSession.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnSession.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnSession.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnSession.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSession.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.btnSession.ForeColor = System.Drawing.Color.Moccasin;
            this.btnSession.Image = FAST.Properties.Resources.camera_go;
            this.btnSession.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSession.Location = new System.Drawing.Point(0, 40);
            this.btnSession.Name = "btnSession";
            this.btnSession.SilentClick = false;
            this.btnSession.Size = new System.Drawing.Size(116, 40);
            this.btnSession.TabIndex = 149;
            this.btnSession.Text = "SESSION";
            this.btnSession.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSession.Tooltip = null;
            this.btnSession.UseCompatibleTextRendering = true;
            this.btnSession.UseVisualStyleBackColor = true;
            this.btnSession.Click += new System.EventHandler(this.btnSession_Click);
            // 
            // btnMain
            // 
            this.btnMain.CustomTextRendering = true;
            this.btnMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnMain.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnMain.FlatAppearance.BorderSize = 0;
            this.btnMain.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnMain.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnMain.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnMain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMain.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.btnMain.ForeColor = System.Drawing.Color.Moccasin;
            this.btnMain.Image = FAST.Properties.Resources.monitor;
            this.btnMain.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnMain.Location = new System.Drawing.Point(0, 0);
            this.btnMain.Name = "btnMain";
            this.btnMain.SilentClick = false;
            this.btnMain.Size = new System.Drawing.Size(116, 40);
            this.btnMain.TabIndex = 148;
            this.btnMain.Text = "MAIN";
            this.btnMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnMain.Tooltip = null;
            this.btnMain.UseCompatibleTextRendering = true;
            this.btnMain.UseVisualStyleBackColor = true;
            this.btnMain.Click += new System.EventHandler(this.btnMain_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.btnGetMoonCoordinates);
            this.pnlMain.Controls.Add(this.btnStopMultiSession);
            this.pnlMain.Controls.Add(this.btnShowSolvedImage);
            this.pnlMain.Controls.Add(this.btnForceSync);
            this.pnlMain.Controls.Add(this.chkReadConnectionsFromFile);
            this.pnlMain.Controls.Add(this.grbRunningThreads);
            this.pnlMain.Controls.Add(this.pcbAltitude);
            this.pnlMain.Controls.Add(this.lblAltitude0);
            this.pnlMain.Controls.Add(this.lsbLog);
            this.pnlMain.Controls.Add(this.lblAltitude12);
            this.pnlMain.Controls.Add(this.lblDummy3);
            this.pnlMain.Controls.Add(this.lblAltitude24);
            this.pnlMain.Controls.Add(this.ddcTimeToNextFLipCheck);
            this.pnlMain.Controls.Add(this.lblAltitude6);
            this.pnlMain.Controls.Add(this.lblTimeToNextFlipCheck);
            this.pnlMain.Controls.Add(this.lblAltitude18);
            this.pnlMain.Controls.Add(this.lblOSCoolerUsage);
            this.pnlMain.Controls.Add(this.lblAltitude45deg);
            this.pnlMain.Controls.Add(this.ddcOSCoolerUsage);
            this.pnlMain.Controls.Add(this.lblAltitude90deg);
            this.pnlMain.Controls.Add(this.lblOSCoolerUsagePerc);
            this.pnlMain.Controls.Add(this.lblAltitude0deg);
            this.pnlMain.Controls.Add(this.lblOSTemperature);
            this.pnlMain.Controls.Add(this.ddcOSTemperature);
            this.pnlMain.Controls.Add(this.lblOSTemperatureSign);
            this.pnlMain.Controls.Add(this.lblOSDegreeSign);
            this.pnlMain.Controls.Add(this.lblLocaTime);
            this.pnlMain.Controls.Add(this.ddcCurrentTime);
            this.pnlMain.Controls.Add(this.lblTTT);
            this.pnlMain.Controls.Add(this.ddcTTT);
            this.pnlMain.Controls.Add(this.lblCPUUsageLabel);
            this.pnlMain.Controls.Add(this.lblCPUUsageValue);
            this.pnlMain.Controls.Add(this.lblMemoryUsageLabel);
            this.pnlMain.Controls.Add(this.lblMemoryUsageValue);
            this.pnlMain.Controls.Add(this.lblLST);
            this.pnlMain.Controls.Add(this.ddcLST);
            this.pnlMain.Controls.Add(this.chkTTTFromTarget);
            this.pnlMain.Controls.Add(this.fastpsPictureBox3);
            this.pnlMain.Controls.Add(this.fastpsPictureBox6);
            this.pnlMain.Controls.Add(this.lblDECSign);
            this.pnlMain.Controls.Add(this.pcbSlewing);
            this.pnlMain.Controls.Add(this.lblLatitudeDirection);
            this.pnlMain.Controls.Add(this.pcbTrackingStatus);
            this.pnlMain.Controls.Add(this.lblLongitudeDirection);
            this.pnlMain.Controls.Add(this.ddcLatitude);
            this.pnlMain.Controls.Add(this.ddcLongitude);
            this.pnlMain.Controls.Add(this.lblLatitude);
            this.pnlMain.Controls.Add(this.lblLongitude);
            this.pnlMain.Controls.Add(this.ddcCurrentDEC);
            this.pnlMain.Controls.Add(this.lblSlewing);
            this.pnlMain.Controls.Add(this.lblCurrentAltitude);
            this.pnlMain.Controls.Add(this.lblTrackingStatus);
            this.pnlMain.Controls.Add(this.ddcCurrentAltitude);
            this.pnlMain.Controls.Add(this.fastpsPictureBox7);
            this.pnlMain.Controls.Add(this.lblCurrentDEC);
            this.pnlMain.Controls.Add(this.lblCurrentRA);
            this.pnlMain.Controls.Add(this.ddcCurrentRA);
            this.pnlMain.Controls.Add(this.fastpsPictureBox1);
            this.pnlMain.Controls.Add(this.pcbGuidingStar);
            this.pnlMain.Controls.Add(this.grbDeviceStatus);
            this.pnlMain.Controls.Add(this.grbCameraControl);
            this.pnlMain.Controls.Add(this.grbFocusField);
            this.pnlMain.Controls.Add(this.grbTarget);
            this.pnlMain.Controls.Add(this.btnASTAPAstrometry);
            this.pnlMain.Controls.Add(this.btnConnectMount);
            this.pnlMain.Controls.Add(this.btnConnectCamera);
            this.pnlMain.Controls.Add(this.btnConnectPHD2);
            this.pnlMain.Controls.Add(this.btnConnectFilterWheel);
            this.pnlMain.Controls.Add(this.btnConnectFocuser);
            this.pnlMain.Controls.Add(this.btnExecuteSession);
            this.pnlMain.Controls.Add(this.btnExecuteMultiSession);
            this.pnlMain.Controls.Add(this.btnUploadSettings);
            this.pnlMain.Controls.Add(this.btnSaveSettings);
            this.pnlMain.Controls.Add(this.btnMultiSession);
            this.pnlMain.Controls.Add(this.btnSetNewParkPosition);
            this.pnlMain.Controls.Add(this.btnParkMount);
            this.pnlMain.Controls.Add(this.btnCapture);
            this.pnlMain.Controls.Add(this.btnWarmingUp);
            this.pnlMain.Controls.Add(this.btnCooling);
            this.pnlMain.Controls.Add(this.btnAutoFocus);
            this.pnlMain.Controls.Add(this.btnVCurve);
            this.pnlMain.Controls.Add(this.btnFASTAutoGuidingStart);
            this.pnlMain.Controls.Add(this.btnFASTAutoGuidingCalibration);
            this.pnlMain.Location = new System.Drawing.Point(117, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(882, 485);
            this.pnlMain.TabIndex = 148;
            this.pnlMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlMain_MouseDown);
            // 
            // btnGetMoonCoordinates
            // 
            this.btnGetMoonCoordinates.CustomTextRendering = false;
            this.btnGetMoonCoordinates.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.btnGetMoonCoordinates.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGetMoonCoordinates.Image = FAST.Properties.Resources.moon2;
            this.btnGetMoonCoordinates.Location = new System.Drawing.Point(740, 436);
            this.btnGetMoonCoordinates.Name = "btnGetMoonCoordinates";
            this.btnGetMoonCoordinates.SilentClick = false;
            this.btnGetMoonCoordinates.Size = new System.Drawing.Size(23, 23);
            this.btnGetMoonCoordinates.TabIndex = 327;
            this.btnGetMoonCoordinates.Tooltip = "Get moon coordinates";
            this.btnGetMoonCoordinates.Click += new System.EventHandler(this.btnGetMoonCoordinates_Click);
            // 
            // btnStopMultiSession
            // 
            this.btnStopMultiSession.CustomTextRendering = false;
            this.btnStopMultiSession.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.btnStopMultiSession.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopMultiSession.Image = FAST.Properties.Resources.cancel;
            this.btnStopMultiSession.Location = new System.Drawing.Point(740, 384);
            this.btnStopMultiSession.Name = "btnStopMultiSession";
            this.btnStopMultiSession.SilentClick = false;
            this.btnStopMultiSession.Size = new System.Drawing.Size(23, 23);
            this.btnStopMultiSession.TabIndex = 326;
            this.btnStopMultiSession.Tooltip = "Stop multisession";
            this.btnStopMultiSession.Click += new System.EventHandler(this.btnStopMultiSession_Click);
            // 
            // btnShowSolvedImage
            // 
            this.btnShowSolvedImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnShowSolvedImage.CustomTextRendering = false;
            this.btnShowSolvedImage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.btnShowSolvedImage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowSolvedImage.Image = FAST.Properties.Resources.picture;
            this.btnShowSolvedImage.Location = new System.Drawing.Point(740, 358);
            this.btnShowSolvedImage.Name = "btnShowSolvedImage";
            this.btnShowSolvedImage.SilentClick = false;
            this.btnShowSolvedImage.Size = new System.Drawing.Size(23, 23);
            this.btnShowSolvedImage.TabIndex = 325;
            this.btnShowSolvedImage.Tooltip = "Show last solved image";
            this.btnShowSolvedImage.Click += new System.EventHandler(this.btnShowSolvedImage_Click);
            // 
            // btnForceSync
            // 
            this.btnForceSync.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnForceSync.CustomTextRendering = false;
            this.btnForceSync.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.btnForceSync.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnForceSync.Image = FAST.Properties.Resources.wrench;
            this.btnForceSync.Location = new System.Drawing.Point(714, 358);
            this.btnForceSync.Name = "btnForceSync";
            this.btnForceSync.SilentClick = false;
            this.btnForceSync.Size = new System.Drawing.Size(23, 23);
            this.btnForceSync.TabIndex = 324;
            this.btnForceSync.Tooltip = "Sync with the last known astrometry solution";
            this.btnForceSync.Click += new System.EventHandler(this.btnForceSync_Click);
            // 
            // chkReadConnectionsFromFile
            // 
            this.chkReadConnectionsFromFile.AutoSize = true;
            this.chkReadConnectionsFromFile.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkReadConnectionsFromFile.Checked = true;
            this.chkReadConnectionsFromFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkReadConnectionsFromFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.chkReadConnectionsFromFile.ForeColor = System.Drawing.Color.Moccasin;
            this.chkReadConnectionsFromFile.Location = new System.Drawing.Point(633, 463);
            this.chkReadConnectionsFromFile.Name = "chkReadConnectionsFromFile";
            this.chkReadConnectionsFromFile.Size = new System.Drawing.Size(132, 16);
            this.chkReadConnectionsFromFile.TabIndex = 321;
            this.chkReadConnectionsFromFile.Text = "Read devices from config.";
            this.chkReadConnectionsFromFile.UseVisualStyleBackColor = true;
            this.chkReadConnectionsFromFile.CheckedChanged += new System.EventHandler(this.chkReadConnectionsFromFile_Validated);
            // 
            // pcbImageAnalysis
            // 
            this.pcbImageAnalysis.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbImageAnalysis.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbImageAnalysis.BackgroundImage")));
            this.pcbImageAnalysis.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbImageAnalysis.Location = new System.Drawing.Point(8, 140);
            this.pcbImageAnalysis.Name = "pcbImageAnalysis";
            this.pcbImageAnalysis.SilentClick = true;
            this.pcbImageAnalysis.Size = new System.Drawing.Size(15, 15);
            this.pcbImageAnalysis.TabIndex = 63;
            this.pcbImageAnalysis.TabStop = false;
            this.pcbImageAnalysis.Tooltip = null;
            // 
            // lblImageAnalysis
            // 
            this.lblImageAnalysis.AutoSize = true;
            this.lblImageAnalysis.ForeColor = System.Drawing.Color.Moccasin;
            this.lblImageAnalysis.Location = new System.Drawing.Point(25, 141);
            this.lblImageAnalysis.Name = "lblImageAnalysis";
            this.lblImageAnalysis.SilentOnClick = false;
            this.lblImageAnalysis.SilentOnDoubleClick = true;
            this.lblImageAnalysis.Size = new System.Drawing.Size(64, 14);
            this.lblImageAnalysis.TabIndex = 62;
            this.lblImageAnalysis.Text = "Image Analysis";
            this.lblImageAnalysis.Tooltip = null;
            this.lblImageAnalysis.UseCompatibleTextRendering = true;
            // 
            // pcbCoolingThread
            // 
            this.pcbCoolingThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbCoolingThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCoolingThread.BackgroundImage")));
            this.pcbCoolingThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCoolingThread.Location = new System.Drawing.Point(8, 285);
            this.pcbCoolingThread.Name = "pcbCoolingThread";
            this.pcbCoolingThread.SilentClick = true;
            this.pcbCoolingThread.Size = new System.Drawing.Size(15, 15);
            this.pcbCoolingThread.TabIndex = 61;
            this.pcbCoolingThread.TabStop = false;
            this.pcbCoolingThread.Tooltip = null;
            // 
            // pcbTelegram
            // 
            this.pcbTelegram.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbTelegram.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbTelegram.BackgroundImage")));
            this.pcbTelegram.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbTelegram.Location = new System.Drawing.Point(8, 343);
            this.pcbTelegram.Name = "pcbTelegram";
            this.pcbTelegram.SilentClick = true;
            this.pcbTelegram.Size = new System.Drawing.Size(15, 15);
            this.pcbTelegram.TabIndex = 60;
            this.pcbTelegram.TabStop = false;
            this.pcbTelegram.Tooltip = null;
            // 
            // pcbWarmingThread
            // 
            this.pcbWarmingThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbWarmingThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbWarmingThread.BackgroundImage")));
            this.pcbWarmingThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbWarmingThread.Location = new System.Drawing.Point(8, 314);
            this.pcbWarmingThread.Name = "pcbWarmingThread";
            this.pcbWarmingThread.SilentClick = true;
            this.pcbWarmingThread.Size = new System.Drawing.Size(15, 15);
            this.pcbWarmingThread.TabIndex = 59;
            this.pcbWarmingThread.TabStop = false;
            this.pcbWarmingThread.Tooltip = null;
            // 
            // pcbSlewingThread
            // 
            this.pcbSlewingThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbSlewingThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbSlewingThread.BackgroundImage")));
            this.pcbSlewingThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSlewingThread.Location = new System.Drawing.Point(8, 198);
            this.pcbSlewingThread.Name = "pcbSlewingThread";
            this.pcbSlewingThread.SilentClick = true;
            this.pcbSlewingThread.Size = new System.Drawing.Size(15, 15);
            this.pcbSlewingThread.TabIndex = 58;
            this.pcbSlewingThread.TabStop = false;
            this.pcbSlewingThread.Tooltip = null;
            // 
            // pcbCheckPierSideThread
            // 
            this.pcbCheckPierSideThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbCheckPierSideThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCheckPierSideThread.BackgroundImage")));
            this.pcbCheckPierSideThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCheckPierSideThread.Location = new System.Drawing.Point(8, 256);
            this.pcbCheckPierSideThread.Name = "pcbCheckPierSideThread";
            this.pcbCheckPierSideThread.SilentClick = true;
            this.pcbCheckPierSideThread.Size = new System.Drawing.Size(15, 15);
            this.pcbCheckPierSideThread.TabIndex = 57;
            this.pcbCheckPierSideThread.TabStop = false;
            this.pcbCheckPierSideThread.Tooltip = null;
            // 
            // pcbReadTemperatureThread
            // 
            this.pcbReadTemperatureThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbReadTemperatureThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbReadTemperatureThread.BackgroundImage")));
            this.pcbReadTemperatureThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbReadTemperatureThread.Location = new System.Drawing.Point(8, 227);
            this.pcbReadTemperatureThread.Name = "pcbReadTemperatureThread";
            this.pcbReadTemperatureThread.SilentClick = true;
            this.pcbReadTemperatureThread.Size = new System.Drawing.Size(15, 15);
            this.pcbReadTemperatureThread.TabIndex = 56;
            this.pcbReadTemperatureThread.TabStop = false;
            this.pcbReadTemperatureThread.Tooltip = null;
            // 
            // pcbCapturingThread
            // 
            this.pcbCapturingThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbCapturingThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCapturingThread.BackgroundImage")));
            this.pcbCapturingThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCapturingThread.Location = new System.Drawing.Point(8, 111);
            this.pcbCapturingThread.Name = "pcbCapturingThread";
            this.pcbCapturingThread.SilentClick = true;
            this.pcbCapturingThread.Size = new System.Drawing.Size(15, 15);
            this.pcbCapturingThread.TabIndex = 55;
            this.pcbCapturingThread.TabStop = false;
            this.pcbCapturingThread.Tooltip = null;
            // 
            // pcbManualExposureThread
            // 
            this.pcbManualExposureThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbManualExposureThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbManualExposureThread.BackgroundImage")));
            this.pcbManualExposureThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbManualExposureThread.Location = new System.Drawing.Point(8, 169);
            this.pcbManualExposureThread.Name = "pcbManualExposureThread";
            this.pcbManualExposureThread.SilentClick = true;
            this.pcbManualExposureThread.Size = new System.Drawing.Size(15, 15);
            this.pcbManualExposureThread.TabIndex = 54;
            this.pcbManualExposureThread.TabStop = false;
            this.pcbManualExposureThread.Tooltip = null;
            // 
            // pcbCheckForAINetworkStatus
            // 
            this.pcbCheckForAINetworkStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbCheckForAINetworkStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCheckForAINetworkStatus.BackgroundImage")));
            this.pcbCheckForAINetworkStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCheckForAINetworkStatus.Location = new System.Drawing.Point(8, 372);
            this.pcbCheckForAINetworkStatus.Name = "pcbCheckForAINetworkStatus";
            this.pcbCheckForAINetworkStatus.SilentClick = true;
            this.pcbCheckForAINetworkStatus.Size = new System.Drawing.Size(15, 15);
            this.pcbCheckForAINetworkStatus.TabIndex = 53;
            this.pcbCheckForAINetworkStatus.TabStop = false;
            this.pcbCheckForAINetworkStatus.Tooltip = null;
            // 
            // pcbSessionThread
            // 
            this.pcbSessionThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbSessionThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbSessionThread.BackgroundImage")));
            this.pcbSessionThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSessionThread.Location = new System.Drawing.Point(8, 24);
            this.pcbSessionThread.Name = "pcbSessionThread";
            this.pcbSessionThread.SilentClick = true;
            this.pcbSessionThread.Size = new System.Drawing.Size(15, 15);
            this.pcbSessionThread.TabIndex = 51;
            this.pcbSessionThread.TabStop = false;
            this.pcbSessionThread.Tooltip = null;
            // 
            // pcbCheckMeridianFlipThread
            // 
            this.pcbCheckMeridianFlipThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbCheckMeridianFlipThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCheckMeridianFlipThread.BackgroundImage")));
            this.pcbCheckMeridianFlipThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCheckMeridianFlipThread.Location = new System.Drawing.Point(8, 82);
            this.pcbCheckMeridianFlipThread.Name = "pcbCheckMeridianFlipThread";
            this.pcbCheckMeridianFlipThread.SilentClick = true;
            this.pcbCheckMeridianFlipThread.Size = new System.Drawing.Size(15, 15);
            this.pcbCheckMeridianFlipThread.TabIndex = 50;
            this.pcbCheckMeridianFlipThread.TabStop = false;
            this.pcbCheckMeridianFlipThread.Tooltip = null;
            // 
            // pcbCheckForHang
            // 
            this.pcbCheckForHang.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbCheckForHang.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCheckForHang.BackgroundImage")));
            this.pcbCheckForHang.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCheckForHang.Location = new System.Drawing.Point(8, 401);
            this.pcbCheckForHang.Name = "pcbCheckForHang";
            this.pcbCheckForHang.SilentClick = true;
            this.pcbCheckForHang.Size = new System.Drawing.Size(15, 15);
            this.pcbCheckForHang.TabIndex = 49;
            this.pcbCheckForHang.TabStop = false;
            this.pcbCheckForHang.Tooltip = null;
            // 
            // pcbReadGuideStatusThread
            // 
            this.pcbReadGuideStatusThread.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbReadGuideStatusThread.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbReadGuideStatusThread.BackgroundImage")));
            this.pcbReadGuideStatusThread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbReadGuideStatusThread.Location = new System.Drawing.Point(8, 53);
            this.pcbReadGuideStatusThread.Name = "pcbReadGuideStatusThread";
            this.pcbReadGuideStatusThread.SilentClick = true;
            this.pcbReadGuideStatusThread.Size = new System.Drawing.Size(15, 15);
            this.pcbReadGuideStatusThread.TabIndex = 48;
            this.pcbReadGuideStatusThread.TabStop = false;
            this.pcbReadGuideStatusThread.Tooltip = null;
            // 
            // lblCheckForAINetworkStatus
            // 
            this.lblCheckForAINetworkStatus.AutoSize = true;
            this.lblCheckForAINetworkStatus.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCheckForAINetworkStatus.Location = new System.Drawing.Point(25, 373);
            this.lblCheckForAINetworkStatus.Name = "lblCheckForAINetworkStatus";
            this.lblCheckForAINetworkStatus.SilentOnClick = false;
            this.lblCheckForAINetworkStatus.SilentOnDoubleClick = true;
            this.lblCheckForAINetworkStatus.Size = new System.Drawing.Size(68, 14);
            this.lblCheckForAINetworkStatus.TabIndex = 47;
            this.lblCheckForAINetworkStatus.Text = "AI Network Stat.";
            this.lblCheckForAINetworkStatus.Tooltip = null;
            this.lblCheckForAINetworkStatus.UseCompatibleTextRendering = true;
            // 
            // lblCheckForHang
            // 
            this.lblCheckForHang.AutoSize = true;
            this.lblCheckForHang.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCheckForHang.Location = new System.Drawing.Point(25, 402);
            this.lblCheckForHang.Name = "lblCheckForHang";
            this.lblCheckForHang.SilentOnClick = false;
            this.lblCheckForHang.SilentOnDoubleClick = true;
            this.lblCheckForHang.Size = new System.Drawing.Size(68, 14);
            this.lblCheckForHang.TabIndex = 46;
            this.lblCheckForHang.Text = "Check For Hang";
            this.lblCheckForHang.Tooltip = null;
            this.lblCheckForHang.UseCompatibleTextRendering = true;
            // 
            // lblTelegram
            // 
            this.lblTelegram.AutoSize = true;
            this.lblTelegram.ForeColor = System.Drawing.Color.Moccasin;
            this.lblTelegram.Location = new System.Drawing.Point(25, 344);
            this.lblTelegram.Name = "lblTelegram";
            this.lblTelegram.SilentOnClick = false;
            this.lblTelegram.SilentOnDoubleClick = true;
            this.lblTelegram.Size = new System.Drawing.Size(41, 14);
            this.lblTelegram.TabIndex = 45;
            this.lblTelegram.Text = "Telegram";
            this.lblTelegram.Tooltip = null;
            this.lblTelegram.UseCompatibleTextRendering = true;
            // 
            // lblWarmingThread
            // 
            this.lblWarmingThread.AutoSize = true;
            this.lblWarmingThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblWarmingThread.Location = new System.Drawing.Point(25, 315);
            this.lblWarmingThread.Name = "lblWarmingThread";
            this.lblWarmingThread.SilentOnClick = false;
            this.lblWarmingThread.SilentOnDoubleClick = true;
            this.lblWarmingThread.Size = new System.Drawing.Size(39, 14);
            this.lblWarmingThread.TabIndex = 44;
            this.lblWarmingThread.Text = "Warming";
            this.lblWarmingThread.Tooltip = null;
            this.lblWarmingThread.UseCompatibleTextRendering = true;
            // 
            // lblCoolingThread
            // 
            this.lblCoolingThread.AutoSize = true;
            this.lblCoolingThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCoolingThread.Location = new System.Drawing.Point(25, 286);
            this.lblCoolingThread.Name = "lblCoolingThread";
            this.lblCoolingThread.SilentOnClick = false;
            this.lblCoolingThread.SilentOnDoubleClick = true;
            this.lblCoolingThread.Size = new System.Drawing.Size(34, 14);
            this.lblCoolingThread.TabIndex = 43;
            this.lblCoolingThread.Text = "Cooling";
            this.lblCoolingThread.Tooltip = null;
            this.lblCoolingThread.UseCompatibleTextRendering = true;
            // 
            // lblCheckPierSideThread
            // 
            this.lblCheckPierSideThread.AutoSize = true;
            this.lblCheckPierSideThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCheckPierSideThread.Location = new System.Drawing.Point(26, 257);
            this.lblCheckPierSideThread.Name = "lblCheckPierSideThread";
            this.lblCheckPierSideThread.SilentOnClick = false;
            this.lblCheckPierSideThread.SilentOnDoubleClick = true;
            this.lblCheckPierSideThread.Size = new System.Drawing.Size(67, 14);
            this.lblCheckPierSideThread.TabIndex = 42;
            this.lblCheckPierSideThread.Text = "Check Pier Side";
            this.lblCheckPierSideThread.Tooltip = null;
            this.lblCheckPierSideThread.UseCompatibleTextRendering = true;
            // 
            // lblReadTemperatureThread
            // 
            this.lblReadTemperatureThread.AutoSize = true;
            this.lblReadTemperatureThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblReadTemperatureThread.Location = new System.Drawing.Point(26, 228);
            this.lblReadTemperatureThread.Name = "lblReadTemperatureThread";
            this.lblReadTemperatureThread.SilentOnClick = false;
            this.lblReadTemperatureThread.SilentOnDoubleClick = true;
            this.lblReadTemperatureThread.Size = new System.Drawing.Size(64, 14);
            this.lblReadTemperatureThread.TabIndex = 41;
            this.lblReadTemperatureThread.Text = "Temp. Reading";
            this.lblReadTemperatureThread.Tooltip = null;
            this.lblReadTemperatureThread.UseCompatibleTextRendering = true;
            // 
            // lblSlewingThread
            // 
            this.lblSlewingThread.AutoSize = true;
            this.lblSlewingThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblSlewingThread.Location = new System.Drawing.Point(26, 199);
            this.lblSlewingThread.Name = "lblSlewingThread";
            this.lblSlewingThread.SilentOnClick = false;
            this.lblSlewingThread.SilentOnDoubleClick = true;
            this.lblSlewingThread.Size = new System.Drawing.Size(35, 14);
            this.lblSlewingThread.TabIndex = 40;
            this.lblSlewingThread.Text = "Slewing";
            this.lblSlewingThread.Tooltip = null;
            this.lblSlewingThread.UseCompatibleTextRendering = true;
            // 
            // lblManualExposureThread
            // 
            this.lblManualExposureThread.AutoSize = true;
            this.lblManualExposureThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblManualExposureThread.Location = new System.Drawing.Point(25, 170);
            this.lblManualExposureThread.Name = "lblManualExposureThread";
            this.lblManualExposureThread.SilentOnClick = false;
            this.lblManualExposureThread.SilentOnDoubleClick = true;
            this.lblManualExposureThread.Size = new System.Drawing.Size(63, 14);
            this.lblManualExposureThread.TabIndex = 39;
            this.lblManualExposureThread.Text = "Man. Exposure";
            this.lblManualExposureThread.Tooltip = null;
            this.lblManualExposureThread.UseCompatibleTextRendering = true;
            // 
            // lblCapturingThread
            // 
            this.lblCapturingThread.AutoSize = true;
            this.lblCapturingThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCapturingThread.Location = new System.Drawing.Point(25, 112);
            this.lblCapturingThread.Name = "lblCapturingThread";
            this.lblCapturingThread.SilentOnClick = false;
            this.lblCapturingThread.SilentOnDoubleClick = true;
            this.lblCapturingThread.Size = new System.Drawing.Size(42, 14);
            this.lblCapturingThread.TabIndex = 37;
            this.lblCapturingThread.Text = "Capturing";
            this.lblCapturingThread.Tooltip = null;
            this.lblCapturingThread.UseCompatibleTextRendering = true;
            // 
            // lblCheckMeridianFlipThread
            // 
            this.lblCheckMeridianFlipThread.AutoSize = true;
            this.lblCheckMeridianFlipThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCheckMeridianFlipThread.Location = new System.Drawing.Point(25, 83);
            this.lblCheckMeridianFlipThread.Name = "lblCheckMeridianFlipThread";
            this.lblCheckMeridianFlipThread.SilentOnClick = false;
            this.lblCheckMeridianFlipThread.SilentOnDoubleClick = true;
            this.lblCheckMeridianFlipThread.Size = new System.Drawing.Size(55, 14);
            this.lblCheckMeridianFlipThread.TabIndex = 36;
            this.lblCheckMeridianFlipThread.Text = "Meridian Flip";
            this.lblCheckMeridianFlipThread.Tooltip = null;
            this.lblCheckMeridianFlipThread.UseCompatibleTextRendering = true;
            // 
            // lblReadGuideStatusThread
            // 
            this.lblReadGuideStatusThread.AutoSize = true;
            this.lblReadGuideStatusThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblReadGuideStatusThread.Location = new System.Drawing.Point(25, 54);
            this.lblReadGuideStatusThread.Name = "lblReadGuideStatusThread";
            this.lblReadGuideStatusThread.SilentOnClick = false;
            this.lblReadGuideStatusThread.SilentOnDoubleClick = true;
            this.lblReadGuideStatusThread.Size = new System.Drawing.Size(55, 14);
            this.lblReadGuideStatusThread.TabIndex = 35;
            this.lblReadGuideStatusThread.Text = "Guide Status";
            this.lblReadGuideStatusThread.Tooltip = null;
            this.lblReadGuideStatusThread.UseCompatibleTextRendering = true;
            // 
            // lblSessionThread
            // 
            this.lblSessionThread.AutoSize = true;
            this.lblSessionThread.ForeColor = System.Drawing.Color.Moccasin;
            this.lblSessionThread.Location = new System.Drawing.Point(25, 25);
            this.lblSessionThread.Name = "lblSessionThread";
            this.lblSessionThread.SilentOnClick = false;
            this.lblSessionThread.SilentOnDoubleClick = true;
            this.lblSessionThread.Size = new System.Drawing.Size(35, 14);
            this.lblSessionThread.TabIndex = 34;
            this.lblSessionThread.Text = "Session";
            this.lblSessionThread.Tooltip = null;
            this.lblSessionThread.UseCompatibleTextRendering = true;
            // 
            // pcbAltitude
            // 
            this.pcbAltitude.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbAltitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbAltitude.Location = new System.Drawing.Point(520, 68);
            this.pcbAltitude.Name = "pcbAltitude";
            this.pcbAltitude.SilentClick = true;
            this.pcbAltitude.Size = new System.Drawing.Size(110, 95);
            this.pcbAltitude.TabIndex = 151;
            this.pcbAltitude.TabStop = false;
            this.pcbAltitude.Tooltip = null;
            this.pcbAltitude.Paint += new System.Windows.Forms.PaintEventHandler(this.pcbAltitude_Paint);
            this.pcbAltitude.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PcbAltitude_MouseDown);
            // 
            // lblAltitude0
            // 
            this.lblAltitude0.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude0.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude0.Location = new System.Drawing.Point(519, 167);
            this.lblAltitude0.Name = "lblAltitude0";
            this.lblAltitude0.SilentOnClick = false;
            this.lblAltitude0.SilentOnDoubleClick = true;
            this.lblAltitude0.Size = new System.Drawing.Size(12, 13);
            this.lblAltitude0.TabIndex = 152;
            this.lblAltitude0.Text = "0";
            this.lblAltitude0.Tooltip = null;
            this.lblAltitude0.UseCompatibleTextRendering = true;
            // 
            // lblAltitude12
            // 
            this.lblAltitude12.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude12.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude12.Location = new System.Drawing.Point(568, 167);
            this.lblAltitude12.Name = "lblAltitude12";
            this.lblAltitude12.SilentOnClick = false;
            this.lblAltitude12.SilentOnDoubleClick = true;
            this.lblAltitude12.Size = new System.Drawing.Size(17, 13);
            this.lblAltitude12.TabIndex = 153;
            this.lblAltitude12.Text = "12";
            this.lblAltitude12.Tooltip = null;
            this.lblAltitude12.UseCompatibleTextRendering = true;
            // 
            // lblAltitude24
            // 
            this.lblAltitude24.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude24.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude24.Location = new System.Drawing.Point(618, 167);
            this.lblAltitude24.Name = "lblAltitude24";
            this.lblAltitude24.SilentOnClick = false;
            this.lblAltitude24.SilentOnDoubleClick = true;
            this.lblAltitude24.Size = new System.Drawing.Size(15, 13);
            this.lblAltitude24.TabIndex = 154;
            this.lblAltitude24.Text = "24";
            this.lblAltitude24.Tooltip = null;
            this.lblAltitude24.UseCompatibleTextRendering = true;
            // 
            // lblAltitude6
            // 
            this.lblAltitude6.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude6.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude6.Location = new System.Drawing.Point(543, 167);
            this.lblAltitude6.Name = "lblAltitude6";
            this.lblAltitude6.SilentOnClick = false;
            this.lblAltitude6.SilentOnDoubleClick = true;
            this.lblAltitude6.Size = new System.Drawing.Size(12, 13);
            this.lblAltitude6.TabIndex = 155;
            this.lblAltitude6.Text = "6";
            this.lblAltitude6.Tooltip = null;
            this.lblAltitude6.UseCompatibleTextRendering = true;
            // 
            // lblAltitude18
            // 
            this.lblAltitude18.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude18.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude18.Location = new System.Drawing.Point(594, 167);
            this.lblAltitude18.Name = "lblAltitude18";
            this.lblAltitude18.SilentOnClick = false;
            this.lblAltitude18.SilentOnDoubleClick = true;
            this.lblAltitude18.Size = new System.Drawing.Size(17, 13);
            this.lblAltitude18.TabIndex = 156;
            this.lblAltitude18.Text = "18";
            this.lblAltitude18.Tooltip = null;
            this.lblAltitude18.UseCompatibleTextRendering = true;
            // 
            // lblAltitude45deg
            // 
            this.lblAltitude45deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude45deg.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude45deg.Location = new System.Drawing.Point(501, 105);
            this.lblAltitude45deg.Name = "lblAltitude45deg";
            this.lblAltitude45deg.SilentOnClick = false;
            this.lblAltitude45deg.SilentOnDoubleClick = true;
            this.lblAltitude45deg.Size = new System.Drawing.Size(21, 13);
            this.lblAltitude45deg.TabIndex = 157;
            this.lblAltitude45deg.Text = "45°";
            this.lblAltitude45deg.Tooltip = null;
            this.lblAltitude45deg.UseCompatibleTextRendering = true;
            // 
            // lblAltitude90deg
            // 
            this.lblAltitude90deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude90deg.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude90deg.Location = new System.Drawing.Point(501, 66);
            this.lblAltitude90deg.Name = "lblAltitude90deg";
            this.lblAltitude90deg.SilentOnClick = false;
            this.lblAltitude90deg.SilentOnDoubleClick = true;
            this.lblAltitude90deg.Size = new System.Drawing.Size(21, 13);
            this.lblAltitude90deg.TabIndex = 158;
            this.lblAltitude90deg.Text = "90°";
            this.lblAltitude90deg.Tooltip = null;
            this.lblAltitude90deg.UseCompatibleTextRendering = true;
            // 
            // lblAltitude0deg
            // 
            this.lblAltitude0deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude0deg.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude0deg.Location = new System.Drawing.Point(502, 151);
            this.lblAltitude0deg.Name = "lblAltitude0deg";
            this.lblAltitude0deg.SilentOnClick = false;
            this.lblAltitude0deg.SilentOnDoubleClick = true;
            this.lblAltitude0deg.Size = new System.Drawing.Size(18, 13);
            this.lblAltitude0deg.TabIndex = 159;
            this.lblAltitude0deg.Text = " 0°";
            this.lblAltitude0deg.Tooltip = null;
            this.lblAltitude0deg.UseCompatibleTextRendering = true;
            // 
            // lblLocaTime
            // 
            this.lblLocaTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblLocaTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblLocaTime.ForeColor = System.Drawing.Color.Moccasin;
            this.lblLocaTime.Location = new System.Drawing.Point(637, 92);
            this.lblLocaTime.Name = "lblLocaTime";
            this.lblLocaTime.SilentOnClick = false;
            this.lblLocaTime.SilentOnDoubleClick = true;
            this.lblLocaTime.Size = new System.Drawing.Size(57, 17);
            this.lblLocaTime.TabIndex = 308;
            this.lblLocaTime.Text = "TIME";
            this.lblLocaTime.Tooltip = "Current local time";
            this.lblLocaTime.UseCompatibleTextRendering = true;
            // 
            // ddcCurrentTime
            // 
            this.ddcCurrentTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcCurrentTime.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcCurrentTime.DigitText = "00:00:00";
            this.ddcCurrentTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcCurrentTime.ForeColor = System.Drawing.Color.DarkOrange;
            this.ddcCurrentTime.Location = new System.Drawing.Point(699, 89);
            this.ddcCurrentTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcCurrentTime.Name = "ddcCurrentTime";
            this.ddcCurrentTime.Size = new System.Drawing.Size(60, 20);
            this.ddcCurrentTime.TabIndex = 307;
            // 
            // lblTTT
            // 
            this.lblTTT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblTTT.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblTTT.ForeColor = System.Drawing.Color.Moccasin;
            this.lblTTT.Location = new System.Drawing.Point(637, 137);
            this.lblTTT.Name = "lblTTT";
            this.lblTTT.SilentOnClick = false;
            this.lblTTT.SilentOnDoubleClick = true;
            this.lblTTT.Size = new System.Drawing.Size(61, 17);
            this.lblTTT.TabIndex = 304;
            this.lblTTT.Text = "TTT";
            this.lblTTT.Tooltip = "Time to transit";
            this.lblTTT.UseCompatibleTextRendering = true;
            // 
            // ddcTTT
            // 
            this.ddcTTT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcTTT.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcTTT.DigitText = "00:00:00";
            this.ddcTTT.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcTTT.ForeColor = System.Drawing.Color.DarkOrange;
            this.ddcTTT.Location = new System.Drawing.Point(699, 135);
            this.ddcTTT.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcTTT.Name = "ddcTTT";
            this.ddcTTT.Size = new System.Drawing.Size(60, 20);
            this.ddcTTT.TabIndex = 305;
            // 
            // lblCPUUsageLabel
            // 
            this.lblCPUUsageLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblCPUUsageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblCPUUsageLabel.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCPUUsageLabel.Location = new System.Drawing.Point(638, 290);
            this.lblCPUUsageLabel.Name = "lblCPUUsageLabel";
            this.lblCPUUsageLabel.SilentOnClick = false;
            this.lblCPUUsageLabel.SilentOnDoubleClick = true;
            this.lblCPUUsageLabel.Size = new System.Drawing.Size(32, 17);
            this.lblCPUUsageLabel.TabIndex = 300;
            this.lblCPUUsageLabel.Text = "CPU";
            this.lblCPUUsageLabel.Tooltip = null;
            this.lblCPUUsageLabel.UseCompatibleTextRendering = true;
            // 
            // lblCPUUsageValue
            // 
            this.lblCPUUsageValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblCPUUsageValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblCPUUsageValue.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCPUUsageValue.Location = new System.Drawing.Point(729, 290);
            this.lblCPUUsageValue.Name = "lblCPUUsageValue";
            this.lblCPUUsageValue.SilentOnClick = false;
            this.lblCPUUsageValue.SilentOnDoubleClick = true;
            this.lblCPUUsageValue.Size = new System.Drawing.Size(34, 13);
            this.lblCPUUsageValue.TabIndex = 301;
        }
    }
}
