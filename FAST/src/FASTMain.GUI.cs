/*
 * Sets layout, images and event handlers for the main form's toolbar, status icons, readouts and
 * remote-data panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMain : Form
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FASTMain));
            this.tsbWarmingUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbWarmingUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbWarmingUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbWarmingUp.Name = "tsbWarmingUp";
            this.tsbWarmingUp.Size = new System.Drawing.Size(22, 22);
            this.tsbWarmingUp.Text = "Warming Up";
            this.tsbWarmingUp.Click += new System.EventHandler(this.tsbWarmingUp_Click);
            // 
            // tsbAutoFocus
            // 
            this.tsbAutoFocus.AutoSize = false;
            this.tsbAutoFocus.BackgroundImage = global::FAST.Properties.Resources.lightning;
            this.tsbAutoFocus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbAutoFocus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAutoFocus.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAutoFocus.Name = "tsbAutoFocus";
            this.tsbAutoFocus.Size = new System.Drawing.Size(22, 22);
            this.tsbAutoFocus.Text = "Autofocus";
            this.tsbAutoFocus.ToolTipText = "Autofocus";
            this.tsbAutoFocus.Click += new System.EventHandler(this.tsbAutoFocus_Click);
            // 
            // tstMenu
            // 
            this.tstMenu.AutoSize = false;
            this.tstMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.tstMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.tstMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tstMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.tstMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbConnect,
            this.tsbConnectMount,
            this.tsbConnectCamera,
            this.tsbConnectPHD2,
            this.tsbConnectFocuser,
            this.tsbConnectFilterWheel,
            this.tsbConnectDome,
            this.toolStripSeparator1,
            this.tsbUploadSettings,
            this.tsbSaveSettings,
            this.toolStripSeparator2,
            this.tsbLoadSession,
            this.tsbSaveSession,
            this.tsbMultiScheduling,
            this.tsbExecuteSession,
            this.tsbExecuteScheduling,
            this.toolStripSeparator4,
            this.tsbEnableDisableAINetwork,
            this.tsbFWHM,
            this.tsbAstrometry,
            this.tsbFITPreview,
            this.toolStripSeparator5,
            this.tsbManualFocusAssistant,
            this.toolStripSeparator6,
            this.tsbParkMount,
            this.tsbSetNewParkPosition,
            this.toolStripSeparator11,
            this.tsbFASTAutoGuidingCalibration,
            this.tsbFASTAutoGuidingStart,
            this.toolStripSeparator8,
            this.tsbCapture,
            this.tsbCooling,
            this.tsbWarmingUp,
            this.toolStripSeparator12,
            this.tsbAutoFocus,
            this.tsbVCurve,
            this.toolStripSeparator7,
            this.tsbMosaicBuilder,
            this.toolStripSeparator9,
            this.tsbScript,
            this.toolStripSeparator10,
            this.tsbStartServer,
            this.tsbConnectToServer,
            this.tsbEnableDisableConnectionToClient});
            this.tstMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.tstMenu.Location = new System.Drawing.Point(3, 717);
            this.tstMenu.Name = "tstMenu";
            this.tstMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.tstMenu.Size = new System.Drawing.Size(844, 22);
            this.tstMenu.TabIndex = 118;
            // 
            // tsbConnectFilterWheel
            // 
            this.tsbConnectFilterWheel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbConnectFilterWheel.ForeColor = System.Drawing.Color.Gainsboro;
            this.tsbConnectFilterWheel.Image = ((System.Drawing.Image)(resources.GetObject("tsbConnectFilterWheel.Image")));
            this.tsbConnectFilterWheel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbConnectFilterWheel.Name = "tsbConnectFilterWheel";
            this.tsbConnectFilterWheel.Size = new System.Drawing.Size(29, 19);
            this.tsbConnectFilterWheel.Text = "W";
            this.tsbConnectFilterWheel.ToolTipText = "Connect Filter Wheel";
            this.tsbConnectFilterWheel.Click += new System.EventHandler(this.TsbConnectFilterWheel_Click);
            // 
            // tsbConnectDome
            // 
            this.tsbConnectDome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbConnectDome.ForeColor = System.Drawing.Color.Gainsboro;
            this.tsbConnectDome.Image = ((System.Drawing.Image)(resources.GetObject("tsbConnectDome.Image")));
            this.tsbConnectDome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbConnectDome.Name = "tsbConnectDome";
            this.tsbConnectDome.Size = new System.Drawing.Size(29, 19);
            this.tsbConnectDome.Text = "D";
            this.tsbConnectDome.ToolTipText = "Connect Dome";
            this.tsbConnectDome.Click += new System.EventHandler(this.tsbConnectDome_Click);
            // 
            // tsbEnableDisableAINetwork
            // 
            this.tsbEnableDisableAINetwork.AutoSize = false;
            this.tsbEnableDisableAINetwork.BackgroundImage = global::FAST.Properties.Resources.chart_organisation;
            this.tsbEnableDisableAINetwork.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbEnableDisableAINetwork.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEnableDisableAINetwork.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEnableDisableAINetwork.Name = "tsbEnableDisableAINetwork";
            this.tsbEnableDisableAINetwork.Size = new System.Drawing.Size(22, 22);
            this.tsbEnableDisableAINetwork.ToolTipText = "Enable/Disable AI Network";
            this.tsbEnableDisableAINetwork.Click += new System.EventHandler(this.tsbEnableDisableAINetwork_Click);
            // 
            // tsbSetNewParkPosition
            // 
            this.tsbSetNewParkPosition.AutoSize = false;
            this.tsbSetNewParkPosition.BackgroundImage = global::FAST.Properties.Resources.Reset;
            this.tsbSetNewParkPosition.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbSetNewParkPosition.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSetNewParkPosition.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSetNewParkPosition.Name = "tsbSetNewParkPosition";
            this.tsbSetNewParkPosition.Size = new System.Drawing.Size(22, 22);
            this.tsbSetNewParkPosition.Text = "toolStripButton1";
            this.tsbSetNewParkPosition.ToolTipText = "Set new park position";
            this.tsbSetNewParkPosition.Click += new System.EventHandler(this.TsbSetNewParkPosition_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(6, 22);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 22);
            // 
            // tsbVCurve
            // 
            this.tsbVCurve.AutoSize = false;
            this.tsbVCurve.BackgroundImage = global::FAST.Properties.Resources.chart_curve;
            this.tsbVCurve.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbVCurve.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbVCurve.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbVCurve.Name = "tsbVCurve";
            this.tsbVCurve.Size = new System.Drawing.Size(22, 22);
            this.tsbVCurve.Text = "Run V-Curve";
            this.tsbVCurve.Click += new System.EventHandler(this.TsbVCurve_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 22);
            // 
            // tsbMosaicBuilder
            // 
            this.tsbMosaicBuilder.AutoSize = false;
            this.tsbMosaicBuilder.BackgroundImage = global::FAST.Properties.Resources.bricks;
            this.tsbMosaicBuilder.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbMosaicBuilder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMosaicBuilder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbMosaicBuilder.Name = "tsbMosaicBuilder";
            this.tsbMosaicBuilder.Size = new System.Drawing.Size(22, 22);
            this.tsbMosaicBuilder.Text = "Mosaic Builder";
            this.tsbMosaicBuilder.Click += new System.EventHandler(this.TsbMosaicBuilder_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 22);
            // 
            // tsbScript
            // 
            this.tsbScript.BackgroundImage = global::FAST.Properties.Resources.application_osx_terminal;
            this.tsbScript.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbScript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbScript.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbScript.Name = "tsbScript";
            this.tsbScript.Size = new System.Drawing.Size(29, 19);
            this.tsbScript.Text = "toolStripButton1";
            this.tsbScript.ToolTipText = "Open Compiler";
            this.tsbScript.Click += new System.EventHandler(this.TsbScript_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 22);
            // 
            // tsbStartServer
            // 
            this.tsbStartServer.BackgroundImage = global::FAST.Properties.Resources.server;
            this.tsbStartServer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbStartServer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbStartServer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbStartServer.Name = "tsbStartServer";
            this.tsbStartServer.Size = new System.Drawing.Size(29, 19);
            this.tsbStartServer.Text = "Start Server";
            this.tsbStartServer.Click += new System.EventHandler(this.TsbStartServer_Click);
            // 
            // tsbConnectToServer
            // 
            this.tsbConnectToServer.AutoSize = false;
            this.tsbConnectToServer.BackgroundImage = global::FAST.Properties.Resources.server_link;
            this.tsbConnectToServer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbConnectToServer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbConnectToServer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbConnectToServer.Name = "tsbConnectToServer";
            this.tsbConnectToServer.Size = new System.Drawing.Size(23, 24);
            this.tsbConnectToServer.Text = "Connect to server";
            this.tsbConnectToServer.Click += new System.EventHandler(this.TsbConnectToServer_Click);
            // 
            // tsbEnableDisableConnectionToClient
            // 
            this.tsbEnableDisableConnectionToClient.BackgroundImage = global::FAST.Properties.Resources.flag_green;
            this.tsbEnableDisableConnectionToClient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsbEnableDisableConnectionToClient.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEnableDisableConnectionToClient.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEnableDisableConnectionToClient.Name = "tsbEnableDisableConnectionToClient";
            this.tsbEnableDisableConnectionToClient.Size = new System.Drawing.Size(29, 19);
            this.tsbEnableDisableConnectionToClient.ToolTipText = "Enable/Disable client connection to server";
            this.tsbEnableDisableConnectionToClient.Click += new System.EventHandler(this.TsbEnableDisableConnectionToClient_Click);
            // 
            // pnlStellarium
            // 
            this.pnlStellarium.Controls.Add(this.lblPierSide);
            this.pnlStellarium.Controls.Add(this.txtKernelSize);
            this.pnlStellarium.Controls.Add(this.rdbHipparcosFocus);
            this.pnlStellarium.Controls.Add(this.lsbPoints);
            this.pnlStellarium.Controls.Add(this.rdbNGCICFocus);
            this.pnlStellarium.Controls.Add(this.rdbMessierFocus);
            this.pnlStellarium.Location = new System.Drawing.Point(1117, 14);
            this.pnlStellarium.Name = "pnlStellarium";
            this.pnlStellarium.Size = new System.Drawing.Size(468, 710);
            this.pnlStellarium.TabIndex = 125;
            this.pnlStellarium.MouseEnter += new System.EventHandler(this.PnlStellarium_MouseEnter);

            // 
            // clnFilterID
            // 
            this.clnFilterID.HeaderText = "ID";
            this.clnFilterID.MinimumWidth = 6;
            this.clnFilterID.Name = "clnFilterID";
            this.clnFilterID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnFilterID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.clnFilterID.Width = 30;
            // 
            // clnFilterName
            // 
            this.clnFilterName.HeaderText = "Filter Name";
            this.clnFilterName.MinimumWidth = 6;
            this.clnFilterName.Name = "clnFilterName";
            this.clnFilterName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnFilterName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.clnFilterName.Width = 90;
            // 
            // clnClearFilter
            // 
            this.clnClearFilter.HeaderText = "Main";
            this.clnClearFilter.MinimumWidth = 6;
            this.clnClearFilter.Name = "clnClearFilter";
            this.clnClearFilter.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnClearFilter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clnClearFilter.Width = 57;
            // 
            // pcbGGYScaleZoomIn
            // 
            this.pcbGGYScaleZoomIn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbGGYScaleZoomIn.BackgroundImage = global::FAST.Properties.Resources.zoom_in1;
            this.pcbGGYScaleZoomIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbGGYScaleZoomIn.Enabled = false;
            this.pcbGGYScaleZoomIn.Location = new System.Drawing.Point(835, 101);
            this.pcbGGYScaleZoomIn.Name = "pcbGGYScaleZoomIn";
            this.pcbGGYScaleZoomIn.SilentClick = false;
            this.pcbGGYScaleZoomIn.Size = new System.Drawing.Size(15, 15);
            this.pcbGGYScaleZoomIn.TabIndex = 129;
            this.pcbGGYScaleZoomIn.TabStop = false;
            this.pcbGGYScaleZoomIn.Tooltip = "Zoom in";
            this.pcbGGYScaleZoomIn.Click += new System.EventHandler(this.PcbGGYScaleZoomIn_Click);
            // 
            // pcbGGYScaleZoomOut
            // 
            this.pcbGGYScaleZoomOut.BackgroundImage = global::FAST.Properties.Resources.zoom_out1;
            this.pcbGGYScaleZoomOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbGGYScaleZoomOut.Enabled = false;
            this.pcbGGYScaleZoomOut.Location = new System.Drawing.Point(835, 152);
            this.pcbGGYScaleZoomOut.Name = "pcbGGYScaleZoomOut";
            this.pcbGGYScaleZoomOut.SilentClick = false;
            this.pcbGGYScaleZoomOut.Size = new System.Drawing.Size(15, 15);
            this.pcbGGYScaleZoomOut.TabIndex = 130;
            this.pcbGGYScaleZoomOut.TabStop = false;
            this.pcbGGYScaleZoomOut.Tooltip = "Zoom out";
            this.pcbGGYScaleZoomOut.Click += new System.EventHandler(this.PcbGGYScaleZoomOut_Click);
            // 
            // pcbActivatePHD2Graph
            // 
            this.pcbActivatePHD2Graph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbActivatePHD2Graph.BackgroundImage = global::FAST.Properties.Resources.flag_red;
            this.pcbActivatePHD2Graph.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbActivatePHD2Graph.Enabled = false;
            this.pcbActivatePHD2Graph.Location = new System.Drawing.Point(834, 84);
            this.pcbActivatePHD2Graph.Name = "pcbActivatePHD2Graph";
            this.pcbActivatePHD2Graph.SilentClick = false;
            this.pcbActivatePHD2Graph.Size = new System.Drawing.Size(15, 15);
            this.pcbActivatePHD2Graph.TabIndex = 131;
            this.pcbActivatePHD2Graph.TabStop = false;
            this.pcbActivatePHD2Graph.Tooltip = "Activate PHD2 graph";
            this.pcbActivatePHD2Graph.Click += new System.EventHandler(this.PcbActivatePHD2Graph_Click);
            // 
            // chkReadConnectionsFromFile
            // 
            this.chkReadConnectionsFromFile.AutoSize = true;
            this.chkReadConnectionsFromFile.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkReadConnectionsFromFile.Checked = true;
            this.chkReadConnectionsFromFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkReadConnectionsFromFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.chkReadConnectionsFromFile.ForeColor = System.Drawing.Color.Moccasin;
            this.chkReadConnectionsFromFile.Location = new System.Drawing.Point(837, 720);
            this.chkReadConnectionsFromFile.Name = "chkReadConnectionsFromFile";
            this.chkReadConnectionsFromFile.Size = new System.Drawing.Size(162, 17);
            this.chkReadConnectionsFromFile.TabIndex = 134;
            this.chkReadConnectionsFromFile.Text = "Read Connections From File";
            this.chkReadConnectionsFromFile.UseVisualStyleBackColor = true;
            this.chkReadConnectionsFromFile.CheckedChanged += new System.EventHandler(this.chkReadConnectionsFromFile_Validated);
            // 
            // grbDeviceStatus
            // 
            this.grbDeviceStatus.AllowChangeBorderColor = true;
            this.grbDeviceStatus.BorderColor = System.Drawing.Color.Gray;
            this.grbDeviceStatus.Controls.Add(this.pcbPHD2Status);
            this.grbDeviceStatus.Controls.Add(this.lblPHD2GuideStatus);
            this.grbDeviceStatus.Controls.Add(this.pcbFilterWheelStatus);
            this.grbDeviceStatus.Controls.Add(this.lblFilterWheelStatus);
            this.grbDeviceStatus.Controls.Add(this.pcbFocuserStatus);
            this.grbDeviceStatus.Controls.Add(this.lblFocuserStatus);
            this.grbDeviceStatus.Controls.Add(this.pcbMountStatus);
            this.grbDeviceStatus.Controls.Add(this.lblMountStatus);
            this.grbDeviceStatus.Controls.Add(this.pcbCameraStatus);
            this.grbDeviceStatus.Controls.Add(this.lblCameraStatus);
            this.grbDeviceStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.grbDeviceStatus.ForeColor = System.Drawing.Color.Moccasin;
            this.grbDeviceStatus.Location = new System.Drawing.Point(250, 130);
            this.grbDeviceStatus.Name = "grbDeviceStatus";
            this.grbDeviceStatus.SilentClick = false;
            this.grbDeviceStatus.Size = new System.Drawing.Size(242, 42);
            this.grbDeviceStatus.TabIndex = 135;
            this.grbDeviceStatus.TabStop = false;
            this.grbDeviceStatus.Text = "Device Status";
            this.grbDeviceStatus.Tooltip = null;
            // 
            // pcbPHD2Status
            // 
            this.pcbPHD2Status.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbPHD2Status.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbPHD2Status.BackgroundImage")));
            this.pcbPHD2Status.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbPHD2Status.Location = new System.Drawing.Point(87, 25);
            this.pcbPHD2Status.Name = "pcbPHD2Status";
            this.pcbPHD2Status.SilentClick = true;
            this.pcbPHD2Status.Size = new System.Drawing.Size(15, 15);
            this.pcbPHD2Status.TabIndex = 79;
            this.pcbPHD2Status.TabStop = false;
            this.pcbPHD2Status.Tooltip = null;
            // 
            // lblPHD2GuideStatus
            // 
            this.lblPHD2GuideStatus.ForeColor = System.Drawing.Color.Moccasin;
            this.lblPHD2GuideStatus.Location = new System.Drawing.Point(103, 25);
            this.lblPHD2GuideStatus.Name = "lblPHD2GuideStatus";
            this.lblPHD2GuideStatus.SilentOnDoubleClick = true;
            this.lblPHD2GuideStatus.Size = new System.Drawing.Size(30, 13);
            this.lblPHD2GuideStatus.TabIndex = 78;
            this.lblPHD2GuideStatus.Text = "PHD2";
            this.lblPHD2GuideStatus.Tooltip = null;
            this.lblPHD2GuideStatus.UseCompatibleTextRendering = true;
            // 
            // pcbFilterWheelStatus
            // 
            this.pcbFilterWheelStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbFilterWheelStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbFilterWheelStatus.BackgroundImage")));
            this.pcbFilterWheelStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbFilterWheelStatus.Location = new System.Drawing.Point(87, 13);
            this.pcbFilterWheelStatus.Name = "pcbFilterWheelStatus";
            this.pcbFilterWheelStatus.SilentClick = true;
            this.pcbFilterWheelStatus.Size = new System.Drawing.Size(15, 15);
            this.pcbFilterWheelStatus.TabIndex = 77;
            this.pcbFilterWheelStatus.TabStop = false;
            this.pcbFilterWheelStatus.Tooltip = null;
            // 
            // lblFilterWheelStatus
            // 
            this.lblFilterWheelStatus.ForeColor = System.Drawing.Color.Moccasin;
            this.lblFilterWheelStatus.Location = new System.Drawing.Point(103, 13);
            this.lblFilterWheelStatus.Name = "lblFilterWheelStatus";
            this.lblFilterWheelStatus.SilentOnDoubleClick = true;
            this.lblFilterWheelStatus.Size = new System.Drawing.Size(69, 13);
            this.lblFilterWheelStatus.TabIndex = 76;
            this.lblFilterWheelStatus.Text = "Filter Wheel";
            this.lblFilterWheelStatus.Tooltip = null;
            this.lblFilterWheelStatus.UseCompatibleTextRendering = true;
            // 
            // pcbFocuserStatus
            // 
            this.pcbFocuserStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbFocuserStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbFocuserStatus.BackgroundImage")));
            this.pcbFocuserStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbFocuserStatus.Location = new System.Drawing.Point(174, 13);
            this.pcbFocuserStatus.Name = "pcbFocuserStatus";
            this.pcbFocuserStatus.SilentClick = true;
            this.pcbFocuserStatus.Size = new System.Drawing.Size(15, 15);
            this.pcbFocuserStatus.TabIndex = 75;
            this.pcbFocuserStatus.TabStop = false;
            this.pcbFocuserStatus.Tooltip = null;
            // 
            // lblFocuserStatus
            // 
            this.lblFocuserStatus.ForeColor = System.Drawing.Color.Moccasin;
            this.lblFocuserStatus.Location = new System.Drawing.Point(190, 13);
            this.lblFocuserStatus.Name = "lblFocuserStatus";
            this.lblFocuserStatus.SilentOnDoubleClick = true;
            this.lblFocuserStatus.Size = new System.Drawing.Size(46, 13);
            this.lblFocuserStatus.TabIndex = 74;
            this.lblFocuserStatus.Text = "Focuser";
            this.lblFocuserStatus.Tooltip = null;
            this.lblFocuserStatus.UseCompatibleTextRendering = true;
            // 
            // pcbMountStatus
            // 
            this.pcbMountStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbMountStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbMountStatus.BackgroundImage")));
            this.pcbMountStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbMountStatus.Location = new System.Drawing.Point(7, 25);
            this.pcbMountStatus.Name = "pcbMountStatus";
            this.pcbMountStatus.SilentClick = true;
            this.pcbMountStatus.Size = new System.Drawing.Size(15, 15);
            this.pcbMountStatus.TabIndex = 73;
            this.pcbMountStatus.TabStop = false;
            this.pcbMountStatus.Tooltip = null;
            // 
            // lblMountStatus
            // 
            this.lblMountStatus.ForeColor = System.Drawing.Color.Moccasin;
            this.lblMountStatus.Location = new System.Drawing.Point(23, 25);
            this.lblMountStatus.Name = "lblMountStatus";
            this.lblMountStatus.SilentOnDoubleClick = true;
            this.lblMountStatus.Size = new System.Drawing.Size(53, 13);
            this.lblMountStatus.TabIndex = 72;
            this.lblMountStatus.Text = "Mount";
            this.lblMountStatus.Tooltip = null;
            this.lblMountStatus.UseCompatibleTextRendering = true;
            // 
            // pcbCameraStatus
            // 
            this.pcbCameraStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbCameraStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCameraStatus.BackgroundImage")));
            this.pcbCameraStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCameraStatus.Location = new System.Drawing.Point(7, 13);
            this.pcbCameraStatus.Name = "pcbCameraStatus";
            this.pcbCameraStatus.SilentClick = true;
            this.pcbCameraStatus.Size = new System.Drawing.Size(15, 15);
            this.pcbCameraStatus.TabIndex = 60;
            this.pcbCameraStatus.TabStop = false;
            this.pcbCameraStatus.Tooltip = null;
            // 
            // lblCameraStatus
            // 
            this.lblCameraStatus.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCameraStatus.Location = new System.Drawing.Point(23, 13);
            this.lblCameraStatus.Name = "lblCameraStatus";
            this.lblCameraStatus.SilentOnDoubleClick = true;
            this.lblCameraStatus.Size = new System.Drawing.Size(61, 13);
            this.lblCameraStatus.TabIndex = 59;
            this.lblCameraStatus.Text = "Camera";
            this.lblCameraStatus.Tooltip = null;
            this.lblCameraStatus.UseCompatibleTextRendering = true;
            // 
            // lblPierSideNew
            // 
            this.lblPierSideNew.AutoSize = true;
            this.lblPierSideNew.ForeColor = System.Drawing.Color.Moccasin;
            this.lblPierSideNew.Location = new System.Drawing.Point(499, 698);
            this.lblPierSideNew.Name = "lblPierSideNew";
            this.lblPierSideNew.SilentOnDoubleClick = true;
            this.lblPierSideNew.Size = new System.Drawing.Size(43, 17);
            this.lblPierSideNew.TabIndex = 71;
            this.lblPierSideNew.Text = "PIER:";
            this.lblPierSideNew.Tooltip = null;
            // 
            // pcbAltitude
            // 
            this.pcbAltitude.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbAltitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbAltitude.Location = new System.Drawing.Point(872, 101);
            this.pcbAltitude.Name = "pcbAltitude";
            this.pcbAltitude.SilentClick = true;
            this.pcbAltitude.Size = new System.Drawing.Size(110, 60);
            this.pcbAltitude.TabIndex = 136;
            this.pcbAltitude.TabStop = false;
            this.pcbAltitude.Tooltip = null;
            this.pcbAltitude.Paint += new System.Windows.Forms.PaintEventHandler(this.pcbAltitude_Paint);
            this.pcbAltitude.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PcbAltitude_MouseDown);
            // 
            // lblAltitude0
            // 
            this.lblAltitude0.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude0.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude0.Location = new System.Drawing.Point(871, 160);
            this.lblAltitude0.Name = "lblAltitude0";
            this.lblAltitude0.SilentOnDoubleClick = true;
            this.lblAltitude0.Size = new System.Drawing.Size(12, 13);
            this.lblAltitude0.TabIndex = 138;
            this.lblAltitude0.Text = "0";
            this.lblAltitude0.Tooltip = null;
            this.lblAltitude0.UseCompatibleTextRendering = true;
            // 
            // lblAltitude12
            // 
            this.lblAltitude12.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude12.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude12.Location = new System.Drawing.Point(920, 160);
            this.lblAltitude12.Name = "lblAltitude12";
            this.lblAltitude12.SilentOnDoubleClick = true;
            this.lblAltitude12.Size = new System.Drawing.Size(17, 13);
            this.lblAltitude12.TabIndex = 139;
            this.lblAltitude12.Text = "12";
            this.lblAltitude12.Tooltip = null;
            this.lblAltitude12.UseCompatibleTextRendering = true;
            // 
            // lblAltitude24
            // 
            this.lblAltitude24.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude24.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude24.Location = new System.Drawing.Point(970, 160);
            this.lblAltitude24.Name = "lblAltitude24";
            this.lblAltitude24.SilentOnDoubleClick = true;
            this.lblAltitude24.Size = new System.Drawing.Size(15, 13);
            this.lblAltitude24.TabIndex = 140;
            this.lblAltitude24.Text = "24";
            this.lblAltitude24.Tooltip = null;
            this.lblAltitude24.UseCompatibleTextRendering = true;
            // 
            // lblAltitude6
            // 
            this.lblAltitude6.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude6.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude6.Location = new System.Drawing.Point(895, 160);
            this.lblAltitude6.Name = "lblAltitude6";
            this.lblAltitude6.SilentOnDoubleClick = true;
            this.lblAltitude6.Size = new System.Drawing.Size(12, 13);
            this.lblAltitude6.TabIndex = 141;
            this.lblAltitude6.Text = "6";
            this.lblAltitude6.Tooltip = null;
            this.lblAltitude6.UseCompatibleTextRendering = true;
            // 
            // lblAltitude18
            // 
            this.lblAltitude18.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude18.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude18.Location = new System.Drawing.Point(946, 160);
            this.lblAltitude18.Name = "lblAltitude18";
            this.lblAltitude18.SilentOnDoubleClick = true;
            this.lblAltitude18.Size = new System.Drawing.Size(17, 13);
            this.lblAltitude18.TabIndex = 142;
            this.lblAltitude18.Text = "18";
            this.lblAltitude18.Tooltip = null;
            this.lblAltitude18.UseCompatibleTextRendering = true;
            // 
            // lblAltitude45deg
            // 
            this.lblAltitude45deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude45deg.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude45deg.Location = new System.Drawing.Point(853, 131);
            this.lblAltitude45deg.Name = "lblAltitude45deg";
            this.lblAltitude45deg.SilentOnDoubleClick = true;
            this.lblAltitude45deg.Size = new System.Drawing.Size(21, 13);
            this.lblAltitude45deg.TabIndex = 143;
            this.lblAltitude45deg.Text = "45°";
            this.lblAltitude45deg.Tooltip = null;
            this.lblAltitude45deg.UseCompatibleTextRendering = true;
            // 
            // lblAltitude90deg
            // 
            this.lblAltitude90deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude90deg.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude90deg.Location = new System.Drawing.Point(853, 98);
            this.lblAltitude90deg.Name = "lblAltitude90deg";
            this.lblAltitude90deg.SilentOnDoubleClick = true;
            this.lblAltitude90deg.Size = new System.Drawing.Size(21, 13);
            this.lblAltitude90deg.TabIndex = 144;
            this.lblAltitude90deg.Text = "90°";
            this.lblAltitude90deg.Tooltip = null;
            this.lblAltitude90deg.UseCompatibleTextRendering = true;
            // 
            // lblAltitude0deg
            // 
            this.lblAltitude0deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblAltitude0deg.ForeColor = System.Drawing.Color.Moccasin;
            this.lblAltitude0deg.Location = new System.Drawing.Point(854, 158);
            this.lblAltitude0deg.Name = "lblAltitude0deg";
            this.lblAltitude0deg.SilentOnDoubleClick = true;
            this.lblAltitude0deg.Size = new System.Drawing.Size(18, 13);
            this.lblAltitude0deg.TabIndex = 145;
            this.lblAltitude0deg.Text = " 0°";
            this.lblAltitude0deg.Tooltip = null;
            this.lblAltitude0deg.UseCompatibleTextRendering = true;
            // 
            // lblTTT
            // 
            this.lblTTT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblTTT.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblTTT.ForeColor = System.Drawing.Color.Moccasin;
            this.lblTTT.Location = new System.Drawing.Point(855, 593);
            this.lblTTT.Name = "lblTTT";
            this.lblTTT.SilentOnDoubleClick = true;
            this.lblTTT.Size = new System.Drawing.Size(61, 17);
            this.lblTTT.TabIndex = 149;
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
            this.ddcTTT.Location = new System.Drawing.Point(917, 591);
            this.ddcTTT.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcTTT.Name = "ddcTTT";
            this.ddcTTT.Size = new System.Drawing.Size(60, 20);
            this.ddcTTT.TabIndex = 150;
            // 
            // chkTTTFromTarget
            // 
            this.chkTTTFromTarget.AutoSize = true;
            this.chkTTTFromTarget.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.chkTTTFromTarget.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkTTTFromTarget.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.chkTTTFromTarget.ForeColor = System.Drawing.Color.Moccasin;
            this.chkTTTFromTarget.Location = new System.Drawing.Point(858, 609);
            this.chkTTTFromTarget.Name = "chkTTTFromTarget";
            this.chkTTTFromTarget.Size = new System.Drawing.Size(99, 17);
            this.chkTTTFromTarget.TabIndex = 151;
            this.chkTTTFromTarget.Text = "TTT from target";
            this.chkTTTFromTarget.UseVisualStyleBackColor = false;
            // 
            // pcbShowFWHMGraph
            // 
            this.pcbShowFWHMGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbShowFWHMGraph.BackgroundImage = global::FAST.Properties.Resources.chart_line;
            this.pcbShowFWHMGraph.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbShowFWHMGraph.Location = new System.Drawing.Point(833, 412);
            this.pcbShowFWHMGraph.Name = "pcbShowFWHMGraph";
            this.pcbShowFWHMGraph.SilentClick = false;
            this.pcbShowFWHMGraph.Size = new System.Drawing.Size(15, 15);
            this.pcbShowFWHMGraph.TabIndex = 152;
            this.pcbShowFWHMGraph.TabStop = false;
            this.pcbShowFWHMGraph.Tooltip = "Open FWHM graph";
            this.pcbShowFWHMGraph.Click += new System.EventHandler(this.PcbShowFWHMGraph_Click);
            // 
            // pcbShowSolvedImage
            // 
            this.pcbShowSolvedImage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbShowSolvedImage.BackgroundImage = global::FAST.Properties.Resources.image_link;
            this.pcbShowSolvedImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbShowSolvedImage.Location = new System.Drawing.Point(816, 412);
            this.pcbShowSolvedImage.Name = "pcbShowSolvedImage";
            this.pcbShowSolvedImage.SilentClick = false;
            this.pcbShowSolvedImage.Size = new System.Drawing.Size(15, 15);
            this.pcbShowSolvedImage.TabIndex = 153;
            this.pcbShowSolvedImage.TabStop = false;
            this.pcbShowSolvedImage.Tooltip = "Open Plate Solve image";
            this.pcbShowSolvedImage.Click += new System.EventHandler(this.PcbShowSolvedImage_Click);
            // 
            // ddcCurrentTime
            // 
            this.ddcCurrentTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcCurrentTime.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcCurrentTime.DigitText = "00:00:00";
            this.ddcCurrentTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcCurrentTime.ForeColor = System.Drawing.Color.DarkOrange;
            this.ddcCurrentTime.Location = new System.Drawing.Point(917, 551);
            this.ddcCurrentTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcCurrentTime.Name = "ddcCurrentTime";
            this.ddcCurrentTime.Size = new System.Drawing.Size(60, 20);
            this.ddcCurrentTime.TabIndex = 154;
            // 
            // lblLocaTime
            // 
            this.lblLocaTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblLocaTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblLocaTime.ForeColor = System.Drawing.Color.Moccasin;
            this.lblLocaTime.Location = new System.Drawing.Point(855, 554);
            this.lblLocaTime.Name = "lblLocaTime";
            this.lblLocaTime.SilentOnDoubleClick = true;
            this.lblLocaTime.Size = new System.Drawing.Size(57, 17);
            this.lblLocaTime.TabIndex = 155;
            this.lblLocaTime.Text = "TIME";
            this.lblLocaTime.Tooltip = "Current local time";
            this.lblLocaTime.UseCompatibleTextRendering = true;
            // 
            // pcbGetFASTUpdate
            // 
            this.pcbGetFASTUpdate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbGetFASTUpdate.BackgroundImage = global::FAST.Properties.Resources.feed;
            this.pcbGetFASTUpdate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbGetFASTUpdate.ContextMenuStrip = this.cmsFASTVersion;
            this.pcbGetFASTUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbGetFASTUpdate.Location = new System.Drawing.Point(932, 8);
            this.pcbGetFASTUpdate.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbGetFASTUpdate.Name = "pcbGetFASTUpdate";
            this.pcbGetFASTUpdate.SilentClick = false;
            this.pcbGetFASTUpdate.Size = new System.Drawing.Size(14, 14);
            this.pcbGetFASTUpdate.TabIndex = 166;
            this.pcbGetFASTUpdate.TabStop = false;
            this.pcbGetFASTUpdate.Tooltip = "Download Updates";
            this.pcbGetFASTUpdate.Click += new System.EventHandler(this.PcbGetFASTUpdate_Click);
            // 
            // cmsFASTVersion
            // 
            this.cmsFASTVersion.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsFASTVersion.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm64bit,
            this.tsm32bit});
            this.cmsFASTVersion.Name = "cmsFASTVersion";
            this.cmsFASTVersion.Size = new System.Drawing.Size(113, 48);
            this.cmsFASTVersion.Text = "FAST Version";
            // 
            // tsm64bit
            // 
            this.tsm64bit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsm64bit.Name = "tsm64bit";
            this.tsm64bit.Size = new System.Drawing.Size(112, 22);
            this.tsm64bit.Text = "64 bit";
            this.tsm64bit.Click += new System.EventHandler(this.Tsm64bit_Click);
            // 
            // tsm32bit
            // 
            this.tsm32bit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsm32bit.Name = "tsm32bit";
            this.tsm32bit.Size = new System.Drawing.Size(112, 22);
            this.tsm32bit.Text = "32 bit";
            this.tsm32bit.Click += new System.EventHandler(this.Tsm32bit_Click);
            // 
            // pcbFormMinimize
            // 
            this.pcbFormMinimize.BackgroundImage = global::FAST.Properties.Resources.Minimize;
            this.pcbFormMinimize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbFormMinimize.Location = new System.Drawing.Point(950, 8);
            this.pcbFormMinimize.Name = "pcbFormMinimize";
            this.pcbFormMinimize.SilentClick = false;
            this.pcbFormMinimize.Size = new System.Drawing.Size(14, 14);
            this.pcbFormMinimize.TabIndex = 167;
            this.pcbFormMinimize.TabStop = false;
            this.pcbFormMinimize.Tooltip = null;
            this.pcbFormMinimize.Click += new System.EventHandler(this.PcbFormMinimize_Click);
            // 
            // pcbASTAPSolver
            // 
            this.pcbASTAPSolver.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbASTAPSolver.BackgroundImage = global::FAST.Properties.Resources.ASTAP;
            this.pcbASTAPSolver.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbASTAPSolver.Location = new System.Drawing.Point(816, 429);
            this.pcbASTAPSolver.Name = "pcbASTAPSolver";
            this.pcbASTAPSolver.SilentClick = false;
            this.pcbASTAPSolver.Size = new System.Drawing.Size(15, 15);
            this.pcbASTAPSolver.TabIndex = 168;
            this.pcbASTAPSolver.TabStop = false;
            this.pcbASTAPSolver.Tooltip = "Run ASTAP Solver";
            this.pcbASTAPSolver.Click += new System.EventHandler(this.PcbASTAPSolver_Click);
            // 
            // pcbSync
            // 
            this.pcbSync.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbSync.BackgroundImage = global::FAST.Properties.Resources.Sync;
            this.pcbSync.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSync.Location = new System.Drawing.Point(833, 429);
            this.pcbSync.Name = "pcbSync";
            this.pcbSync.SilentClick = false;
            this.pcbSync.Size = new System.Drawing.Size(15, 15);
            this.pcbSync.TabIndex = 169;
            this.pcbSync.TabStop = false;
            this.pcbSync.Tooltip = "Syncing with the last astrometry data";
            this.pcbSync.Click += new System.EventHandler(this.PcbSync_Click);
            // 
            // lblCurrentAltitude
            // 
            this.lblCurrentAltitude.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblCurrentAltitude.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblCurrentAltitude.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCurrentAltitude.Location = new System.Drawing.Point(855, 433);
            this.lblCurrentAltitude.Name = "lblCurrentAltitude";
            this.lblCurrentAltitude.SilentOnDoubleClick = true;
            this.lblCurrentAltitude.Size = new System.Drawing.Size(56, 17);
            this.lblCurrentAltitude.TabIndex = 172;
            this.lblCurrentAltitude.Text = "ALT.";
            this.lblCurrentAltitude.Tooltip = null;
            this.lblCurrentAltitude.UseCompatibleTextRendering = true;
            // 
            // ddcCurrentAltitude
            // 
            this.ddcCurrentAltitude.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcCurrentAltitude.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcCurrentAltitude.DigitText = "00:00:00";
            this.ddcCurrentAltitude.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcCurrentAltitude.ForeColor = System.Drawing.Color.DarkOrange;
            this.ddcCurrentAltitude.Location = new System.Drawing.Point(917, 430);
            this.ddcCurrentAltitude.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcCurrentAltitude.Name = "ddcCurrentAltitude";
            this.ddcCurrentAltitude.Size = new System.Drawing.Size(60, 20);
            this.ddcCurrentAltitude.TabIndex = 171;
            // 
            // lsbFASTAutoGuidingLog
            // 
            this.lsbFASTAutoGuidingLog.BackColor = System.Drawing.Color.Black;
            this.lsbFASTAutoGuidingLog.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lsbFASTAutoGuidingLog.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lsbFASTAutoGuidingLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lsbFASTAutoGuidingLog.ForeColor = System.Drawing.Color.Silver;
            this.lsbFASTAutoGuidingLog.FormattingEnabled = true;
            this.lsbFASTAutoGuidingLog.Items.AddRange(new object[] {
            "> Ready"});
            this.lsbFASTAutoGuidingLog.Location = new System.Drawing.Point(495, 178);
            this.lsbFASTAutoGuidingLog.Name = "lsbFASTAutoGuidingLog";
            this.lsbFASTAutoGuidingLog.Size = new System.Drawing.Size(355, 80);
            this.lsbFASTAutoGuidingLog.TabIndex = 174;
            this.lsbFASTAutoGuidingLog.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.LsbFASTAutoGuidingLog_DrawItem);
            // 
            // pcbGuidingStar
            // 
            this.pcbGuidingStar.BackColor = System.Drawing.Color.Black;
            this.pcbGuidingStar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbGuidingStar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbGuidingStar.Location = new System.Drawing.Point(942, 178);
            this.pcbGuidingStar.Name = "pcbGuidingStar";
            this.pcbGuidingStar.SilentClick = true;
            this.pcbGuidingStar.Size = new System.Drawing.Size(40, 40);
            this.pcbGuidingStar.TabIndex = 166;
            this.pcbGuidingStar.TabStop = false;
            this.pcbGuidingStar.Tooltip = null;
            // 
            // lblRMSRA
            // 
            this.lblRMSRA.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblRMSRA.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSRA.ForeColor = System.Drawing.Color.Orange;
            this.lblRMSRA.Location = new System.Drawing.Point(855, 225);
            this.lblRMSRA.Name = "lblRMSRA";
            this.lblRMSRA.SilentOnDoubleClick = true;
            this.lblRMSRA.Size = new System.Drawing.Size(123, 17);
            this.lblRMSRA.TabIndex = 175;
            this.lblRMSRA.Text = "RMS RA (px)";
            this.lblRMSRA.Tooltip = null;
            this.lblRMSRA.UseCompatibleTextRendering = true;
            this.lblRMSRA.DoubleClick += new System.EventHandler(this.lblRMSRA_DoubleClick);
            // 
            // lblRMSDEC
            // 
            this.lblRMSDEC.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblRMSDEC.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSDEC.ForeColor = System.Drawing.Color.Orange;
            this.lblRMSDEC.Location = new System.Drawing.Point(855, 242);
            this.lblRMSDEC.Name = "lblRMSDEC";
            this.lblRMSDEC.SilentOnDoubleClick = true;
            this.lblRMSDEC.Size = new System.Drawing.Size(120, 17);
            this.lblRMSDEC.TabIndex = 176;
            this.lblRMSDEC.Text = "RMS DEC (px)";
            this.lblRMSDEC.Tooltip = null;
            this.lblRMSDEC.UseCompatibleTextRendering = true;
            this.lblRMSDEC.DoubleClick += new System.EventHandler(this.lblRMSDEC_DoubleClick);
            // 
            // lblImageCounter
            // 
            this.lblImageCounter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblImageCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblImageCounter.ForeColor = System.Drawing.Color.Moccasin;
            this.lblImageCounter.Location = new System.Drawing.Point(856, 335);
            this.lblImageCounter.Name = "lblImageCounter";
            this.lblImageCounter.SilentOnDoubleClick = true;
            this.lblImageCounter.Size = new System.Drawing.Size(85, 17);
            this.lblImageCounter.TabIndex = 177;
            this.lblImageCounter.Text = "ACT. IMAGES";
            this.lblImageCounter.Tooltip = null;
            this.lblImageCounter.UseCompatibleTextRendering = true;
            // 
            // lblTotaImageCounter
            // 
            this.lblTotaImageCounter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblTotaImageCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblTotaImageCounter.ForeColor = System.Drawing.Color.Moccasin;
            this.lblTotaImageCounter.Location = new System.Drawing.Point(856, 318);
            this.lblTotaImageCounter.Name = "lblTotaImageCounter";
            this.lblTotaImageCounter.SilentOnDoubleClick = true;
            this.lblTotaImageCounter.Size = new System.Drawing.Size(85, 15);
            this.lblTotaImageCounter.TabIndex = 180;
            this.lblTotaImageCounter.Text = "TOT. IMAGES";
            this.lblTotaImageCounter.Tooltip = null;
            this.lblTotaImageCounter.UseCompatibleTextRendering = true;
            // 
            // ddcTotalImageCounter
            // 
            this.ddcTotalImageCounter.AutoSize = true;
            this.ddcTotalImageCounter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcTotalImageCounter.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcTotalImageCounter.DigitText = "000";
            this.ddcTotalImageCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcTotalImageCounter.ForeColor = System.Drawing.Color.Gainsboro;
            this.ddcTotalImageCounter.Location = new System.Drawing.Point(950, 318);
            this.ddcTotalImageCounter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcTotalImageCounter.Name = "ddcTotalImageCounter";
            this.ddcTotalImageCounter.Size = new System.Drawing.Size(28, 15);
            this.ddcTotalImageCounter.TabIndex = 179;
            // 
            // lblCurrentExposureTTC
            // 
            this.lblCurrentExposureTTC.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblCurrentExposureTTC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblCurrentExposureTTC.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCurrentExposureTTC.Location = new System.Drawing.Point(856, 301);
            this.lblCurrentExposureTTC.Name = "lblCurrentExposureTTC";
            this.lblCurrentExposureTTC.SilentOnDoubleClick = true;
            this.lblCurrentExposureTTC.Size = new System.Drawing.Size(86, 18);
            this.lblCurrentExposureTTC.TabIndex = 182;
            this.lblCurrentExposureTTC.Text = "CURR. EXP.";
            this.lblCurrentExposureTTC.Tooltip = null;
            this.lblCurrentExposureTTC.UseCompatibleTextRendering = true;
            // 
            // ddcCurrentExposureTTC
            // 
            this.ddcCurrentExposureTTC.AutoSize = true;
            this.ddcCurrentExposureTTC.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcCurrentExposureTTC.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcCurrentExposureTTC.DigitText = "0000";
            this.ddcCurrentExposureTTC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcCurrentExposureTTC.ForeColor = System.Drawing.Color.Gainsboro;
            this.ddcCurrentExposureTTC.Location = new System.Drawing.Point(939, 301);
            this.ddcCurrentExposureTTC.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcCurrentExposureTTC.Name = "ddcCurrentExposureTTC";
            this.ddcCurrentExposureTTC.Size = new System.Drawing.Size(40, 15);
            this.ddcCurrentExposureTTC.TabIndex = 181;
            // 
            // pcbOpenSettings
            // 
            this.pcbOpenSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbOpenSettings.BackgroundImage = global::FAST.Properties.Resources.Actions_configure_icon;
            this.pcbOpenSettings.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbOpenSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbOpenSettings.Location = new System.Drawing.Point(913, 8);
            this.pcbOpenSettings.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbOpenSettings.Name = "pcbOpenSettings";
            this.pcbOpenSettings.SilentClick = false;
            this.pcbOpenSettings.Size = new System.Drawing.Size(14, 14);
            this.pcbOpenSettings.TabIndex = 184;
            this.pcbOpenSettings.TabStop = false;
            this.pcbOpenSettings.Tooltip = "Settings (CTRL+SHIFT+S)";
            this.pcbOpenSettings.Click += new System.EventHandler(this.PcbOpenSettings_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.lblTitle.ForeColor = System.Drawing.Color.Gainsboro;
            this.lblTitle.Location = new System.Drawing.Point(60, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.SilentOnDoubleClick = true;
            this.lblTitle.Size = new System.Drawing.Size(36, 15);
            this.lblTitle.TabIndex = 108;
            this.lblTitle.Text = "FAST";
            this.lblTitle.Tooltip = null;
            this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseDown);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseMove);
            // 
            // lsbRemoteLog
            // 
            this.lsbRemoteLog.BackColor = System.Drawing.Color.Black;
            this.lsbRemoteLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lsbRemoteLog.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lsbRemoteLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lsbRemoteLog.ForeColor = System.Drawing.Color.Moccasin;
            this.lsbRemoteLog.FormattingEnabled = true;
            this.lsbRemoteLog.HorizontalScrollbar = true;
            this.lsbRemoteLog.Location = new System.Drawing.Point(6, 414);
            this.lsbRemoteLog.Name = "lsbRemoteLog";
            this.lsbRemoteLog.ScrollAlwaysVisible = true;
            this.lsbRemoteLog.SilentClick = false;
            this.lsbRemoteLog.Size = new System.Drawing.Size(486, 299);
            this.lsbRemoteLog.TabIndex = 187;
            this.lsbRemoteLog.Tooltip = "Remote main log: double click to switch to the next log";
            this.lsbRemoteLog.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.LsbRemoteLog_DrawItem);
            this.lsbRemoteLog.DoubleClick += new System.EventHandler(this.LsbRemoteLog_DoubleClick);
            // 
            // lsbRemoteAutoguidingLog
            // 
            this.lsbRemoteAutoguidingLog.BackColor = System.Drawing.Color.Black;
            this.lsbRemoteAutoguidingLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lsbRemoteAutoguidingLog.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lsbRemoteAutoguidingLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lsbRemoteAutoguidingLog.ForeColor = System.Drawing.Color.Moccasin;
            this.lsbRemoteAutoguidingLog.FormattingEnabled = true;
            this.lsbRemoteAutoguidingLog.HorizontalScrollbar = true;
            this.lsbRemoteAutoguidingLog.Location = new System.Drawing.Point(6, 414);
            this.lsbRemoteAutoguidingLog.Name = "lsbRemoteAutoguidingLog";
            this.lsbRemoteAutoguidingLog.ScrollAlwaysVisible = true;
            this.lsbRemoteAutoguidingLog.SilentClick = false;
            this.lsbRemoteAutoguidingLog.Size = new System.Drawing.Size(486, 299);
            this.lsbRemoteAutoguidingLog.TabIndex = 193;
            this.lsbRemoteAutoguidingLog.Tooltip = "Remote autoguiding log: double click to switch to the next log";
            this.lsbRemoteAutoguidingLog.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.LsbRemoteAutoguidingLog_DrawItem);
            this.lsbRemoteAutoguidingLog.DoubleClick += new System.EventHandler(this.LsbRemoteAutoguidingLog_DoubleClick);
            // 
            // lblRemoteDECSign
            // 
            this.lblRemoteDECSign.AutoSize = true;
            this.lblRemoteDECSign.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.lblRemoteDECSign.ForeColor = System.Drawing.Color.Bisque;
            this.lblRemoteDECSign.Location = new System.Drawing.Point(141, 39);
            this.lblRemoteDECSign.Name = "lblRemoteDECSign";
            this.lblRemoteDECSign.SilentOnDoubleClick = true;
            this.lblRemoteDECSign.Size = new System.Drawing.Size(22, 20);
            this.lblRemoteDECSign.TabIndex = 196;
            this.lblRemoteDECSign.Text = "N";
            this.lblRemoteDECSign.Tooltip = null;
            // 
            // lblRemoteCurrentDEC
            // 
            this.lblRemoteCurrentDEC.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblRemoteCurrentDEC.ForeColor = System.Drawing.Color.Orange;
            this.lblRemoteCurrentDEC.Location = new System.Drawing.Point(12, 38);
            this.lblRemoteCurrentDEC.Name = "lblRemoteCurrentDEC";
            this.lblRemoteCurrentDEC.SilentOnDoubleClick = true;
            this.lblRemoteCurrentDEC.Size = new System.Drawing.Size(57, 17);
            this.lblRemoteCurrentDEC.TabIndex = 197;
            this.lblRemoteCurrentDEC.Text = "DEC";
            this.lblRemoteCurrentDEC.Tooltip = null;
            this.lblRemoteCurrentDEC.UseCompatibleTextRendering = true;
            // 
            // lblRemoteCurrentRA
            // 
            this.lblRemoteCurrentRA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblRemoteCurrentRA.ForeColor = System.Drawing.Color.Orange;
            this.lblRemoteCurrentRA.Location = new System.Drawing.Point(12, 17);
            this.lblRemoteCurrentRA.Name = "lblRemoteCurrentRA";
            this.lblRemoteCurrentRA.SilentOnDoubleClick = true;
            this.lblRemoteCurrentRA.Size = new System.Drawing.Size(62, 17);
            this.lblRemoteCurrentRA.TabIndex = 194;
            this.lblRemoteCurrentRA.Text = "RA";
            this.lblRemoteCurrentRA.Tooltip = null;
            this.lblRemoteCurrentRA.UseCompatibleTextRendering = true;
            // 
            // ddcRemoteCurrentDEC
            // 
            this.ddcRemoteCurrentDEC.BackColor = System.Drawing.Color.Transparent;
            this.ddcRemoteCurrentDEC.DigitColor = System.Drawing.Color.Bisque;
            this.ddcRemoteCurrentDEC.DigitText = "00:00:00";
            this.ddcRemoteCurrentDEC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ddcRemoteCurrentDEC.ForeColor = System.Drawing.Color.Orange;
            this.ddcRemoteCurrentDEC.Location = new System.Drawing.Point(75, 35);
            this.ddcRemoteCurrentDEC.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcRemoteCurrentDEC.Name = "ddcRemoteCurrentDEC";
            this.ddcRemoteCurrentDEC.Size = new System.Drawing.Size(60, 20);
            this.ddcRemoteCurrentDEC.TabIndex = 198;
            // 
            // ddcRemoteCurrentRA
            // 
            this.ddcRemoteCurrentRA.BackColor = System.Drawing.Color.Transparent;
            this.ddcRemoteCurrentRA.DigitColor = System.Drawing.Color.Bisque;
            this.ddcRemoteCurrentRA.DigitText = "00:00:00";
            this.ddcRemoteCurrentRA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ddcRemoteCurrentRA.ForeColor = System.Drawing.Color.Orange;
            this.ddcRemoteCurrentRA.Location = new System.Drawing.Point(75, 14);
            this.ddcRemoteCurrentRA.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcRemoteCurrentRA.Name = "ddcRemoteCurrentRA";
            this.ddcRemoteCurrentRA.Size = new System.Drawing.Size(60, 20);
            this.ddcRemoteCurrentRA.TabIndex = 195;
            // 
            // grbRemoteData
            // 
            this.grbRemoteData.AllowChangeBorderColor = false;
            this.grbRemoteData.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(57)))), ((int)(((byte)(57)))));
            this.grbRemoteData.BorderColor = System.Drawing.Color.Black;
            this.grbRemoteData.Controls.Add(this.lblRemoteExternalTemperatureUOM);
            this.grbRemoteData.Controls.Add(this.lblRemoteExternalTemperatureValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteExternalTemperature);
            this.grbRemoteData.Controls.Add(this.lblRemotePierSideValue);
            this.grbRemoteData.Controls.Add(this.lblRemotePierSide);
            this.grbRemoteData.Controls.Add(this.lblRemoteFilterValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteFilter);
            this.grbRemoteData.Controls.Add(this.lblRemoteTrackingValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteTracking);
            this.grbRemoteData.Controls.Add(this.lblRemoteCameraTemperatureUOM);
            this.grbRemoteData.Controls.Add(this.btnRemoteAlwaysOnTop);
            this.grbRemoteData.Controls.Add(this.lblRemoteRemainingImagesValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteRemainingImages);
            this.grbRemoteData.Controls.Add(this.lblRemoteGuideStar);
            this.grbRemoteData.Controls.Add(this.pcbRemoteGuidingStar);
            this.grbRemoteData.Controls.Add(this.lblRemoteGuideStarFluxValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteGuideStarFlux);
            this.grbRemoteData.Controls.Add(this.btnShowOnlyRemoteData);
            this.grbRemoteData.Controls.Add(this.btnRemoteAbort);
            this.grbRemoteData.Controls.Add(this.btnRemoteFASTAutoguidindStart);
            this.grbRemoteData.Controls.Add(this.btnRemoteFASTAutoguidingCalibration);
            this.grbRemoteData.Controls.Add(this.txtRemoteCoolerTargetTemperture);
            this.grbRemoteData.Controls.Add(this.btnRemoteCooling);
            this.grbRemoteData.Controls.Add(this.pcbRemotePark);
            this.grbRemoteData.Controls.Add(this.btnRemoteExecuteSession);
            this.grbRemoteData.Controls.Add(this.btnRemoteWarmup);
            this.grbRemoteData.Controls.Add(this.btnRemoteOpenSession);
            this.grbRemoteData.Controls.Add(this.txtRemoteSessionName);
            this.grbRemoteData.Controls.Add(this.txtRemoteSessionPath);
            this.grbRemoteData.Controls.Add(this.lblRemoteSessionStatus);
            this.grbRemoteData.Controls.Add(this.lblRemoteCurrentExpoureValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteCurrentExpoure);
            this.grbRemoteData.Controls.Add(this.lblRemoteLASTFWHMValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteLASTFWHM);
            this.grbRemoteData.Controls.Add(this.lblRemoteCameraCoolerUsageValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteCameraTemperatureValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteDECRMSValue);
            this.grbRemoteData.Controls.Add(this.lblRemoteRARMSValue);
        }
    }
}
