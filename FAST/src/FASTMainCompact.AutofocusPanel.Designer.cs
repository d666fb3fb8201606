using ASCOM.DeviceInterface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Ends form layout and control init, so it must run last.
        /// </summary>
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FAST.FASTMainCompact));
            // 
            // pcbSessionRealTimeFOVZoomOut
            // 
            this.pcbSessionRealTimeFOVZoomOut.Location = new System.Drawing.Point(850, 267);
            this.pcbSessionRealTimeFOVZoomOut.Name = "pcbSessionRealTimeFOVZoomOut";
            this.pcbSessionRealTimeFOVZoomOut.SilentClick = false;
            this.pcbSessionRealTimeFOVZoomOut.Size = new System.Drawing.Size(18, 18);
            this.pcbSessionRealTimeFOVZoomOut.TabIndex = 259;
            this.pcbSessionRealTimeFOVZoomOut.TabStop = false;
            this.pcbSessionRealTimeFOVZoomOut.Tooltip = "Remove actions";
            this.pcbSessionRealTimeFOVZoomOut.Click += new System.EventHandler(this.PcbSessionRealTimeFOVZoomOut_Click);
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
            this.lsbFASTAutoGuidingLog.Location = new System.Drawing.Point(6, 369);
            this.lsbFASTAutoGuidingLog.Name = "lsbFASTAutoGuidingLog";
            this.lsbFASTAutoGuidingLog.Size = new System.Drawing.Size(349, 106);
            this.lsbFASTAutoGuidingLog.TabIndex = 260;
            this.lsbFASTAutoGuidingLog.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.LsbFASTAutoGuidingLog_DrawItem);
            // 
            // grbAutofocus
            // 
            this.grbAutofocus.AllowChangeBorderColor = true;
            this.grbAutofocus.BorderColor = System.Drawing.Color.Gray;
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
            this.grbAutofocus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.grbAutofocus.ForeColor = System.Drawing.Color.Moccasin;
            this.grbAutofocus.Location = new System.Drawing.Point(509, 315);
            this.grbAutofocus.Name = "grbAutofocus";
            this.grbAutofocus.SilentClick = false;
            this.grbAutofocus.Size = new System.Drawing.Size(365, 160);
            this.grbAutofocus.TabIndex = 261;
            this.grbAutofocus.TabStop = false;
            this.grbAutofocus.Text = "AutoFocus";
            this.grbAutofocus.Tooltip = null;
            // 
            // lblLastAutofocusHFDValue
            // 
            this.lblLastAutofocusHFDValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.lblLastAutofocusHFDValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblLastAutofocusHFDValue.ForeColor = System.Drawing.Color.Moccasin;
            this.lblLastAutofocusHFDValue.Location = new System.Drawing.Point(280, 97);
            this.lblLastAutofocusHFDValue.Name = "lblLastAutofocusHFDValue";
            this.lblLastAutofocusHFDValue.SilentOnClick = false;
            this.lblLastAutofocusHFDValue.SilentOnDoubleClick = true;
            this.lblLastAutofocusHFDValue.Size = new System.Drawing.Size(78, 16);
            this.lblLastAutofocusHFDValue.TabIndex = 272;
            this.lblLastAutofocusHFDValue.Text = "0";
            this.lblLastAutofocusHFDValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblLastAutofocusHFDValue.Tooltip = null;
            // 
            // lblLastAutofocusHFD
            // 
            this.lblLastAutofocusHFD.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.lblLastAutofocusHFD.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblLastAutofocusHFD.ForeColor = System.Drawing.Color.Moccasin;
            this.lblLastAutofocusHFD.Location = new System.Drawing.Point(197, 97);
            this.lblLastAutofocusHFD.Name = "lblLastAutofocusHFD";
            this.lblLastAutofocusHFD.SilentOnClick = false;
            this.lblLastAutofocusHFD.SilentOnDoubleClick = true;
            this.lblLastAutofocusHFD.Size = new System.Drawing.Size(89, 17);
            this.lblLastAutofocusHFD.TabIndex = 271;
            this.lblLastAutofocusHFD.Text = "LAST AF HFD:";
            this.lblLastAutofocusHFD.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLastAutofocusHFD.Tooltip = "Last image FWHM ";
            this.lblLastAutofocusHFD.UseCompatibleTextRendering = true;
            // 
            // lblFocuserType
            // 
            this.lblFocuserType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.lblFocuserType.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblFocuserType.ForeColor = System.Drawing.Color.Moccasin;
            this.lblFocuserType.Location = new System.Drawing.Point(197, 113);
            this.lblFocuserType.Name = "lblFocuserType";
            this.lblFocuserType.SilentOnClick = false;
            this.lblFocuserType.SilentOnDoubleClick = true;
            this.lblFocuserType.Size = new System.Drawing.Size(156, 17);
            this.lblFocuserType.TabIndex = 203;
            this.lblFocuserType.Text = "FOCUSER TYPE: N/A";
            this.lblFocuserType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFocuserType.Tooltip = "Focuser type: absolute or relative";
            this.lblFocuserType.UseCompatibleTextRendering = true;
            // 
            // pcbMoveInsideDefocusArea
            // 
            this.pcbMoveInsideDefocusArea.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pcbMoveInsideDefocusArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbMoveInsideDefocusArea.BackgroundImage = global::FAST.Properties.Resources.lightning_go;
            this.pcbMoveInsideDefocusArea.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbMoveInsideDefocusArea.Enabled = false;
            this.pcbMoveInsideDefocusArea.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbMoveInsideDefocusArea.Location = new System.Drawing.Point(318, 133);
            this.pcbMoveInsideDefocusArea.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbMoveInsideDefocusArea.Name = "pcbMoveInsideDefocusArea";
            this.pcbMoveInsideDefocusArea.SilentClick = false;
            this.pcbMoveInsideDefocusArea.Size = new System.Drawing.Size(18, 18);
            this.pcbMoveInsideDefocusArea.TabIndex = 165;
            this.pcbMoveInsideDefocusArea.TabStop = false;
            this.pcbMoveInsideDefocusArea.Tooltip = "Move Inside Defocus Area";
            this.pcbMoveInsideDefocusArea.Click += new System.EventHandler(this.PcbMoveInsideDefocusArea_Click);
            // 
            // pcbAutoFindFocusStar
            // 
            this.pcbAutoFindFocusStar.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pcbAutoFindFocusStar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbAutoFindFocusStar.BackgroundImage = global::FAST.Properties.Resources.wand;
            this.pcbAutoFindFocusStar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbAutoFindFocusStar.Enabled = false;
            this.pcbAutoFindFocusStar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbAutoFindFocusStar.Location = new System.Drawing.Point(299, 133);
            this.pcbAutoFindFocusStar.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbAutoFindFocusStar.Name = "pcbAutoFindFocusStar";
            this.pcbAutoFindFocusStar.SilentClick = false;
            this.pcbAutoFindFocusStar.Size = new System.Drawing.Size(18, 18);
            this.pcbAutoFindFocusStar.TabIndex = 164;
            this.pcbAutoFindFocusStar.TabStop = false;
            this.pcbAutoFindFocusStar.Tooltip = "Automatic focus star detection";
            this.pcbAutoFindFocusStar.Click += new System.EventHandler(this.PcbAutoFindFocusStar_Click);
            // 
            // pcbStopAutofocus
            // 
            this.pcbStopAutofocus.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pcbStopAutofocus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbStopAutofocus.BackgroundImage = global::FAST.Properties.Resources.cross;
            this.pcbStopAutofocus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbStopAutofocus.Enabled = false;
            this.pcbStopAutofocus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbStopAutofocus.Location = new System.Drawing.Point(337, 133);
            this.pcbStopAutofocus.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbStopAutofocus.Name = "pcbStopAutofocus";
            this.pcbStopAutofocus.SilentClick = false;
            this.pcbStopAutofocus.Size = new System.Drawing.Size(18, 18);
            this.pcbStopAutofocus.TabIndex = 71;
            this.pcbStopAutofocus.TabStop = false;
            this.pcbStopAutofocus.Tooltip = "Stop focus routines";
            this.pcbStopAutofocus.Click += new System.EventHandler(this.PcbStopAutofocus_Click);
            // 
            // pcbStarProfile
            // 
            this.pcbStarProfile.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pcbStarProfile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbStarProfile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbStarProfile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbStarProfile.Location = new System.Drawing.Point(199, 20);
            this.pcbStarProfile.Name = "pcbStarProfile";
            this.pcbStarProfile.SilentClick = true;
            this.pcbStarProfile.Size = new System.Drawing.Size(77, 77);
            this.pcbStarProfile.TabIndex = 162;
            this.pcbStarProfile.TabStop = false;
            this.pcbStarProfile.Tooltip = null;
            this.pcbStarProfile.Paint += new System.Windows.Forms.PaintEventHandler(this.PcbStarProfile_Paint);
            // 
            // pcbFocuseStar
            // 
            this.pcbFocuseStar.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pcbFocuseStar.BackColor = System.Drawing.Color.Black;
            this.pcbFocuseStar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbFocuseStar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbFocuseStar.Location = new System.Drawing.Point(280, 20);
            this.pcbFocuseStar.Name = "pcbFocuseStar";
            this.pcbFocuseStar.SilentClick = true;
            this.pcbFocuseStar.Size = new System.Drawing.Size(77, 77);
            this.pcbFocuseStar.TabIndex = 156;
            this.pcbFocuseStar.TabStop = false;
            this.pcbFocuseStar.Tooltip = null;
            this.pcbFocuseStar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pcbFocuseStar_MouseDown);
            // 
            // txtManualMoveStep
            // 
            this.txtManualMoveStep.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtManualMoveStep.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.txtManualMoveStep.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtManualMoveStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtManualMoveStep.ForeColor = System.Drawing.Color.Moccasin;
            this.txtManualMoveStep.Location = new System.Drawing.Point(222, 134);
            this.txtManualMoveStep.Name = "txtManualMoveStep";
            this.txtManualMoveStep.Size = new System.Drawing.Size(41, 19);
            this.txtManualMoveStep.TabIndex = 143;
            this.txtManualMoveStep.Text = "250";
            this.txtManualMoveStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtManualMoveStep.Tooltip = "Manual focuser move steps  ";
            this.txtManualMoveStep.TextChanged += new System.EventHandler(this.txtManualMoveStep_TextChanged);
            this.txtManualMoveStep.Validated += new System.EventHandler(this.TxtManualMoveStep_Validated);
            // 
            // btnMoveRight
            // 
            this.btnMoveRight.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnMoveRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnMoveRight.BackgroundImage = global::FAST.Properties.Resources.Right;
            this.btnMoveRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnMoveRight.Font = new System.Drawing.Font("Arial", 6.25F);
            this.btnMoveRight.ForeColor = System.Drawing.Color.Black;
            this.btnMoveRight.Location = new System.Drawing.Point(269, 135);
            this.btnMoveRight.Name = "btnMoveRight";
            this.btnMoveRight.SilentClick = false;
            this.btnMoveRight.Size = new System.Drawing.Size(15, 15);
            this.btnMoveRight.TabIndex = 142;
            this.btnMoveRight.TabStop = false;
            this.btnMoveRight.Text = ">";
            this.btnMoveRight.Tooltip = "Move Focuser";
            this.btnMoveRight.Click += new System.EventHandler(this.BtnMoveRight_Click);
            // 
            // btnMoveLeft
            // 
            this.btnMoveLeft.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnMoveLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnMoveLeft.BackgroundImage = global::FAST.Properties.Resources.Left;
            this.btnMoveLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnMoveLeft.Font = new System.Drawing.Font("Arial", 6.25F);
            this.btnMoveLeft.ForeColor = System.Drawing.Color.Black;
            this.btnMoveLeft.Location = new System.Drawing.Point(200, 135);
            this.btnMoveLeft.Name = "btnMoveLeft";
            this.btnMoveLeft.SilentClick = false;
            this.btnMoveLeft.Size = new System.Drawing.Size(15, 15);
            this.btnMoveLeft.TabIndex = 141;
            this.btnMoveLeft.TabStop = false;
            this.btnMoveLeft.Text = "<";
            this.btnMoveLeft.Tooltip = "Move Focuser";
            this.btnMoveLeft.Click += new System.EventHandler(this.BtnMoveLeft_Click);
            // 
            // pcbVCurve
            // 
            this.pcbVCurve.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pcbVCurve.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbVCurve.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbVCurve.Location = new System.Drawing.Point(8, 20);
            this.pcbVCurve.Name = "pcbVCurve";
            this.pcbVCurve.SilentClick = true;
            this.pcbVCurve.Size = new System.Drawing.Size(185, 131);
            this.pcbVCurve.TabIndex = 116;
            this.pcbVCurve.TabStop = false;
            this.pcbVCurve.Tooltip = null;
            this.pcbVCurve.Paint += new System.Windows.Forms.PaintEventHandler(this.PcbVCurve_Paint);
            // 
            // fastpsPictureBox5
            // 
            this.fastpsPictureBox5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.fastpsPictureBox5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.fastpsPictureBox5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fastpsPictureBox5.Location = new System.Drawing.Point(361, 255);
            this.fastpsPictureBox5.Name = "fastpsPictureBox5";
            this.fastpsPictureBox5.SilentClick = true;
            this.fastpsPictureBox5.Size = new System.Drawing.Size(141, 100);
            this.fastpsPictureBox5.TabIndex = 286;
            this.fastpsPictureBox5.TabStop = false;
            this.fastpsPictureBox5.Tooltip = null;
            // 
            // lblRMSRA
            // 
            this.lblRMSRA.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblRMSRA.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSRA.ForeColor = System.Drawing.Color.Orange;
            this.lblRMSRA.Location = new System.Drawing.Point(369, 259);
            this.lblRMSRA.Name = "lblRMSRA";
            this.lblRMSRA.SilentOnClick = false;
            this.lblRMSRA.SilentOnDoubleClick = true;
            this.lblRMSRA.Size = new System.Drawing.Size(123, 17);
            this.lblRMSRA.TabIndex = 284;
            this.lblRMSRA.Text = "RMS RA (px)";
            this.lblRMSRA.Tooltip = null;
            this.lblRMSRA.UseCompatibleTextRendering = true;
            // 
            // lblRMSDEC
            // 
            this.lblRMSDEC.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblRMSDEC.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSDEC.ForeColor = System.Drawing.Color.Orange;
            this.lblRMSDEC.Location = new System.Drawing.Point(369, 277);
            this.lblRMSDEC.Name = "lblRMSDEC";
            this.lblRMSDEC.SilentOnClick = false;
            this.lblRMSDEC.SilentOnDoubleClick = true;
            this.lblRMSDEC.Size = new System.Drawing.Size(120, 17);
            this.lblRMSDEC.TabIndex = 285;
            this.lblRMSDEC.Text = "RMS DEC (px)";
            this.lblRMSDEC.Tooltip = null;
            this.lblRMSDEC.UseCompatibleTextRendering = true;
            // 
            // lblRMSRAValue
            // 
            this.lblRMSRAValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblRMSRAValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSRAValue.ForeColor = System.Drawing.Color.Orange;
            this.lblRMSRAValue.Location = new System.Drawing.Point(439, 256);
            this.lblRMSRAValue.Name = "lblRMSRAValue";
            this.lblRMSRAValue.SilentOnClick = false;
            this.lblRMSRAValue.SilentOnDoubleClick = true;
            this.lblRMSRAValue.Size = new System.Drawing.Size(51, 17);
            this.lblRMSRAValue.TabIndex = 287;
            this.lblRMSRAValue.Text = "0";
            this.lblRMSRAValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblRMSRAValue.Tooltip = null;
            // 
            // lblRMSDECValue
            // 
            this.lblRMSDECValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblRMSDECValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSDECValue.ForeColor = System.Drawing.Color.Orange;
            this.lblRMSDECValue.Location = new System.Drawing.Point(439, 274);
            this.lblRMSDECValue.Name = "lblRMSDECValue";
            this.lblRMSDECValue.SilentOnClick = false;
            this.lblRMSDECValue.SilentOnDoubleClick = true;
            this.lblRMSDECValue.Size = new System.Drawing.Size(51, 17);
            this.lblRMSDECValue.TabIndex = 288;
            this.lblRMSDECValue.Text = "0";
            this.lblRMSDECValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblRMSDECValue.Tooltip = null;
            // 
            // lblGuideStarFlux
            // 
            this.lblGuideStarFlux.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblGuideStarFlux.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblGuideStarFlux.ForeColor = System.Drawing.Color.Green;
            this.lblGuideStarFlux.Location = new System.Drawing.Point(369, 295);
            this.lblGuideStarFlux.Name = "lblGuideStarFlux";
            this.lblGuideStarFlux.SilentOnClick = false;
            this.lblGuideStarFlux.SilentOnDoubleClick = true;
            this.lblGuideStarFlux.Size = new System.Drawing.Size(120, 17);
            this.lblGuideStarFlux.TabIndex = 289;
            this.lblGuideStarFlux.Text = "FLUX";
            this.lblGuideStarFlux.Tooltip = "Guide star flux";
            this.lblGuideStarFlux.UseCompatibleTextRendering = true;
            // 
            // lblGuideStarFluxValue
            // 
            this.lblGuideStarFluxValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblGuideStarFluxValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblGuideStarFluxValue.ForeColor = System.Drawing.Color.Green;
            this.lblGuideStarFluxValue.Location = new System.Drawing.Point(425, 292);
            this.lblGuideStarFluxValue.Name = "lblGuideStarFluxValue";
            this.lblGuideStarFluxValue.SilentOnClick = false;
            this.lblGuideStarFluxValue.SilentOnDoubleClick = true;
            this.lblGuideStarFluxValue.Size = new System.Drawing.Size(65, 17);
            this.lblGuideStarFluxValue.TabIndex = 290;
            this.lblGuideStarFluxValue.Text = "0";
            this.lblGuideStarFluxValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblGuideStarFluxValue.Tooltip = null;
            // 
            // lblExternalTemperature
            // 
            this.lblExternalTemperature.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblExternalTemperature.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblExternalTemperature.ForeColor = System.Drawing.Color.Moccasin;
            this.lblExternalTemperature.Location = new System.Drawing.Point(369, 314);
            this.lblExternalTemperature.Name = "lblExternalTemperature";
            this.lblExternalTemperature.SilentOnClick = false;
            this.lblExternalTemperature.SilentOnDoubleClick = true;
            this.lblExternalTemperature.Size = new System.Drawing.Size(65, 17);
            this.lblExternalTemperature.TabIndex = 318;
            this.lblExternalTemperature.Text = "EXT. TEMP.";
            this.lblExternalTemperature.Tooltip = "External temperature";
            this.lblExternalTemperature.UseCompatibleTextRendering = true;
            // 
            // lblFocuserCurrentPosition
            // 
            this.lblFocuserCurrentPosition.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblFocuserCurrentPosition.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            this.lblFocuserCurrentPosition.ForeColor = System.Drawing.Color.Moccasin;
            this.lblFocuserCurrentPosition.Location = new System.Drawing.Point(369, 335);
            this.lblFocuserCurrentPosition.Name = "lblFocuserCurrentPosition";
            this.lblFocuserCurrentPosition.SilentOnClick = false;
            this.lblFocuserCurrentPosition.SilentOnDoubleClick = true;
            this.lblFocuserCurrentPosition.Size = new System.Drawing.Size(74, 17);
            this.lblFocuserCurrentPosition.TabIndex = 316;
            this.lblFocuserCurrentPosition.Text = "FOC. POS.";
            this.lblFocuserCurrentPosition.Tooltip = "Current focuser position";
            this.lblFocuserCurrentPosition.UseCompatibleTextRendering = true;
            // 
            // txtFocuserCurrentPosition
            // 
            this.txtFocuserCurrentPosition.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.txtFocuserCurrentPosition.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.txtFocuserCurrentPosition.ForeColor = System.Drawing.Color.Moccasin;
            this.txtFocuserCurrentPosition.Location = new System.Drawing.Point(428, 335);
            this.txtFocuserCurrentPosition.Name = "txtFocuserCurrentPosition";
            this.txtFocuserCurrentPosition.SilentOnClick = false;
            this.txtFocuserCurrentPosition.SilentOnDoubleClick = true;
            this.txtFocuserCurrentPosition.Size = new System.Drawing.Size(63, 16);
            this.txtFocuserCurrentPosition.TabIndex = 317;
            this.txtFocuserCurrentPosition.Text = "0";
            this.txtFocuserCurrentPosition.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.txtFocuserCurrentPosition.Tooltip = null;
            this.txtFocuserCurrentPosition.UseCompatibleTextRendering = true;
            // 
            // lblExtDegreeSign
            // 
            this.lblExtDegreeSign.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblExtDegreeSign.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.lblExtDegreeSign.ForeColor = System.Drawing.Color.Moccasin;
            this.lblExtDegreeSign.Location = new System.Drawing.Point(473, 313);
            this.lblExtDegreeSign.Name = "lblExtDegreeSign";
            this.lblExtDegreeSign.SilentOnClick = false;
            this.lblExtDegreeSign.SilentOnDoubleClick = true;
            this.lblExtDegreeSign.Size = new System.Drawing.Size(20, 17);
            this.lblExtDegreeSign.TabIndex = 320;
            this.lblExtDegreeSign.Text = "°C";
            this.lblExtDegreeSign.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblExtDegreeSign.Tooltip = null;
            // 
            // lblExtTemperatureSign
            // 
            this.lblExtTemperatureSign.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblExtTemperatureSign.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExtTemperatureSign.ForeColor = System.Drawing.Color.Moccasin;
            this.lblExtTemperatureSign.Location = new System.Drawing.Point(429, 312);
            this.lblExtTemperatureSign.Name = "lblExtTemperatureSign";
            this.lblExtTemperatureSign.SilentOnClick = false;
            this.lblExtTemperatureSign.SilentOnDoubleClick = true;
            this.lblExtTemperatureSign.Size = new System.Drawing.Size(15, 19);
            this.lblExtTemperatureSign.TabIndex = 321;
            this.lblExtTemperatureSign.Text = "+";
            this.lblExtTemperatureSign.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblExtTemperatureSign.Tooltip = null;
            this.lblExtTemperatureSign.UseCompatibleTextRendering = true;
            // 
            // ddcExtTemperature
            // 
            this.ddcExtTemperature.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.ddcExtTemperature.DigitColor = System.Drawing.Color.Moccasin;
            this.ddcExtTemperature.DigitText = "00.0";
            this.ddcExtTemperature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddcExtTemperature.ForeColor = System.Drawing.Color.Moccasin;
            this.ddcExtTemperature.Location = new System.Drawing.Point(444, 313);
            this.ddcExtTemperature.Margin = new System.Windows.Forms.Padding(4);
            this.ddcExtTemperature.Name = "ddcExtTemperature";
            this.ddcExtTemperature.Size = new System.Drawing.Size(26, 16);
            this.ddcExtTemperature.TabIndex = 319;
            // 
            // pcbSessionGeneralData
            // 
            this.pcbSessionGeneralData.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.pcbSessionGeneralData.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSessionGeneralData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbSessionGeneralData.Location = new System.Drawing.Point(361, 360);
            this.pcbSessionGeneralData.Name = "pcbSessionGeneralData";
            this.pcbSessionGeneralData.SilentClick = true;
            this.pcbSessionGeneralData.Size = new System.Drawing.Size(141, 115);
            this.pcbSessionGeneralData.TabIndex = 322;
            this.pcbSessionGeneralData.TabStop = false;
            this.pcbSessionGeneralData.Tooltip = null;
            // 
            // lblCurrentExposureTTC
            // 
            this.lblCurrentExposureTTC.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblCurrentExposureTTC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblCurrentExposureTTC.ForeColor = System.Drawing.Color.Moccasin;
            this.lblCurrentExposureTTC.Location = new System.Drawing.Point(364, 387);
            this.lblCurrentExposureTTC.Name = "lblCurrentExposureTTC";
            this.lblCurrentExposureTTC.SilentOnClick = false;
            this.lblCurrentExposureTTC.SilentOnDoubleClick = true;
            this.lblCurrentExposureTTC.Size = new System.Drawing.Size(86, 18);
            this.lblCurrentExposureTTC.TabIndex = 328;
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
            this.ddcCurrentExposureTTC.Location = new System.Drawing.Point(457, 383);
            this.ddcCurrentExposureTTC.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcCurrentExposureTTC.Name = "ddcCurrentExposureTTC";
            this.ddcCurrentExposureTTC.Size = new System.Drawing.Size(40, 15);
            this.ddcCurrentExposureTTC.TabIndex = 327;
            // 
            // lblTotaImageCounter
            // 
            this.lblTotaImageCounter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblTotaImageCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblTotaImageCounter.ForeColor = System.Drawing.Color.Moccasin;
            this.lblTotaImageCounter.Location = new System.Drawing.Point(364, 404);
            this.lblTotaImageCounter.Name = "lblTotaImageCounter";
            this.lblTotaImageCounter.SilentOnClick = false;
            this.lblTotaImageCounter.SilentOnDoubleClick = true;
            this.lblTotaImageCounter.Size = new System.Drawing.Size(85, 15);
            this.lblTotaImageCounter.TabIndex = 326;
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
            this.ddcTotalImageCounter.Location = new System.Drawing.Point(468, 400);
            this.ddcTotalImageCounter.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddcTotalImageCounter.Name = "ddcTotalImageCounter";
            this.ddcTotalImageCounter.Size = new System.Drawing.Size(28, 15);
            this.ddcTotalImageCounter.TabIndex = 325;
            // 
            // lblImageCounter
            // 
            this.lblImageCounter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblImageCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblImageCounter.ForeColor = System.Drawing.Color.Moccasin;
            this.lblImageCounter.Location = new System.Drawing.Point(364, 421);
            this.lblImageCounter.Name = "lblImageCounter";
            this.lblImageCounter.SilentOnClick = false;
            this.lblImageCounter.SilentOnDoubleClick = true;
            this.lblImageCounter.Size = new System.Drawing.Size(85, 17);
            this.lblImageCounter.TabIndex = 324;
            this.lblImageCounter.Text = "ACT. IMAGES";
            this.lblImageCounter.Tooltip = null;
            this.lblImageCounter.UseCompatibleTextRendering = true;
            // 
            // bpbCurrentExposure
            // 
            this.bpbCurrentExposure.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.bpbCurrentExposure.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.bpbCurrentExposure.ForeColor = System.Drawing.Color.ForestGreen;
            this.bpbCurrentExposure.Location = new System.Drawing.Point(365, 365);
            this.bpbCurrentExposure.Name = "bpbCurrentExposure";
            this.bpbCurrentExposure.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.bpbCurrentExposure.Size = new System.Drawing.Size(133, 15);
            this.bpbCurrentExposure.TabIndex = 329;
            this.bpbCurrentExposure.Text = "basicProgressBar1";
            this.bpbCurrentExposure.TextColor = System.Drawing.Color.White;
            this.bpbCurrentExposure.Value = 0;
            // 
            // lblCurrentFilter
            // 
            this.lblCurrentFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblCurrentFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblCurrentFilter.ForeColor = System.Drawing.Color.Red;
            this.lblCurrentFilter.Location = new System.Drawing.Point(364, 438);
            this.lblCurrentFilter.Name = "lblCurrentFilter";
            this.lblCurrentFilter.SilentOnClick = false;
            this.lblCurrentFilter.SilentOnDoubleClick = true;
            this.lblCurrentFilter.Size = new System.Drawing.Size(112, 17);
            this.lblCurrentFilter.TabIndex = 330;
            this.lblCurrentFilter.Text = "N/A";
            this.lblCurrentFilter.Tooltip = "Current exposure filter";
            this.lblCurrentFilter.UseCompatibleTextRendering = true;
            // 
            // lblLastFWHM
            // 
            this.lblLastFWHM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblLastFWHM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblLastFWHM.ForeColor = System.Drawing.Color.Moccasin;
            this.lblLastFWHM.Location = new System.Drawing.Point(364, 455);
            this.lblLastFWHM.Name = "lblLastFWHM";
            this.lblLastFWHM.SilentOnClick = false;
            this.lblLastFWHM.SilentOnDoubleClick = true;
            this.lblLastFWHM.Size = new System.Drawing.Size(85, 17);
            this.lblLastFWHM.TabIndex = 331;
            this.lblLastFWHM.Text = "LAST FWHM";
            this.lblLastFWHM.Tooltip = "Last image FWHM ";
            this.lblLastFWHM.UseCompatibleTextRendering = true;
            // 
            // lblLastFWHMValue
            // 
            this.lblLastFWHMValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(22)))), ((int)(((byte)(22)))));
            this.lblLastFWHMValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.lblLastFWHMValue.ForeColor = System.Drawing.Color.Moccasin;
            this.lblLastFWHMValue.Location = new System.Drawing.Point(448, 450);
            this.lblLastFWHMValue.Name = "lblLastFWHMValue";
            this.lblLastFWHMValue.SilentOnClick = false;
            this.lblLastFWHMValue.SilentOnDoubleClick = true;
            this.lblLastFWHMValue.Size = new System.Drawing.Size(50, 17);
            this.lblLastFWHMValue.TabIndex = 332;
            this.lblLastFWHMValue.Text = "0";
            this.lblLastFWHMValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblLastFWHMValue.Tooltip = null;
            // 
            // pnlSession
            // 
            this.pnlSession.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSession.Controls.Add(this.lblLastFWHMValue);
            this.pnlSession.Controls.Add(this.lblLastFWHM);
            this.pnlSession.Controls.Add(this.lblCurrentFilter);
            this.pnlSession.Controls.Add(this.bpbCurrentExposure);
            this.pnlSession.Controls.Add(this.ddcImageCounter);
            this.pnlSession.Controls.Add(this.lblImageCounter);
            this.pnlSession.Controls.Add(this.ddcTotalImageCounter);
            this.pnlSession.Controls.Add(this.lblTotaImageCounter);
            this.pnlSession.Controls.Add(this.ddcCurrentExposureTTC);
            this.pnlSession.Controls.Add(this.lblCurrentExposureTTC);
            this.pnlSession.Controls.Add(this.pcbSessionGeneralData);
            this.pnlSession.Controls.Add(this.ddcExtTemperature);
            this.pnlSession.Controls.Add(this.lblExtTemperatureSign);
            this.pnlSession.Controls.Add(this.lblExtDegreeSign);
            this.pnlSession.Controls.Add(this.txtFocuserCurrentPosition);
            this.pnlSession.Controls.Add(this.lblFocuserCurrentPosition);
            this.pnlSession.Controls.Add(this.lblExternalTemperature);
            this.pnlSession.Controls.Add(this.lblGuideStarFluxValue);
            this.pnlSession.Controls.Add(this.lblGuideStarFlux);
            this.pnlSession.Controls.Add(this.lblRMSDECValue);
            this.pnlSession.Controls.Add(this.lblRMSRAValue);
            this.pnlSession.Controls.Add(this.lblRMSDEC);
            this.pnlSession.Controls.Add(this.lblRMSRA);
            this.pnlSession.Controls.Add(this.fastpsPictureBox5);
            this.pnlSession.Controls.Add(this.grbAutofocus);
            this.pnlSession.Controls.Add(this.lsbFASTAutoGuidingLog);
            this.pnlSession.Controls.Add(this.pcbSessionRealTimeFOVZoomOut);
            this.pnlSession.Controls.Add(this.pcbSessionRealTimeFOVZoomIn);
            this.pnlSession.Controls.Add(this.bpbRealTimeFOV);
            this.pnlSession.Controls.Add(this.pcbShowSolvedImage);
            this.pnlSession.Controls.Add(this.pcbShowFWHMGraph);
            this.pnlSession.Controls.Add(this.lblPierSideNew);
            this.pnlSession.Controls.Add(this.lblNoRealTimeFOVAvailable);
            this.pnlSession.Controls.Add(this.lblSessionRealTimeFOV);
            this.pnlSession.Controls.Add(this.pcbSessionRealTimeFOV);
            this.pnlSession.Controls.Add(this.pcbActivatePHD2Graph);
            this.pnlSession.Controls.Add(this.pcbGGYScaleZoomOut);
            this.pnlSession.Controls.Add(this.pcbGGYScaleZoomIn);
            this.pnlSession.Controls.Add(this.pcbGuideGraph);
            this.pnlSession.Controls.Add(this.lblKernelSize);
            this.pnlSession.Controls.Add(this.grbSession);
            this.pnlSession.Location = new System.Drawing.Point(117, 0);
            this.pnlSession.Name = "pnlSession";
            this.pnlSession.Size = new System.Drawing.Size(882, 485);
            this.pnlSession.TabIndex = 321;
            this.pnlSession.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlSession_MouseDown);
            // 
            // FASTMainCompact
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.ClientSize = new System.Drawing.Size(1000, 485);
            this.Controls.Add(this.pnlMainMenu);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlSession);
            this.Font = new System.Drawing.Font("Century Gothic", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "FASTMainCompact";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FASTFWHMGraph";
            this.Load += new System.EventHandler(this.FASTMain_Load);
            this.Shown += new System.EventHandler(this.FASTMain_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FASTMainCompact_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FASTMainCompact_DragEnter);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FASTMain_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FASTMainCompact_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FASTMainCompact_MouseDown);
            this.Move += new System.EventHandler(this.FASTMain_Move);
            this.cmsChangeLogDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).EndInit();
            this.pnlMainMenu.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.grbRunningThreads.ResumeLayout(false);
            this.grbRunningThreads.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFASTAutoGuiding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbImageAnalysis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCoolingThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTelegram)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbWarmingThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewingThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCheckPierSideThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbReadTemperatureThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCapturingThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbManualExposureThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCheckForAINetworkStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCheckMeridianFlipThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCheckForHang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbReadGuideStatusThread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbAltitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTrackingStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGuidingStar)).EndInit();
            this.grbDeviceStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbPHD2Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFilterWheelStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFocuserStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbMountStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCameraStatus)).EndInit();
            this.grbCameraControl.ResumeLayout(false);
            this.grbCameraControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStopManualExposure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBinning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOSFrameNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperature)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOSExposure)).EndInit();
            this.grbFocusField.ResumeLayout(false);
            this.grbFocusField.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCatalogueFocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewToFocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnFocusGetFromASCOM)).EndInit();
            this.grbTarget.ResumeLayout(false);
            this.grbTarget.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnTargetGetFromPS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewToTarget)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTargetGetFromASCOM)).EndInit();
            this.grbSession.ResumeLayout(false);
            this.grbSession.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRunActions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbShowCurrentSessionProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnManualFocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAbort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFindInSimbaAndComputeTransitTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFASTExpandedTargetData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSIMBADSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPause)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGuideGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGGYScaleZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGGYScaleZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbActivatePHD2Graph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionRealTimeFOV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbShowFWHMGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbShowSolvedImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionRealTimeFOVZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionRealTimeFOVZoomOut)).EndInit();
            this.grbAutofocus.ResumeLayout(false);
            this.grbAutofocus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbMoveInsideDefocusArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbAutoFindFocusStar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStopAutofocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStarProfile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFocuseStar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMoveRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMoveLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbVCurve)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionGeneralData)).EndInit();
            this.pnlSession.ResumeLayout(false);
            this.pnlSession.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
