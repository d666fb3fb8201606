using FAST.Properties;

namespace FAST
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ASCOM;
    using ASCOM.DeviceInterface;
    using ASCOM.DriverAccess;
    using ASCOM.Utilities;
    using FASTTools;

    public partial class FASTMain
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponentPart5()
        {
            grbRemoteData.Controls.Add(lblRemoteDECRMS);
            grbRemoteData.Controls.Add(lblRemoteRARMS);
            grbRemoteData.Controls.Add(lblRemoteCameraUsagePercentage);
            grbRemoteData.Controls.Add(lblRemoteCameraCoolerUsage);
            grbRemoteData.Controls.Add(lblRemoteCameraTemperature);
            grbRemoteData.Controls.Add(lblRemoteCurrentAltitude);
            grbRemoteData.Controls.Add(lblRemoteTTT);
            grbRemoteData.Controls.Add(ddcRemoteCurrentAltitude);
            grbRemoteData.Controls.Add(ddcRemoteTTT);
            grbRemoteData.Controls.Add(lblRemoteLocalTime);
            grbRemoteData.Controls.Add(lblRemoteLST);
            grbRemoteData.Controls.Add(ddcRemoteCurrentTime);
            grbRemoteData.Controls.Add(ddcRemoteLST);
            grbRemoteData.Controls.Add(ddcRemoteCurrentRA);
            grbRemoteData.Controls.Add(ddcRemoteCurrentDEC);
            grbRemoteData.Controls.Add(lblRemoteDECSign);
            grbRemoteData.Controls.Add(lblRemoteCurrentRA);
            grbRemoteData.Controls.Add(lblRemoteCurrentDEC);
            grbRemoteData.Controls.Add(lblRemoteActions);
            grbRemoteData.Font = new Font("Microsoft Sans Serif", 6.5F);
            grbRemoteData.ForeColor = Color.Gainsboro;
            grbRemoteData.Location = new Point(6, 411);
            grbRemoteData.Name = "grbRemoteData";
            grbRemoteData.SilentClick = false;
            grbRemoteData.Size = new Size(486, 305);
            grbRemoteData.TabIndex = 199;
            grbRemoteData.TabStop = false;
            grbRemoteData.Text = "Remote Data";
            grbRemoteData.Tooltip = "Remote data: double click to switch to the next log";
            // 
            // lblRemoteExternalTemperatureUOM
            // 
            lblRemoteExternalTemperatureUOM.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            lblRemoteExternalTemperatureUOM.ForeColor = Color.Bisque;
            lblRemoteExternalTemperatureUOM.ImageAlign = ContentAlignment.MiddleLeft;
            lblRemoteExternalTemperatureUOM.Location = new Point(315, 119);
            lblRemoteExternalTemperatureUOM.Name = "lblRemoteExternalTemperatureUOM";
            lblRemoteExternalTemperatureUOM.SilentOnDoubleClick = true;
            lblRemoteExternalTemperatureUOM.Size = new Size(23, 20);
            lblRemoteExternalTemperatureUOM.TabIndex = 250;
            lblRemoteExternalTemperatureUOM.Text = "°C";
            lblRemoteExternalTemperatureUOM.TextAlign = ContentAlignment.MiddleLeft;
            lblRemoteExternalTemperatureUOM.Tooltip = null;
            lblRemoteExternalTemperatureUOM.UseCompatibleTextRendering = true;
            // 
            // lblRemoteExternalTemperatureValue
            // 
            lblRemoteExternalTemperatureValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteExternalTemperatureValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteExternalTemperatureValue.ForeColor = Color.Bisque;
            lblRemoteExternalTemperatureValue.Location = new Point(245, 121);
            lblRemoteExternalTemperatureValue.Name = "lblRemoteExternalTemperatureValue";
            lblRemoteExternalTemperatureValue.SilentOnDoubleClick = true;
            lblRemoteExternalTemperatureValue.Size = new Size(72, 19);
            lblRemoteExternalTemperatureValue.TabIndex = 249;
            lblRemoteExternalTemperatureValue.Text = "N/A";
            lblRemoteExternalTemperatureValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteExternalTemperatureValue.Tooltip = null;
            lblRemoteExternalTemperatureValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteExternalTemperature
            // 
            lblRemoteExternalTemperature.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteExternalTemperature.ForeColor = Color.Orange;
            lblRemoteExternalTemperature.Location = new Point(178, 122);
            lblRemoteExternalTemperature.Name = "lblRemoteExternalTemperature";
            lblRemoteExternalTemperature.SilentOnDoubleClick = true;
            lblRemoteExternalTemperature.Size = new Size(76, 17);
            lblRemoteExternalTemperature.TabIndex = 248;
            lblRemoteExternalTemperature.Text = "EXT. TEMP.";
            lblRemoteExternalTemperature.Tooltip = null;
            lblRemoteExternalTemperature.UseCompatibleTextRendering = true;
            // 
            // lblRemotePierSideValue
            // 
            lblRemotePierSideValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemotePierSideValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemotePierSideValue.ForeColor = Color.Bisque;
            lblRemotePierSideValue.Location = new Point(102, 120);
            lblRemotePierSideValue.Name = "lblRemotePierSideValue";
            lblRemotePierSideValue.SilentOnDoubleClick = true;
            lblRemotePierSideValue.Size = new Size(39, 19);
            lblRemotePierSideValue.TabIndex = 247;
            lblRemotePierSideValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemotePierSideValue.Tooltip = "Remaining Images";
            // 
            // lblRemotePierSide
            // 
            lblRemotePierSide.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemotePierSide.ForeColor = Color.Orange;
            lblRemotePierSide.Location = new Point(12, 122);
            lblRemotePierSide.Name = "lblRemotePierSide";
            lblRemotePierSide.SilentOnDoubleClick = true;
            lblRemotePierSide.Size = new Size(71, 17);
            lblRemotePierSide.TabIndex = 246;
            lblRemotePierSide.Text = "PIER SIDE";
            lblRemotePierSide.Tooltip = "Pier side";
            lblRemotePierSide.UseCompatibleTextRendering = true;
            // 
            // lblRemoteFilterValue
            // 
            lblRemoteFilterValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteFilterValue.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            lblRemoteFilterValue.ForeColor = Color.Bisque;
            lblRemoteFilterValue.Location = new Point(383, 179);
            lblRemoteFilterValue.Name = "lblRemoteFilterValue";
            lblRemoteFilterValue.SilentOnDoubleClick = true;
            lblRemoteFilterValue.Size = new Size(94, 19);
            lblRemoteFilterValue.TabIndex = 245;
            lblRemoteFilterValue.Text = "0";
            lblRemoteFilterValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteFilterValue.Tooltip = null;
            lblRemoteFilterValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteFilter
            // 
            lblRemoteFilter.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteFilter.ForeColor = Color.Orange;
            lblRemoteFilter.Location = new Point(337, 180);
            lblRemoteFilter.Name = "lblRemoteFilter";
            lblRemoteFilter.SilentOnDoubleClick = true;
            lblRemoteFilter.Size = new Size(65, 17);
            lblRemoteFilter.TabIndex = 244;
            lblRemoteFilter.Text = "FILTER";
            lblRemoteFilter.Tooltip = null;
            lblRemoteFilter.UseCompatibleTextRendering = true;
            // 
            // lblRemoteTrackingValue
            // 
            lblRemoteTrackingValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteTrackingValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteTrackingValue.ForeColor = Color.Bisque;
            lblRemoteTrackingValue.Location = new Point(245, 101);
            lblRemoteTrackingValue.Name = "lblRemoteTrackingValue";
            lblRemoteTrackingValue.SilentOnDoubleClick = true;
            lblRemoteTrackingValue.Size = new Size(72, 19);
            lblRemoteTrackingValue.TabIndex = 243;
            lblRemoteTrackingValue.Text = "FALSE";
            lblRemoteTrackingValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteTrackingValue.Tooltip = null;
            lblRemoteTrackingValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteTracking
            // 
            lblRemoteTracking.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteTracking.ForeColor = Color.Orange;
            lblRemoteTracking.Location = new Point(178, 101);
            lblRemoteTracking.Name = "lblRemoteTracking";
            lblRemoteTracking.SilentOnDoubleClick = true;
            lblRemoteTracking.Size = new Size(76, 17);
            lblRemoteTracking.TabIndex = 242;
            lblRemoteTracking.Text = "TRACKING";
            lblRemoteTracking.Tooltip = null;
            lblRemoteTracking.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCameraTemperatureUOM
            // 
            lblRemoteCameraTemperatureUOM.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            lblRemoteCameraTemperatureUOM.ForeColor = Color.Bisque;
            lblRemoteCameraTemperatureUOM.Location = new Point(137, 58);
            lblRemoteCameraTemperatureUOM.Name = "lblRemoteCameraTemperatureUOM";
            lblRemoteCameraTemperatureUOM.SilentOnDoubleClick = true;
            lblRemoteCameraTemperatureUOM.Size = new Size(25, 17);
            lblRemoteCameraTemperatureUOM.TabIndex = 207;
            lblRemoteCameraTemperatureUOM.Text = "°C";
            lblRemoteCameraTemperatureUOM.TextAlign = ContentAlignment.MiddleLeft;
            lblRemoteCameraTemperatureUOM.Tooltip = null;
            lblRemoteCameraTemperatureUOM.UseCompatibleTextRendering = true;
            // 
            // btnRemoteAlwaysOnTop
            // 
            btnRemoteAlwaysOnTop.BackgroundImage = Resources.flag_red;
            btnRemoteAlwaysOnTop.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteAlwaysOnTop.Location = new Point(33, 164);
            btnRemoteAlwaysOnTop.Name = "btnRemoteAlwaysOnTop";
            btnRemoteAlwaysOnTop.SilentClick = false;
            btnRemoteAlwaysOnTop.Size = new Size(17, 17);
            btnRemoteAlwaysOnTop.TabIndex = 241;
            btnRemoteAlwaysOnTop.TabStop = false;
            btnRemoteAlwaysOnTop.Tooltip = "Always on top";
            btnRemoteAlwaysOnTop.Click += new EventHandler(this.BtnRemoteAlwaysOnTop_Click);
            // 
            // lblRemoteRemainingImagesValue
            // 
            lblRemoteRemainingImagesValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteRemainingImagesValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteRemainingImagesValue.ForeColor = Color.Bisque;
            lblRemoteRemainingImagesValue.Location = new Point(102, 101);
            lblRemoteRemainingImagesValue.Name = "lblRemoteRemainingImagesValue";
            lblRemoteRemainingImagesValue.SilentOnDoubleClick = true;
            lblRemoteRemainingImagesValue.Size = new Size(39, 19);
            lblRemoteRemainingImagesValue.TabIndex = 240;
            lblRemoteRemainingImagesValue.Text = "000";
            lblRemoteRemainingImagesValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteRemainingImagesValue.Tooltip = "Remaining Images";
            lblRemoteRemainingImagesValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteRemainingImages
            // 
            lblRemoteRemainingImages.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteRemainingImages.ForeColor = Color.Orange;
            lblRemoteRemainingImages.Location = new Point(12, 101);
            lblRemoteRemainingImages.Name = "lblRemoteRemainingImages";
            lblRemoteRemainingImages.SilentOnDoubleClick = true;
            lblRemoteRemainingImages.Size = new Size(99, 17);
            lblRemoteRemainingImages.TabIndex = 239;
            lblRemoteRemainingImages.Text = "REM. IMAGES";
            lblRemoteRemainingImages.Tooltip = "Remaining Images";
            lblRemoteRemainingImages.UseCompatibleTextRendering = true;
            // 
            // lblRemoteGuideStar
            // 
            lblRemoteGuideStar.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteGuideStar.ForeColor = Color.Orange;
            lblRemoteGuideStar.Location = new Point(336, 141);
            lblRemoteGuideStar.Name = "lblRemoteGuideStar";
            lblRemoteGuideStar.SilentOnDoubleClick = true;
            lblRemoteGuideStar.Size = new Size(87, 17);
            lblRemoteGuideStar.TabIndex = 238;
            lblRemoteGuideStar.Text = "GUIDE STAR";
            lblRemoteGuideStar.Tooltip = null;
            lblRemoteGuideStar.UseCompatibleTextRendering = true;
            // 
            // pcbRemoteGuidingStar
            // 
            pcbRemoteGuidingStar.BackColor = System.Drawing.Color.Black;
            pcbRemoteGuidingStar.BackgroundImageLayout = ImageLayout.Stretch;
            pcbRemoteGuidingStar.Location = new Point(429, 128);
            pcbRemoteGuidingStar.Name = "pcbRemoteGuidingStar";
            pcbRemoteGuidingStar.SilentClick = true;
            pcbRemoteGuidingStar.Size = new Size(45, 45);
            pcbRemoteGuidingStar.TabIndex = 237;
            pcbRemoteGuidingStar.TabStop = false;
            pcbRemoteGuidingStar.Tooltip = null;
            // 
            // lblRemoteGuideStarFluxValue
            // 
            lblRemoteGuideStarFluxValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteGuideStarFluxValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteGuideStarFluxValue.ForeColor = Color.Bisque;
            lblRemoteGuideStarFluxValue.Location = new Point(386, 101);
            lblRemoteGuideStarFluxValue.Name = "lblRemoteGuideStarFluxValue";
            lblRemoteGuideStarFluxValue.SilentOnDoubleClick = true;
            lblRemoteGuideStarFluxValue.Size = new Size(89, 19);
            lblRemoteGuideStarFluxValue.TabIndex = 236;
            lblRemoteGuideStarFluxValue.Text = "0000000";
            lblRemoteGuideStarFluxValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteGuideStarFluxValue.Tooltip = "Guide star flux";
            lblRemoteGuideStarFluxValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteGuideStarFlux
            // 
            lblRemoteGuideStarFlux.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteGuideStarFlux.ForeColor = Color.Orange;
            lblRemoteGuideStarFlux.Location = new Point(336, 101);
            lblRemoteGuideStarFlux.Name = "lblRemoteGuideStarFlux";
            lblRemoteGuideStarFlux.SilentOnDoubleClick = true;
            lblRemoteGuideStarFlux.Size = new Size(50, 17);
            lblRemoteGuideStarFlux.TabIndex = 235;
            lblRemoteGuideStarFlux.Text = "FLUX";
            lblRemoteGuideStarFlux.Tooltip = "Guide star flux";
            lblRemoteGuideStarFlux.UseCompatibleTextRendering = true;
            // 
            // btnShowOnlyRemoteData
            // 
            btnShowOnlyRemoteData.BackColor = Color.FromArgb(57, 57, 57);
            btnShowOnlyRemoteData.BackgroundImage = Resources.Expand1;
            btnShowOnlyRemoteData.BackgroundImageLayout = ImageLayout.Stretch;
            btnShowOnlyRemoteData.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnShowOnlyRemoteData.Location = new Point(11, 163);
            btnShowOnlyRemoteData.Margin = new Padding(2, 3, 2, 3);
            btnShowOnlyRemoteData.Name = "btnShowOnlyRemoteData";
            btnShowOnlyRemoteData.SilentClick = false;
            btnShowOnlyRemoteData.Size = new Size(18, 18);
            btnShowOnlyRemoteData.TabIndex = 234;
            btnShowOnlyRemoteData.TabStop = false;
            btnShowOnlyRemoteData.Tooltip = "Expand Target Data";
            btnShowOnlyRemoteData.Click += new EventHandler(this.BtnShowOnlyRemoteData_Click);
            // 
            // btnRemoteAbort
            // 
            btnRemoteAbort.BackColor = Color.FromArgb(64, 64, 64);
            btnRemoteAbort.BackgroundImage = Resources.cancel;
            btnRemoteAbort.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteAbort.ContextMenuStrip = cmsFASTRemoteAbortType;
            btnRemoteAbort.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnRemoteAbort.Location = new Point(78, 256);
            btnRemoteAbort.Margin = new Padding(2, 3, 2, 3);
            btnRemoteAbort.Name = "btnRemoteAbort";
            btnRemoteAbort.SilentClick = false;
            btnRemoteAbort.Size = new Size(18, 18);
            btnRemoteAbort.TabIndex = 233;
            btnRemoteAbort.TabStop = false;
            btnRemoteAbort.Tooltip = "Remote abort";
            btnRemoteAbort.Click += new EventHandler(this.BtnRemoteAbort_Click);
            // 
            // cmsFASTRemoteAbortType
            // 
            cmsFASTRemoteAbortType.ImageScalingSize = new Size(20, 20);
            cmsFASTRemoteAbortType.Items.AddRange(new ToolStripItem[] { tsmHardAbort, tsmSoftAbort });
            cmsFASTRemoteAbortType.Name = "cmsFASTRemoteAbortType";
            cmsFASTRemoteAbortType.Size = new Size(147, 48);
            // 
            // tsmHardAbort
            // 
            tsmHardAbort.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            tsmHardAbort.Name = "tsmHardAbort";
            tsmHardAbort.Size = new Size(146, 22);
            tsmHardAbort.Text = "Hard Abort";
            tsmHardAbort.Click += new EventHandler(this.TsmHardAbort_Click);
            // 
            // tsmSoftAbort
            // 
            tsmSoftAbort.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            tsmSoftAbort.Name = "tsmSoftAbort";
            tsmSoftAbort.Size = new Size(146, 22);
            tsmSoftAbort.Text = "Soft Abort";
            tsmSoftAbort.Click += new EventHandler(this.TsmSoftAbort_Click);

            // 
            // btnRemoteFASTAutoguidindStart
            // 
            btnRemoteFASTAutoguidindStart.BackColor = Color.FromArgb(64, 64, 64);
            btnRemoteFASTAutoguidindStart.BackgroundImage = Resources.star;
            btnRemoteFASTAutoguidindStart.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteFASTAutoguidindStart.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnRemoteFASTAutoguidindStart.Location = new Point(56, 256);
            btnRemoteFASTAutoguidindStart.Margin = new Padding(2, 3, 2, 3);
            btnRemoteFASTAutoguidindStart.Name = "btnRemoteFASTAutoguidindStart";
            btnRemoteFASTAutoguidindStart.SilentClick = false;
            btnRemoteFASTAutoguidindStart.Size = new Size(18, 18);
            btnRemoteFASTAutoguidindStart.TabIndex = 232;
            btnRemoteFASTAutoguidindStart.TabStop = false;
            btnRemoteFASTAutoguidindStart.Tooltip = "Start remote FAST autoguider";
            btnRemoteFASTAutoguidindStart.Click += new EventHandler(this.BtnRemoteFASTAutoguidindStart_Click);
            // 
            // btnRemoteFASTAutoguidingCalibration
            // 
            btnRemoteFASTAutoguidingCalibration.BackColor = Color.FromArgb(57, 57, 57);
            btnRemoteFASTAutoguidingCalibration.BackgroundImage = Resources.network_modem_icon1;
            btnRemoteFASTAutoguidingCalibration.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteFASTAutoguidingCalibration.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnRemoteFASTAutoguidingCalibration.Location = new Point(34, 256);
            btnRemoteFASTAutoguidingCalibration.Margin = new Padding(2, 3, 2, 3);
            btnRemoteFASTAutoguidingCalibration.Name = "btnRemoteFASTAutoguidingCalibration";
            btnRemoteFASTAutoguidingCalibration.SilentClick = false;
            btnRemoteFASTAutoguidingCalibration.Size = new Size(18, 18);
            btnRemoteFASTAutoguidingCalibration.TabIndex = 231;
            btnRemoteFASTAutoguidingCalibration.TabStop = false;
            btnRemoteFASTAutoguidingCalibration.Tooltip = "Remotely start FAST autoguiding calibration";
            btnRemoteFASTAutoguidingCalibration.Click += new EventHandler(this.BtnRemoteFASTAutoguidingCalibration_Click);
            // 
            // txtRemoteCoolerTargetTemperture
            // 
            txtRemoteCoolerTargetTemperture.BackColor = Color.FromArgb(65, 90, 140);
            txtRemoteCoolerTargetTemperture.Font = new Font("Microsoft Sans Serif", 6.5F);
            txtRemoteCoolerTargetTemperture.ForeColor = Color.Gainsboro;
            txtRemoteCoolerTargetTemperture.Location = new Point(432, 256);
            txtRemoteCoolerTargetTemperture.Name = "txtRemoteCoolerTargetTemperture";
            txtRemoteCoolerTargetTemperture.Size = new Size(41, 20);
            txtRemoteCoolerTargetTemperture.TabIndex = 230;
            txtRemoteCoolerTargetTemperture.Tooltip = "Remote cooler target temperature";
            // 
            // btnRemoteCooling
            // 
            btnRemoteCooling.BackColor = Color.FromArgb(57, 57, 57);
            btnRemoteCooling.BackgroundImage = Resources.weather_sun;
            btnRemoteCooling.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteCooling.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnRemoteCooling.Location = new Point(411, 256);
            btnRemoteCooling.Margin = new Padding(2, 3, 2, 3);
            btnRemoteCooling.Name = "btnRemoteCooling";
            btnRemoteCooling.SilentClick = false;
            btnRemoteCooling.Size = new Size(18, 18);
            btnRemoteCooling.TabIndex = 229;
            btnRemoteCooling.TabStop = false;
            btnRemoteCooling.Tooltip = "Start remote cooling";
            btnRemoteCooling.Click += new EventHandler(this.BtnRemoteCooling_Click);
            // 
            // pcbRemotePark
            // 
            pcbRemotePark.BackColor = Color.FromArgb(64, 64, 64);
            pcbRemotePark.BackgroundImage = Resources.control_stop_blue;
            pcbRemotePark.BackgroundImageLayout = ImageLayout.Stretch;
            pcbRemotePark.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            pcbRemotePark.Location = new Point(122, 256);
            pcbRemotePark.Margin = new Padding(2, 3, 2, 3);
            pcbRemotePark.Name = "pcbRemotePark";
            pcbRemotePark.SilentClick = false;
            pcbRemotePark.Size = new Size(18, 18);
            pcbRemotePark.TabIndex = 227;
            pcbRemotePark.TabStop = false;
            pcbRemotePark.Tooltip = "Start remote parking";
            pcbRemotePark.Click += new EventHandler(this.PcbRemotePark_Click);
            // 
            // btnRemoteExecuteSession
            // 
            btnRemoteExecuteSession.BackColor = Color.FromArgb(64, 64, 64);
            btnRemoteExecuteSession.BackgroundImage = Resources.cog_go;
            btnRemoteExecuteSession.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteExecuteSession.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnRemoteExecuteSession.Location = new Point(100, 256);
            btnRemoteExecuteSession.Margin = new Padding(2, 3, 2, 3);
            btnRemoteExecuteSession.Name = "btnRemoteExecuteSession";
            btnRemoteExecuteSession.SilentClick = false;
            btnRemoteExecuteSession.Size = new Size(18, 18);
            btnRemoteExecuteSession.TabIndex = 226;
            btnRemoteExecuteSession.TabStop = false;
            btnRemoteExecuteSession.Tooltip = "Start a remote session";
            btnRemoteExecuteSession.Click += new EventHandler(this.BtnRemoteExecuteSession_Click);
            // 
            // btnRemoteWarmup
            // 
            btnRemoteWarmup.BackColor = Color.FromArgb(57, 57, 57);
            btnRemoteWarmup.BackgroundImage = Resources.weather_snow;
            btnRemoteWarmup.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteWarmup.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnRemoteWarmup.Location = new Point(391, 256);
            btnRemoteWarmup.Margin = new Padding(2, 3, 2, 3);
            btnRemoteWarmup.Name = "btnRemoteWarmup";
            btnRemoteWarmup.SilentClick = false;
            btnRemoteWarmup.Size = new Size(18, 18);
            btnRemoteWarmup.TabIndex = 225;
            btnRemoteWarmup.TabStop = false;
            btnRemoteWarmup.Tooltip = "Start remote warm-up";
            btnRemoteWarmup.Click += new EventHandler(this.BtnRemoteWarmup_Click);
            // 
            // btnRemoteOpenSession
            // 
            btnRemoteOpenSession.BackColor = Color.FromArgb(30, 45, 65);
            btnRemoteOpenSession.BackgroundImage = Resources.Places_folder_open_icon;
            btnRemoteOpenSession.BackgroundImageLayout = ImageLayout.Stretch;
            btnRemoteOpenSession.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnRemoteOpenSession.Location = new Point(14, 233);
            btnRemoteOpenSession.Margin = new Padding(2, 3, 2, 3);
            btnRemoteOpenSession.Name = "btnRemoteOpenSession";
            btnRemoteOpenSession.SilentClick = false;
            btnRemoteOpenSession.Size = new Size(18, 18);
            btnRemoteOpenSession.TabIndex = 224;
            btnRemoteOpenSession.TabStop = false;
            btnRemoteOpenSession.Tooltip = "Load a remote session";
            btnRemoteOpenSession.Click += new EventHandler(this.BtnRemoteOpenSession_Click);
            // 
            // txtRemoteSessionName
            // 
            txtRemoteSessionName.BackColor = Color.FromArgb(65, 90, 140);
            txtRemoteSessionName.Font = new Font("Microsoft Sans Serif", 6.5F);
            txtRemoteSessionName.ForeColor = Color.Gainsboro;
            txtRemoteSessionName.Location = new Point(34, 213);
            txtRemoteSessionName.Name = "txtRemoteSessionName";
            txtRemoteSessionName.Size = new Size(137, 20);
            txtRemoteSessionName.TabIndex = 223;
            txtRemoteSessionName.Tooltip = null;
            // 
            // txtRemoteSessionPath
            // 
            txtRemoteSessionPath.BackColor = Color.FromArgb(65, 90, 140);
            txtRemoteSessionPath.Font = new Font("Microsoft Sans Serif", 6.5F);
            txtRemoteSessionPath.ForeColor = Color.Gainsboro;
            txtRemoteSessionPath.Location = new Point(34, 234);
            txtRemoteSessionPath.Name = "txtRemoteSessionPath";
            txtRemoteSessionPath.Size = new Size(439, 20);
            txtRemoteSessionPath.TabIndex = 222;
            txtRemoteSessionPath.Tooltip = null;
            // 
            // lblRemoteSessionStatus
            // 
            lblRemoteSessionStatus.AutoSize = true;
            lblRemoteSessionStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblRemoteSessionStatus.ForeColor = Color.Lime;
            lblRemoteSessionStatus.Location = new Point(10, 182);
            lblRemoteSessionStatus.Name = "lblRemoteSessionStatus";
            lblRemoteSessionStatus.SilentOnDoubleClick = true;
            lblRemoteSessionStatus.Size = new Size(100, 17);
            lblRemoteSessionStatus.TabIndex = 221;
            lblRemoteSessionStatus.Text = "Session status";
            lblRemoteSessionStatus.Tooltip = null;
            // 
            // lblRemoteCurrentExpoureValue
            // 
            lblRemoteCurrentExpoureValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteCurrentExpoureValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteCurrentExpoureValue.ForeColor = Color.Bisque;
            lblRemoteCurrentExpoureValue.Location = new Point(267, 80);
            lblRemoteCurrentExpoureValue.Name = "lblRemoteCurrentExpoureValue";
            lblRemoteCurrentExpoureValue.SilentOnDoubleClick = true;
            lblRemoteCurrentExpoureValue.Size = new Size(49, 19);
            lblRemoteCurrentExpoureValue.TabIndex = 220;
            lblRemoteCurrentExpoureValue.Text = "0000";
            lblRemoteCurrentExpoureValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteCurrentExpoureValue.Tooltip = null;
            lblRemoteCurrentExpoureValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCurrentExpoure
            // 
            lblRemoteCurrentExpoure.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteCurrentExpoure.ForeColor = Color.Orange;
            lblRemoteCurrentExpoure.Location = new Point(178, 80);
            lblRemoteCurrentExpoure.Name = "lblRemoteCurrentExpoure";
            lblRemoteCurrentExpoure.SilentOnDoubleClick = true;
            lblRemoteCurrentExpoure.Size = new Size(84, 17);
            lblRemoteCurrentExpoure.TabIndex = 219;
            lblRemoteCurrentExpoure.Text = "CURR. EXP.";
            lblRemoteCurrentExpoure.Tooltip = null;
            lblRemoteCurrentExpoure.UseCompatibleTextRendering = true;
            // 
            // lblRemoteLASTFWHMValue
            // 
            lblRemoteLASTFWHMValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteLASTFWHMValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteLASTFWHMValue.ForeColor = Color.Bisque;
            lblRemoteLASTFWHMValue.Location = new Point(265, 59);
            lblRemoteLASTFWHMValue.Name = "lblRemoteLASTFWHMValue";
            lblRemoteLASTFWHMValue.SilentOnDoubleClick = true;
            lblRemoteLASTFWHMValue.Size = new Size(52, 19);
            lblRemoteLASTFWHMValue.TabIndex = 218;
            lblRemoteLASTFWHMValue.Text = "0.000";
            lblRemoteLASTFWHMValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteLASTFWHMValue.Tooltip = null;
            lblRemoteLASTFWHMValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteLASTFWHM
            // 
            lblRemoteLASTFWHM.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteLASTFWHM.ForeColor = Color.Orange;
            lblRemoteLASTFWHM.Location = new Point(178, 59);
            lblRemoteLASTFWHM.Name = "lblRemoteLASTFWHM";
            lblRemoteLASTFWHM.SilentOnDoubleClick = true;
            lblRemoteLASTFWHM.Size = new Size(84, 17);
            lblRemoteLASTFWHM.TabIndex = 217;
            lblRemoteLASTFWHM.Text = "LAST FWHM";
            lblRemoteLASTFWHM.Tooltip = null;
            lblRemoteLASTFWHM.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCameraCoolerUsageValue
            // 
            lblRemoteCameraCoolerUsageValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteCameraCoolerUsageValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteCameraCoolerUsageValue.ForeColor = Color.Bisque;
            lblRemoteCameraCoolerUsageValue.Location = new Point(89, 80);
            lblRemoteCameraCoolerUsageValue.Name = "lblRemoteCameraCoolerUsageValue";
            lblRemoteCameraCoolerUsageValue.SilentOnDoubleClick = true;
            lblRemoteCameraCoolerUsageValue.Size = new Size(52, 19);
            lblRemoteCameraCoolerUsageValue.TabIndex = 216;
            lblRemoteCameraCoolerUsageValue.Text = "0.000";
            lblRemoteCameraCoolerUsageValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteCameraCoolerUsageValue.Tooltip = null;
            lblRemoteCameraCoolerUsageValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCameraTemperatureValue
            // 
            lblRemoteCameraTemperatureValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteCameraTemperatureValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteCameraTemperatureValue.ForeColor = Color.Bisque;
            lblRemoteCameraTemperatureValue.Location = new Point(89, 59);
            lblRemoteCameraTemperatureValue.Name = "lblRemoteCameraTemperatureValue";
            lblRemoteCameraTemperatureValue.SilentOnDoubleClick = true;
            lblRemoteCameraTemperatureValue.Size = new Size(52, 19);
            lblRemoteCameraTemperatureValue.TabIndex = 215;
            lblRemoteCameraTemperatureValue.Text = "0.000";
            lblRemoteCameraTemperatureValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteCameraTemperatureValue.Tooltip = null;
            lblRemoteCameraTemperatureValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteDECRMSValue
            // 
            lblRemoteDECRMSValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteDECRMSValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteDECRMSValue.ForeColor = Color.Bisque;
            lblRemoteDECRMSValue.Location = new Point(413, 80);
            lblRemoteDECRMSValue.Name = "lblRemoteDECRMSValue";
            lblRemoteDECRMSValue.SilentOnDoubleClick = true;
            lblRemoteDECRMSValue.Size = new Size(62, 19);
            lblRemoteDECRMSValue.TabIndex = 214;
            lblRemoteDECRMSValue.Text = "0.000";
            lblRemoteDECRMSValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteDECRMSValue.Tooltip = null;
            lblRemoteDECRMSValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteRARMSValue
            // 
            lblRemoteRARMSValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRemoteRARMSValue.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblRemoteRARMSValue.ForeColor = Color.Bisque;
            lblRemoteRARMSValue.Location = new Point(416, 59);
            lblRemoteRARMSValue.Name = "lblRemoteRARMSValue";
            lblRemoteRARMSValue.SilentOnDoubleClick = true;
            lblRemoteRARMSValue.Size = new Size(59, 19);
            lblRemoteRARMSValue.TabIndex = 213;
            lblRemoteRARMSValue.Text = "0.000";
            lblRemoteRARMSValue.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteRARMSValue.Tooltip = null;
            lblRemoteRARMSValue.UseCompatibleTextRendering = true;
            // 
            // lblRemoteDECRMS
            // 
            lblRemoteDECRMS.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteDECRMS.ForeColor = Color.Orange;
            lblRemoteDECRMS.Location = new Point(335, 80);
            lblRemoteDECRMS.Name = "lblRemoteDECRMS";
            lblRemoteDECRMS.SilentOnDoubleClick = true;
            lblRemoteDECRMS.Size = new Size(74, 17);
            lblRemoteDECRMS.TabIndex = 212;
            lblRemoteDECRMS.Text = "DEC RMS";
            lblRemoteDECRMS.Tooltip = null;
            lblRemoteDECRMS.UseCompatibleTextRendering = true;
            // 
            // lblRemoteRARMS
            // 
            lblRemoteRARMS.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteRARMS.ForeColor = Color.Orange;
            lblRemoteRARMS.Location = new Point(335, 59);
            lblRemoteRARMS.Name = "lblRemoteRARMS";
            lblRemoteRARMS.SilentOnDoubleClick = true;
            lblRemoteRARMS.Size = new Size(74, 17);
            lblRemoteRARMS.TabIndex = 211;
            lblRemoteRARMS.Text = "RA RMS";
            lblRemoteRARMS.Tooltip = null;
            lblRemoteRARMS.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCameraUsagePercentage
            // 
            lblRemoteCameraUsagePercentage.AutoSize = true;
            lblRemoteCameraUsagePercentage.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            lblRemoteCameraUsagePercentage.ForeColor = Color.Bisque;
            lblRemoteCameraUsagePercentage.Location = new Point(140, 79);
            lblRemoteCameraUsagePercentage.Name = "lblRemoteCameraUsagePercentage";
            lblRemoteCameraUsagePercentage.SilentOnDoubleClick = true;
            lblRemoteCameraUsagePercentage.Size = new Size(25, 20);
            lblRemoteCameraUsagePercentage.TabIndex = 210;
            lblRemoteCameraUsagePercentage.Text = "%";
            lblRemoteCameraUsagePercentage.TextAlign = ContentAlignment.MiddleRight;
            lblRemoteCameraUsagePercentage.Tooltip = null;
            // 
            // lblRemoteCameraCoolerUsage
            // 
            lblRemoteCameraCoolerUsage.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteCameraCoolerUsage.ForeColor = Color.Orange;
            lblRemoteCameraCoolerUsage.Location = new Point(12, 80);
            lblRemoteCameraCoolerUsage.Name = "lblRemoteCameraCoolerUsage";
            lblRemoteCameraCoolerUsage.SilentOnDoubleClick = true;
            lblRemoteCameraCoolerUsage.Size = new Size(62, 17);
            lblRemoteCameraCoolerUsage.TabIndex = 208;
            lblRemoteCameraCoolerUsage.Text = "USAGE";
            lblRemoteCameraCoolerUsage.Tooltip = null;
            lblRemoteCameraCoolerUsage.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCameraTemperature
            // 
            lblRemoteCameraTemperature.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteCameraTemperature.ForeColor = Color.Orange;
            lblRemoteCameraTemperature.Location = new Point(12, 59);
            lblRemoteCameraTemperature.Name = "lblRemoteCameraTemperature";
            lblRemoteCameraTemperature.SilentOnDoubleClick = true;
            lblRemoteCameraTemperature.Size = new Size(57, 17);
            lblRemoteCameraTemperature.TabIndex = 204;
            lblRemoteCameraTemperature.Text = "TEMP";
            lblRemoteCameraTemperature.Tooltip = null;
            lblRemoteCameraTemperature.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCurrentAltitude
            // 
            lblRemoteCurrentAltitude.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteCurrentAltitude.ForeColor = Color.Orange;
            lblRemoteCurrentAltitude.Location = new Point(335, 38);
            lblRemoteCurrentAltitude.Name = "lblRemoteCurrentAltitude";
            lblRemoteCurrentAltitude.SilentOnDoubleClick = true;
            lblRemoteCurrentAltitude.Size = new Size(58, 17);
            lblRemoteCurrentAltitude.TabIndex = 203;
            lblRemoteCurrentAltitude.Text = "ALT";
            lblRemoteCurrentAltitude.Tooltip = null;
            lblRemoteCurrentAltitude.UseCompatibleTextRendering = true;
            // 
            // lblRemoteTTT
            // 
            lblRemoteTTT.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteTTT.ForeColor = Color.Orange;
            lblRemoteTTT.Location = new Point(178, 38);
            lblRemoteTTT.Name = "lblRemoteTTT";
            lblRemoteTTT.SilentOnDoubleClick = true;
            lblRemoteTTT.Size = new Size(59, 17);
            lblRemoteTTT.TabIndex = 201;
            lblRemoteTTT.Text = "TTT";
            lblRemoteTTT.Tooltip = null;
            lblRemoteTTT.UseCompatibleTextRendering = true;
            // 
            // ddcRemoteCurrentAltitude
            // 
            ddcRemoteCurrentAltitude.BackColor = Color.Transparent;
            ddcRemoteCurrentAltitude.DigitColor = Color.Bisque;
            ddcRemoteCurrentAltitude.DigitText = "00:00:00";
            ddcRemoteCurrentAltitude.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcRemoteCurrentAltitude.ForeColor = Color.Orange;
            ddcRemoteCurrentAltitude.Location = new Point(411, 35);
            ddcRemoteCurrentAltitude.Margin = new Padding(3, 4, 3, 4);
            ddcRemoteCurrentAltitude.Name = "ddcRemoteCurrentAltitude";
            ddcRemoteCurrentAltitude.Size = new Size(60, 20);
            ddcRemoteCurrentAltitude.TabIndex = 202;
            // 
            // ddcRemoteTTT
            // 
            ddcRemoteTTT.BackColor = Color.Transparent;
            ddcRemoteTTT.DigitColor = Color.Bisque;
            ddcRemoteTTT.DigitText = "00:00:00";
            ddcRemoteTTT.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcRemoteTTT.ForeColor = Color.Orange;
            ddcRemoteTTT.Location = new Point(252, 35);
            ddcRemoteTTT.Margin = new Padding(3, 4, 3, 4);
            ddcRemoteTTT.Name = "ddcRemoteTTT";
            ddcRemoteTTT.Size = new Size(60, 20);
            ddcRemoteTTT.TabIndex = 202;
            // 
            // lblRemoteLocalTime
            // 
            lblRemoteLocalTime.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteLocalTime.ForeColor = Color.Orange;
            lblRemoteLocalTime.Location = new Point(335, 17);
            lblRemoteLocalTime.Name = "lblRemoteLocalTime";
            lblRemoteLocalTime.SilentOnDoubleClick = true;
            lblRemoteLocalTime.Size = new Size(67, 17);
            lblRemoteLocalTime.TabIndex = 201;
            lblRemoteLocalTime.Text = "TIME";
            lblRemoteLocalTime.Tooltip = null;
            lblRemoteLocalTime.UseCompatibleTextRendering = true;
            // 
            // lblRemoteLST
            // 
            lblRemoteLST.Font = new Font("Microsoft Sans Serif", 9F);
            lblRemoteLST.ForeColor = Color.Orange;
            lblRemoteLST.Location = new Point(178, 17);
            lblRemoteLST.Name = "lblRemoteLST";
            lblRemoteLST.SilentOnDoubleClick = true;
            lblRemoteLST.Size = new Size(59, 17);
            lblRemoteLST.TabIndex = 199;
            lblRemoteLST.Text = "LST";
            lblRemoteLST.Tooltip = null;
            lblRemoteLST.UseCompatibleTextRendering = true;
            // 
            // ddcRemoteCurrentTime
            // 
            ddcRemoteCurrentTime.BackColor = Color.Transparent;
            ddcRemoteCurrentTime.DigitColor = Color.Bisque;
            ddcRemoteCurrentTime.DigitText = "00:00:00";
            ddcRemoteCurrentTime.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcRemoteCurrentTime.ForeColor = Color.Orange;
            ddcRemoteCurrentTime.Location = new Point(411, 14);
            ddcRemoteCurrentTime.Margin = new Padding(3, 4, 3, 4);
            ddcRemoteCurrentTime.Name = "ddcRemoteCurrentTime";
            ddcRemoteCurrentTime.Size = new Size(60, 20);
            ddcRemoteCurrentTime.TabIndex = 200;
            // 
            // ddcRemoteLST
            // 
            ddcRemoteLST.BackColor = Color.Transparent;
            ddcRemoteLST.DigitColor = Color.Bisque;
            ddcRemoteLST.DigitText = "00:00:00";
            ddcRemoteLST.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcRemoteLST.ForeColor = Color.Orange;
            ddcRemoteLST.Location = new Point(252, 14);
            ddcRemoteLST.Margin = new Padding(3, 4, 3, 4);
            ddcRemoteLST.Name = "ddcRemoteLST";
            ddcRemoteLST.Size = new Size(60, 20);
            ddcRemoteLST.TabIndex = 200;
            // 
            // lblRemoteActions
            // 
            lblRemoteActions.AutoSize = true;
            lblRemoteActions.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            lblRemoteActions.ForeColor = Color.White;
            lblRemoteActions.Location = new Point(6, 182);
            lblRemoteActions.Name = "lblRemoteActions";
            lblRemoteActions.SilentOnDoubleClick = true;
            lblRemoteActions.Size = new Size(686, 31);
            lblRemoteActions.TabIndex = 228;
            lblRemoteActions.Text = "__________________________________________";
            lblRemoteActions.Tooltip = null;
            // 
            // lblExternalTemperature
            // 
            lblExternalTemperature.BackColor = Color.FromArgb(22, 22, 22);
            lblExternalTemperature.Font = new Font("Microsoft Sans Serif", 8F);
            lblExternalTemperature.ForeColor = Color.Moccasin;
            lblExternalTemperature.Location = new Point(855, 636);
            lblExternalTemperature.Name = "lblExternalTemperature";
            lblExternalTemperature.SilentOnDoubleClick = true;
            lblExternalTemperature.Size = new Size(65, 17);
            lblExternalTemperature.TabIndex = 202;
            lblExternalTemperature.Text = "EXT. TEMP.";
            lblExternalTemperature.Tooltip = "External temperature";
            lblExternalTemperature.UseCompatibleTextRendering = true;
            // 
            // pcbSessionGeneralData
            // 
            pcbSessionGeneralData.BackColor = Color.FromArgb(22, 22, 22);
            pcbSessionGeneralData.BackgroundImageLayout = ImageLayout.Stretch;
            pcbSessionGeneralData.BorderStyle = BorderStyle.FixedSingle;
            pcbSessionGeneralData.Location = new Point(854, 280);
            pcbSessionGeneralData.Name = "pcbSessionGeneralData";
            pcbSessionGeneralData.SilentClick = true;
            pcbSessionGeneralData.Size = new Size(128, 108);
            pcbSessionGeneralData.TabIndex = 166;
            pcbSessionGeneralData.TabStop = false;
            pcbSessionGeneralData.Tooltip = null;
            // 
            // pcbSessionRealTimeFOV
            // 
            pcbSessionRealTimeFOV.BackgroundImageLayout = ImageLayout.Center;
            pcbSessionRealTimeFOV.BorderStyle = BorderStyle.FixedSingle;
            pcbSessionRealTimeFOV.Location = new Point(496, 410);
            pcbSessionRealTimeFOV.Name = "pcbSessionRealTimeFOV";
            pcbSessionRealTimeFOV.SilentClick = true;
            pcbSessionRealTimeFOV.Size = new Size(354, 305);
            pcbSessionRealTimeFOV.TabIndex = 238;
            pcbSessionRealTimeFOV.TabStop = false;
            pcbSessionRealTimeFOV.Tooltip = null;
            pcbSessionRealTimeFOV.Paint += new PaintEventHandler(PcbSessionRealTimeFOV_Paint);
            // 
            // lblSessionRealTimeFOV
            // 
            lblSessionRealTimeFOV.AutoSize = true;
            lblSessionRealTimeFOV.Font = new Font("Microsoft Sans Serif", 9F);
            lblSessionRealTimeFOV.ForeColor = Color.Moccasin;
            lblSessionRealTimeFOV.Location = new Point(499, 413);
            lblSessionRealTimeFOV.Name = "lblSessionRealTimeFOV";
            lblSessionRealTimeFOV.SilentOnDoubleClick = true;
            lblSessionRealTimeFOV.Size = new Size(268, 18);
            lblSessionRealTimeFOV.TabIndex = 239;
            lblSessionRealTimeFOV.Text = "SESSION REAL TIME FIELD-OF-VIEW";
            lblSessionRealTimeFOV.Tooltip = null;
            // 
            // lblNoRealTimeFOVAvailable
            // 
            lblNoRealTimeFOVAvailable.AutoSize = true;
            lblNoRealTimeFOVAvailable.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            lblNoRealTimeFOVAvailable.ForeColor = Color.Red;
            lblNoRealTimeFOVAvailable.Location = new Point(491, 539);
            lblNoRealTimeFOVAvailable.Name = "lblNoRealTimeFOVAvailable";
            lblNoRealTimeFOVAvailable.SilentOnDoubleClick = true;
            lblNoRealTimeFOVAvailable.Size = new Size(452, 29);
            lblNoRealTimeFOVAvailable.TabIndex = 240;
            lblNoRealTimeFOVAvailable.Text = "NO REAL-TIME FOV AVAILABLE YET";
            lblNoRealTimeFOVAvailable.Tooltip = null;
            // 
            // fastpsPictureBox2
            // 
            fastpsPictureBox2.BackColor = Color.Transparent;
            fastpsPictureBox2.BackgroundImageLayout = ImageLayout.Center;
            fastpsPictureBox2.BorderStyle = BorderStyle.FixedSingle;
            fastpsPictureBox2.Location = new Point(0, 0);
            fastpsPictureBox2.Name = "fastpsPictureBox2";
            fastpsPictureBox2.SilentClick = true;
            fastpsPictureBox2.Size = new Size(988, 741);
            fastpsPictureBox2.TabIndex = 241;
            fastpsPictureBox2.TabStop = false;
            fastpsPictureBox2.Tooltip = null;
            fastpsPictureBox2.MouseDown += new MouseEventHandler(FastpsPictureBox2_MouseDown);
            // 
            // lblFocusRightAscension
            // 
            lblFocusRightAscension.AutoSize = true;
            lblFocusRightAscension.BackColor = Color.FromArgb(18, 6, 10);
            lblFocusRightAscension.Font = new Font("Microsoft Sans Serif", 9F);
            lblFocusRightAscension.ForeColor = Color.DarkOrange;
            lblFocusRightAscension.Location = new Point(4, 14);
            lblFocusRightAscension.Name = "lblFocusRightAscension";
            lblFocusRightAscension.SilentOnDoubleClick = true;
            lblFocusRightAscension.Size = new Size(28, 18);
            lblFocusRightAscension.TabIndex = 4;
            lblFocusRightAscension.Text = "RA";
            lblFocusRightAscension.Tooltip = null;
            // 
            // lblFocusDeclination
            // 
            lblFocusDeclination.AutoSize = true;
            lblFocusDeclination.BackColor = Color.FromArgb(18, 6, 10);
            lblFocusDeclination.Font = new Font("Microsoft Sans Serif", 9F);
            lblFocusDeclination.ForeColor = Color.DarkOrange;
            lblFocusDeclination.Location = new Point(4, 32);
            lblFocusDeclination.Name = "lblFocusDeclination";
            lblFocusDeclination.SilentOnDoubleClick = true;
            lblFocusDeclination.Size = new Size(40, 18);
            lblFocusDeclination.TabIndex = 9;
            lblFocusDeclination.Text = "DEC";
            lblFocusDeclination.Tooltip = null;
            // 
            // btnFocusGetFromASCOM
            // 
            btnFocusGetFromASCOM.BackColor = Color.FromArgb(17, 5, 9);
            btnFocusGetFromASCOM.BackgroundImage = Resources.Get;
            btnFocusGetFromASCOM.BackgroundImageLayout = ImageLayout.Stretch;
            btnFocusGetFromASCOM.Location = new Point(7, 54);
            btnFocusGetFromASCOM.Margin = new Padding(2, 3, 2, 3);
            btnFocusGetFromASCOM.Name = "btnFocusGetFromASCOM";
            btnFocusGetFromASCOM.SilentClick = false;
            btnFocusGetFromASCOM.Size = new Size(16, 16);
            btnFocusGetFromASCOM.TabIndex = 69;
            btnFocusGetFromASCOM.TabStop = false;
            btnFocusGetFromASCOM.Tooltip = "Get coordinates from ASCOM";
            btnFocusGetFromASCOM.Click += new EventHandler(this.btnFocusGetFromASCOM_Click);
            // 
            // chkUseRadiusForHipparcosSearch
            // 
            chkUseRadiusForHipparcosSearch.AutoSize = true;
            chkUseRadiusForHipparcosSearch.BackColor = Color.FromArgb(18, 6, 10);
            chkUseRadiusForHipparcosSearch.Checked = true;
            chkUseRadiusForHipparcosSearch.CheckState = CheckState.Checked;
            chkUseRadiusForHipparcosSearch.FlatStyle = FlatStyle.Flat;
            chkUseRadiusForHipparcosSearch.Font = new Font("Microsoft Sans Serif", 6.5F);
            chkUseRadiusForHipparcosSearch.ForeColor = Color.Moccasin;
            chkUseRadiusForHipparcosSearch.Location = new Point(68, 54);
            chkUseRadiusForHipparcosSearch.Name = "chkUseRadiusForHipparcosSearch";
            chkUseRadiusForHipparcosSearch.Size = new Size(122, 17);
            chkUseRadiusForHipparcosSearch.TabIndex = 70;
            chkUseRadiusForHipparcosSearch.Text = "HIP radius restriction";
            chkUseRadiusForHipparcosSearch.UseVisualStyleBackColor = false;
            // 
            // pcbSlewToFocus
            // 
            pcbSlewToFocus.BackColor = Color.FromArgb(17, 5, 9);
            pcbSlewToFocus.BackgroundImage = Resources.tab_go;
            pcbSlewToFocus.BackgroundImageLayout = ImageLayout.Stretch;
            pcbSlewToFocus.Location = new Point(27, 54);
            pcbSlewToFocus.Margin = new Padding(2, 3, 2, 3);
            pcbSlewToFocus.Name = "pcbSlewToFocus";
            pcbSlewToFocus.SilentClick = false;
            pcbSlewToFocus.Size = new Size(16, 16);
            pcbSlewToFocus.TabIndex = 72;
            pcbSlewToFocus.TabStop = false;
            pcbSlewToFocus.Tooltip = "Slew To Focus (CTRL+F)";
            pcbSlewToFocus.Click += new EventHandler(this.PcbSlewToFocus_Click);
            // 
            // pcbCatalogueFocus
            // 
            pcbCatalogueFocus.BackColor = Color.FromArgb(17, 5, 9);
            pcbCatalogueFocus.BackgroundImage = Resources.book_open;
            pcbCatalogueFocus.BackgroundImageLayout = ImageLayout.Stretch;
            pcbCatalogueFocus.Location = new Point(47, 54);
            pcbCatalogueFocus.Margin = new Padding(2, 3, 2, 3);
            pcbCatalogueFocus.Name = "pcbCatalogueFocus";
            pcbCatalogueFocus.SilentClick = false;
            pcbCatalogueFocus.Size = new Size(16, 16);
            pcbCatalogueFocus.TabIndex = 76;
            pcbCatalogueFocus.TabStop = false;
            pcbCatalogueFocus.Tooltip = "Open Catalogue";
            pcbCatalogueFocus.Click += new EventHandler(this.PcbCatalogueFocus_Click);
            // 
            // pcbFocusPoint
            // 
            pcbFocusPoint.BackColor = Color.FromArgb(17, 5, 9);
            pcbFocusPoint.BackgroundImage = Resources.arrow_refresh;
            pcbFocusPoint.BackgroundImageLayout = ImageLayout.Stretch;
            pcbFocusPoint.Location = new Point(1070, 452);
            pcbFocusPoint.Margin = new Padding(2, 3, 2, 3);
            pcbFocusPoint.Name = "pcbFocusPoint";
            pcbFocusPoint.SilentClick = false;
            pcbFocusPoint.Size = new Size(16, 16);
            pcbFocusPoint.TabIndex = 79;
            pcbFocusPoint.TabStop = false;
            pcbFocusPoint.Tooltip = "Define Focus Point";
            pcbFocusPoint.Visible = false;
            pcbFocusPoint.Click += new EventHandler(this.PcbFocusPoint_Click);
            // 
            // txtRAFocusHH
            // 
            txtRAFocusHH.BackColor = Color.FromArgb(18, 6, 10);
            txtRAFocusHH.BorderStyle = BorderStyle.None;
            txtRAFocusHH.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtRAFocusHH.ForeColor = Color.Moccasin;
            txtRAFocusHH.Location = new Point(34, 12);
            txtRAFocusHH.MaxLength = 2;
            txtRAFocusHH.Name = "txtRAFocusHH";
            txtRAFocusHH.Size = new Size(28, 31);
            txtRAFocusHH.TabIndex = 0;
            txtRAFocusHH.Text = "00";
            txtRAFocusHH.TextAlign = HorizontalAlignment.Center;
            txtRAFocusHH.Tooltip = null;
            txtRAFocusHH.TextChanged += new EventHandler(this.TxtRAFocusHH_TextChanged);
            txtRAFocusHH.Enter += new EventHandler(this.TxtRAFocusHH_Enter);
            txtRAFocusHH.KeyPress += new KeyPressEventHandler(this.TxtRAFocusHH_KeyPress);
            txtRAFocusHH.Leave += new EventHandler(this.TxtRAFocusHH_Leave);
            // 
            // txtRAFocusSS
            // 
            txtRAFocusSS.BackColor = Color.FromArgb(18, 6, 10);
            txtRAFocusSS.BorderStyle = BorderStyle.None;
            txtRAFocusSS.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            txtRAFocusSS.ForeColor = Color.Moccasin;
            txtRAFocusSS.Location = new Point(96, 12);
            txtRAFocusSS.MaxLength = 2;
            txtRAFocusSS.Name = "txtRAFocusSS";
            txtRAFocusSS.Size = new Size(28, 31);
            txtRAFocusSS.TabIndex = 2;
            txtRAFocusSS.Text = "00";
            txtRAFocusSS.TextAlign = HorizontalAlignment.Center;
            txtRAFocusSS.Tooltip = null;
            txtRAFocusSS.TextChanged += new EventHandler(this.TxtRAFocusSS_TextChanged);
            txtRAFocusSS.Enter += new EventHandler(this.TxtRAFocusSS_Enter);
            txtRAFocusSS.KeyPress += new KeyPressEventHandler(this.TxtRAFocusSS_KeyPress);
        }
    }
}
