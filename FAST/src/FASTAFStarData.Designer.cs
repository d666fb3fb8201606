namespace FAST
{
    partial class FASTAFStarData
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FAST.FASTAFStarData));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pcbIcon = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pcbCommitAndClose = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.pcbClose = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.btnRemoveLine = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.btnAddLine = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.dgvFilterData = new FAST.FASTCustomControls.FASTDataGridView();
            this.clnFilterID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clnFilter = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clnMagFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clnMagTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clnTargetExposure = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clnTargetExposureTolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clnHFDForAFReRun = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvBlackListedHIP = new FAST.FASTCustomControls.FASTDataGridView();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnClearBacklist = new FAST.FASTCustomControls.FASTPSPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCommitAndClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFilterData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlackListedHIP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClearBacklist)).BeginInit();
            this.SuspendLayout();
            // 
            // pcbIcon
            // 
            this.pcbIcon.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbIcon.BackgroundImage")));
            this.pcbIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbIcon.Location = new System.Drawing.Point(5, 4);
            this.pcbIcon.Name = "pcbIcon";
            this.pcbIcon.SilentClick = true;
            this.pcbIcon.Size = new System.Drawing.Size(50, 16);
            this.pcbIcon.TabIndex = 113;
            this.pcbIcon.TabStop = false;
            this.pcbIcon.Tooltip = null;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.Gainsboro;
            this.lblTitle.Location = new System.Drawing.Point(62, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(375, 13);
            this.lblTitle.TabIndex = 112;
            this.lblTitle.Text = "FAST AUTOFOCUS: STAR MAG. CONSTRAINTS AND BLACKLISTED HIPs";
            // 
            // pcbCommitAndClose
            // 
            this.pcbCommitAndClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcbCommitAndClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbCommitAndClose.BackgroundImage")));
            this.pcbCommitAndClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCommitAndClose.Location = new System.Drawing.Point(863, 5);
            this.pcbCommitAndClose.Name = "pcbCommitAndClose";
            this.pcbCommitAndClose.SilentClick = false;
            this.pcbCommitAndClose.Size = new System.Drawing.Size(15, 15);
            this.pcbCommitAndClose.TabIndex = 148;
            this.pcbCommitAndClose.TabStop = false;
            this.pcbCommitAndClose.Tooltip = "Commit and Close";
            this.pcbCommitAndClose.Click += new System.EventHandler(this.PcbCommitAndClose_Click);
            // 
            // pcbClose
            // 
            this.pcbClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcbClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pcbClose.BackgroundImage")));
            this.pcbClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbClose.Location = new System.Drawing.Point(883, 6);
            this.pcbClose.Name = "pcbClose";
            this.pcbClose.SilentClick = false;
            this.pcbClose.Size = new System.Drawing.Size(13, 13);
            this.pcbClose.TabIndex = 149;
            this.pcbClose.TabStop = false;
            this.pcbClose.Tooltip = null;
            this.pcbClose.Click += new System.EventHandler(this.PcbClose_Click);
            // 
            // btnRemoveLine
            // 
            this.btnRemoveLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemoveLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnRemoveLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemoveLine.BackgroundImage")));
            this.btnRemoveLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRemoveLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnRemoveLine.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnRemoveLine.Location = new System.Drawing.Point(23, 233);
            this.btnRemoveLine.Name = "btnRemoveLine";
            this.btnRemoveLine.SilentClick = false;
            this.btnRemoveLine.Size = new System.Drawing.Size(20, 20);
            this.btnRemoveLine.TabIndex = 151;
            this.btnRemoveLine.TabStop = false;
            this.btnRemoveLine.Tooltip = "Remove filter constraint";
            this.btnRemoveLine.Click += new System.EventHandler(this.BtnRemoveLine_Click);
            // 
            // btnAddLine
            // 
            this.btnAddLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnAddLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddLine.BackgroundImage")));
            this.btnAddLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnAddLine.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnAddLine.Location = new System.Drawing.Point(2, 233);
            this.btnAddLine.Name = "btnAddLine";
            this.btnAddLine.SilentClick = false;
            this.btnAddLine.Size = new System.Drawing.Size(20, 20);
            this.btnAddLine.TabIndex = 150;
            this.btnAddLine.TabStop = false;
            this.btnAddLine.Tooltip = "Add filter constraint";
            this.btnAddLine.Click += new System.EventHandler(this.BtnAddLine_Click);
            // 
            // dgvFilterData
            // 
            this.dgvFilterData.AllowDrop = true;
            this.dgvFilterData.AllowUserToAddRows = false;
            this.dgvFilterData.AllowUserToDeleteRows = false;
            this.dgvFilterData.AllowUserToResizeColumns = false;
            this.dgvFilterData.AllowUserToResizeRows = false;
            this.dgvFilterData.BackgroundColor = System.Drawing.Color.Black;
            this.dgvFilterData.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(13)))), ((int)(((byte)(28)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Moccasin;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvFilterData.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvFilterData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFilterData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clnFilterID,
            this.clnFilter,
            this.clnMagFrom,
            this.clnMagTo,
            this.clnTargetExposure,
            this.clnTargetExposureTolerance,
            this.clnHFDForAFReRun});
            this.dgvFilterData.EnableHeadersVisualStyles = false;
            this.dgvFilterData.Location = new System.Drawing.Point(5, 26);
            this.dgvFilterData.MultiSelect = false;
            this.dgvFilterData.Name = "dgvFilterData";
            this.dgvFilterData.RowHeadersVisible = false;
            this.dgvFilterData.RowHeadersWidth = 51;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Moccasin;
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            this.dgvFilterData.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvFilterData.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgvFilterData.SilentClick = false;
            this.dgvFilterData.Size = new System.Drawing.Size(723, 204);
            this.dgvFilterData.TabIndex = 210;
            this.dgvFilterData.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvFilterData_CellValidated);
            this.dgvFilterData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvFilterData_CellValueChanged);
            // 
            // clnFilterID
            // 
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            this.clnFilterID.DefaultCellStyle = dataGridViewCellStyle3;
            this.clnFilterID.HeaderText = "Filter ID";
            this.clnFilterID.MinimumWidth = 6;
            this.clnFilterID.Name = "clnFilterID";
            this.clnFilterID.Width = 80;
            // 
            // clnFilter
            // 
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            this.clnFilter.DefaultCellStyle = dataGridViewCellStyle4;
            this.clnFilter.HeaderText = "Filter";
            this.clnFilter.MinimumWidth = 6;
            this.clnFilter.Name = "clnFilter";
            this.clnFilter.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clnFilter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clnFilter.Width = 130;
            // 
            // clnMagFrom
            // 
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Black;
            this.clnMagFrom.DefaultCellStyle = dataGridViewCellStyle5;
            this.clnMagFrom.HeaderText = "Mag. From";
            this.clnMagFrom.MinimumWidth = 6;
            this.clnMagFrom.Name = "clnMagFrom";
            this.clnMagFrom.Width = 90;
            // 
            // clnMagTo
            // 
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
            this.clnMagTo.DefaultCellStyle = dataGridViewCellStyle6;
            this.clnMagTo.HeaderText = "Mag. To";
            this.clnMagTo.MinimumWidth = 6;
            this.clnMagTo.Name = "clnMagTo";
            this.clnMagTo.Width = 90;
            // 
            // clnTargetExposure
            // 
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
            this.clnTargetExposure.DefaultCellStyle = dataGridViewCellStyle7;
            this.clnTargetExposure.HeaderText = "Target Exp.";
            this.clnTargetExposure.Name = "clnTargetExposure";
            this.clnTargetExposure.Width = 110;
            // 
            // clnTargetExposureTolerance
            // 
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.Black;
            this.clnTargetExposureTolerance.DefaultCellStyle = dataGridViewCellStyle8;
            this.clnTargetExposureTolerance.HeaderText = "Target Exp. Toler.";
            this.clnTargetExposureTolerance.Name = "clnTargetExposureTolerance";
            this.clnTargetExposureTolerance.Width = 110;
            // 
            // clnHFDForAFReRun
            // 
            dataGridViewCellStyle9.ForeColor = System.Drawing.Color.Black;
            this.clnHFDForAFReRun.DefaultCellStyle = dataGridViewCellStyle9;
            this.clnHFDForAFReRun.HeaderText = "HFD for AR Rerun";
            this.clnHFDForAFReRun.Name = "clnHFDForAFReRun";
            this.clnHFDForAFReRun.Width = 110;
            // 
            // dgvBlackListedHIP
            // 
            this.dgvBlackListedHIP.AllowDrop = true;
            this.dgvBlackListedHIP.AllowUserToAddRows = false;
            this.dgvBlackListedHIP.AllowUserToDeleteRows = false;
            this.dgvBlackListedHIP.AllowUserToResizeColumns = false;
            this.dgvBlackListedHIP.AllowUserToResizeRows = false;
            this.dgvBlackListedHIP.BackgroundColor = System.Drawing.Color.Black;
            this.dgvBlackListedHIP.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(13)))), ((int)(((byte)(28)))));
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            dataGridViewCellStyle10.ForeColor = System.Drawing.Color.Moccasin;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvBlackListedHIP.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.dgvBlackListedHIP.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBlackListedHIP.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3});
            this.dgvBlackListedHIP.EnableHeadersVisualStyles = false;
            this.dgvBlackListedHIP.Location = new System.Drawing.Point(739, 26);
            this.dgvBlackListedHIP.MultiSelect = false;
            this.dgvBlackListedHIP.Name = "dgvBlackListedHIP";
            this.dgvBlackListedHIP.RowHeadersVisible = false;
            this.dgvBlackListedHIP.RowHeadersWidth = 51;
            dataGridViewCellStyle11.BackColor = System.Drawing.Color.Moccasin;
            dataGridViewCellStyle11.ForeColor = System.Drawing.Color.Black;
            this.dgvBlackListedHIP.RowsDefaultCellStyle = dataGridViewCellStyle11;
            this.dgvBlackListedHIP.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgvBlackListedHIP.SilentClick = false;
            this.dgvBlackListedHIP.Size = new System.Drawing.Size(156, 204);
            this.dgvBlackListedHIP.TabIndex = 211;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewCellStyle12.ForeColor = System.Drawing.Color.Black;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle12;
            this.dataGridViewTextBoxColumn3.HeaderText = "Blacklisted HIP";
            this.dataGridViewTextBoxColumn3.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Width = 110;
            // 
            // btnClearBacklist
            // 
            this.btnClearBacklist.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClearBacklist.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnClearBacklist.BackgroundImage = global::FAST.Properties.Resources.delete;
            this.btnClearBacklist.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnClearBacklist.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnClearBacklist.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnClearBacklist.Location = new System.Drawing.Point(631, 233);
            this.btnClearBacklist.Name = "btnClearBacklist";
            this.btnClearBacklist.SilentClick = false;
            this.btnClearBacklist.Size = new System.Drawing.Size(20, 20);
            this.btnClearBacklist.TabIndex = 212;
            this.btnClearBacklist.TabStop = false;
            this.btnClearBacklist.Tooltip = "Clear blacklist";
            this.btnClearBacklist.Click += new System.EventHandler(this.btnClearBacklist_Click);
            // 
            // FASTAFStarData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.ClientSize = new System.Drawing.Size(901, 257);
            this.Controls.Add(this.btnClearBacklist);
            this.Controls.Add(this.dgvBlackListedHIP);
            this.Controls.Add(this.dgvFilterData);
            this.Controls.Add(this.btnRemoveLine);
            this.Controls.Add(this.btnAddLine);
            this.Controls.Add(this.pcbClose);
            this.Controls.Add(this.pcbCommitAndClose);
            this.Controls.Add(this.pcbIcon);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "FASTAFStarData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FASTExpandedActionGrid";
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCommitAndClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFilterData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlackListedHIP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClearBacklist)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FASTCustomControls.FASTPSPictureBox pcbIcon;
        private System.Windows.Forms.Label lblTitle;
        private FASTCustomControls.FASTPSPictureBox pcbCommitAndClose;
        private FASTCustomControls.FASTPSPictureBox pcbClose;
        private FASTCustomControls.FASTPSPictureBox btnRemoveLine;
        private FASTCustomControls.FASTPSPictureBox btnAddLine;
        private FASTCustomControls.FASTDataGridView dgvFilterData;
        private FASTCustomControls.FASTDataGridView dgvBlackListedHIP;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private FASTCustomControls.FASTPSPictureBox btnClearBacklist;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnFilterID;
        private System.Windows.Forms.DataGridViewComboBoxColumn clnFilter;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnMagFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnMagTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnTargetExposure;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnTargetExposureTolerance;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnHFDForAFReRun;
    }
}
