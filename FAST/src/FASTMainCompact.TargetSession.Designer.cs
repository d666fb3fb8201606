using ASCOM.Utilities;
using ASCOM.Utilities.Exceptions;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Ookii.Dialogs.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Policy;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        #region "Designer code"
        /// <summary>
        /// This part is for the desginer, otherwise messy, scary, and full of Microsoft generated code ;)
        /// </summary>
        private void InitializeComponentPart4()
        {
            // pcbSlewToFocus
            this.pcbSlewToFocus.Location = new System.Drawing.Point(27, 56);
            this.pcbSlewToFocus.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbSlewToFocus.Name = "pcbSlewToFocus";
            this.pcbSlewToFocus.SilentClick = false;
            this.pcbSlewToFocus.Size = new System.Drawing.Size(16, 16);
            this.pcbSlewToFocus.TabIndex = 72;
            this.pcbSlewToFocus.TabStop = false;
            this.pcbSlewToFocus.Tooltip = "Slew To Focus (CTRL+F)";
            this.pcbSlewToFocus.Click += new System.EventHandler(this.PcbSlewToFocus_Click);
            // chkUseRadiusForHipparcosSearch
            this.chkUseRadiusForHipparcosSearch.AutoSize = true;
            this.chkUseRadiusForHipparcosSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.chkUseRadiusForHipparcosSearch.Checked = true;
            this.chkUseRadiusForHipparcosSearch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUseRadiusForHipparcosSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkUseRadiusForHipparcosSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.chkUseRadiusForHipparcosSearch.ForeColor = System.Drawing.Color.Moccasin;
            this.chkUseRadiusForHipparcosSearch.Location = new System.Drawing.Point(70, 56);
            this.chkUseRadiusForHipparcosSearch.Name = "chkUseRadiusForHipparcosSearch";
            this.chkUseRadiusForHipparcosSearch.Size = new System.Drawing.Size(107, 16);
            this.chkUseRadiusForHipparcosSearch.TabIndex = 70;
            this.chkUseRadiusForHipparcosSearch.Text = "HIP radius restriction";
            this.chkUseRadiusForHipparcosSearch.UseVisualStyleBackColor = false;
            // btnFocusGetFromASCOM
            this.btnFocusGetFromASCOM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnFocusGetFromASCOM.BackgroundImage = global::FAST.Properties.Resources.Get;
            this.btnFocusGetFromASCOM.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnFocusGetFromASCOM.Location = new System.Drawing.Point(7, 56);
            this.btnFocusGetFromASCOM.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnFocusGetFromASCOM.Name = "btnFocusGetFromASCOM";
            this.btnFocusGetFromASCOM.SilentClick = false;
            this.btnFocusGetFromASCOM.Size = new System.Drawing.Size(16, 16);
            this.btnFocusGetFromASCOM.TabIndex = 69;
            this.btnFocusGetFromASCOM.TabStop = false;
            this.btnFocusGetFromASCOM.Tooltip = "Get coordinates from ASCOM";
            this.btnFocusGetFromASCOM.Click += new System.EventHandler(this.btnFocusGetFromASCOM_Click);
            // lblFocusDeclination
            this.lblFocusDeclination.AutoSize = true;
            this.lblFocusDeclination.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblFocusDeclination.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblFocusDeclination.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblFocusDeclination.Location = new System.Drawing.Point(4, 34);
            this.lblFocusDeclination.Name = "lblFocusDeclination";
            this.lblFocusDeclination.SilentOnClick = false;
            this.lblFocusDeclination.SilentOnDoubleClick = true;
            this.lblFocusDeclination.Size = new System.Drawing.Size(32, 15);
            this.lblFocusDeclination.TabIndex = 9;
            this.lblFocusDeclination.Text = "DEC";
            this.lblFocusDeclination.Tooltip = null;
            // lblFocusRightAscension
            this.lblFocusRightAscension.AutoSize = true;
            this.lblFocusRightAscension.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblFocusRightAscension.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblFocusRightAscension.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblFocusRightAscension.Location = new System.Drawing.Point(4, 16);
            this.lblFocusRightAscension.Name = "lblFocusRightAscension";
            this.lblFocusRightAscension.SilentOnClick = false;
            this.lblFocusRightAscension.SilentOnDoubleClick = true;
            this.lblFocusRightAscension.Size = new System.Drawing.Size(23, 15);
            this.lblFocusRightAscension.TabIndex = 4;
            this.lblFocusRightAscension.Text = "RA";
            this.lblFocusRightAscension.Tooltip = null;
            // grbTarget
            this.grbTarget.AllowChangeBorderColor = true;
            this.grbTarget.BorderColor = System.Drawing.Color.Gray;
            this.grbTarget.Controls.Add(this.txtDECTargetMM);
            this.grbTarget.Controls.Add(this.txtDECTargetSS);
            this.grbTarget.Controls.Add(this.lblSeparator4);
            this.grbTarget.Controls.Add(this.lblSeparator3);
            this.grbTarget.Controls.Add(this.txtRATargetSS);
            this.grbTarget.Controls.Add(this.lblSeparator2);
            this.grbTarget.Controls.Add(this.txtRATargetMM);
            this.grbTarget.Controls.Add(this.lblSeparator1);
            this.grbTarget.Controls.Add(this.txtDECTargetSign);
            this.grbTarget.Controls.Add(this.txtDECTargetDeg);
            this.grbTarget.Controls.Add(this.txtRATargetDeg);
            this.grbTarget.Controls.Add(this.txtDECTargetDD);
            this.grbTarget.Controls.Add(this.txtRATargetHH);
            this.grbTarget.Controls.Add(this.lblFocusTransitTime);
            this.grbTarget.Controls.Add(this.btnTargetGetFromPS);
            this.grbTarget.Controls.Add(this.pcbSlewToTarget);
            this.grbTarget.Controls.Add(this.btnTargetGetFromASCOM);
            this.grbTarget.Controls.Add(this.lblTargetDeclination);
            this.grbTarget.Controls.Add(this.lblTargetRightAscension);
            this.grbTarget.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.grbTarget.ForeColor = System.Drawing.Color.Moccasin;
            this.grbTarget.Location = new System.Drawing.Point(8, 15);
            this.grbTarget.Name = "grbTarget";
            this.grbTarget.SilentClick = false;
            this.grbTarget.Size = new System.Drawing.Size(242, 80);
            this.grbTarget.TabIndex = 136;
            this.grbTarget.TabStop = false;
            this.grbTarget.Text = "Target";
            this.grbTarget.Tooltip = null;
            // txtDECTargetMM
            this.txtDECTargetMM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtDECTargetMM.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDECTargetMM.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtDECTargetMM.ForeColor = System.Drawing.Color.Moccasin;
            this.txtDECTargetMM.Location = new System.Drawing.Point(65, 32);
            this.txtDECTargetMM.MaxLength = 2;
            this.txtDECTargetMM.Name = "txtDECTargetMM";
            this.txtDECTargetMM.Size = new System.Drawing.Size(28, 25);
            this.txtDECTargetMM.TabIndex = 4;
            this.txtDECTargetMM.Text = "00";
            this.txtDECTargetMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtDECTargetMM.Tooltip = null;
            this.txtDECTargetMM.TextChanged += new System.EventHandler(this.TxtDECTargetMM_TextChanged);
            this.txtDECTargetMM.Enter += new System.EventHandler(this.TxtDECTargetMM_Enter);
            this.txtDECTargetMM.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtDECTargetMM_KeyPress);
            this.txtDECTargetMM.Leave += new System.EventHandler(this.TxtDECTargetMM_Leave);
            // txtDECTargetSS
            this.txtDECTargetSS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtDECTargetSS.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDECTargetSS.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtDECTargetSS.ForeColor = System.Drawing.Color.Moccasin;
            this.txtDECTargetSS.Location = new System.Drawing.Point(96, 32);
            this.txtDECTargetSS.MaxLength = 2;
            this.txtDECTargetSS.Name = "txtDECTargetSS";
            this.txtDECTargetSS.Size = new System.Drawing.Size(28, 25);
            this.txtDECTargetSS.TabIndex = 5;
            this.txtDECTargetSS.Text = "00";
            this.txtDECTargetSS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtDECTargetSS.Tooltip = null;
            this.txtDECTargetSS.TextChanged += new System.EventHandler(this.TxtDECTargetSS_TextChanged);
            this.txtDECTargetSS.Enter += new System.EventHandler(this.TxtDECTargetSS_Enter);
            this.txtDECTargetSS.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtDECTargetSS_KeyPress);
            this.txtDECTargetSS.Leave += new System.EventHandler(this.TxtDECTargetSS_Leave);
            // lblSeparator4
            this.lblSeparator4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblSeparator4.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.lblSeparator4.ForeColor = System.Drawing.Color.Bisque;
            this.lblSeparator4.Location = new System.Drawing.Point(91, 32);
            this.lblSeparator4.Name = "lblSeparator4";
            this.lblSeparator4.SilentOnClick = false;
            this.lblSeparator4.SilentOnDoubleClick = true;
            this.lblSeparator4.Size = new System.Drawing.Size(10, 17);
            this.lblSeparator4.TabIndex = 201;
            this.lblSeparator4.Text = ":";
            this.lblSeparator4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSeparator4.Tooltip = null;
            // lblSeparator3
            this.lblSeparator3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblSeparator3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.lblSeparator3.ForeColor = System.Drawing.Color.Bisque;
            this.lblSeparator3.Location = new System.Drawing.Point(60, 32);
            this.lblSeparator3.Name = "lblSeparator3";
            this.lblSeparator3.SilentOnClick = false;
            this.lblSeparator3.SilentOnDoubleClick = true;
            this.lblSeparator3.Size = new System.Drawing.Size(10, 17);
            this.lblSeparator3.TabIndex = 200;
            this.lblSeparator3.Text = ":";
            this.lblSeparator3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSeparator3.Tooltip = null;
            // txtRATargetSS
            this.txtRATargetSS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtRATargetSS.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRATargetSS.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtRATargetSS.ForeColor = System.Drawing.Color.Moccasin;
            this.txtRATargetSS.Location = new System.Drawing.Point(96, 14);
            this.txtRATargetSS.MaxLength = 2;
            this.txtRATargetSS.Name = "txtRATargetSS";
            this.txtRATargetSS.Size = new System.Drawing.Size(28, 25);
            this.txtRATargetSS.TabIndex = 2;
            this.txtRATargetSS.Text = "00";
            this.txtRATargetSS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtRATargetSS.Tooltip = null;
            this.txtRATargetSS.TextChanged += new System.EventHandler(this.TxtRATargetSS_TextChanged);
            this.txtRATargetSS.Enter += new System.EventHandler(this.TxtRATargetSS_Enter);
            this.txtRATargetSS.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtRATargetSS_KeyPress);
            this.txtRATargetSS.Leave += new System.EventHandler(this.TxtRATargetSS_Leave);
            // lblSeparator2
            this.lblSeparator2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblSeparator2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.lblSeparator2.ForeColor = System.Drawing.Color.Bisque;
            this.lblSeparator2.Location = new System.Drawing.Point(91, 15);
            this.lblSeparator2.Name = "lblSeparator2";
            this.lblSeparator2.SilentOnClick = false;
            this.lblSeparator2.SilentOnDoubleClick = true;
            this.lblSeparator2.Size = new System.Drawing.Size(10, 17);
            this.lblSeparator2.TabIndex = 199;
            this.lblSeparator2.Text = ":";
            this.lblSeparator2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSeparator2.Tooltip = null;
            // txtRATargetMM
            this.txtRATargetMM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtRATargetMM.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRATargetMM.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtRATargetMM.ForeColor = System.Drawing.Color.Moccasin;
            this.txtRATargetMM.Location = new System.Drawing.Point(65, 14);
            this.txtRATargetMM.MaxLength = 2;
            this.txtRATargetMM.Name = "txtRATargetMM";
            this.txtRATargetMM.Size = new System.Drawing.Size(28, 25);
            this.txtRATargetMM.TabIndex = 1;
            this.txtRATargetMM.Text = "00";
            this.txtRATargetMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtRATargetMM.Tooltip = null;
            this.txtRATargetMM.TextChanged += new System.EventHandler(this.TxtRATargetMM_TextChanged);
            this.txtRATargetMM.Enter += new System.EventHandler(this.TxtRATargetMM_Enter);
            this.txtRATargetMM.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtRATargetMM_KeyPress);
            this.txtRATargetMM.Leave += new System.EventHandler(this.TxtRATargetMM_Leave);
            // lblSeparator1
            this.lblSeparator1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblSeparator1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.lblSeparator1.ForeColor = System.Drawing.Color.Bisque;
            this.lblSeparator1.Location = new System.Drawing.Point(60, 15);
            this.lblSeparator1.Name = "lblSeparator1";
            this.lblSeparator1.SilentOnClick = false;
            this.lblSeparator1.SilentOnDoubleClick = true;
            this.lblSeparator1.Size = new System.Drawing.Size(10, 17);
            this.lblSeparator1.TabIndex = 198;
            this.lblSeparator1.Text = ":";
            this.lblSeparator1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSeparator1.Tooltip = null;
            // txtDECTargetSign
            this.txtDECTargetSign.AutoSize = true;
            this.txtDECTargetSign.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtDECTargetSign.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.txtDECTargetSign.ForeColor = System.Drawing.Color.Bisque;
            this.txtDECTargetSign.Location = new System.Drawing.Point(121, 35);
            this.txtDECTargetSign.Name = "txtDECTargetSign";
            this.txtDECTargetSign.SilentOnClick = false;
            this.txtDECTargetSign.SilentOnDoubleClick = true;
            this.txtDECTargetSign.Size = new System.Drawing.Size(19, 17);
            this.txtDECTargetSign.TabIndex = 197;
            this.txtDECTargetSign.Text = "N";
            this.txtDECTargetSign.Tooltip = "Double click to change declination sign";
            this.txtDECTargetSign.TextChanged += new System.EventHandler(this.TxtDECTargetSign_TextChanged);
            this.txtDECTargetSign.DoubleClick += new System.EventHandler(this.TxtDECTargetSign_DoubleClick);
            // txtDECTargetDeg
            this.txtDECTargetDeg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtDECTargetDeg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDECTargetDeg.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtDECTargetDeg.ForeColor = System.Drawing.Color.Moccasin;
            this.txtDECTargetDeg.Location = new System.Drawing.Point(156, 32);
            this.txtDECTargetDeg.Name = "txtDECTargetDeg";
            this.txtDECTargetDeg.ReadOnly = true;
            this.txtDECTargetDeg.Size = new System.Drawing.Size(77, 25);
            this.txtDECTargetDeg.TabIndex = 84;
            this.txtDECTargetDeg.Text = "+00.000";
            this.txtDECTargetDeg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDECTargetDeg.Tooltip = null;
            // txtRATargetDeg
            this.txtRATargetDeg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtRATargetDeg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRATargetDeg.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtRATargetDeg.ForeColor = System.Drawing.Color.Moccasin;
            this.txtRATargetDeg.Location = new System.Drawing.Point(155, 14);
            this.txtRATargetDeg.Name = "txtRATargetDeg";
            this.txtRATargetDeg.ReadOnly = true;
            this.txtRATargetDeg.Size = new System.Drawing.Size(78, 25);
            this.txtRATargetDeg.TabIndex = 83;
            this.txtRATargetDeg.Text = "000.000";
            this.txtRATargetDeg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtRATargetDeg.Tooltip = null;
            // txtDECTargetDD
            this.txtDECTargetDD.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtDECTargetDD.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDECTargetDD.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtDECTargetDD.ForeColor = System.Drawing.Color.Moccasin;
            this.txtDECTargetDD.Location = new System.Drawing.Point(34, 32);
            this.txtDECTargetDD.MaxLength = 2;
            this.txtDECTargetDD.Name = "txtDECTargetDD";
            this.txtDECTargetDD.Size = new System.Drawing.Size(28, 25);
            this.txtDECTargetDD.TabIndex = 3;
            this.txtDECTargetDD.Text = "00";
            this.txtDECTargetDD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtDECTargetDD.Tooltip = null;
            this.txtDECTargetDD.TextChanged += new System.EventHandler(this.TxtDECTargetDD_TextChanged);
            this.txtDECTargetDD.Enter += new System.EventHandler(this.TxtDECTargetDD_Enter);
            this.txtDECTargetDD.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtDECTargetDD_KeyPress);
            this.txtDECTargetDD.Leave += new System.EventHandler(this.TxtDECTargetDD_Leave);
            // txtRATargetHH
            this.txtRATargetHH.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.txtRATargetHH.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRATargetHH.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.txtRATargetHH.ForeColor = System.Drawing.Color.Moccasin;
            this.txtRATargetHH.Location = new System.Drawing.Point(34, 14);
            this.txtRATargetHH.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtRATargetHH.MaxLength = 2;
            this.txtRATargetHH.Name = "txtRATargetHH";
            this.txtRATargetHH.Size = new System.Drawing.Size(28, 25);
            this.txtRATargetHH.TabIndex = 0;
            this.txtRATargetHH.Text = "00";
            this.txtRATargetHH.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtRATargetHH.Tooltip = null;
            this.txtRATargetHH.TextChanged += new System.EventHandler(this.TxtRATargetHH_TextChanged);
            this.txtRATargetHH.Enter += new System.EventHandler(this.TxtRATargetHH_Enter);
            this.txtRATargetHH.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtRATargetHH_KeyPress);
            this.txtRATargetHH.Leave += new System.EventHandler(this.TxtRATargetHH_Leave);
            // lblFocusTransitTime
            this.lblFocusTransitTime.AutoSize = true;
            this.lblFocusTransitTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblFocusTransitTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblFocusTransitTime.ForeColor = System.Drawing.Color.Orange;
            this.lblFocusTransitTime.Location = new System.Drawing.Point(71, 58);
            this.lblFocusTransitTime.Name = "lblFocusTransitTime";
            this.lblFocusTransitTime.SilentOnClick = false;
            this.lblFocusTransitTime.SilentOnDoubleClick = true;
            this.lblFocusTransitTime.Size = new System.Drawing.Size(18, 14);
            this.lblFocusTransitTime.TabIndex = 80;
            this.lblFocusTransitTime.Text = "N/A";
            this.lblFocusTransitTime.Tooltip = null;
            this.lblFocusTransitTime.UseCompatibleTextRendering = true;
            this.lblFocusTransitTime.Visible = false;
            // btnTargetGetFromPS
            this.btnTargetGetFromPS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnTargetGetFromPS.BackgroundImage = global::FAST.Properties.Resources.calculator_add;
            this.btnTargetGetFromPS.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTargetGetFromPS.Location = new System.Drawing.Point(27, 56);
            this.btnTargetGetFromPS.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnTargetGetFromPS.Name = "btnTargetGetFromPS";
            this.btnTargetGetFromPS.SilentClick = false;
            this.btnTargetGetFromPS.Size = new System.Drawing.Size(16, 16);
            this.btnTargetGetFromPS.TabIndex = 76;
            this.btnTargetGetFromPS.TabStop = false;
            this.btnTargetGetFromPS.Tooltip = "Get coordinates from ASCOM";
            this.btnTargetGetFromPS.Click += new System.EventHandler(this.BtnTargetGetFromPS_Click);
            // pcbSlewToTarget
            this.pcbSlewToTarget.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbSlewToTarget.BackgroundImage = global::FAST.Properties.Resources.tab_go;
            this.pcbSlewToTarget.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSlewToTarget.Location = new System.Drawing.Point(47, 56);
            this.pcbSlewToTarget.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.pcbSlewToTarget.Name = "pcbSlewToTarget";
            this.pcbSlewToTarget.SilentClick = false;
            this.pcbSlewToTarget.Size = new System.Drawing.Size(16, 16);
            this.pcbSlewToTarget.TabIndex = 71;
            this.pcbSlewToTarget.TabStop = false;
            this.pcbSlewToTarget.Tooltip = "Slew To Target (CTRL+T)";
            this.pcbSlewToTarget.Click += new System.EventHandler(this.PcbSlewToTarget_Click);
            // btnTargetGetFromASCOM
            this.btnTargetGetFromASCOM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.btnTargetGetFromASCOM.BackgroundImage = global::FAST.Properties.Resources.Get;
            this.btnTargetGetFromASCOM.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTargetGetFromASCOM.Location = new System.Drawing.Point(7, 56);
            this.btnTargetGetFromASCOM.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnTargetGetFromASCOM.Name = "btnTargetGetFromASCOM";
            this.btnTargetGetFromASCOM.SilentClick = false;
            this.btnTargetGetFromASCOM.Size = new System.Drawing.Size(16, 16);
            this.btnTargetGetFromASCOM.TabIndex = 70;
            this.btnTargetGetFromASCOM.TabStop = false;
            this.btnTargetGetFromASCOM.Tooltip = "Get coordinates from ASCOM";
            this.btnTargetGetFromASCOM.Click += new System.EventHandler(this.btnTargetGetFromASCOM_Click);
            // lblTargetDeclination
            this.lblTargetDeclination.AutoSize = true;
            this.lblTargetDeclination.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblTargetDeclination.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTargetDeclination.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblTargetDeclination.Location = new System.Drawing.Point(4, 34);
            this.lblTargetDeclination.Name = "lblTargetDeclination";
            this.lblTargetDeclination.SilentOnClick = false;
            this.lblTargetDeclination.SilentOnDoubleClick = true;
            this.lblTargetDeclination.Size = new System.Drawing.Size(32, 15);
            this.lblTargetDeclination.TabIndex = 9;
            this.lblTargetDeclination.Text = "DEC";
            this.lblTargetDeclination.Tooltip = null;
            // lblTargetRightAscension
            this.lblTargetRightAscension.AutoSize = true;
            this.lblTargetRightAscension.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(6)))), ((int)(((byte)(10)))));
            this.lblTargetRightAscension.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTargetRightAscension.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblTargetRightAscension.Location = new System.Drawing.Point(4, 16);
            this.lblTargetRightAscension.Name = "lblTargetRightAscension";
            this.lblTargetRightAscension.SilentOnClick = false;
            this.lblTargetRightAscension.SilentOnDoubleClick = true;
            this.lblTargetRightAscension.Size = new System.Drawing.Size(23, 15);
            this.lblTargetRightAscension.TabIndex = 4;
            this.lblTargetRightAscension.Text = "RA";
            this.lblTargetRightAscension.Tooltip = null;
            // grbSession
            this.grbSession.AllowChangeBorderColor = true;
            this.grbSession.BorderColor = System.Drawing.Color.Gray;
            this.grbSession.Controls.Add(this.btnLoadSession);
            this.grbSession.Controls.Add(this.btnSaveSession);
            this.grbSession.Controls.Add(this.pcbRunActions);
            this.grbSession.Controls.Add(this.pcbExpandActionGrid);
            this.grbSession.Controls.Add(this.chkHardAbort);
            this.grbSession.Controls.Add(this.pcbShowCurrentSessionProgress);
            this.grbSession.Controls.Add(this.btnManualFocus);
            this.grbSession.Controls.Add(this.btnAbort);
            this.grbSession.Controls.Add(this.pcbFindInSimbaAndComputeTransitTime);
            this.grbSession.Controls.Add(this.txtSIMBADObjectName);
            this.grbSession.Controls.Add(this.pcbFASTExpandedTargetData);
            this.grbSession.Controls.Add(this.pcbSIMBADSearch);
            this.grbSession.Controls.Add(this.btnPause);
            this.grbSession.Controls.Add(this.dgvSession);
            this.grbSession.Controls.Add(this.txtSessionName);
            this.grbSession.Controls.Add(this.lblSessionName);
            this.grbSession.Controls.Add(this.txtSessionPath);
            this.grbSession.Controls.Add(this.lblSessionPath);
            this.grbSession.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.grbSession.ForeColor = System.Drawing.Color.Moccasin;
            this.grbSession.Location = new System.Drawing.Point(6, 12);
            this.grbSession.Name = "grbSession";
            this.grbSession.SilentClick = false;
            this.grbSession.Size = new System.Drawing.Size(496, 237);
            this.grbSession.TabIndex = 4;
            this.grbSession.TabStop = false;
            this.grbSession.Text = "Session Data";
            this.grbSession.Tooltip = null;
            // btnLoadSession
            this.btnLoadSession.CustomTextRendering = false;
            this.btnLoadSession.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.btnLoadSession.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLoadSession.Image = global::FAST.Properties.Resources.folder_table;
            this.btnLoadSession.Location = new System.Drawing.Point(453, 16);
            this.btnLoadSession.Name = "btnLoadSession";
            this.btnLoadSession.SilentClick = false;
            this.btnLoadSession.Size = new System.Drawing.Size(18, 18);
            this.btnLoadSession.TabIndex = 188;
            this.btnLoadSession.Tooltip = "Load session";
            this.btnLoadSession.Click += new System.EventHandler(this.btnLoadSession_Click);
            // btnSaveSession
            this.btnSaveSession.CustomTextRendering = false;
            this.btnSaveSession.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.btnSaveSession.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveSession.Image = global::FAST.Properties.Resources.disk;
            this.btnSaveSession.Location = new System.Drawing.Point(472, 16);
            this.btnSaveSession.Name = "btnSaveSession";
            this.btnSaveSession.SilentClick = false;
            this.btnSaveSession.Size = new System.Drawing.Size(18, 18);
            this.btnSaveSession.TabIndex = 189;
            this.btnSaveSession.Tooltip = "Save session";
            this.btnSaveSession.Click += new System.EventHandler(this.btnSaveSession_Click);
            // pcbRunActions
            this.pcbRunActions.Click += new System.EventHandler(this.PcbRunActions_Click);
            // pcbExpandActionGrid
            this.pcbExpandActionGrid.Image = global::FAST.Properties.Resources.shield;
            this.pcbExpandActionGrid.CustomTextRendering = false;
            this.pcbExpandActionGrid.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.pcbExpandActionGrid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pcbExpandActionGrid.UseVisualStyleBackColor = false;
            this.pcbExpandActionGrid.Click += new System.EventHandler(this.btnExpandActionGrid_Click);
            // chkHardAbort
            this.chkHardAbort.CheckedChanged += new System.EventHandler(this.ChkHardAbort_CheckedChanged);
            // pcbShowCurrentSessionProgress
            this.pcbShowCurrentSessionProgress.Click += new System.EventHandler(this.pcbShowCurrentSessionProgress_Click);
            // btnManualFocus
            this.btnManualFocus.BackgroundImage = global::FAST.Properties.Resources.pencil;
            this.btnManualFocus.Click += new System.EventHandler(this.btnManualFocus_Click);
            // btnAbort
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // pcbFindInSimbaAndComputeTransitTime
            this.pcbFindInSimbaAndComputeTransitTime.BackgroundImage = global::FAST.Properties.Resources.clock;
            this.pcbFindInSimbaAndComputeTransitTime.Click += new System.EventHandler(this.PcbFindInSimbaAndComputeTransitTime_Click);
            // pcbFASTExpandedTargetData
            this.pcbFASTExpandedTargetData.Click += new System.EventHandler(this.PcbFASTExpandedTargetData_Click);
            // pcbSIMBADSearch
            this.pcbSIMBADSearch.Click += new System.EventHandler(this.PcbSIMBADSearch_Click);
            // btnPause
            this.btnPause.BackgroundImage = global::FAST.Properties.Resources.control_pause_blue;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // dgvSession
            this.dgvSession.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvSession_CellEnter);
            this.dgvSession.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvSession_CellLeave);
            this.dgvSession.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DgvSession_CellPainting);
            this.dgvSession.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvSession_CellValidated);
            this.dgvSession.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSession_CellValueChanged);
            this.dgvSession.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvSession_MouseDown);
            // txtSessionName
            this.txtSessionName.Validated += new System.EventHandler(this.TxtSessionName_Validated);
            // txtSessionPath
            this.txtSessionPath.DoubleClick += new System.EventHandler(this.txtSessionPath_DoubleClick);
            this.txtSessionPath.Validated += new System.EventHandler(this.TxtSessionPath_Validated);
            // lblKernelSize
            this.lblKernelSize.AutoSize = true;
            this.lblKernelSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.lblKernelSize.ForeColor = System.Drawing.Color.Gainsboro;
            this.lblKernelSize.Location = new System.Drawing.Point(139, 316);
            this.lblKernelSize.Name = "lblKernelSize";
            this.lblKernelSize.SilentOnClick = false;
            this.lblKernelSize.SilentOnDoubleClick = true;
            this.lblKernelSize.Size = new System.Drawing.Size(69, 12);
            this.lblKernelSize.TabIndex = 146;
            this.lblKernelSize.Text = "Kernel Size (px)";
            this.lblKernelSize.Tooltip = null;
            // pcbGuideGraph
            this.pcbGuideGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(0)))), ((int)(((byte)(1)))));
            this.pcbGuideGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbGuideGraph.Location = new System.Drawing.Point(30, 273);
            this.pcbGuideGraph.Name = "pcbGuideGraph";
            this.pcbGuideGraph.SilentClick = true;
            this.pcbGuideGraph.Size = new System.Drawing.Size(301, 82);
            this.pcbGuideGraph.TabIndex = 147;
            this.pcbGuideGraph.TabStop = false;
            this.pcbGuideGraph.Tooltip = null;
            this.pcbGuideGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.pcbGuideGraph_Paint);
            // pcbGGYScaleZoomIn
            this.pcbGGYScaleZoomIn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbGGYScaleZoomIn.BackgroundImage = global::FAST.Properties.Resources.zoom_in1;
            this.pcbGGYScaleZoomIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbGGYScaleZoomIn.Enabled = false;
            this.pcbGGYScaleZoomIn.Location = new System.Drawing.Point(339, 274);
            this.pcbGGYScaleZoomIn.Name = "pcbGGYScaleZoomIn";
            this.pcbGGYScaleZoomIn.SilentClick = false;
            this.pcbGGYScaleZoomIn.Size = new System.Drawing.Size(15, 15);
            this.pcbGGYScaleZoomIn.TabIndex = 148;
            this.pcbGGYScaleZoomIn.TabStop = false;
            this.pcbGGYScaleZoomIn.Tooltip = "Zoom in";
            this.pcbGGYScaleZoomIn.Click += new System.EventHandler(this.PcbGGYScaleZoomIn_Click);
            // pcbGGYScaleZoomOut
            this.pcbGGYScaleZoomOut.BackgroundImage = global::FAST.Properties.Resources.zoom_out1;
            this.pcbGGYScaleZoomOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbGGYScaleZoomOut.Enabled = false;
            this.pcbGGYScaleZoomOut.Location = new System.Drawing.Point(339, 340);
            this.pcbGGYScaleZoomOut.Name = "pcbGGYScaleZoomOut";
            this.pcbGGYScaleZoomOut.SilentClick = false;
            this.pcbGGYScaleZoomOut.Size = new System.Drawing.Size(15, 15);
            this.pcbGGYScaleZoomOut.TabIndex = 149;
            this.pcbGGYScaleZoomOut.TabStop = false;
            this.pcbGGYScaleZoomOut.Tooltip = "Zoom out";
            this.pcbGGYScaleZoomOut.Click += new System.EventHandler(this.PcbGGYScaleZoomOut_Click);
            // pcbActivatePHD2Graph
            this.pcbActivatePHD2Graph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbActivatePHD2Graph.BackgroundImage = global::FAST.Properties.Resources.flag_red;
            this.pcbActivatePHD2Graph.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbActivatePHD2Graph.Enabled = false;
            this.pcbActivatePHD2Graph.Location = new System.Drawing.Point(338, 257);
            this.pcbActivatePHD2Graph.Name = "pcbActivatePHD2Graph";
            this.pcbActivatePHD2Graph.SilentClick = false;
            this.pcbActivatePHD2Graph.Size = new System.Drawing.Size(15, 15);
            this.pcbActivatePHD2Graph.TabIndex = 150;
            this.pcbActivatePHD2Graph.TabStop = false;
            this.pcbActivatePHD2Graph.Tooltip = "Activate PHD2 graph";
            this.pcbActivatePHD2Graph.Click += new System.EventHandler(this.PcbActivatePHD2Graph_Click);
            // pcbSessionRealTimeFOV
            this.pcbSessionRealTimeFOV.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pcbSessionRealTimeFOV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcbSessionRealTimeFOV.Location = new System.Drawing.Point(508, 18);
            this.pcbSessionRealTimeFOV.Name = "pcbSessionRealTimeFOV";
            this.pcbSessionRealTimeFOV.SilentClick = true;
            this.pcbSessionRealTimeFOV.Size = new System.Drawing.Size(366, 292);
            this.pcbSessionRealTimeFOV.TabIndex = 254;
            this.pcbSessionRealTimeFOV.TabStop = false;
            this.pcbSessionRealTimeFOV.Tooltip = null;
            this.pcbSessionRealTimeFOV.Paint += new System.Windows.Forms.PaintEventHandler(this.PcbSessionRealTimeFOV_Paint);
            // lblSessionRealTimeFOV
            this.lblSessionRealTimeFOV.AutoSize = true;
            this.lblSessionRealTimeFOV.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblSessionRealTimeFOV.ForeColor = System.Drawing.Color.Moccasin;
            this.lblSessionRealTimeFOV.Location = new System.Drawing.Point(511, 21);
            this.lblSessionRealTimeFOV.Name = "lblSessionRealTimeFOV";
            this.lblSessionRealTimeFOV.SilentOnClick = false;
            this.lblSessionRealTimeFOV.SilentOnDoubleClick = true;
            this.lblSessionRealTimeFOV.Size = new System.Drawing.Size(216, 15);
            this.lblSessionRealTimeFOV.TabIndex = 255;
            this.lblSessionRealTimeFOV.Text = "SESSION REAL TIME FIELD-OF-VIEW";
            this.lblSessionRealTimeFOV.Tooltip = null;
            // lblNoRealTimeFOVAvailable
            this.lblNoRealTimeFOVAvailable.AutoSize = true;
            this.lblNoRealTimeFOVAvailable.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.lblNoRealTimeFOVAvailable.ForeColor = System.Drawing.Color.Red;
            this.lblNoRealTimeFOVAvailable.Location = new System.Drawing.Point(528, 147);
            this.lblNoRealTimeFOVAvailable.Name = "lblNoRealTimeFOVAvailable";
            this.lblNoRealTimeFOVAvailable.SilentOnClick = false;
            this.lblNoRealTimeFOVAvailable.SilentOnDoubleClick = true;
            this.lblNoRealTimeFOVAvailable.Size = new System.Drawing.Size(324, 25);
            this.lblNoRealTimeFOVAvailable.TabIndex = 256;
            this.lblNoRealTimeFOVAvailable.Text = "NO REAL-TIME FOV AVAILABLE YET";
            this.lblNoRealTimeFOVAvailable.Tooltip = null;
            this.lblNoRealTimeFOVAvailable.UseCompatibleTextRendering = true;
            // lblPierSideNew
            this.lblPierSideNew.AutoSize = true;
            this.lblPierSideNew.ForeColor = System.Drawing.Color.Moccasin;
            this.lblPierSideNew.Location = new System.Drawing.Point(511, 292);
            this.lblPierSideNew.Name = "lblPierSideNew";
            this.lblPierSideNew.SilentOnClick = false;
            this.lblPierSideNew.SilentOnDoubleClick = true;
            this.lblPierSideNew.Size = new System.Drawing.Size(28, 13);
            this.lblPierSideNew.TabIndex = 249;
            this.lblPierSideNew.Text = "PIER:";
            this.lblPierSideNew.Tooltip = null;
            // pcbShowFWHMGraph
            this.pcbShowFWHMGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbShowFWHMGraph.BackgroundImage = global::FAST.Properties.Resources.chart_line;
            this.pcbShowFWHMGraph.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbShowFWHMGraph.Location = new System.Drawing.Point(854, 20);
            this.pcbShowFWHMGraph.Name = "pcbShowFWHMGraph";
            this.pcbShowFWHMGraph.SilentClick = false;
            this.pcbShowFWHMGraph.Size = new System.Drawing.Size(15, 15);
            this.pcbShowFWHMGraph.TabIndex = 250;
            this.pcbShowFWHMGraph.TabStop = false;
            this.pcbShowFWHMGraph.Tooltip = "Open FWHM graph";
            this.pcbShowFWHMGraph.Click += new System.EventHandler(this.PcbShowFWHMGraph_Click);
            // pcbShowSolvedImage
            this.pcbShowSolvedImage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbShowSolvedImage.BackgroundImage = global::FAST.Properties.Resources.image_link;
            this.pcbShowSolvedImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbShowSolvedImage.Location = new System.Drawing.Point(837, 20);
            this.pcbShowSolvedImage.Name = "pcbShowSolvedImage";
            this.pcbShowSolvedImage.SilentClick = false;
            this.pcbShowSolvedImage.Size = new System.Drawing.Size(15, 15);
            this.pcbShowSolvedImage.TabIndex = 251;
            this.pcbShowSolvedImage.TabStop = false;
            this.pcbShowSolvedImage.Tooltip = "Open Plate Solve image";
            // bpbRealTimeFOV
            this.bpbRealTimeFOV.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(90)))), ((int)(((byte)(140)))));
            this.bpbRealTimeFOV.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bpbRealTimeFOV.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.bpbRealTimeFOV.Location = new System.Drawing.Point(780, 284);
            this.bpbRealTimeFOV.Name = "bpbRealTimeFOV";
            this.bpbRealTimeFOV.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.bpbRealTimeFOV.Size = new System.Drawing.Size(93, 20);
            this.bpbRealTimeFOV.TabIndex = 257;
            this.bpbRealTimeFOV.Text = "basicProgressBar1";
            this.bpbRealTimeFOV.TextColor = System.Drawing.Color.White;
            this.bpbRealTimeFOV.Value = 0;
            this.bpbRealTimeFOV.Visible = false;
            // pcbSessionRealTimeFOVZoomIn
            this.pcbSessionRealTimeFOVZoomIn.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcbSessionRealTimeFOVZoomIn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbSessionRealTimeFOVZoomIn.BackgroundImage = global::FAST.Properties.Resources.zoom_in1;
            this.pcbSessionRealTimeFOVZoomIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSessionRealTimeFOVZoomIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.pcbSessionRealTimeFOVZoomIn.ForeColor = System.Drawing.Color.Gainsboro;
            this.pcbSessionRealTimeFOVZoomIn.Location = new System.Drawing.Point(850, 248);
            this.pcbSessionRealTimeFOVZoomIn.Name = "pcbSessionRealTimeFOVZoomIn";
            this.pcbSessionRealTimeFOVZoomIn.SilentClick = false;
            this.pcbSessionRealTimeFOVZoomIn.Size = new System.Drawing.Size(18, 18);
            this.pcbSessionRealTimeFOVZoomIn.TabIndex = 258;
            this.pcbSessionRealTimeFOVZoomIn.TabStop = false;
            this.pcbSessionRealTimeFOVZoomIn.Tooltip = "Add actions";
            this.pcbSessionRealTimeFOVZoomIn.Click += new System.EventHandler(this.PcbSessionRealTimeFOVZoomIn_Click);
            // pcbSessionRealTimeFOVZoomOut
            this.pcbSessionRealTimeFOVZoomOut.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pcbSessionRealTimeFOVZoomOut.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(5)))), ((int)(((byte)(9)))));
            this.pcbSessionRealTimeFOVZoomOut.BackgroundImage = global::FAST.Properties.Resources.zoom_out1;
            this.pcbSessionRealTimeFOVZoomOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbSessionRealTimeFOVZoomOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.pcbSessionRealTimeFOVZoomOut.ForeColor = System.Drawing.Color.Gainsboro;
        }
        #endregion "Designer code"
    }
}
