using FASTTools;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMain : Form
    {
        private void InitializeComponentPart6()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FASTMain));

            #region Focus Data
            //
            // txtRAFocusSS
            //
            txtRAFocusSS.Leave += new EventHandler(TxtRAFocusSS_Leave);
            //
            // txtRAFocusMM
            //
            this.txtRAFocusMM.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.txtRAFocusMM.BorderStyle = BorderStyle.None;
            this.txtRAFocusMM.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.txtRAFocusMM.ForeColor = Color.Moccasin;
            this.txtRAFocusMM.Location = new Point(65, 12);
            this.txtRAFocusMM.MaxLength = 2;
            this.txtRAFocusMM.Name = "txtRAFocusMM";
            this.txtRAFocusMM.Size = new Size(28, 31);
            this.txtRAFocusMM.TabIndex = 1;
            this.txtRAFocusMM.Text = "00";
            this.txtRAFocusMM.TextAlign = HorizontalAlignment.Center;
            this.txtRAFocusMM.Tooltip = null;
            this.txtRAFocusMM.TextChanged += new System.EventHandler(this.TxtRAFocusMM_TextChanged);
            this.txtRAFocusMM.Enter += new System.EventHandler(this.TxtRAFocusMM_Enter);
            this.txtRAFocusMM.KeyPress += new KeyPressEventHandler(TxtRAFocusMM_KeyPress);
            this.txtRAFocusMM.Leave += new System.EventHandler(this.TxtRAFocusMM_Leave);
            //
            // txtDECFocusDD
            //
            this.txtDECFocusDD.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.txtDECFocusDD.BorderStyle = BorderStyle.None;
            this.txtDECFocusDD.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.txtDECFocusDD.ForeColor = Color.Moccasin;
            this.txtDECFocusDD.Location = new Point(34, 30);
            this.txtDECFocusDD.MaxLength = 2;
            this.txtDECFocusDD.Name = "txtDECFocusDD";
            this.txtDECFocusDD.Size = new Size(28, 31);
            this.txtDECFocusDD.TabIndex = 3;
            this.txtDECFocusDD.Text = "00";
            this.txtDECFocusDD.TextAlign = HorizontalAlignment.Center;
            this.txtDECFocusDD.Tooltip = null;
            this.txtDECFocusDD.TextChanged += new System.EventHandler(this.TxtDECFocusDD_TextChanged);
            this.txtDECFocusDD.Enter += new System.EventHandler(this.TxtDECFocusDD_Enter);
            this.txtDECFocusDD.KeyPress += new KeyPressEventHandler(TxtDECFocusDD_KeyPress);
            this.txtDECFocusDD.Leave += new System.EventHandler(this.TxtDECFocusDD_Leave);
            //
            // txtDECFocusSS
            //
            this.txtDECFocusSS.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.txtDECFocusSS.BorderStyle = BorderStyle.None;
            this.txtDECFocusSS.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.txtDECFocusSS.ForeColor = Color.Moccasin;
            this.txtDECFocusSS.Location = new Point(96, 30);
            this.txtDECFocusSS.MaxLength = 2;
            this.txtDECFocusSS.Name = "txtDECFocusSS";
            this.txtDECFocusSS.Size = new Size(28, 31);
            this.txtDECFocusSS.TabIndex = 5;
            this.txtDECFocusSS.Text = "00";
            this.txtDECFocusSS.TextAlign = HorizontalAlignment.Center;
            this.txtDECFocusSS.Tooltip = null;
            this.txtDECFocusSS.TextChanged += new System.EventHandler(this.TxtDECFocusSS_TextChanged);
            this.txtDECFocusSS.Enter += new System.EventHandler(this.TxtDECFocusSS_Enter);
            this.txtDECFocusSS.KeyPress += new KeyPressEventHandler(TxtDECFocusSS_KeyPress);
            this.txtDECFocusSS.Leave += new System.EventHandler(this.TxtDECFocusSS_Leave);
            //
            // txtDECFocusMM
            //
            this.txtDECFocusMM.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.txtDECFocusMM.BorderStyle = BorderStyle.None;
            this.txtDECFocusMM.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.txtDECFocusMM.ForeColor = Color.Moccasin;
            this.txtDECFocusMM.Location = new Point(65, 30);
            this.txtDECFocusMM.MaxLength = 2;
            this.txtDECFocusMM.Name = "txtDECFocusMM";
            this.txtDECFocusMM.Size = new Size(28, 31);
            this.txtDECFocusMM.TabIndex = 4;
            this.txtDECFocusMM.Text = "00";
            this.txtDECFocusMM.TextAlign = HorizontalAlignment.Center;
            this.txtDECFocusMM.Tooltip = null;
            this.txtDECFocusMM.TextChanged += new System.EventHandler(this.TxtDECFocusMM_TextChanged);
            this.txtDECFocusMM.Enter += new System.EventHandler(this.TxtDECFocusMM_Enter);
            this.txtDECFocusMM.KeyPress += new KeyPressEventHandler(TxtDECFocusMM_KeyPress);
            this.txtDECFocusMM.Leave += new System.EventHandler(this.TxtDECFocusMM_Leave);
            //
            // txtRAFocusDeg
            //
            this.txtRAFocusDeg.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.txtRAFocusDeg.BorderStyle = BorderStyle.None;
            this.txtRAFocusDeg.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.txtRAFocusDeg.ForeColor = Color.Moccasin;
            this.txtRAFocusDeg.Location = new Point(155, 12);
            this.txtRAFocusDeg.Name = "txtRAFocusDeg";
            this.txtRAFocusDeg.ReadOnly = true;
            this.txtRAFocusDeg.Size = new Size(78, 31);
            this.txtRAFocusDeg.TabIndex = 204;
            this.txtRAFocusDeg.Text = "000.000";
            this.txtRAFocusDeg.TextAlign = HorizontalAlignment.Right;
            this.txtRAFocusDeg.Tooltip = null;
            //
            // txtDECFocusDeg
            //
            this.txtDECFocusDeg.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.txtDECFocusDeg.BorderStyle = BorderStyle.None;
            this.txtDECFocusDeg.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.txtDECFocusDeg.ForeColor = Color.Moccasin;
            this.txtDECFocusDeg.Location = new Point(156, 30);
            this.txtDECFocusDeg.Name = "txtDECFocusDeg";
            this.txtDECFocusDeg.ReadOnly = true;
            this.txtDECFocusDeg.Size = new Size(77, 31);
            this.txtDECFocusDeg.TabIndex = 205;
            this.txtDECFocusDeg.Text = "+00.000";
            this.txtDECFocusDeg.TextAlign = HorizontalAlignment.Right;
            this.txtDECFocusDeg.Tooltip = null;
            //
            // txtDECFocusSign
            //
            this.txtDECFocusSign.AutoSize = true;
            this.txtDECFocusSign.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.txtDECFocusSign.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.txtDECFocusSign.ForeColor = Color.Bisque;
            this.txtDECFocusSign.Location = new Point(121, 32);
            this.txtDECFocusSign.Name = "txtDECFocusSign";
            this.txtDECFocusSign.SilentOnDoubleClick = true;
            this.txtDECFocusSign.Size = new Size(22, 20);
            this.txtDECFocusSign.TabIndex = 206;
            this.txtDECFocusSign.Text = "N";
            this.txtDECFocusSign.Tooltip = "Double click to change declination sign";
            this.txtDECFocusSign.TextChanged += new System.EventHandler(this.TxtDECFocusSign_TextChanged);
            this.txtDECFocusSign.DoubleClick += new EventHandler(this.TxtDECFocusSign_DoubleClick);
            
            //
            // grbFocusField
            //
            this.grbFocusField.AllowChangeBorderColor = true;
            this.grbFocusField.BorderColor = Color.Gray;
            this.grbFocusField.Controls.Add(this.txtDECFocusMM);
            this.grbFocusField.Controls.Add(this.txtDECFocusSS);
            this.grbFocusField.Controls.Add(this.txtRAFocusMM);
            this.grbFocusField.Controls.Add(this.txtRAFocusSS);
            this.grbFocusField.Controls.Add(this.lblSeparator8);
            this.grbFocusField.Controls.Add(this.lblSeparator7);
            this.grbFocusField.Controls.Add(this.txtDECFocusSign);
            this.grbFocusField.Controls.Add(this.lblSeparator6);
            this.grbFocusField.Controls.Add(this.txtDECFocusDeg);
            this.grbFocusField.Controls.Add(this.lblSeparator5);
            this.grbFocusField.Controls.Add(this.txtRAFocusDeg);
            this.grbFocusField.Controls.Add(this.txtDECFocusDD);
            this.grbFocusField.Controls.Add(this.txtRAFocusHH);
            this.grbFocusField.Controls.Add(this.pcbCatalogueFocus);
            this.grbFocusField.Controls.Add(this.pcbSlewToFocus);
            this.grbFocusField.Controls.Add(this.chkUseRadiusForHipparcosSearch);
            this.grbFocusField.Controls.Add(this.btnFocusGetFromASCOM);
            this.grbFocusField.Controls.Add(this.lblFocusDeclination);
            this.grbFocusField.Controls.Add(this.lblFocusRightAscension);
            this.grbFocusField.Font = new Font("Microsoft Sans Serif", 6.5F);
            this.grbFocusField.ForeColor = Color.Moccasin;
            this.grbFocusField.Location = new Point(6, 98);
            this.grbFocusField.Name = "grbFocusField";
            this.grbFocusField.SilentClick = false;
            this.grbFocusField.Size = new Size(242, 74);
            this.grbFocusField.TabIndex = 2;
            this.grbFocusField.TabStop = false;
            this.grbFocusField.Text = "Focus Field";
            this.grbFocusField.Tooltip = null;
            //
            // lblSeparator8
            //
            this.lblSeparator8.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.lblSeparator8.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.lblSeparator8.ForeColor = Color.Bisque;
            this.lblSeparator8.Location = new Point(91, 30);
            this.lblSeparator8.Name = "lblSeparator8";
            this.lblSeparator8.SilentOnDoubleClick = true;
            this.lblSeparator8.Size = new Size(10, 17);
            this.lblSeparator8.TabIndex = 205;
            this.lblSeparator8.Text = ":";
            this.lblSeparator8.TextAlign = ContentAlignment.MiddleCenter;
            this.lblSeparator8.Tooltip = null;
            //
            // lblSeparator7
            //
            this.lblSeparator7.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.lblSeparator7.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.lblSeparator7.ForeColor = Color.Bisque;
            this.lblSeparator7.Location = new Point(60, 30);
            this.lblSeparator7.Name = "lblSeparator7";
            this.lblSeparator7.SilentOnDoubleClick = true;
            this.lblSeparator7.Size = new Size(10, 17);
            this.lblSeparator7.TabIndex = 204;
            this.lblSeparator7.Text = ":";
            this.lblSeparator7.TextAlign = ContentAlignment.MiddleCenter;
            this.lblSeparator7.Tooltip = null;
            //
            // lblSeparator6
            //
            this.lblSeparator6.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.lblSeparator6.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.lblSeparator6.ForeColor = Color.Bisque;
            this.lblSeparator6.Location = new Point(91, 13);
            this.lblSeparator6.Name = "lblSeparator6";
            this.lblSeparator6.SilentOnDoubleClick = true;
            this.lblSeparator6.Size = new Size(10, 17);
            this.lblSeparator6.TabIndex = 203;
            this.lblSeparator6.Text = ":";
            this.lblSeparator6.TextAlign = ContentAlignment.MiddleCenter;
            this.lblSeparator6.Tooltip = null;
            //
            // lblSeparator5
            //
            this.lblSeparator5.BackColor = Color.FromArgb(0X12, 0X06, 0X0A);
            this.lblSeparator5.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.lblSeparator5.ForeColor = Color.Bisque;
            this.lblSeparator5.Location = new Point(60, 13);
            this.lblSeparator5.Name = "lblSeparator5";
            this.lblSeparator5.SilentOnDoubleClick = true;
            this.lblSeparator5.Size = new Size(10, 17);
            this.lblSeparator5.TabIndex = 202;
            this.lblSeparator5.Text = ":";
            this.lblSeparator5.TextAlign = ContentAlignment.MiddleCenter;
            this.lblSeparator5.Tooltip = null;
            #endregion

            #region Image Analysis data

            //
            // bpbRealTimeFOV
            //
            this.bpbRealTimeFOV.BackColor = Color.FromArgb(65, 90, 140);
            this.bpbRealTimeFOV.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.bpbRealTimeFOV.ForeColor = SystemColors.HotTrack;
            this.bpbRealTimeFOV.Location = new Point(754, 692);
            this.bpbRealTimeFOV.Name = "bpbRealTimeFOV";
            this.bpbRealTimeFOV.Orientation = Orientation.Horizontal;
            this.bpbRealTimeFOV.Size = new Size(93, 20);
            this.bpbRealTimeFOV.TabIndex = 242;
            this.bpbRealTimeFOV.Text = "basicProgressBar1";
            this.bpbRealTimeFOV.TextColor = Color.White;
            this.bpbRealTimeFOV.Value = 0;
            this.bpbRealTimeFOV.Visible = false;

            //
            // bpbCurrentExposure
            //
            this.bpbCurrentExposure.BackColor = Color.FromArgb(65, 90, 140);
            this.bpbCurrentExposure.Font = new Font("Microsoft Sans Serif", 10F);
            this.bpbCurrentExposure.ForeColor = Color.ForestGreen;
            this.bpbCurrentExposure.Location = new Point(857, 284);
            this.bpbCurrentExposure.Name = "bpbCurrentExposure";
            this.bpbCurrentExposure.Orientation = Orientation.Horizontal;
            this.bpbCurrentExposure.Size = new Size(122, 15);
            this.bpbCurrentExposure.TabIndex = 243;
            this.bpbCurrentExposure.Text = "basicProgressBar1";
            this.bpbCurrentExposure.TextColor = Color.White;
            this.bpbCurrentExposure.Value = 0;

            //
            // ddcExtTemperature
            //
            this.ddcExtTemperature.BackColor = Color.FromArgb(22, 22, 22);
            this.ddcExtTemperature.DigitColor = Color.Moccasin;
            this.ddcExtTemperature.DigitText = "00.0";
            this.ddcExtTemperature.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
            this.ddcExtTemperature.ForeColor = Color.Moccasin;
            this.ddcExtTemperature.Location = new Point(930, 635);
            this.ddcExtTemperature.Margin = new Padding(4, 4, 4, 4);
            this.ddcExtTemperature.Name = "ddcExtTemperature";
            this.ddcExtTemperature.Size = new Size(26, 16);
            this.ddcExtTemperature.TabIndex = 244;
            //
            // lblExtTemperatureSign
            //
            this.lblExtTemperatureSign.BackColor = Color.FromArgb(22, 22, 22);
            this.lblExtTemperatureSign.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
            this.lblExtTemperatureSign.ForeColor = Color.Moccasin;
            this.lblExtTemperatureSign.Location = new Point(915, 634);
            this.lblExtTemperatureSign.Name = "lblExtTemperatureSign";
            this.lblExtTemperatureSign.SilentOnDoubleClick = true;
            this.lblExtTemperatureSign.Size = new Size(15, 19);
            this.lblExtTemperatureSign.TabIndex = 246;
            this.lblExtTemperatureSign.Text = "+";
            this.lblExtTemperatureSign.TextAlign = ContentAlignment.MiddleRight;
            this.lblExtTemperatureSign.Tooltip = null;
            this.lblExtTemperatureSign.UseCompatibleTextRendering = true;
            //
            // lblExtDegreeSign
            //
            this.lblExtDegreeSign.BackColor = Color.FromArgb(22, 22, 22);
            this.lblExtDegreeSign.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold);
            this.lblExtDegreeSign.ForeColor = Color.Moccasin;
            this.lblExtDegreeSign.Location = new Point(958, 635);
            this.lblExtDegreeSign.Name = "lblExtDegreeSign";
            this.lblExtDegreeSign.SilentOnDoubleClick = true;
            this.lblExtDegreeSign.Size = new Size(20, 17);
            this.lblExtDegreeSign.TabIndex = 245;
            this.lblExtDegreeSign.Text = "°C";
            this.lblExtDegreeSign.TextAlign = ContentAlignment.MiddleRight;
            this.lblExtDegreeSign.Tooltip = null;
            //
            // pcbSessionRealTimeFOVZoomOut
            // 
            this.pcbSessionRealTimeFOVZoomOut.Anchor = AnchorStyles.None;
            this.pcbSessionRealTimeFOVZoomOut.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbSessionRealTimeFOVZoomOut.BackgroundImage = global::FAST.Properties.Resources.zoom_out1;
            this.pcbSessionRealTimeFOVZoomOut.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbSessionRealTimeFOVZoomOut.Font = new Font("Microsoft Sans Serif", 7F);
            this.pcbSessionRealTimeFOVZoomOut.ForeColor = Color.Gainsboro;
            this.pcbSessionRealTimeFOVZoomOut.Location = new Point(828, 674);
            this.pcbSessionRealTimeFOVZoomOut.Name = "pcbSessionRealTimeFOVZoomOut";
            this.pcbSessionRealTimeFOVZoomOut.SilentClick = false;
            this.pcbSessionRealTimeFOVZoomOut.Size = new Size(18, 18);
            this.pcbSessionRealTimeFOVZoomOut.TabIndex = 248;
            this.pcbSessionRealTimeFOVZoomOut.TabStop = false;
            this.pcbSessionRealTimeFOVZoomOut.Tooltip = "Remove actions";
            this.pcbSessionRealTimeFOVZoomOut.Click += new System.EventHandler(this.PcbSessionRealTimeFOVZoomOut_Click);
            //
            // pcbSessionRealTimeFOVZoomIn
            // 
            this.pcbSessionRealTimeFOVZoomIn.Anchor = AnchorStyles.None;
            this.pcbSessionRealTimeFOVZoomIn.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbSessionRealTimeFOVZoomIn.BackgroundImage = global::FAST.Properties.Resources.zoom_in1;
            this.pcbSessionRealTimeFOVZoomIn.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbSessionRealTimeFOVZoomIn.Font = new Font("Microsoft Sans Serif", 7F);
            this.pcbSessionRealTimeFOVZoomIn.ForeColor = Color.Gainsboro;
            this.pcbSessionRealTimeFOVZoomIn.Location = new Point(828, 655);
            this.pcbSessionRealTimeFOVZoomIn.Name = "pcbSessionRealTimeFOVZoomIn";
            this.pcbSessionRealTimeFOVZoomIn.SilentClick = false;
            this.pcbSessionRealTimeFOVZoomIn.Size = new Size(18, 18);
            this.pcbSessionRealTimeFOVZoomIn.TabIndex = 247;
            this.pcbSessionRealTimeFOVZoomIn.TabStop = false;
            this.pcbSessionRealTimeFOVZoomIn.Click += new System.EventHandler(this.PcbSessionRealTimeFOVZoomIn_Click);
            this.pcbSessionRealTimeFOVZoomIn.Tooltip = "Add actions";
            //
            // fastpsPictureBox1
            //
            this.fastpsPictureBox1.BackColor = Color.FromArgb(22, 22, 22);
            this.fastpsPictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.fastpsPictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.fastpsPictureBox1.Location = new Point(854, 391);
            this.fastpsPictureBox1.Name = "fastpsPictureBox1";
            this.fastpsPictureBox1.SilentClick = true;
            this.fastpsPictureBox1.Size = new Size(128, 99);
            this.fastpsPictureBox1.TabIndex = 249;
            this.fastpsPictureBox1.TabStop = false;
            this.fastpsPictureBox1.Tooltip = null;
            //
            // fastpsPictureBox3
            //
            this.fastpsPictureBox3.BackColor = Color.FromArgb(22, 22, 22);
            this.fastpsPictureBox3.BackgroundImageLayout = ImageLayout.Stretch;
            this.fastpsPictureBox3.BorderStyle = BorderStyle.FixedSingle;
            this.fastpsPictureBox3.Location = new Point(854, 493);
            this.fastpsPictureBox3.Name = "fastpsPictureBox3";
            this.fastpsPictureBox3.SilentClick = true;
            this.fastpsPictureBox3.Size = new Size(128, 134);
            this.fastpsPictureBox3.TabIndex = 250;
            this.fastpsPictureBox3.TabStop = false;
            this.fastpsPictureBox3.Tooltip = null;
            //
            // fastpsPictureBox4
            //
            this.fastpsPictureBox4.BackColor = Color.FromArgb(22, 22, 22);
            this.fastpsPictureBox4.BackgroundImageLayout = ImageLayout.Stretch;
            this.fastpsPictureBox4.BorderStyle = BorderStyle.FixedSingle;
            this.fastpsPictureBox4.Location = new Point(854, 630);
            this.fastpsPictureBox4.Name = "fastpsPictureBox4";
            this.fastpsPictureBox4.SilentClick = true;
            this.fastpsPictureBox4.Size = new Size(128, 44);
            this.fastpsPictureBox4.TabIndex = 251;
            this.fastpsPictureBox4.TabStop = false;
            this.fastpsPictureBox4.Tooltip = null;
            //
            // fastpsPictureBox5
            //
            this.fastpsPictureBox5.BackColor = Color.FromArgb(22, 22, 22);
            this.fastpsPictureBox5.BackgroundImageLayout = ImageLayout.Stretch;
            this.fastpsPictureBox5.BorderStyle = BorderStyle.FixedSingle;
            this.fastpsPictureBox5.Location = new Point(854, 221);
            this.fastpsPictureBox5.Name = "fastpsPictureBox5";
            this.fastpsPictureBox5.SilentClick = true;
            this.fastpsPictureBox5.Size = new Size(128, 56);
            this.fastpsPictureBox5.TabIndex = 252;
            this.fastpsPictureBox5.TabStop = false;
            this.fastpsPictureBox5.Tooltip = null;
            //
            // fastpsPictureBox6
            //
            this.fastpsPictureBox6.BackColor = Color.FromArgb(22, 22, 22);
            this.fastpsPictureBox6.BackgroundImageLayout = ImageLayout.Stretch;
            this.fastpsPictureBox6.BorderStyle = BorderStyle.FixedSingle;
            this.fastpsPictureBox6.Location = new Point(854, 677);
            this.fastpsPictureBox6.Name = "fastpsPictureBox6";
            this.fastpsPictureBox6.SilentClick = true;
            this.fastpsPictureBox6.Size = new Size(128, 38);
            this.fastpsPictureBox6.TabIndex = 253;
            this.fastpsPictureBox6.TabStop = false;
            this.fastpsPictureBox6.Tooltip = null;
            //
            // lblRMSRAValue
            //
            this.lblRMSRAValue.BackColor = Color.FromArgb(22, 22, 22);
            this.lblRMSRAValue.Font = new Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSRAValue.ForeColor = Color.Orange;
            this.lblRMSRAValue.Location = new Point(929, 224);
            this.lblRMSRAValue.Name = "lblRMSRAValue";
            this.lblRMSRAValue.SilentOnDoubleClick = true;
            this.lblRMSRAValue.Size = new Size(51, 17);
            this.lblRMSRAValue.TabIndex = 254;
            this.lblRMSRAValue.Text = "0";
            this.lblRMSRAValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblRMSRAValue.Tooltip = null;
            //
            // lblRMSDECValue
            //
            this.lblRMSDECValue.BackColor = Color.FromArgb(22, 22, 22);
            this.lblRMSDECValue.Font = new Font("Microsoft Sans Serif", 7.5F);
            this.lblRMSDECValue.ForeColor = Color.Orange;
            this.lblRMSDECValue.Location = new Point(929, 241);
            this.lblRMSDECValue.Name = "lblRMSDECValue";
            this.lblRMSDECValue.SilentOnDoubleClick = true;
            this.lblRMSDECValue.Size = new Size(51, 17);
            this.lblRMSDECValue.TabIndex = 255;
            this.lblRMSDECValue.Text = "0";
            this.lblRMSDECValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblRMSDECValue.Tooltip = null;
            //
            // fastpsPictureBox7
            //
            this.fastpsPictureBox7.BackColor = Color.FromArgb(22, 22, 22);
            this.fastpsPictureBox7.BackgroundImageLayout = ImageLayout.Stretch;
            this.fastpsPictureBox7.BorderStyle = BorderStyle.FixedSingle;
            this.fastpsPictureBox7.Location = new Point(854, 178);
            this.fastpsPictureBox7.Name = "fastpsPictureBox7";
            this.fastpsPictureBox7.SilentClick = true;
            this.fastpsPictureBox7.Size = new Size(85, 40);
            this.fastpsPictureBox7.TabIndex = 256;
            this.fastpsPictureBox7.TabStop = false;
            this.fastpsPictureBox7.Tooltip = null;
            //
            // pcbTrackingStatus
            //
            this.pcbTrackingStatus.BackColor = Color.FromArgb(22, 22, 22);
            this.pcbTrackingStatus.BackgroundImage = global::FAST.Properties.Resources.bullet_red;
            this.pcbTrackingStatus.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbTrackingStatus.Font = new Font("Arial", 6.25F);
            this.pcbTrackingStatus.ForeColor = Color.Black;
            this.pcbTrackingStatus.Location = new Point(857, 182);
            this.pcbTrackingStatus.Name = "pcbTrackingStatus";
            this.pcbTrackingStatus.SilentClick = false;
            this.pcbTrackingStatus.Size = new Size(15, 15);
            this.pcbTrackingStatus.TabIndex = 166;
            this.pcbTrackingStatus.TabStop = false;
            this.pcbTrackingStatus.Text = ">";
            this.pcbTrackingStatus.Tooltip = "Move Focuser";
            //
            // lblTrackingStatus
            //
            this.lblTrackingStatus.BackColor = Color.FromArgb(22, 22, 22);
            this.lblTrackingStatus.Font = new Font("Microsoft Sans Serif", 7F);
            this.lblTrackingStatus.ForeColor = Color.Moccasin;
            this.lblTrackingStatus.Location = new Point(874, 183);
            this.lblTrackingStatus.Name = "lblTrackingStatus";
            this.lblTrackingStatus.SilentOnDoubleClick = true;
            this.lblTrackingStatus.Size = new Size(56, 16);
            this.lblTrackingStatus.TabIndex = 257;
            this.lblTrackingStatus.Text = "TRACKING";
            this.lblTrackingStatus.Tooltip = null;
            this.lblTrackingStatus.UseCompatibleTextRendering = true;
            //
            // lblSlewing
            //
            this.lblSlewing.BackColor = Color.FromArgb(22, 22, 22);
            this.lblSlewing.Font = new Font("Microsoft Sans Serif", 7F);
            this.lblSlewing.ForeColor = Color.Moccasin;
            this.lblSlewing.Location = new Point(874, 198);
            this.lblSlewing.Name = "lblSlewing";
            this.lblSlewing.SilentOnDoubleClick = true;
            this.lblSlewing.Size = new Size(55, 16);
            this.lblSlewing.TabIndex = 259;
            this.lblSlewing.Text = "SLEWING";
            this.lblSlewing.Tooltip = null;
            this.lblSlewing.UseCompatibleTextRendering = true;
            //
            // pcbSlewing
            //
            this.pcbSlewing.BackColor = Color.FromArgb(22, 22, 22);
            this.pcbSlewing.BackgroundImage = global::FAST.Properties.Resources.bullet_red;
            this.pcbSlewing.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbSlewing.Font = new Font("Arial", 6.25F);
            this.pcbSlewing.ForeColor = Color.Black;
            this.pcbSlewing.Location = new Point(857, 198);
            this.pcbSlewing.Name = "pcbSlewing";
            this.pcbSlewing.SilentClick = false;
            this.pcbSlewing.Size = new Size(15, 15);
            this.pcbSlewing.TabIndex = 258;
            this.pcbSlewing.TabStop = false;
            this.pcbSlewing.Text = ">";
            this.pcbSlewing.Tooltip = "Move Focuser";
            //
            // cmsChangeLogDetails
            //
            this.cmsChangeLogDetails.ImageScalingSize = new Size(20, 20);
            this.cmsChangeLogDetails.Items.AddRange(new ToolStripItem[] {
                                            this.tsmShowLogWithTimestampToolStripMenuItem,
                                            this.tsmShowLogWithoutTimestampToolStripMenuItem});
            this.cmsChangeLogDetails.Name = "cmsChangeLogDetails";
            this.cmsChangeLogDetails.Size = new Size(264, 48);
            //
            // tsmShowLogWithTimestampToolStripMenuItem
            //
            this.tsmShowLogWithTimestampToolStripMenuItem.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.tsmShowLogWithTimestampToolStripMenuItem.Name = "tsmShowLogWithTimestampToolStripMenuItem";
            this.tsmShowLogWithTimestampToolStripMenuItem.Size = new Size(263, 22);
            this.tsmShowLogWithTimestampToolStripMenuItem.Text = "Show log with timestamp";
            this.tsmShowLogWithTimestampToolStripMenuItem.Click += new System.EventHandler(this.TsmShowLogWithTimestampToolStripMenuItem_Click);
            //
            // tsmShowLogWithoutTimestampToolStripMenuItem
            //
            this.tsmShowLogWithoutTimestampToolStripMenuItem.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.tsmShowLogWithoutTimestampToolStripMenuItem.Name = "tsmShowLogWithoutTimestampToolStripMenuItem";
            this.tsmShowLogWithoutTimestampToolStripMenuItem.Size = new Size(263, 22);
            this.tsmShowLogWithoutTimestampToolStripMenuItem.Text = "Show log without timestamp";
            this.tsmShowLogWithoutTimestampToolStripMenuItem.Click += new System.EventHandler(this.TsmShowLogWithoutTimestampToolStripMenuItem_Click);
            //
            // lblGuideStarFluxValue
            //
            this.lblGuideStarFluxValue.BackColor = Color.FromArgb(22, 22, 22);
            this.lblGuideStarFluxValue.Font = new Font("Microsoft Sans Serif", 7.5F);
            this.lblGuideStarFluxValue.ForeColor = Color.Green;
            this.lblGuideStarFluxValue.Location = new Point(915, 258);
            this.lblGuideStarFluxValue.Name = "lblGuideStarFluxValue";
            this.lblGuideStarFluxValue.SilentOnDoubleClick = true;
            this.lblGuideStarFluxValue.Size = new Size(65, 17);
            this.lblGuideStarFluxValue.TabIndex = 261;
            this.lblGuideStarFluxValue.Text = "0";
            this.lblGuideStarFluxValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblGuideStarFluxValue.Tooltip = null;
            //
            // lblGuideStarFlux
            //
            this.lblGuideStarFlux.BackColor = Color.FromArgb(22, 22, 22);
            this.lblGuideStarFlux.Font = new Font("Microsoft Sans Serif", 7.5F);
            this.lblGuideStarFlux.ForeColor = Color.Green;
            this.lblGuideStarFlux.Location = new Point(855, 259);
            this.lblGuideStarFlux.Name = "lblGuideStarFlux";
            this.lblGuideStarFlux.SilentOnDoubleClick = true;
            this.lblGuideStarFlux.Size = new Size(120, 17);
            this.lblGuideStarFlux.TabIndex = 260;
            this.lblGuideStarFlux.Text = "FLUX";
            this.lblGuideStarFlux.Tooltip = "Guide star flux";
            this.lblGuideStarFlux.UseCompatibleTextRendering = true;
            //
            // lblCurrentFilter
            //
            this.lblCurrentFilter.BackColor = Color.FromArgb(22, 22, 22);
            this.lblCurrentFilter.Font = new Font("Microsoft Sans Serif", 8F);
            this.lblCurrentFilter.ForeColor = Color.Red;
            this.lblCurrentFilter.Location = new Point(856, 352);
            this.lblCurrentFilter.Name = "lblCurrentFilter";
            this.lblCurrentFilter.SilentOnDoubleClick = true;
            this.lblCurrentFilter.Size = new Size(112, 17);
            this.lblCurrentFilter.TabIndex = 262;
            this.lblCurrentFilter.Text = "N/A";
            this.lblCurrentFilter.Tooltip = "Current exposure filter";
            this.lblCurrentFilter.UseCompatibleTextRendering = true;
            //
            // lblLastFWHM
            //
            this.lblLastFWHM.BackColor = Color.FromArgb(22, 22, 22);
            this.lblLastFWHM.Font = new Font("Microsoft Sans Serif", 8F);
            this.lblLastFWHM.ForeColor = Color.Moccasin;
            this.lblLastFWHM.Location = new Point(856, 369);
            this.lblLastFWHM.Name = "lblLastFWHM";
            this.lblLastFWHM.SilentOnDoubleClick = true;
            this.lblLastFWHM.Size = new Size(85, 17);
            this.lblLastFWHM.TabIndex = 263;
            this.lblLastFWHM.Text = "LAST FWHM";
            this.lblLastFWHM.Tooltip = "Last image FWHM ";
            this.lblLastFWHM.UseCompatibleTextRendering = true;
            //
            // lblLastFWHMValue
            //
            this.lblLastFWHMValue.BackColor = Color.FromArgb(22, 22, 22);
            this.lblLastFWHMValue.Font = new Font("Microsoft Sans Serif", 8F);
            this.lblLastFWHMValue.ForeColor = Color.Moccasin;
            this.lblLastFWHMValue.Location = new Point(930, 368);
            this.lblLastFWHMValue.Name = "lblLastFWHMValue";
            this.lblLastFWHMValue.SilentOnDoubleClick = true;
            this.lblLastFWHMValue.Size = new Size(50, 17);
            this.lblLastFWHMValue.TabIndex = 264;
            this.lblLastFWHMValue.Text = "0";
            this.lblLastFWHMValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblLastFWHMValue.Tooltip = null;
            //
            // lblLongitude
            //
            this.lblLongitude.BackColor = Color.FromArgb(22, 22, 22);
            this.lblLongitude.Font = new Font("Microsoft Sans Serif", 8F);
            this.lblLongitude.ForeColor = Color.Moccasin;
            this.lblLongitude.Location = new Point(855, 451);
            this.lblLongitude.Name = "lblLongitude";
            this.lblLongitude.SilentOnDoubleClick = true;
            this.lblLongitude.Size = new Size(56, 17);
            this.lblLongitude.TabIndex = 266;
            this.lblLongitude.Text = "LONG.";
            this.lblLongitude.Tooltip = null;
            this.lblLongitude.UseCompatibleTextRendering = true;
            //
            // ddcLongitude
            //
            this.ddcLongitude.BackColor = Color.FromArgb(22, 22, 22);
            this.ddcLongitude.DigitColor = Color.Moccasin;
            this.ddcLongitude.DigitText = "00:00:00";
            this.ddcLongitude.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.ddcLongitude.ForeColor = Color.DarkOrange;
            this.ddcLongitude.Location = new Point(917, 448);
            this.ddcLongitude.Margin = new Padding(3, 4, 3, 4);
            this.ddcLongitude.Name = "ddcLongitude";
            this.ddcLongitude.Size = new Size(60, 20);
            this.ddcLongitude.TabIndex = 265;
            //
            // lblLatitude
            //
            this.lblLatitude.BackColor = Color.FromArgb(22, 22, 22);
            this.lblLatitude.Font = new Font("Microsoft Sans Serif", 8F);
            this.lblLatitude.ForeColor = Color.Moccasin;
            this.lblLatitude.Location = new Point(855, 470);
            this.lblLatitude.Name = "lblLatitude";
            this.lblLatitude.SilentOnDoubleClick = true;
            this.lblLatitude.Size = new Size(56, 17);
            this.lblLatitude.TabIndex = 268;
            this.lblLatitude.Text = "LAT.";
            this.lblLatitude.Tooltip = null;
            this.lblLatitude.UseCompatibleTextRendering = true;
            //
            // ddcLatitude
            //
            this.ddcLatitude.BackColor = Color.FromArgb(22, 22, 22);
            this.ddcLatitude.DigitColor = Color.Moccasin;
            this.ddcLatitude.DigitText = "00:00:00";
            this.ddcLatitude.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.ddcLatitude.ForeColor = Color.DarkOrange;
            this.ddcLatitude.Location = new Point(917, 467);
            this.ddcLatitude.Margin = new Padding(3, 4, 3, 4);
            this.ddcLatitude.Name = "ddcLatitude";
            this.ddcLatitude.Size = new Size(60, 20);
            this.ddcLatitude.TabIndex = 267;
            //
            // lblLongitudeDirection
            //
            this.lblLongitudeDirection.BackColor = Color.FromArgb(22, 22, 22);
            this.lblLongitudeDirection.Font = new Font("Microsoft Sans Serif", 7.5F);
            this.lblLongitudeDirection.ForeColor = Color.Wheat;
            this.lblLongitudeDirection.Location = new Point(901, 449);
            this.lblLongitudeDirection.Name = "lblLongitudeDirection";
            this.lblLongitudeDirection.SilentOnDoubleClick = true;
            this.lblLongitudeDirection.Size = new Size(16, 17);
            this.lblLongitudeDirection.TabIndex = 269;
            this.lblLongitudeDirection.Text = "W";
            this.lblLongitudeDirection.TextAlign = ContentAlignment.MiddleCenter;
            this.lblLongitudeDirection.Tooltip = null;
            //
            // lblLatitudeDirection
            //
            this.lblLatitudeDirection.BackColor = Color.FromArgb(22, 22, 22);
            this.lblLatitudeDirection.Font = new Font("Microsoft Sans Serif", 7.5F);
            this.lblLatitudeDirection.ForeColor = Color.Wheat;
            this.lblLatitudeDirection.Location = new Point(901, 469);
            this.lblLatitudeDirection.Name = "lblLatitudeDirection";
            this.lblLatitudeDirection.SilentOnDoubleClick = true;
            this.lblLatitudeDirection.Size = new Size(16, 17);
            this.lblLatitudeDirection.TabIndex = 270;
            this.lblLatitudeDirection.Text = "N";
            this.lblLatitudeDirection.TextAlign = ContentAlignment.MiddleCenter;
            this.lblLatitudeDirection.Tooltip = null;
            //
            // pcbRetrieveRatesInformation
            //
            this.pcbRetrieveRatesInformation.BackColor = Color.FromArgb(17, 5, 9);
            this.pcbRetrieveRatesInformation.BackgroundImage = global::FAST.Properties.Resources.controller;
            this.pcbRetrieveRatesInformation.BackgroundImageLayout = ImageLayout.Stretch;
            this.pcbRetrieveRatesInformation.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.pcbRetrieveRatesInformation.Location = new Point(882, 7);
            this.pcbRetrieveRatesInformation.Margin = new Padding(2, 3, 2, 3);
            this.pcbRetrieveRatesInformation.Name = "pcbRetrieveRatesInformation";
            this.pcbRetrieveRatesInformation.SilentClick = false;
            this.pcbRetrieveRatesInformation.Size = new Size(15, 15);
            this.pcbRetrieveRatesInformation.TabIndex = 271;
            this.pcbRetrieveRatesInformation.TabStop = false;
            this.pcbRetrieveRatesInformation.Tooltip = "Run actions";
            this.pcbRetrieveRatesInformation.Visible = false;
            this.pcbRetrieveRatesInformation.Click += new System.EventHandler(this.pcbRetrieveRatesInformation_Click);
            
            #endregion

            this.AllowDrop = true;
            this.BackColor = Color.FromArgb(17, 5, 9);
            this.ClientSize = new Size(1370, 741);
            this.Controls.Add(this.pcbRetrieveRatesInformation);
            this.Controls.Add(this.lblLastFWHMValue);
            this.Controls.Add(this.lblLastFWHM);
            this.Controls.Add(this.lblDECSign);
            this.Controls.Add(this.lblLatitudeDirection);
            this.Controls.Add(this.lblLongitudeDirection);
            this.Controls.Add(this.ddcLatitude);
            this.Controls.Add(this.ddcLongitude);
            this.Controls.Add(this.lblLatitude);
            this.Controls.Add(this.lblLongitude);
            this.Controls.Add(this.lblCurrentFilter);
            this.Controls.Add(this.pcbFocusPoint);
            this.Controls.Add(this.lblGuideStarFluxValue);
            this.Controls.Add(this.lblGuideStarFlux);
            this.Controls.Add(this.lblSlewing);
            this.Controls.Add(this.pcbSlewing);
            this.Controls.Add(this.lblTrackingStatus);
            this.Controls.Add(this.pcbTrackingStatus);
            this.Controls.Add(this.fastpsPictureBox7);
            this.Controls.Add(this.lblRMSDECValue);
            this.Controls.Add(this.lblRMSRAValue);
            this.Controls.Add(this.btnSort);
            this.Controls.Add(this.pcbSessionRealTimeFOVZoomOut);
            this.Controls.Add(this.btnRemoveLine);
            this.Controls.Add(this.btnAddLine);
            this.Controls.Add(this.pcbSessionRealTimeFOVZoomIn);
            this.Controls.Add(this.ddcExtTemperature);
            this.Controls.Add(this.lblExtTemperatureSign);
            this.Controls.Add(this.lblExtDegreeSign);
            this.Controls.Add(this.pcbAltitude);
            this.Controls.Add(this.bpbCurrentExposure);
            this.Controls.Add(this.ddcImageCounter);
            this.Controls.Add(this.lblImageCounter);
            this.Controls.Add(this.ddcTotalImageCounter);
            this.Controls.Add(this.lblTotaImageCounter);
            this.Controls.Add(this.ddcCurrentExposureTTC);
            this.Controls.Add(this.lblCurrentExposureTTC);
            this.Controls.Add(this.bpbRealTimeFOV);
            this.Controls.Add(this.lblDummy3);
            this.Controls.Add(this.ddcTimeToNextFLipCheck);
            this.Controls.Add(this.lblTimeToNextFlipCheck);
            this.Controls.Add(this.lblOSCoolerUsage);
            this.Controls.Add(this.ddcCurrentDEC);
            this.Controls.Add(this.ddcOSCoolerUsage);
            this.Controls.Add(this.lblOSCoolerUsagePerc);
            this.Controls.Add(this.lblOSTemperature);
            this.Controls.Add(this.ddcOSTemperature);
            this.Controls.Add(this.lblOSTemperatureSign);
            this.Controls.Add(this.txtFocuserCurrentPosition);
            this.Controls.Add(this.lblOSDegreeSign);
            this.Controls.Add(this.lblFocuserCurrentPosition);
            this.Controls.Add(this.lblExternalTemperature);
            this.Controls.Add(this.lblRMSDEC);
            this.Controls.Add(this.lblRMSRA);
            this.Controls.Add(this.lblCurrentAltitude);
            this.Controls.Add(this.ddcCurrentAltitude);
            this.Controls.Add(this.lblLocaTime);
            this.Controls.Add(this.ddcCurrentTime);
            this.Controls.Add(this.lblTTT);
            this.Controls.Add(this.ddcTTT);
            this.Controls.Add(this.lblCurrentDEC);
            this.Controls.Add(this.lblCurrentRA);
            this.Controls.Add(this.ddcCurrentRA);
            this.Controls.Add(this.lblCPUUsageLabel);
            this.Controls.Add(this.lblCPUUsageValue);
            this.Controls.Add(this.lblMemoryUsageLabel);
            this.Controls.Add(this.lblMemoryUsageValue);
            this.Controls.Add(this.lblLST);
            this.Controls.Add(this.ddcLST);
            this.Controls.Add(this.chkTTTFromTarget);
            this.Controls.Add(this.pcbSessionGeneralData);
            this.Controls.Add(this.pcbSync);
            this.Controls.Add(this.pcbASTAPSolver);
            this.Controls.Add(this.pcbShowSolvedImage);
            this.Controls.Add(this.pcbShowFWHMGraph);
            this.Controls.Add(this.lblPierSideNew);
            this.Controls.Add(this.lblNoRealTimeFOVAvailable);
            this.Controls.Add(this.lblSessionRealTimeFOV);
            this.Controls.Add(this.pcbSessionRealTimeFOV);
            this.Controls.Add(this.grbRemoteData);
            this.Controls.Add(this.lsbRemoteAutoguidingLog);
            this.Controls.Add(this.rdbHipparcos);
            this.Controls.Add(this.rdbNGCIC);
            this.Controls.Add(this.rdbMessier);
            this.Controls.Add(this.lsbRemoteLog);
            this.Controls.Add(this.pcbOpenSettings);
            this.Controls.Add(this.pcbGuidingStar);
            this.Controls.Add(this.lsbFASTAutoGuidingLog);
            this.Controls.Add(this.pcbFormMinimize);
            this.Controls.Add(this.pcbGetFASTUpdate);
            this.Controls.Add(this.lblAltitude0deg);
            this.Controls.Add(this.lblAltitude90deg);
            this.Controls.Add(this.lblAltitude45deg);
            this.Controls.Add(this.lblAltitude18);
            this.Controls.Add(this.lblAltitude6);
            this.Controls.Add(this.lblAltitude24);
            this.Controls.Add(this.lblAltitude12);
            this.Controls.Add(this.lblAltitude0);
            this.Controls.Add(this.grbDeviceStatus);
            this.Controls.Add(this.pcbActivatePHD2Graph);
            this.Controls.Add(this.pcbGGYScaleZoomOut);
            this.Controls.Add(this.pcbGGYScaleZoomIn);
            this.Controls.Add(this.pcbMEMCPUGraph);
            this.Controls.Add(this.pcbMinimize);
            this.Controls.Add(this.grbAutofocus);
            this.Controls.Add(this.grbCameraControl);
            this.Controls.Add(this.lsbLog);
            this.Controls.Add(this.pcbClose);
            this.Controls.Add(this.pcbIcon);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pcbGuideGraph);
            this.Controls.Add(this.grbRunningThreads);
            this.Controls.Add(this.grbSession);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.grbFocusField);
            this.Controls.Add(this.grbTarget);
            this.Controls.Add(this.lblKernelSize);
            this.Controls.Add(this.pnlStellarium);
            this.Controls.Add(this.chkReadConnectionsFromFile);
            this.Controls.Add(this.tstMenu);
            this.Controls.Add(this.fastpsPictureBox1);
            this.Controls.Add(this.fastpsPictureBox3);
            this.Controls.Add(this.fastpsPictureBox4);
            this.Controls.Add(this.fastpsPictureBox5);
            this.Controls.Add(this.fastpsPictureBox6);
            this.Controls.Add(this.fastpsPictureBox2);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "FASTMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FAST";
            this.Load += new System.EventHandler(this.FASTMain_Load);
            this.Shown += new System.EventHandler(this.FASTMain_Shown);
            this.DragEnter += new DragEventHandler(this.FASTMain_DragEnter);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FASTMain_Paint);
            this.KeyDown += new KeyEventHandler(this.FASTMain_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FASTMain_MouseDown);
            this.Move += new System.EventHandler(this.FASTMain_Move);
            this.grbTarget.ResumeLayout(false);
            this.grbTarget.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnTargetGetFromPS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewToTarget)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTargetGetFromASCOM)).EndInit();
            this.grbSession.ResumeLayout(false);
            this.grbSession.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRunActions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbExpandActionGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbShowCurrentSessionProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnManualFocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAbort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFindInSimbaAndComputeTransitTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFASTExpandedTargetData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSIMBADSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPause)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperature)).EndInit();
            this.grbCameraControl.ResumeLayout(false);
            this.grbCameraControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStopManualExposure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBinning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOSFrameNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOSExposure)).EndInit();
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
            ((System.ComponentModel.ISupportInitialize)(this.pcbGuideGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbMEMCPUGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbClose)).EndInit();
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
            ((System.ComponentModel.ISupportInitialize)(this.pcbMinimize)).EndInit();
            this.tstMenu.ResumeLayout(false);
            this.tstMenu.PerformLayout();
            this.pnlStellarium.ResumeLayout(false);
            this.pnlStellarium.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGGYScaleZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGGYScaleZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbActivatePHD2Graph)).EndInit();
            this.grbDeviceStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbPHD2Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFilterWheelStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFocuserStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbMountStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCameraStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbAltitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbShowFWHMGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbShowSolvedImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGetFASTUpdate)).EndInit();
            this.cmsFASTVersion.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbFormMinimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbASTAPSolver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSync)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGuidingStar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbOpenSettings)).EndInit();
            this.grbRemoteData.ResumeLayout(false);
            this.grbRemoteData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteAlwaysOnTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRemoteGuidingStar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnShowOnlyRemoteData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteAbort)).EndInit();
            this.cmsFASTRemoteAbortType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteFASTAutoguidindStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteFASTAutoguidingCalibration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteCooling)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRemotePark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteExecuteSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteWarmup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteOpenSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionGeneralData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionRealTimeFOV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnFocusGetFromASCOM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewToFocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCatalogueFocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbFocusPoint)).EndInit();
            this.grbFocusField.ResumeLayout(false);
            this.grbFocusField.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionRealTimeFOVZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSessionRealTimeFOVZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastpsPictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTrackingStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewing)).EndInit();
            this.cmsChangeLogDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbRetrieveRatesInformation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
