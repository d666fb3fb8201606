namespace FAST
{
    partial class FASTConditionsGrid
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FASTConditionsGrid));
            System.Windows.Forms.DataGridViewCellStyle fastDataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle fastDataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pcbIcon = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pcbCommitAndClose = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.pcbClose = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.btnRemoveLine = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.btnAddLine = new FAST.FASTCustomControls.FASTPSPictureBox();
            this.dgvConditions = new FAST.FASTCustomControls.FASTDataGridView();
            this.clnConditionType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clnOperator = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clnAction = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clnAdditionalValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnClearTable = new FAST.FASTCustomControls.FASTPSPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCommitAndClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConditions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClearTable)).BeginInit();
            this.SuspendLayout();
            // 
            // pcbIcon
            // 
            this.pcbIcon.BackgroundImage = global::FAST.Properties.Resources.FASTLogoNoLabel1;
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
            this.lblTitle.Size = new System.Drawing.Size(134, 13);
            this.lblTitle.TabIndex = 112;
            this.lblTitle.Text = "FAST CONDITIONS GRID";
            // 
            // pcbCommitAndClose
            // 
            this.pcbCommitAndClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcbCommitAndClose.BackgroundImage = global::FAST.Properties.Resources.Voltage;
            this.pcbCommitAndClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pcbCommitAndClose.Location = new System.Drawing.Point(464, 6);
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
            this.pcbClose.Location = new System.Drawing.Point(484, 7);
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
            this.btnRemoveLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.btnRemoveLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnRemoveLine.BackgroundImage = global::FAST.Properties.Resources.cancel;
            this.btnRemoveLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRemoveLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnRemoveLine.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnRemoveLine.Location = new System.Drawing.Point(46, 380);
            this.btnRemoveLine.Name = "btnRemoveLine";
            this.btnRemoveLine.SilentClick = false;
            this.btnRemoveLine.Size = new System.Drawing.Size(20, 20);
            this.btnRemoveLine.TabIndex = 151;
            this.btnRemoveLine.TabStop = false;
            this.btnRemoveLine.Tooltip = "Remove action";
            this.btnRemoveLine.Click += new System.EventHandler(this.BtnRemoveLine_Click);
            // 
            // btnAddLine
            // 
            this.btnAddLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.btnAddLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnAddLine.BackgroundImage = global::FAST.Properties.Resources.add2;
            this.btnAddLine.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnAddLine.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnAddLine.Location = new System.Drawing.Point(25, 380);
            this.btnAddLine.Name = "btnAddLine";
            this.btnAddLine.SilentClick = false;
            this.btnAddLine.Size = new System.Drawing.Size(20, 20);
            this.btnAddLine.TabIndex = 150;
            this.btnAddLine.TabStop = false;
            this.btnAddLine.Tooltip = "Add action";
            this.btnAddLine.Click += new System.EventHandler(this.BtnAddLine_Click);
            // 
            // dgvConditions
            // 
            this.dgvConditions.AllowDrop = true;
            this.dgvConditions.AllowUserToAddRows = false;
            this.dgvConditions.AllowUserToDeleteRows = false;
            this.dgvConditions.AllowUserToResizeColumns = false;
            this.dgvConditions.AllowUserToResizeRows = false;
            this.dgvConditions.BackgroundColor = System.Drawing.Color.Black;
            this.dgvConditions.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            fastDataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            fastDataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(13)))), ((int)(((byte)(28)))));
            fastDataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            fastDataGridViewCellStyle1.ForeColor = System.Drawing.Color.Moccasin;
            fastDataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            fastDataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            fastDataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvConditions.ColumnHeadersDefaultCellStyle = fastDataGridViewCellStyle1;
            this.dgvConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clnConditionType,
            this.clnOperator,
            this.clnValue,
            this.clnAction,
            this.clnAdditionalValue});
            this.dgvConditions.EnableHeadersVisualStyles = false;
            this.dgvConditions.Location = new System.Drawing.Point(5, 26);
            this.dgvConditions.MultiSelect = false;
            this.dgvConditions.Name = "dgvConditions";
            this.dgvConditions.RowHeadersVisible = false;
            fastDataGridViewCellStyle2.BackColor = System.Drawing.Color.Moccasin;
            fastDataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            this.dgvConditions.RowsDefaultCellStyle = fastDataGridViewCellStyle2;
            this.dgvConditions.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgvConditions.SilentClick = true;
            this.dgvConditions.Size = new System.Drawing.Size(493, 350);
            this.dgvConditions.TabIndex = 210;
            this.dgvConditions.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvConditions_CellPainting);
            this.dgvConditions.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvConditions_CellValidated);
            this.dgvConditions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvConditions_CellValueChanged);
            // 
            // clnConditionType
            // 
            this.clnConditionType.HeaderText = "Condition Type";
            this.clnConditionType.Name = "clnConditionType";
            this.clnConditionType.Width = 150;
            // 
            // clnOperator
            // 
            this.clnOperator.HeaderText = "Operator";
            this.clnOperator.Name = "clnOperator";
            this.clnOperator.Width = 50;
            // 
            // clnValue
            // 
            this.clnValue.HeaderText = "Value";
            this.clnValue.Name = "clnValue";
            // 
            // clnAction
            // 
            this.clnAction.HeaderText = "Action";
            this.clnAction.Name = "clnAction";
            this.clnAction.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clnAction.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.clnAction.Width = 120;
            // 
            // clnAdditionalValue
            // 
            this.clnAdditionalValue.HeaderText = "Add. Value";
            this.clnAdditionalValue.Name = "clnAdditionalValue";
            this.clnAdditionalValue.Width = 70;
            // 
            // btnClearTable
            // 
            this.btnClearTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.btnClearTable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.btnClearTable.BackgroundImage = global::FAST.Properties.Resources.bin;
            this.btnClearTable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnClearTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnClearTable.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnClearTable.Location = new System.Drawing.Point(4, 380);
            this.btnClearTable.Name = "btnClearTable";
            this.btnClearTable.SilentClick = false;
            this.btnClearTable.Size = new System.Drawing.Size(20, 20);
            this.btnClearTable.TabIndex = 213;
            this.btnClearTable.TabStop = false;
            this.btnClearTable.Tooltip = "Clear table";
            this.btnClearTable.Click += new System.EventHandler(this.btnClearTable_Click);
            // 
            // FASTConditionsGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(34)))));
            this.ClientSize = new System.Drawing.Size(503, 403);
            this.Controls.Add(this.btnClearTable);
            this.Controls.Add(this.dgvConditions);
            this.Controls.Add(this.btnRemoveLine);
            this.Controls.Add(this.btnAddLine);
            this.Controls.Add(this.pcbClose);
            this.Controls.Add(this.pcbCommitAndClose);
            this.Controls.Add(this.pcbIcon);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FASTConditionsGrid";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FASTExpandedActionGrid";
            ((System.ComponentModel.ISupportInitialize)(this.pcbIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCommitAndClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConditions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClearTable)).EndInit();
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
        private FASTCustomControls.FASTDataGridView dgvConditions;
        private FASTCustomControls.FASTPSPictureBox btnClearTable;
        private System.Windows.Forms.DataGridViewComboBoxColumn clnConditionType;
        private System.Windows.Forms.DataGridViewComboBoxColumn clnOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnValue;
        private System.Windows.Forms.DataGridViewComboBoxColumn clnAction;
        private System.Windows.Forms.DataGridViewTextBoxColumn clnAdditionalValue;
    }
}
