/*
 * A borderless WinForms panel that sends remote commands through the communications object held in
 * FASTGlobals. Each action button builds a message starting with "AC," (open a session, warm up,
 * execute the session, park) and sends it only while AllowSendActionsToClient is true. Otherwise
 * the click is dropped without any message to the user. InitializeComponent lays out the controls
 * and wires each button's Click to its handler.
 */
using ASCOM.DeviceInterface;
using ASCOM.DriverAccess;
using FAST.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FAST
{
    public class FASTRemoteAction : Form
    {
        private FASTCustomControls.FASTPSPictureBox pcbClose;
        private Label lblTitle;
        private FASTCustomControls.FASTTextBox txtRemoteSessionPath;
        private FASTCustomControls.FASTTextBox txtRemoteSessionName;
        private FASTCustomControls.FASTPSPictureBox btnRemoteOpenSession;
        private FASTCustomControls.FASTPSPictureBox btnRemoteWarmup;
        private FASTCustomControls.FASTPSPictureBox btnRemoteExecuteSession;
        private FASTCustomControls.FASTPSPictureBox pcbRemotePark;
        private FASTCustomControls.FASTPSPictureBox pcbIcon;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FASTRemoteAction()
        {
            InitializeComponent();
        }

        private void PcbRemotePark_Click(object sender, EventArgs e)
        {
            // Returns silently when sending is disallowed, so the park command is simply not sent.
            if (!FASTGlobals.FASTCommunications.AllowSendActionsToClient) return;

            FASTGlobals.FASTCommunications.CommunicationObject.SendMessage("AC,PARK");
        }

        private void PcbClose_Click(object sender, EventArgs e)
        {
            // Asks for confirmation first; answering No leaves the form open.
            if (MessageBox.Show("Closing remote actions?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No) return;

            Close();
        }

        private void BtnRemoteOpenSession_Click(object sender, EventArgs e)
        {
            // Both fields must be non-empty before anything is sent; whitespace-only text still
            // passes.
            if (txtRemoteSessionName.Text == "" || txtRemoteSessionPath.Text == "")
            {
                MessageBox.Show("Session name and path can't be empty", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The empty-field check comes first, so its error box appears even when sending is
            // disallowed.
            if (!FASTGlobals.FASTCommunications.AllowSendActionsToClient) return;

            // Name precedes path, e.g. name "M31" and path "D:\s" give "AC,OPEN,M31,D:\s"; the
            // field text goes into the message unchanged.
            FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("AC,OPEN,{0},{1}", txtRemoteSessionName.Text, txtRemoteSessionPath.Text));
        }

        private void BtnRemoteWarmup_Click(object sender, EventArgs e)
        {
            if (!FASTGlobals.FASTCommunications.AllowSendActionsToClient) return;

            FASTGlobals.FASTCommunications.CommunicationObject.SendMessage("AC,WARMUP");
        }

        private void BtnRemoteExecuteSession_Click(object sender, EventArgs e)
        {
            if (!FASTGlobals.FASTCommunications.AllowSendActionsToClient) return;

            FASTGlobals.FASTCommunications.CommunicationObject.SendMessage("AC,EXECUTESESSION");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose(true) call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FASTRemoteAction));
            this.pcbClose = new FASTCustomControls.FASTPSPictureBox();
            this.lblTitle = new Label();
            this.txtRemoteSessionPath = new FASTCustomControls.FASTTextBox();
            this.txtRemoteSessionName = new FASTCustomControls.FASTTextBox();
            this.btnRemoteOpenSession = new FASTCustomControls.FASTPSPictureBox();
            this.btnRemoteWarmup = new FASTCustomControls.FASTPSPictureBox();
            this.btnRemoteExecuteSession = new FASTCustomControls.FASTPSPictureBox();
            this.pcbRemotePark = new FASTCustomControls.FASTPSPictureBox();
            this.pcbIcon = new FASTCustomControls.FASTPSPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcbClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteOpenSession)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteWarmup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteExecuteSession)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRemotePark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pcbClose
            // 
            this.pcbClose.Anchor = ((AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Right)));
            this.pcbClose.BackgroundImage = ((Image)(resources.GetObject("pcbClose.BackgroundImage")));
            this.pcbClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbClose.Location = new System.Drawing.Point(405, 5);
            this.pcbClose.Name = "pcbClose";
            this.pcbClose.SilentClick = false;
            this.pcbClose.Size = new System.Drawing.Size(13, 13);
            this.pcbClose.TabIndex = 120;
            this.pcbClose.TabStop = false;
            this.pcbClose.Tooltip = "Close form";
            this.pcbClose.Click += new EventHandler(PcbClose_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            this.lblTitle.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.Gainsboro;
            this.lblTitle.Location = new System.Drawing.Point(61, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(104, 16);
            this.lblTitle.TabIndex = 118;
            this.lblTitle.Text = "REMOTE ACTIONS";
            // 
            // txtRemoteSessionPath
            // 
            this.txtRemoteSessionPath.BackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            this.txtRemoteSessionPath.Font = new System.Drawing.Font("Century Gothic", 6.5F);
            this.txtRemoteSessionPath.ForeColor = System.Drawing.Color.Gainsboro;
            this.txtRemoteSessionPath.Location = new System.Drawing.Point(28, 29);
            this.txtRemoteSessionPath.Name = "txtRemoteSessionPath";
            this.txtRemoteSessionPath.Size = new System.Drawing.Size(390, 18);
            this.txtRemoteSessionPath.TabIndex = 132;
            this.txtRemoteSessionPath.Tooltip = null;
            // 
            // txtRemoteSessionName
            // 
            this.txtRemoteSessionName.BackColor = System.Drawing.Color.FromArgb(65, 90, 140);
            this.txtRemoteSessionName.Font = new System.Drawing.Font("Century Gothic", 6.5F);
            this.txtRemoteSessionName.ForeColor = System.Drawing.Color.Gainsboro;
            this.txtRemoteSessionName.Location = new System.Drawing.Point(28, 50);
            this.txtRemoteSessionName.Name = "txtRemoteSessionName";
            this.txtRemoteSessionName.Size = new System.Drawing.Size(137, 18);
            this.txtRemoteSessionName.TabIndex = 133;
            this.txtRemoteSessionName.Tooltip = null;
            // 
            // btnRemoteOpenSession
            // 
            this.btnRemoteOpenSession.BackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            this.btnRemoteOpenSession.BackgroundImage = ((Image)(Resources.folder));
            this.btnRemoteOpenSession.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnRemoteOpenSession.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemoteOpenSession.Location = new System.Drawing.Point(5, 29);
            this.btnRemoteOpenSession.Margin = new Padding(2, 3, 2, 3);
            this.btnRemoteOpenSession.Name = "btnRemoteOpenSession";
            this.btnRemoteOpenSession.SilentClick = false;
            this.btnRemoteOpenSession.Size = new System.Drawing.Size(18, 18);
            this.btnRemoteOpenSession.TabIndex = 134;
            this.btnRemoteOpenSession.TabStop = false;
            this.btnRemoteOpenSession.Tooltip = "Load a remote session";
            this.btnRemoteOpenSession.Click += new EventHandler(BtnRemoteOpenSession_Click);
            // 
            // btnRemoteWarmup
            // 
            this.btnRemoteWarmup.BackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            this.btnRemoteWarmup.BackgroundImage = ((Image)(Resources.weather_snow));
            this.btnRemoteWarmup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnRemoteWarmup.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemoteWarmup.Location = new System.Drawing.Point(5, 82);
            this.btnRemoteWarmup.Margin = new Padding(2, 3, 2, 3);
            this.btnRemoteWarmup.Name = "btnRemoteWarmup";
            this.btnRemoteWarmup.SilentClick = false;
            this.btnRemoteWarmup.Size = new System.Drawing.Size(18, 18);
            this.btnRemoteWarmup.TabIndex = 135;
            this.btnRemoteWarmup.TabStop = false;
            this.btnRemoteWarmup.Tooltip = "Remotely warm up";
            this.btnRemoteWarmup.Click += new EventHandler(BtnRemoteWarmup_Click);
            // 
            // btnRemoteExecuteSession
            // 
            this.btnRemoteExecuteSession.BackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            this.btnRemoteExecuteSession.BackgroundImage = ((Image)(Resources.cog));
            this.btnRemoteExecuteSession.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnRemoteExecuteSession.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemoteExecuteSession.Location = new System.Drawing.Point(28, 82);
            this.btnRemoteExecuteSession.Margin = new Padding(2, 3, 2, 3);
            this.btnRemoteExecuteSession.Name = "btnRemoteExecuteSession";
            this.btnRemoteExecuteSession.SilentClick = false;
            this.btnRemoteExecuteSession.Size = new System.Drawing.Size(18, 18);
            this.btnRemoteExecuteSession.TabIndex = 136;
            this.btnRemoteExecuteSession.TabStop = false;
            this.btnRemoteExecuteSession.Tooltip = "Start a remote session";
            this.btnRemoteExecuteSession.Click += new EventHandler(BtnRemoteExecuteSession_Click);
            // 
            // pcbRemotePark
            // 
            this.pcbRemotePark.BackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            this.pcbRemotePark.BackgroundImage = ((Image)(Resources.control_stop_blue));
            this.pcbRemotePark.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbRemotePark.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pcbRemotePark.Location = new System.Drawing.Point(50, 82);
            this.pcbRemotePark.Margin = new Padding(2, 3, 2, 3);
            this.pcbRemotePark.Name = "pcbRemotePark";
            this.pcbRemotePark.SilentClick = false;
            this.pcbRemotePark.Size = new System.Drawing.Size(18, 18);
            this.pcbRemotePark.TabIndex = 137;
            this.pcbRemotePark.TabStop = false;
            this.pcbRemotePark.Tooltip = "Remote park";
            this.pcbRemotePark.Click += new EventHandler(PcbRemotePark_Click);
            // 
            // pcbIcon
            // 
            this.pcbIcon.BackgroundImage = ((Image)(Resources.FASTLogoNoLabel1));
            this.pcbIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbIcon.Location = new System.Drawing.Point(5, 5);
            this.pcbIcon.Name = "pcbIcon";
            this.pcbIcon.SilentClick = true;
            this.pcbIcon.Size = new System.Drawing.Size(50, 16);
            this.pcbIcon.TabIndex = 138;
            this.pcbIcon.TabStop = false;
            this.pcbIcon.Tooltip = null;
            // 
            // FASTRemoteAction
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(17, 5, 9);
            this.ClientSize = new System.Drawing.Size(424, 107);
            this.Controls.Add(this.pcbIcon);
            this.Controls.Add(this.pcbRemotePark);
            this.Controls.Add(this.btnRemoteExecuteSession);
            this.Controls.Add(this.btnRemoteWarmup);
            this.Controls.Add(this.btnRemoteOpenSession);
            this.Controls.Add(this.txtRemoteSessionName);
            this.Controls.Add(this.txtRemoteSessionPath);
            this.Controls.Add(this.pcbClose);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Century Gothic", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "FASTRemoteAction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FASTFWHMGraph";
            ((System.ComponentModel.ISupportInitialize)(this.pcbClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteOpenSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteWarmup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoteExecuteSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRemotePark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
