using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.XPath;

using DigitalDisplayControl;
using DigitalDisplayControlExample;
using FASTTools;
using Ookii.Dialogs;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Microsoft.WindowsAPICodePack.Shell;
using Telegram.Bot;
using Telegram.Bot.Args;
using Telegram.Bot.Exceptions;
using Telegram.Bot.Requests;
using Telegram.Bot.Types;
using Telegram.Bot.Types.InlineQueryResults;
using Telegram.Bot.Types.InputFiles;
using Telegram.Bot.Types.Payments;
using Telegram.Bot.Types.ReplyMarkups;


namespace FAST
{
    public partial class FASTMainCompact : Form
    {

        /// <summary>
        /// Decimal arrays are {lo, mid, hi, flags}: flags 65536 turns 5 into 0.5, 196608 turns 250
        /// into 0.250 and 1000 into 1.000, and int.MinValue makes 100 into -100.
        /// </summary>
        private void InitializeComponentPart3()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FASTMainCompact));

            lblCPUUsageValue.Text = "0 %";
            lblCPUUsageValue.TextAlign = ContentAlignment.MiddleRight;
            lblCPUUsageValue.Tooltip = null;
            lblCPUUsageValue.UseCompatibleTextRendering = true;
            // 
            // lblMemoryUsageLabel
            // 
            lblMemoryUsageLabel.BackColor = Color.FromArgb(22, 22, 22);
            lblMemoryUsageLabel.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblMemoryUsageLabel.ForeColor = System.Drawing.Color.Moccasin;
            lblMemoryUsageLabel.Location = new System.Drawing.Point(638, 307);
            lblMemoryUsageLabel.Name = "lblMemoryUsageLabel";
            lblMemoryUsageLabel.SilentOnClick = false;
            lblMemoryUsageLabel.SilentOnDoubleClick = true;
            lblMemoryUsageLabel.Size = new System.Drawing.Size(60, 17);
            lblMemoryUsageLabel.TabIndex = 298;
            lblMemoryUsageLabel.Text = "MEMORY";
            lblMemoryUsageLabel.Tooltip = null;
            lblMemoryUsageLabel.UseCompatibleTextRendering = true;
            lblMemoryUsageValue.BackColor = Color.FromArgb(22, 22, 22);
            lblMemoryUsageValue.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblMemoryUsageValue.ForeColor = System.Drawing.Color.Moccasin;
            lblMemoryUsageValue.Location = new System.Drawing.Point(711, 305);
            lblMemoryUsageValue.Name = "lblMemoryUsageValue";
            lblMemoryUsageValue.SilentOnClick = false;
            lblMemoryUsageValue.SilentOnDoubleClick = true;
            lblMemoryUsageValue.Size = new System.Drawing.Size(51, 17);
            lblMemoryUsageValue.TabIndex = 299;
            lblMemoryUsageValue.Text = "0";
            lblMemoryUsageValue.TextAlign = ContentAlignment.MiddleRight;
            lblMemoryUsageValue.Tooltip = null;
            lblMemoryUsageValue.UseCompatibleTextRendering = true;
            //
            // LblLST
            //
            lblLST.BackColor = Color.FromArgb(22, 22, 22);
            lblLST.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblLST.ForeColor = System.Drawing.Color.Moccasin;
            lblLST.Location = new System.Drawing.Point(637, 70);
            lblLST.Name = "lblLST";
            lblLST.SilentOnClick = false;
            lblLST.SilentOnDoubleClick = true;
            lblLST.Size = new System.Drawing.Size(57, 17);
            lblLST.TabIndex = 296;
            lblLST.Text = "LST";
            lblLST.Tooltip = "Local sideral time";
            lblLST.UseCompatibleTextRendering = true;
            // 
            // ddcLST
            // 
            ddcLST.BackColor = Color.FromArgb(22, 22, 22);
            ddcLST.DigitColor = System.Drawing.Color.Moccasin;
            ddcLST.DigitText = "00:00:00";
            ddcLST.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcLST.ForeColor = System.Drawing.Color.DarkOrange;
            ddcLST.Location = new System.Drawing.Point(699, 66);
            ddcLST.Margin = new Padding(3, 4, 3, 4);
            ddcLST.Name = "ddcLST";
            ddcLST.Size = new System.Drawing.Size(60, 20);
            ddcLST.TabIndex = 297;
            chkTTTFromTarget.AutoSize = true;
            chkTTTFromTarget.BackColor = Color.FromArgb(22, 22, 22);
            chkTTTFromTarget.FlatStyle = FlatStyle.Flat;
            chkTTTFromTarget.Font = new Font("Microsoft Sans Serif", 6.5f);
            chkTTTFromTarget.ForeColor = System.Drawing.Color.Moccasin;
            chkTTTFromTarget.Location = new System.Drawing.Point(640, 157);
            chkTTTFromTarget.Name = "chkTTTFromTarget";
            chkTTTFromTarget.Size = new System.Drawing.Size(83, 16);
            chkTTTFromTarget.TabIndex = 306;
            chkTTTFromTarget.Text = "TTT from target";
            chkTTTFromTarget.UseVisualStyleBackColor = false;
            // 
            // fastpsPictureBox3
            // 
            fastpsPictureBox3.BackColor = Color.FromArgb(22, 22, 22);
            fastpsPictureBox3.BackgroundImageLayout = ImageLayout.Stretch;
            fastpsPictureBox3.BorderStyle = BorderStyle.FixedSingle;
            fastpsPictureBox3.Location = new System.Drawing.Point(636, 21);
            fastpsPictureBox3.Name = "fastpsPictureBox3";
            fastpsPictureBox3.SilentClick = true;
            fastpsPictureBox3.Size = new System.Drawing.Size(128, 157);
            fastpsPictureBox3.TabIndex = 316;
            fastpsPictureBox3.TabStop = false;
            fastpsPictureBox3.Tooltip = null;
            // 
            // fastpsPictureBox6
            // 
            fastpsPictureBox6.BackColor = Color.FromArgb(22, 22, 22);
            fastpsPictureBox6.BackgroundImageLayout = ImageLayout.Stretch;
            fastpsPictureBox6.BorderStyle = BorderStyle.FixedSingle;
            fastpsPictureBox6.Location = new System.Drawing.Point(636, 287);
            fastpsPictureBox6.Name = "fastpsPictureBox6";
            fastpsPictureBox6.SilentClick = true;
            fastpsPictureBox6.Size = new System.Drawing.Size(128, 38);
            fastpsPictureBox6.TabIndex = 318;
            fastpsPictureBox6.TabStop = false;
            fastpsPictureBox6.Tooltip = null;
            //
            // pcbSlewing
            //
            pcbSlewing.BackColor = Color.FromArgb(22, 22, 22);
            pcbSlewing.BackgroundImage = Properties.Resources.bullet_red;
            pcbSlewing.BackgroundImageLayout = ImageLayout.Stretch;
            pcbSlewing.Font = new Font("Arial", 6.25f);
            pcbSlewing.ForeColor = System.Drawing.Color.Black;
            pcbSlewing.Location = new System.Drawing.Point(507, 41);
            pcbSlewing.Name = "pcbSlewing";
            pcbSlewing.SilentClick = false;
            pcbSlewing.Size = new System.Drawing.Size(15, 15);
            pcbSlewing.TabIndex = 288;
            pcbSlewing.TabStop = false;
            pcbSlewing.Text = ">";
            pcbSlewing.Tooltip = "Move Focuser";
            //
            // lblLatitudeDirection
            //
            lblLatitudeDirection.BackColor = Color.FromArgb(22, 22, 22);
            lblLatitudeDirection.Font = new Font("Microsoft Sans Serif", 7.5f);
            lblLatitudeDirection.ForeColor = System.Drawing.Color.Wheat;
            lblLatitudeDirection.Location = new System.Drawing.Point(683, 261);
            lblLatitudeDirection.Name = "lblLatitudeDirection";
            lblLatitudeDirection.SilentOnClick = false;
            lblLatitudeDirection.SilentOnDoubleClick = true;
            lblLatitudeDirection.Size = new System.Drawing.Size(16, 17);
            lblLatitudeDirection.TabIndex = 284;
            lblLatitudeDirection.Text = "N";
            lblLatitudeDirection.TextAlign = ContentAlignment.MiddleCenter;
            lblLatitudeDirection.Tooltip = null;
            //
            // pcbTrackingStatus
            //
            pcbTrackingStatus.BackColor = Color.FromArgb(22, 22, 22);
            pcbTrackingStatus.BackgroundImage = Properties.Resources.bullet_red;
            pcbTrackingStatus.BackgroundImageLayout = ImageLayout.Stretch;
            pcbTrackingStatus.Font = new Font("Arial", 6.25f);
            pcbTrackingStatus.ForeColor = System.Drawing.Color.Black;
            pcbTrackingStatus.Location = new System.Drawing.Point(507, 25);
            pcbTrackingStatus.Name = "pcbTrackingStatus";
            pcbTrackingStatus.SilentClick = false;
            pcbTrackingStatus.Size = new System.Drawing.Size(15, 15);
            pcbTrackingStatus.TabIndex = 287;
            pcbTrackingStatus.TabStop = false;
            pcbTrackingStatus.Text = ">";
            pcbTrackingStatus.Tooltip = "Move Focuser";
            //
            // lblLongitudeDirection
            //
            lblLongitudeDirection.BackColor = Color.FromArgb(22, 22, 22);
            lblLongitudeDirection.Font = new Font("Microsoft Sans Serif", 7.5f);
            lblLongitudeDirection.ForeColor = System.Drawing.Color.Wheat;
            lblLongitudeDirection.Location = new System.Drawing.Point(683, 241);
            lblLongitudeDirection.Name = "lblLongitudeDirection";
            lblLongitudeDirection.SilentOnClick = false;
            lblLongitudeDirection.SilentOnDoubleClick = true;
            lblLongitudeDirection.Size = new System.Drawing.Size(16, 17);
            lblLongitudeDirection.TabIndex = 283;
            lblLongitudeDirection.Text = "W";
            lblLongitudeDirection.TextAlign = ContentAlignment.MiddleCenter;
            lblLongitudeDirection.Tooltip = null;
            //
            // ddcLatitude
            //
            ddcLatitude.BackColor = Color.FromArgb(22, 22, 22);
            ddcLatitude.DigitColor = System.Drawing.Color.Moccasin;
            ddcLatitude.DigitText = "00:00:00";
            ddcLatitude.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcLatitude.ForeColor = System.Drawing.Color.DarkOrange;
            ddcLatitude.Location = new System.Drawing.Point(700, 259);
            ddcLatitude.Margin = new Padding(3, 4, 3, 4);
            ddcLatitude.Name = "ddcLatitude";
            ddcLatitude.Size = new System.Drawing.Size(60, 20);
            ddcLatitude.TabIndex = 281;
            //
            // ddcLongitude
            //
            ddcLongitude.BackColor = Color.FromArgb(22, 22, 22);
            ddcLongitude.DigitColor = System.Drawing.Color.Moccasin;
            ddcLongitude.DigitText = "00:00:00";
            ddcLongitude.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcLongitude.ForeColor = System.Drawing.Color.DarkOrange;
            ddcLongitude.Location = new System.Drawing.Point(700, 240);
            ddcLongitude.Margin = new Padding(3, 4, 3, 4);
            ddcLongitude.Name = "ddcLongitude";
            ddcLongitude.Size = new System.Drawing.Size(60, 20);
            ddcLongitude.TabIndex = 279;
            //
            // lblLatitude
            //
            lblLatitude.BackColor = Color.FromArgb(22, 22, 22);
            lblLatitude.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblLatitude.ForeColor = System.Drawing.Color.Moccasin;
            lblLatitude.Location = new System.Drawing.Point(637, 262);
            lblLatitude.Name = "lblLatitude";
            lblLatitude.SilentOnClick = false;
            lblLatitude.SilentOnDoubleClick = true;
            lblLatitude.Size = new System.Drawing.Size(56, 17);
            lblLatitude.TabIndex = 282;
            lblLatitude.Text = "LAT.";
            lblLatitude.Tooltip = null;
            lblLatitude.UseCompatibleTextRendering = true;
            //
            // lblLongitude
            //
            lblLongitude.BackColor = Color.FromArgb(22, 22, 22);
            lblLongitude.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblLongitude.ForeColor = System.Drawing.Color.Moccasin;
            lblLongitude.Location = new System.Drawing.Point(637, 243);
            lblLongitude.Name = "lblLongitude";
            lblLongitude.SilentOnClick = false;
            lblLongitude.SilentOnDoubleClick = true;
            lblLongitude.Size = new System.Drawing.Size(56, 17);
            lblLongitude.TabIndex = 280;
            lblLongitude.Text = "LONG.";
            lblLongitude.Tooltip = null;
            lblLongitude.UseCompatibleTextRendering = true;
            //
            // lblSlewing
            //
            lblSlewing.BackColor = Color.FromArgb(22, 22, 22);
            lblSlewing.Font = new Font("Microsoft Sans Serif", 7.0f);
            lblSlewing.ForeColor = System.Drawing.Color.Moccasin;
            lblSlewing.Location = new System.Drawing.Point(523, 41);
            lblSlewing.Name = "lblSlewing";
            lblSlewing.SilentOnClick = false;
            lblSlewing.SilentOnDoubleClick = true;
            lblSlewing.Size = new System.Drawing.Size(55, 16);
            lblSlewing.TabIndex = 281;
            lblSlewing.Text = "SLEWING";
            lblSlewing.Tooltip = null;
            lblSlewing.UseCompatibleTextRendering = true;
            //
            // lblCurrentAltitude
            //
            lblCurrentAltitude.BackColor = Color.FromArgb(22, 22, 22);
            lblCurrentAltitude.Font = new Font("Microsoft Sans Serif", 8.0f);
            lblCurrentAltitude.ForeColor = System.Drawing.Color.Moccasin;
            lblCurrentAltitude.Location = new System.Drawing.Point(637, 225);
            lblCurrentAltitude.Name = "lblCurrentAltitude";
            lblCurrentAltitude.SilentOnClick = false;
            lblCurrentAltitude.SilentOnDoubleClick = true;
            lblCurrentAltitude.Size = new System.Drawing.Size(56, 17);
            lblCurrentAltitude.TabIndex = 277;
            lblCurrentAltitude.Text = "ALT.";
            lblCurrentAltitude.Tooltip = null;
            lblCurrentAltitude.UseCompatibleTextRendering = true;
            //
            // lblTrackingStatus
            //
            lblTrackingStatus.BackColor = Color.FromArgb(22, 22, 22);
            lblTrackingStatus.Font = new Font("Microsoft Sans Serif", 7.0f);
            lblTrackingStatus.ForeColor = System.Drawing.Color.Moccasin;
            lblTrackingStatus.Location = new System.Drawing.Point(523, 26);
            lblTrackingStatus.Name = "lblTrackingStatus";
            lblTrackingStatus.SilentOnClick = false;
            lblTrackingStatus.SilentOnDoubleClick = true;
            lblTrackingStatus.Size = new System.Drawing.Size(56, 16);
            lblTrackingStatus.TabIndex = 280;
            lblTrackingStatus.Text = "TRACKING";
            lblTrackingStatus.Tooltip = null;
            lblTrackingStatus.UseCompatibleTextRendering = true;
            //
            // ddcCurrentAltitude
            //
            ddcCurrentAltitude.BackColor = Color.FromArgb(22, 22, 22);
            ddcCurrentAltitude.DigitColor = System.Drawing.Color.Moccasin;
            ddcCurrentAltitude.DigitText = "00:00:00";
            ddcCurrentAltitude.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ddcCurrentAltitude.ForeColor = System.Drawing.Color.DarkOrange;
            ddcCurrentAltitude.Location = new System.Drawing.Point(700, 222);
            ddcCurrentAltitude.Margin = new Padding(3, 4, 3, 4);
            ddcCurrentAltitude.Name = "ddcCurrentAltitude";
            ddcCurrentAltitude.Size = new System.Drawing.Size(60, 20);
            ddcCurrentAltitude.TabIndex = 276;
            //
            // fastpsPictureBox7
            //
            fastpsPictureBox7.BackColor = Color.FromArgb(22, 22, 22);
            fastpsPictureBox7.BackgroundImageLayout = ImageLayout.Stretch;
            fastpsPictureBox7.BorderStyle = BorderStyle.FixedSingle;
            fastpsPictureBox7.Location = new System.Drawing.Point(502, 21);
            fastpsPictureBox7.Name = "fastpsPictureBox7";
            fastpsPictureBox7.SilentClick = true;
            fastpsPictureBox7.Size = new System.Drawing.Size(85, 40);
            fastpsPictureBox7.TabIndex = 279;
            fastpsPictureBox7.TabStop = false;
            fastpsPictureBox7.Tooltip = null;
            //
            // fastpsPictureBox1
            //
            fastpsPictureBox1.BackColor = Color.FromArgb(22, 22, 22);
            fastpsPictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            fastpsPictureBox1.BorderStyle = BorderStyle.FixedSingle;
            fastpsPictureBox1.Location = new System.Drawing.Point(636, 183);
            fastpsPictureBox1.Name = "fastpsPictureBox1";
            fastpsPictureBox1.SilentClick = true;
            fastpsPictureBox1.Size = new System.Drawing.Size(128, 99);
            fastpsPictureBox1.TabIndex = 278;
            fastpsPictureBox1.TabStop = false;
            fastpsPictureBox1.Tooltip = null;
            // 
            // pcbGuidingStar
            // 
            pcbGuidingStar.BackColor = Color.Black;
            pcbGuidingStar.BackgroundImageLayout = ImageLayout.Stretch;
            pcbGuidingStar.BorderStyle = BorderStyle.FixedSingle;
            pcbGuidingStar.Location = new System.Drawing.Point(590, 21);
            pcbGuidingStar.Name = "pcbGuidingStar";
            pcbGuidingStar.SilentClick = true;
            pcbGuidingStar.Size = new System.Drawing.Size(40, 40);
            pcbGuidingStar.TabIndex = 266;
            pcbGuidingStar.TabStop = false;
            pcbGuidingStar.Tooltip = null;
            //
            // grbDeviceStatus
            //
            grbDeviceStatus.AllowChangeBorderColor = true;
            grbDeviceStatus.BorderColor = System.Drawing.Color.Gray;
            grbDeviceStatus.Controls.Add(pcbPHD2Status);
            grbDeviceStatus.Controls.Add(lblPHD2GuideStatus);
            grbDeviceStatus.Controls.Add(pcbFilterWheelStatus);
            grbDeviceStatus.Controls.Add(lblFilterWheelStatus);
            grbDeviceStatus.Controls.Add(pcbFocuserStatus);
            grbDeviceStatus.Controls.Add(lblFocuserStatus);
            grbDeviceStatus.Controls.Add(pcbMountStatus);
            grbDeviceStatus.Controls.Add(lblMountStatus);
            grbDeviceStatus.Controls.Add(pcbCameraStatus);
            grbDeviceStatus.Controls.Add(lblCameraStatus);
            grbDeviceStatus.Font = new Font("Microsoft Sans Serif", 6.5f);
            grbDeviceStatus.ForeColor = System.Drawing.Color.Moccasin;
            grbDeviceStatus.Location = new System.Drawing.Point(255, 128);
            grbDeviceStatus.Name = "grbDeviceStatus";
            grbDeviceStatus.SilentClick = false;
            grbDeviceStatus.Size = new System.Drawing.Size(242, 50);
            grbDeviceStatus.TabIndex = 139;
            grbDeviceStatus.TabStop = false;
            grbDeviceStatus.Text = "Device Status";
            grbDeviceStatus.Tooltip = null;
            //
            // pcbPHD2Status
            //
            pcbPHD2Status.BackColor = Color.FromArgb(17, 5, 9);
            pcbPHD2Status.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbPHD2Status.BackgroundImage")));
            pcbPHD2Status.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            pcbPHD2Status.Location = new System.Drawing.Point(87, 28);
            pcbPHD2Status.Name = "pcbPHD2Status";
            pcbPHD2Status.SilentClick = true;
            pcbPHD2Status.Size = new System.Drawing.Size(15, 15);
            pcbPHD2Status.TabIndex = 79;
            pcbPHD2Status.TabStop = false;
            pcbPHD2Status.Tooltip = null;
            //
            // lblPHD2GuideStatus
            //
            lblPHD2GuideStatus.ForeColor = System.Drawing.Color.Moccasin;
            lblPHD2GuideStatus.Location = new System.Drawing.Point(103, 29);
            lblPHD2GuideStatus.Name = "lblPHD2GuideStatus";
            lblPHD2GuideStatus.SilentOnClick = false;
            lblPHD2GuideStatus.SilentOnDoubleClick = true;
            lblPHD2GuideStatus.Size = new System.Drawing.Size(30, 13);
            lblPHD2GuideStatus.TabIndex = 78;
            lblPHD2GuideStatus.Text = "PHD2";
            lblPHD2GuideStatus.Tooltip = null;
            lblPHD2GuideStatus.UseCompatibleTextRendering = true;
            //
            // pcbFilterWheelStatus
            //
            pcbFilterWheelStatus.BackColor = Color.FromArgb(17, 5, 9);
            pcbFilterWheelStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbFilterWheelStatus.BackgroundImage")));
            pcbFilterWheelStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            pcbFilterWheelStatus.Location = new System.Drawing.Point(87, 16);
            pcbFilterWheelStatus.Name = "pcbFilterWheelStatus";
            pcbFilterWheelStatus.SilentClick = true;
            pcbFilterWheelStatus.Size = new System.Drawing.Size(15, 15);
            pcbFilterWheelStatus.TabIndex = 77;
            pcbFilterWheelStatus.TabStop = false;
            pcbFilterWheelStatus.Tooltip = null;
            //
            // lblFilterWheelStatus
            //
            lblFilterWheelStatus.ForeColor = System.Drawing.Color.Moccasin;
            lblFilterWheelStatus.Location = new System.Drawing.Point(103, 17);
            lblFilterWheelStatus.Name = "lblFilterWheelStatus";
            lblFilterWheelStatus.SilentOnClick = false;
            lblFilterWheelStatus.SilentOnDoubleClick = true;
            lblFilterWheelStatus.Size = new System.Drawing.Size(69, 13);
            lblFilterWheelStatus.TabIndex = 76;
            lblFilterWheelStatus.Text = "Filter Wheel";
            lblFilterWheelStatus.Tooltip = null;
            lblFilterWheelStatus.UseCompatibleTextRendering = true;
            //
            // pcbFocuserStatus
            //
            pcbFocuserStatus.BackColor = Color.FromArgb(17, 5, 9);
            pcbFocuserStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbFocuserStatus.BackgroundImage")));
            pcbFocuserStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            pcbFocuserStatus.Location = new System.Drawing.Point(174, 16);
            pcbFocuserStatus.Name = "pcbFocuserStatus";
            pcbFocuserStatus.SilentClick = true;
            pcbFocuserStatus.Size = new System.Drawing.Size(15, 15);
            pcbFocuserStatus.TabIndex = 75;
            pcbFocuserStatus.TabStop = false;
            pcbFocuserStatus.Tooltip = null;
            //
            // lblFocuserStatus
            //
            lblFocuserStatus.ForeColor = System.Drawing.Color.Moccasin;
            lblFocuserStatus.Location = new System.Drawing.Point(190, 17);
            lblFocuserStatus.Name = "lblFocuserStatus";
            lblFocuserStatus.SilentOnClick = false;
            lblFocuserStatus.SilentOnDoubleClick = true;
            lblFocuserStatus.Size = new System.Drawing.Size(46, 13);
            lblFocuserStatus.TabIndex = 74;
            lblFocuserStatus.Text = "Focuser";
            lblFocuserStatus.Tooltip = null;
            lblFocuserStatus.UseCompatibleTextRendering = true;
            //
            // pcbMountStatus
            //
            pcbMountStatus.BackColor = Color.FromArgb(17, 5, 9);
            pcbMountStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbMountStatus.BackgroundImage")));
            pcbMountStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            pcbMountStatus.Location = new System.Drawing.Point(7, 28);
            pcbMountStatus.Name = "pcbMountStatus";
            pcbMountStatus.SilentClick = true;
            pcbMountStatus.Size = new System.Drawing.Size(15, 15);
            pcbMountStatus.TabIndex = 73;
            pcbMountStatus.TabStop = false;
            pcbMountStatus.Tooltip = null;
            //
            // lblMountStatus
            //
            lblMountStatus.ForeColor = System.Drawing.Color.Moccasin;
            lblMountStatus.Location = new System.Drawing.Point(23, 29);
            lblMountStatus.Name = "lblMountStatus";
            lblMountStatus.SilentOnClick = false;
            lblMountStatus.SilentOnDoubleClick = true;
            lblMountStatus.Size = new System.Drawing.Size(53, 13);
            lblMountStatus.TabIndex = 72;
            lblMountStatus.Text = "Mount";
            lblMountStatus.Tooltip = null;
            lblMountStatus.UseCompatibleTextRendering = true;
            //
            // pcbCameraStatus
            //
            pcbCameraStatus.BackColor = Color.FromArgb(17, 5, 9);
            pcbCameraStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCameraStatus.BackgroundImage")));
            pcbCameraStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            pcbCameraStatus.Location = new System.Drawing.Point(7, 16);
            pcbCameraStatus.Name = "pcbCameraStatus";
            pcbCameraStatus.SilentClick = true;
            pcbCameraStatus.Size = new System.Drawing.Size(15, 15);
            pcbCameraStatus.TabIndex = 60;
            pcbCameraStatus.TabStop = false;
            pcbCameraStatus.Tooltip = null;
            //
            // lblCameraStatus
            //
            lblCameraStatus.ForeColor = System.Drawing.Color.Moccasin;
            lblCameraStatus.Location = new System.Drawing.Point(23, 17);
            lblCameraStatus.Name = "lblCameraStatus";
            lblCameraStatus.SilentOnClick = false;
            lblCameraStatus.SilentOnDoubleClick = true;
            lblCameraStatus.Size = new System.Drawing.Size(61, 13);
            lblCameraStatus.TabIndex = 59;
            lblCameraStatus.Text = "Camera";
            lblCameraStatus.Tooltip = null;
            lblCameraStatus.UseCompatibleTextRendering = true;
            //
            // cmbOSFilter
            //
            cmbOSFilter.SelectedIndexChanged += CmbOSFilter_SelectedIndexChanged;
            //
            // nudGain
            //
            nudGain.ValueChanged += NudGain_ValueChanged;
            //
            // pcbStopManualExposure
            //
            pcbStopManualExposure.Click += PcbStopManualExposure_Click;
            //
            // nudBinning
            //
            nudBinning.ValueChanged += NudBinning_ValueChanged;
            //
            // grbFocusField
            //
            grbFocusField.AllowChangeBorderColor = true;
            grbFocusField.BorderColor = System.Drawing.Color.Gray;
            grbFocusField.Controls.Add(txtDECFocusMM);
            grbFocusField.Controls.Add(txtDECFocusSS);
            grbFocusField.Controls.Add(txtRAFocusMM);
            grbFocusField.Controls.Add(txtRAFocusSS);
            grbFocusField.Controls.Add(lblSeparator8);
            grbFocusField.Controls.Add(lblSeparator7);
            grbFocusField.Controls.Add(txtDECFocusSign);
            grbFocusField.Controls.Add(lblSeparator6);
            grbFocusField.Controls.Add(txtDECFocusDeg);
            grbFocusField.Controls.Add(lblSeparator5);
            grbFocusField.Controls.Add(txtRAFocusDeg);
            grbFocusField.Controls.Add(txtDECFocusDD);
            grbFocusField.Controls.Add(txtRAFocusHH);
            grbFocusField.Controls.Add(pcbCatalogueFocus);
            grbFocusField.Controls.Add(pcbSlewToFocus);
            grbFocusField.Controls.Add(chkUseRadiusForHipparcosSearch);
            grbFocusField.Controls.Add(btnFocusGetFromASCOM);
            grbFocusField.Controls.Add(lblFocusDeclination);
            grbFocusField.Controls.Add(lblFocusRightAscension);
            grbFocusField.Font = new Font("Microsoft Sans Serif", 6.5f);
            grbFocusField.ForeColor = System.Drawing.Color.Moccasin;
            grbFocusField.Location = new System.Drawing.Point(8, 98);
            grbFocusField.Name = "grbFocusField";
            grbFocusField.SilentClick = false;
            grbFocusField.Size = new System.Drawing.Size(242, 80);
            grbFocusField.TabIndex = 137;
            grbFocusField.TabStop = false;
            grbFocusField.Text = "Focus Field";
            grbFocusField.Tooltip = null;
            //
            // txtDECFocusMM
            //
            txtDECFocusMM.BackColor = Color.FromArgb(18, 6, 10);
            txtDECFocusMM.BorderStyle = BorderStyle.None;
            txtDECFocusMM.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtDECFocusMM.ForeColor = System.Drawing.Color.Moccasin;
            txtDECFocusMM.Location = new System.Drawing.Point(65, 32);
            txtDECFocusMM.MaxLength = 2;
            txtDECFocusMM.Name = "txtDECFocusMM";
            txtDECFocusMM.Size = new System.Drawing.Size(28, 25);
            txtDECFocusMM.TabIndex = 4;
            txtDECFocusMM.Text = "00";
            txtDECFocusMM.TextAlign = HorizontalAlignment.Center;
            txtDECFocusMM.Tooltip = null;
            txtDECFocusMM.TextChanged += TxtDECFocusMM_TextChanged;
            txtDECFocusMM.Enter += TxtDECFocusMM_Enter;
            txtDECFocusMM.KeyPress += TxtDECFocusMM_KeyPress;
            txtDECFocusMM.Leave += TxtDECFocusMM_Leave;
            //
            // txtDECFocusSS
            //
            txtDECFocusSS.BackColor = Color.FromArgb(18, 6, 10);
            txtDECFocusSS.BorderStyle = BorderStyle.None;
            txtDECFocusSS.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtDECFocusSS.ForeColor = System.Drawing.Color.Moccasin;
            txtDECFocusSS.Location = new System.Drawing.Point(96, 32);
            txtDECFocusSS.MaxLength = 2;
            txtDECFocusSS.Name = "txtDECFocusSS";
            txtDECFocusSS.Size = new System.Drawing.Size(28, 25);
            txtDECFocusSS.TabIndex = 5;
            txtDECFocusSS.Text = "00";
            txtDECFocusSS.TextAlign = HorizontalAlignment.Center;
            txtDECFocusSS.Tooltip = null;
            txtDECFocusSS.TextChanged += TxtDECFocusSS_TextChanged;
            txtDECFocusSS.Enter += TxtDECFocusSS_Enter;
            txtDECFocusSS.KeyPress += TxtDECFocusSS_KeyPress;
            txtDECFocusSS.Leave += TxtDECFocusSS_Leave;
            //
            // txtRAFocusMM
            //
            txtRAFocusMM.BackColor = Color.FromArgb(18, 6, 10);
            txtRAFocusMM.BorderStyle = BorderStyle.None;
            txtRAFocusMM.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtRAFocusMM.ForeColor = System.Drawing.Color.Moccasin;
            txtRAFocusMM.Location = new System.Drawing.Point(65, 14);
            txtRAFocusMM.MaxLength = 2;
            txtRAFocusMM.Name = "txtRAFocusMM";
            txtRAFocusMM.Size = new System.Drawing.Size(28, 25);
            txtRAFocusMM.TabIndex = 1;
            txtRAFocusMM.Text = "00";
            txtRAFocusMM.TextAlign = HorizontalAlignment.Center;
            txtRAFocusMM.Tooltip = null;
            txtRAFocusMM.TextChanged += TxtRAFocusMM_TextChanged;
            txtRAFocusMM.Enter += TxtRAFocusMM_Enter;
            txtRAFocusMM.KeyPress += TxtRAFocusMM_KeyPress;
            txtRAFocusMM.Leave += TxtRAFocusMM_Leave;
            //
            // txtRAFocusSS
            //
            txtRAFocusSS.BackColor = Color.FromArgb(18, 6, 10);
            txtRAFocusSS.BorderStyle = BorderStyle.None;
            txtRAFocusSS.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtRAFocusSS.ForeColor = System.Drawing.Color.Moccasin;
            txtRAFocusSS.Location = new System.Drawing.Point(96, 14);
            txtRAFocusSS.MaxLength = 2;
            txtRAFocusSS.Name = "txtRAFocusSS";
            txtRAFocusSS.Size = new System.Drawing.Size(28, 25);
            txtRAFocusSS.TabIndex = 2;
            txtRAFocusSS.Text = "00";
            txtRAFocusSS.TextAlign = HorizontalAlignment.Center;
            txtRAFocusSS.Tooltip = null;
            txtRAFocusSS.TextChanged += TxtRAFocusSS_TextChanged;
            txtRAFocusSS.Enter += TxtRAFocusSS_Enter;
            txtRAFocusSS.KeyPress += TxtRAFocusSS_KeyPress;
            txtRAFocusSS.Leave += TxtRAFocusSS_Leave;
            //
            // lblSeparator8
            //
            lblSeparator8.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator8.Font = new Font("Microsoft Sans Serif", 10.0f, FontStyle.Bold);
            lblSeparator8.ForeColor = System.Drawing.Color.Bisque;
            lblSeparator8.Location = new System.Drawing.Point(91, 32);
            lblSeparator8.Name = "lblSeparator8";
            lblSeparator8.SilentOnClick = false;
            lblSeparator8.SilentOnDoubleClick = true;
            lblSeparator8.Size = new System.Drawing.Size(10, 17);
            lblSeparator8.TabIndex = 205;
            lblSeparator8.Text = ":";
            lblSeparator8.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator8.Tooltip = null;
            //
            // lblSeparator7
            //
            lblSeparator7.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator7.Font = new Font("Microsoft Sans Serif", 10.0f, FontStyle.Bold);
            lblSeparator7.ForeColor = System.Drawing.Color.Bisque;
            lblSeparator7.Location = new System.Drawing.Point(60, 32);
            lblSeparator7.Name = "lblSeparator7";
            lblSeparator7.SilentOnClick = false;
            lblSeparator7.SilentOnDoubleClick = true;
            lblSeparator7.Size = new System.Drawing.Size(10, 17);
            lblSeparator7.TabIndex = 204;
            lblSeparator7.Text = ":";
            lblSeparator7.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator7.Tooltip = null;
            //
            // txtDECFocusSign
            //
            txtDECFocusSign.AutoSize = true;
            txtDECFocusSign.BackColor = Color.FromArgb(18, 6, 10);
            txtDECFocusSign.Font = new Font("Microsoft Sans Serif", 10.0f, FontStyle.Bold);
            txtDECFocusSign.ForeColor = System.Drawing.Color.Bisque;
            txtDECFocusSign.Location = new System.Drawing.Point(121, 35);
            txtDECFocusSign.Name = "txtDECFocusSign";
            txtDECFocusSign.SilentOnClick = false;
            txtDECFocusSign.SilentOnDoubleClick = true;
            txtDECFocusSign.Size = new System.Drawing.Size(19, 17);
            txtDECFocusSign.TabIndex = 206;
            txtDECFocusSign.Text = "N";
            txtDECFocusSign.Tooltip = "Double click to change declination sign";
            txtDECFocusSign.TextChanged += TxtDECFocusSign_TextChanged;
            //
            // lblSeparator6
            //
            lblSeparator6.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator6.Font = new Font("Microsoft Sans Serif", 10.0f, FontStyle.Bold);
            lblSeparator6.ForeColor = System.Drawing.Color.Bisque;
            lblSeparator6.Location = new System.Drawing.Point(91, 15);
            lblSeparator6.Name = "lblSeparator6";
            lblSeparator6.SilentOnClick = false;
            lblSeparator6.SilentOnDoubleClick = true;
            lblSeparator6.Size = new System.Drawing.Size(10, 17);
            lblSeparator6.TabIndex = 203;
            lblSeparator6.Text = ":";
            lblSeparator6.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator6.Tooltip = null;
            //
            // txtDECFocusDeg
            //
            txtDECFocusDeg.BackColor = Color.FromArgb(18, 6, 10);
            txtDECFocusDeg.BorderStyle = BorderStyle.None;
            txtDECFocusDeg.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtDECFocusDeg.ForeColor = System.Drawing.Color.Moccasin;
            txtDECFocusDeg.Location = new System.Drawing.Point(156, 32);
            txtDECFocusDeg.Name = "txtDECFocusDeg";
            txtDECFocusDeg.ReadOnly = true;
            txtDECFocusDeg.Size = new System.Drawing.Size(77, 25);
            txtDECFocusDeg.TabIndex = 205;
            txtDECFocusDeg.Text = "+00.000";
            txtDECFocusDeg.TextAlign = HorizontalAlignment.Right;
            txtDECFocusDeg.Tooltip = null;
            //
            // lblSeparator5
            //
            lblSeparator5.BackColor = Color.FromArgb(18, 6, 10);
            lblSeparator5.Font = new Font("Microsoft Sans Serif", 10.0f, FontStyle.Bold);
            lblSeparator5.ForeColor = System.Drawing.Color.Bisque;
            lblSeparator5.Location = new System.Drawing.Point(60, 15);
            lblSeparator5.Name = "lblSeparator5";
            lblSeparator5.SilentOnClick = false;
            lblSeparator5.SilentOnDoubleClick = true;
            lblSeparator5.Size = new System.Drawing.Size(10, 17);
            lblSeparator5.TabIndex = 202;
            lblSeparator5.Text = ":";
            lblSeparator5.TextAlign = ContentAlignment.MiddleCenter;
            lblSeparator5.Tooltip = null;
            //
            // txtRAFocusDeg
            //
            txtRAFocusDeg.BackColor = Color.FromArgb(18, 6, 10);
            txtRAFocusDeg.BorderStyle = BorderStyle.None;
            txtRAFocusDeg.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtRAFocusDeg.ForeColor = System.Drawing.Color.Moccasin;
            txtRAFocusDeg.Location = new System.Drawing.Point(155, 14);
            txtRAFocusDeg.Name = "txtRAFocusDeg";
            txtRAFocusDeg.ReadOnly = true;
            txtRAFocusDeg.Size = new System.Drawing.Size(78, 25);
            txtRAFocusDeg.TabIndex = 204;
            txtRAFocusDeg.Text = "000.000";
            txtRAFocusDeg.TextAlign = HorizontalAlignment.Right;
            txtRAFocusDeg.Tooltip = null;
            //
            // txtDECFocusDD
            //
            txtDECFocusDD.BackColor = Color.FromArgb(18, 6, 10);
            txtDECFocusDD.BorderStyle = BorderStyle.None;
            txtDECFocusDD.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtDECFocusDD.ForeColor = System.Drawing.Color.Moccasin;
            txtDECFocusDD.Location = new System.Drawing.Point(34, 32);
            txtDECFocusDD.MaxLength = 2;
            txtDECFocusDD.Name = "txtDECFocusDD";
            txtDECFocusDD.Size = new System.Drawing.Size(28, 25);
            txtDECFocusDD.TabIndex = 3;
            txtDECFocusDD.Text = "00";
            txtDECFocusDD.TextAlign = HorizontalAlignment.Center;
            txtDECFocusDD.Tooltip = null;
            txtDECFocusDD.TextChanged += TxtDECFocusDD_TextChanged;
            txtDECFocusDD.Enter += TxtDECFocusDD_Enter;
            txtDECFocusDD.KeyPress += TxtDECFocusDD_KeyPress;
            txtDECFocusDD.Leave += TxtDECFocusDD_Leave;
            //
            // txtRAFocusHH
            //
            txtRAFocusHH.BackColor = Color.FromArgb(18, 6, 10);
            txtRAFocusHH.BorderStyle = BorderStyle.None;
            txtRAFocusHH.Font = new Font("Microsoft Sans Serif", 16.0f, FontStyle.Bold);
            txtRAFocusHH.ForeColor = System.Drawing.Color.Moccasin;
            txtRAFocusHH.Location = new System.Drawing.Point(34, 14);
            txtRAFocusHH.MaxLength = 2;
            txtRAFocusHH.Name = "txtRAFocusHH";
            txtRAFocusHH.Size = new System.Drawing.Size(28, 25);
            txtRAFocusHH.TabIndex = 0;
            txtRAFocusHH.Text = "00";
            txtRAFocusHH.TextAlign = HorizontalAlignment.Center;
            txtRAFocusHH.Tooltip = null;
            txtRAFocusHH.TextChanged += TxtRAFocusHH_TextChanged;
            txtRAFocusHH.Enter += TxtRAFocusHH_Enter;
            txtRAFocusHH.KeyPress += TxtRAFocusHH_KeyPress;
            txtRAFocusHH.Leave += TxtRAFocusHH_Leave;
            //
            // pcbCatalogueFocus
            //
            pcbCatalogueFocus.BackColor = Color.FromArgb(17, 5, 9);
            pcbCatalogueFocus.BackgroundImage = Properties.Resources.book_open;
            pcbCatalogueFocus.BackgroundImageLayout = ImageLayout.Stretch;
            pcbCatalogueFocus.Location = new System.Drawing.Point(47, 56);
            pcbCatalogueFocus.Margin = new Padding(2, 3, 2, 3);
            pcbCatalogueFocus.Name = "pcbCatalogueFocus";
            pcbCatalogueFocus.SilentClick = false;
            pcbCatalogueFocus.Size = new System.Drawing.Size(16, 16);
            pcbCatalogueFocus.TabIndex = 76;
            pcbCatalogueFocus.TabStop = false;
            pcbCatalogueFocus.Tooltip = "Open Catalogue";
            pcbCatalogueFocus.Click += PcbCatalogueFocus_Click;
            //
            // pcbSlewToFocus
            //
            pcbSlewToFocus.BackColor = Color.FromArgb(17, 5, 9);
            pcbSlewToFocus.BackgroundImage = Properties.Resources.tab_go;
            pcbSlewToFocus.BackgroundImageLayout = ImageLayout.Stretch;
        }
    }
}
