using System;
using System.Drawing;

namespace FAST
{
    partial class FASTMainCompact
    {
        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FASTMainCompact));
            this.tmrcheckmemoryandCPU = new System.Windows.Forms.Timer(this.components);
            this.fastLabel1 = new FASTCustomControls.FASTLabel();
            this.fastLabel2 = new FASTCustomControls.FASTLabel();
            this.degreesAndMinutesPositiveAndNegative1 = new FASTCustomControls.DegreesAndMinutesPositiveAndNegative();
            this.pcbGoTo = new FASTCustomControls.FASTPSPictureBox();
            this.pcbStopSlew = new FASTCustomControls.FASTPSPictureBox();
            this.pcbSlewSouth = new FASTCustomControls.FASTPSPictureBox();
            this.pcbSlewNorth = new FASTCustomControls.FASTPSPictureBox();
            this.pcbSlewWest = new FASTCustomControls.FASTPSPictureBox();
            this.pcbSlewEast = new FASTCustomControls.FASTPSPictureBox();
            this.hrzTelescopeSpeed = new FASTCustomControls.FASTHorizontalRadioButtons();
            this.imgBackground = new System.Windows.Forms.PictureBox();
            this.fastPanel1 = new FASTCustomControls.FASTPanel();
            this.pcbGotoCoordinates = new FASTCustomControls.FASTPSPictureBox();
            this.pcbRA = new FASTCustomControls.FASTPSPictureBox();
            this.pcbDec = new FASTCustomControls.FASTPSPictureBox();
            this.pcbGetCoordinates = new FASTCustomControls.FASTPSPictureBox();
            this.fPMI = new FASTCustomControls.FASTFormPlusMinusInput();
            this.pcbStopAutofocus = new FASTCustomControls.FASTPSPictureBox();
            this.pcbVCurve = new FASTCustomControls.FASTPSPictureBox();
            this.grbRADEC = new FASTCustomControls.FASTGroupBox();
            this.pcbConnectTelescope = new FASTCustomControls.FASTPSCheckBox();
            this.fastGroupBox1 = new FASTCustomControls.FASTGroupBox();
            this.fastLabel3 = new FASTCustomControls.FASTLabel();
            this.fastLabel5 = new FASTCustomControls.FASTLabel();
            this.lblCPUUsageValue = new FASTCustomControls.FASTLabel();
            this.lblMemoryUsageValue = new FASTCustomControls.FASTLabel();
            this.fastLabel10 = new FASTCustomControls.FASTLabel();
            this.fastLabel11 = new FASTCustomControls.FASTLabel();
            this.imgPreview = new System.Windows.Forms.PictureBox();
            this.lblImageLevels = new FASTCustomControls.FASTLabel();
            this.imgMain = new System.Windows.Forms.PictureBox();
            this.lblImageDimension = new FASTCustomControls.FASTLabel();
            this.lblCurrentImageRow = new FASTCustomControls.FASTLabel();
            this.lblCurrentImageColumn = new FASTCustomControls.FASTLabel();
            this.lblCurrentImagePoint = new FASTCustomControls.FASTLabel();
            this.lblCurrentImageParameter = new FASTCustomControls.FASTLabel();
            this.tmrpersistance = new System.Windows.Forms.Timer(this.components);
            this.lblLayer = new FASTCustomControls.FASTLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGoTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStopSlew)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewSouth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewNorth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewWest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewEast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastPanel1)).BeginInit();
            this.fastPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGotoCoordinates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbDec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGetCoordinates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStopAutofocus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbVCurve)).BeginInit();
            this.grbRADEC.SuspendLayout();
            this.fastGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMain)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrcheckmemoryandCPU
            // 
            this.tmrcheckmemoryandCPU.Interval = 1000;
            // 
            // fastLabel1
            // 
            this.fastLabel1.AutoSize = true;
            this.fastLabel1.BackColor = System.Drawing.Color.Transparent;
            this.fastLabel1.FASTKeepPlace = false;
            this.fastLabel1.FASTKeyWord = null;
            this.fastLabel1.Location = new System.Drawing.Point(25, 40);
            this.fastLabel1.Name = "fastLabel1";
            this.fastLabel1.Size = new System.Drawing.Size(34, 13);
            this.fastLabel1.TabIndex = 18;
            this.fastLabel1.Text = "Right";
            this.fastLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // fastLabel2
            // 
            this.fastLabel2.AutoSize = true;
            this.fastLabel2.BackColor = System.Drawing.Color.Transparent;
            this.fastLabel2.FASTKeepPlace = false;
            this.fastLabel2.FASTKeyWord = null;
            this.fastLabel2.Location = new System.Drawing.Point(25, 63);
            this.fastLabel2.Name = "fastLabel2";
            this.fastLabel2.Size = new System.Drawing.Size(31, 13);
            this.fastLabel2.TabIndex = 19;
            this.fastLabel2.Text = "Dec.";
            this.fastLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // degreesAndMinutesPositiveAndNegative1
            // 
            this.degreesAndMinutesPositiveAndNegative1.BackColor = System.Drawing.Color.Transparent;
            this.degreesAndMinutesPositiveAndNegative1.Location = new System.Drawing.Point(77, 63);
            this.degreesAndMinutesPositiveAndNegative1.Name = "degreesAndMinutesPositiveAndNegative1";
            this.degreesAndMinutesPositiveAndNegative1.Size = new System.Drawing.Size(95, 23);
            this.degreesAndMinutesPositiveAndNegative1.TabIndex = 1;
            this.degreesAndMinutesPositiveAndNegative1.TextM = "";
            this.degreesAndMinutesPositiveAndNegative1.TextS = "";
            this.degreesAndMinutesPositiveAndNegative1.TextU = "";
            // 
            // pcbGoTo
            // 
            this.pcbGoTo.BackColor = System.Drawing.Color.Transparent;
            this.pcbGoTo.FASTClickDelay = 0;
            this.pcbGoTo.FASTClickDelayMS = 0;
            this.pcbGoTo.FASTDefaultStatus = true;
            this.pcbGoTo.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbGoTo.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbGoTo.FASTReloadImage = global::FAST.Properties.Resources.telescope;
            this.pcbGoTo.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbGoTo.Image = global::FAST.Properties.Resources.telescope_red;
            this.pcbGoTo.Location = new System.Drawing.Point(50, 315);
            this.pcbGoTo.Name = "pcbGoTo";
            this.pcbGoTo.Size = new System.Drawing.Size(120, 55);
            this.pcbGoTo.TabIndex = 68;
            this.pcbGoTo.TabStop = false;
            // 
            // pcbStopSlew
            // 
            this.pcbStopSlew.BackColor = System.Drawing.Color.Transparent;
            this.pcbStopSlew.FASTClickDelay = 0;
            this.pcbStopSlew.FASTClickDelayMS = 0;
            this.pcbStopSlew.FASTDefaultStatus = false;
            this.pcbStopSlew.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbStopSlew.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Disabled;
            this.pcbStopSlew.FASTReloadImage = ((System.Drawing.Image)(resources.GetObject("pcbStopSlew.FASTReloadImage")));
            this.pcbStopSlew.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbStopSlew.Image = global::FAST.Properties.Resources.stop_disabled;
            this.pcbStopSlew.Location = new System.Drawing.Point(49, 482);
            this.pcbStopSlew.Name = "pcbStopSlew";
            this.pcbStopSlew.Size = new System.Drawing.Size(120, 25);
            this.pcbStopSlew.TabIndex = 71;
            this.pcbStopSlew.TabStop = false;
            // 
            // pcbSlewSouth
            // 
            this.pcbSlewSouth.BackColor = System.Drawing.Color.Transparent;
            this.pcbSlewSouth.FASTClickDelay = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewSouth.FASTClickDelayMS = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewSouth.FASTDefaultStatus = true;
            this.pcbSlewSouth.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbSlewSouth.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbSlewSouth.FASTReloadImage = global::FAST.Properties.Resources.arrow_down_gray;
            this.pcbSlewSouth.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbSlewSouth.Image = global::FAST.Properties.Resources.arrow_down;
            this.pcbSlewSouth.Location = new System.Drawing.Point(63, 229);
            this.pcbSlewSouth.Name = "pcbSlewSouth";
            this.pcbSlewSouth.Size = new System.Drawing.Size(32, 30);
            this.pcbSlewSouth.TabIndex = 70;
            this.pcbSlewSouth.TabStop = false;
            // 
            // pcbSlewNorth
            // 
            this.pcbSlewNorth.BackColor = System.Drawing.Color.Transparent;
            this.pcbSlewNorth.FASTClickDelay = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewNorth.FASTClickDelayMS = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewNorth.FASTDefaultStatus = true;
            this.pcbSlewNorth.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbSlewNorth.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbSlewNorth.FASTReloadImage = global::FAST.Properties.Resources.arrow_up_gray;
            this.pcbSlewNorth.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbSlewNorth.Image = global::FAST.Properties.Resources.arrow_up;
            this.pcbSlewNorth.Location = new System.Drawing.Point(63, 175);
            this.pcbSlewNorth.Name = "pcbSlewNorth";
            this.pcbSlewNorth.Size = new System.Drawing.Size(32, 30);
            this.pcbSlewNorth.TabIndex = 69;
            this.pcbSlewNorth.TabStop = false;
            // 
            // pcbSlewWest
            // 
            this.pcbSlewWest.BackColor = System.Drawing.Color.Transparent;
            this.pcbSlewWest.FASTClickDelay = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewWest.FASTClickDelayMS = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewWest.FASTDefaultStatus = true;
            this.pcbSlewWest.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbSlewWest.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbSlewWest.FASTReloadImage = global::FAST.Properties.Resources.arrow_right_gray;
            this.pcbSlewWest.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbSlewWest.Image = global::FAST.Properties.Resources.arrow_right;
            this.pcbSlewWest.Location = new System.Drawing.Point(34, 209);
            this.pcbSlewWest.Name = "pcbSlewWest";
            this.pcbSlewWest.Size = new System.Drawing.Size(32, 30);
            this.pcbSlewWest.TabIndex = 67;
            this.pcbSlewWest.TabStop = false;
            // 
            // pcbSlewEast
            // 
            this.pcbSlewEast.BackColor = System.Drawing.Color.Transparent;
            this.pcbSlewEast.FASTClickDelay = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewEast.FASTClickDelayMS = FAST.FASTGlobals.MoveClickDelay;
            this.pcbSlewEast.FASTDefaultStatus = true;
            this.pcbSlewEast.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbSlewEast.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbSlewEast.FASTReloadImage = global::FAST.Properties.Resources.arrow_left_gray;
            this.pcbSlewEast.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbSlewEast.Image = global::FAST.Properties.Resources.arrow_left;
            this.pcbSlewEast.Location = new System.Drawing.Point(92, 209);
            this.pcbSlewEast.Name = "pcbSlewEast";
            this.pcbSlewEast.Size = new System.Drawing.Size(32, 30);
            this.pcbSlewEast.TabIndex = 66;
            this.pcbSlewEast.TabStop = false;
            // 
            // hrzTelescopeSpeed
            // 
            this.hrzTelescopeSpeed.BackColor = System.Drawing.Color.Transparent;
            this.hrzTelescopeSpeed.FASTAutoSelect = true;
            this.hrzTelescopeSpeed.FASTButtons = 8;
            this.hrzTelescopeSpeed.FASTColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(104)))), ((int)(((byte)(188)))));
            this.hrzTelescopeSpeed.FASTColorCount = true;
            this.hrzTelescopeSpeed.FASTColorEncoding = FAST.FASTGlobals.FASTColorEncoding.BlueRed;
            this.hrzTelescopeSpeed.FASTDefaultButton = 4;
            this.hrzTelescopeSpeed.FASTSelected = 4;
            this.hrzTelescopeSpeed.Location = new System.Drawing.Point(15, 539);
            this.hrzTelescopeSpeed.Name = "hrzTelescopeSpeed";
            this.hrzTelescopeSpeed.Size = new System.Drawing.Size(162, 24);
            this.hrzTelescopeSpeed.TabIndex = 76;
            // 
            // imgBackground
            // 
            this.imgBackground.BackColor = System.Drawing.Color.Transparent;
            this.imgBackground.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imgBackground.Location = new System.Drawing.Point(184, 33);
            this.imgBackground.Name = "imgBackground";
            this.imgBackground.Size = new System.Drawing.Size(753, 505);
            this.imgBackground.TabIndex = 61;
            this.imgBackground.TabStop = false;
            // 
            // fastPanel1
            // 
            this.fastPanel1.AutoSize = true;
            this.fastPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fastPanel1.BackColor = System.Drawing.Color.Transparent;
            this.fastPanel1.Controls.Add(this.pcbGotoCoordinates);
            this.fastPanel1.Controls.Add(this.pcbRA);
            this.fastPanel1.Controls.Add(this.pcbDec);
            this.fastPanel1.Controls.Add(this.pcbGetCoordinates);
            this.fastPanel1.FASTKeepPlace = true;
            this.fastPanel1.FASTKeyWord = null;
            this.fastPanel1.FASTPanelClickType = FASTTools.UI.FASTPanelClickType.Generic;
            this.fastPanel1.FASTRegion = true;
            this.fastPanel1.FASTRegionColor = System.Drawing.Color.White;
            this.fastPanel1.Location = new System.Drawing.Point(10, 186);
            this.fastPanel1.Name = "fastPanel1";
            this.fastPanel1.Size = new System.Drawing.Size(180, 87);
            this.fastPanel1.TabIndex = 64;
            // 
            // pcbGotoCoordinates
            // 
            this.pcbGotoCoordinates.BackColor = System.Drawing.Color.Transparent;
            this.pcbGotoCoordinates.FASTClickDelay = 0;
            this.pcbGotoCoordinates.FASTClickDelayMS = 0;
            this.pcbGotoCoordinates.FASTDefaultStatus = true;
            this.pcbGotoCoordinates.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbGotoCoordinates.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbGotoCoordinates.FASTReloadImage = global::FAST.Properties.Resources.slew;
            this.pcbGotoCoordinates.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbGotoCoordinates.Image = global::FAST.Properties.Resources.find;
            this.pcbGotoCoordinates.Location = new System.Drawing.Point(56, 6);
            this.pcbGotoCoordinates.Name = "pcbGotoCoordinates";
            this.pcbGotoCoordinates.Size = new System.Drawing.Size(75, 75);
            this.pcbGotoCoordinates.TabIndex = 27;
            this.pcbGotoCoordinates.TabStop = false;
            // 
            // pcbRA
            // 
            this.pcbRA.BackColor = System.Drawing.Color.Transparent;
            this.pcbRA.FASTClickDelay = 0;
            this.pcbRA.FASTClickDelayMS = 0;
            this.pcbRA.FASTDefaultStatus = false;
            this.pcbRA.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbRA.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Disabled;
            this.pcbRA.FASTReloadImage = global::FAST.Properties.Resources.rotated;
            this.pcbRA.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbRA.Image = global::FAST.Properties.Resources.rotated_disabled;
            this.pcbRA.Location = new System.Drawing.Point(6, 6);
            this.pcbRA.Name = "pcbRA";
            this.pcbRA.Size = new System.Drawing.Size(45, 45);
            this.pcbRA.TabIndex = 17;
            this.pcbRA.TabStop = false;
            // 
            // pcbDec
            // 
            this.pcbDec.BackColor = System.Drawing.Color.Transparent;
            this.pcbDec.FASTClickDelay = 0;
            this.pcbDec.FASTClickDelayMS = 0;
            this.pcbDec.FASTDefaultStatus = false;
            this.pcbDec.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbDec.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Disabled;
            this.pcbDec.FASTReloadImage = global::FAST.Properties.Resources.rotated;
            this.pcbDec.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbDec.Image = global::FAST.Properties.Resources.rotated_disabled;
            this.pcbDec.Location = new System.Drawing.Point(6, 48);
            this.pcbDec.Name = "pcbDec";
            this.pcbDec.Size = new System.Drawing.Size(45, 45);
            this.pcbDec.TabIndex = 18;
            this.pcbDec.TabStop = false;
            // 
            // pcbGetCoordinates
            // 
            this.pcbGetCoordinates.BackColor = System.Drawing.Color.Transparent;
            this.pcbGetCoordinates.FASTClickDelay = 0;
            this.pcbGetCoordinates.FASTClickDelayMS = 0;
            this.pcbGetCoordinates.FASTDefaultStatus = true;
            this.pcbGetCoordinates.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbGetCoordinates.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbGetCoordinates.FASTReloadImage = global::FAST.Properties.Resources.slew;
            this.pcbGetCoordinates.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbGetCoordinates.Image = global::FAST.Properties.Resources.get;
            this.pcbGetCoordinates.Location = new System.Drawing.Point(137, 6);
            this.pcbGetCoordinates.Name = "pcbGetCoordinates";
            this.pcbGetCoordinates.Size = new System.Drawing.Size(35, 75);
            this.pcbGetCoordinates.TabIndex = 26;
            this.pcbGetCoordinates.TabStop = false;
            // 
            // fPMI
            // 
            this.fPMI.BackColor = System.Drawing.Color.Transparent;
            this.fPMI.FASTActualValue = 0;
            this.fPMI.FASTMaxValue = 10000;
            this.fPMI.FASTMinValue = 1;
            this.fPMI.FASTShowDelimiters = true;
            this.fPMI.FASTStep = 0.1D;
            this.fPMI.Location = new System.Drawing.Point(25, 20);
            this.fPMI.Name = "fPMI";
            this.fPMI.Size = new System.Drawing.Size(105, 34);
            this.fPMI.TabIndex = 77;
            // 
            // pcbStopAutofocus
            // 
            this.pcbStopAutofocus.BackColor = System.Drawing.Color.Transparent;
            this.pcbStopAutofocus.FASTClickDelay = 0;
            this.pcbStopAutofocus.FASTClickDelayMS = 0;
            this.pcbStopAutofocus.FASTDefaultStatus = false;
            this.pcbStopAutofocus.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbStopAutofocus.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Disabled;
            this.pcbStopAutofocus.FASTReloadImage = ((System.Drawing.Image)(resources.GetObject("pcbStopAutofocus.FASTReloadImage")));
            this.pcbStopAutofocus.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbStopAutofocus.Image = global::FAST.Properties.Resources.stop_disabled;
            this.pcbStopAutofocus.Location = new System.Drawing.Point(29, 105);
            this.pcbStopAutofocus.Name = "pcbStopAutofocus";
            this.pcbStopAutofocus.Size = new System.Drawing.Size(80, 20);
            this.pcbStopAutofocus.TabIndex = 80;
            this.pcbStopAutofocus.TabStop = false;
            // 
            // pcbVCurve
            // 
            this.pcbVCurve.BackColor = System.Drawing.Color.Transparent;
            this.pcbVCurve.FASTClickDelay = 0;
            this.pcbVCurve.FASTClickDelayMS = 0;
            this.pcbVCurve.FASTDefaultStatus = true;
            this.pcbVCurve.FASTPictureBoxClickType = FASTTools.UI.FASTPSPictureBoxClickType.Generic;
            this.pcbVCurve.FASTPictureBoxStatus = FASTTools.UI.FASTPSPictureBoxStatus.Enabled;
            this.pcbVCurve.FASTReloadImage = ((System.Drawing.Image)(resources.GetObject("pcbVCurve.FASTReloadImage")));
            this.pcbVCurve.FASTStatusColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pcbVCurve.Image = global::FAST.Properties.Resources.vcurve;
            this.pcbVCurve.Location = new System.Drawing.Point(110, 43);
            this.pcbVCurve.Name = "pcbVCurve";
            this.pcbVCurve.Size = new System.Drawing.Size(75, 45);
            this.pcbVCurve.TabIndex = 79;
            this.pcbVCurve.TabStop = false;
            // 
            // grbRADEC
            // 
            this.grbRADEC.BackColor = System.Drawing.Color.Transparent;
            this.grbRADEC.Controls.Add(this.degreesAndMinutesPositiveAndNegative1);
            this.grbRADEC.Controls.Add(this.fastPanel1);
            this.grbRADEC.Controls.Add(this.fastLabel2);
            this.grbRADEC.Controls.Add(this.fastLabel1);
            this.grbRADEC.FASTKeyWord = null;
            this.grbRADEC.FASTRegion = true;
            this.grbRADEC.FASTTitle = "Manual goto";
            this.grbRADEC.Image = null;
            this.grbRADEC.Location = new System.Drawing.Point(5, 3);
            this.grbRADEC.Name = "grbRADEC";
            this.grbRADEC.Size = new System.Drawing.Size(193, 272);
            this.grbRADEC.TabIndex = 81;
            this.grbRADEC.TabStop = false;
            // 
            // pcbConnectTelescope
            // 
            this.pcbConnectTelescope.AutoSize = true;
            this.pcbConnectTelescope.BackColor = System.Drawing.Color.Transparent;
            this.pcbConnectTelescope.Checked = true;
            this.pcbConnectTelescope.CheckState = System.Windows.Forms.CheckState.Checked;
            this.pcbConnectTelescope.FASTKeyWord = null;
            this.pcbConnectTelescope.Location = new System.Drawing.Point(50, 284);
            this.pcbConnectTelescope.Name = "pcbConnectTelescope";
            this.pcbConnectTelescope.Size = new System.Drawing.Size(125, 17);
            this.pcbConnectTelescope.TabIndex = 86;
            this.pcbConnectTelescope.Text = "Connect the telescope";
            this.pcbConnectTelescope.UseVisualStyleBackColor = false;
            // 
            // fastGroupBox1
            // 
            this.fastGroupBox1.BackColor = System.Drawing.Color.Transparent;
            this.fastGroupBox1.Controls.Add(this.fastLabel3);
            this.fastGroupBox1.Controls.Add(this.fastLabel5);
            this.fastGroupBox1.Controls.Add(this.lblCPUUsageValue);
            this.fastGroupBox1.Controls.Add(this.lblMemoryUsageValue);
            this.fastGroupBox1.Controls.Add(this.fastLabel10);
            this.fastGroupBox1.Controls.Add(this.fastLabel11);
            this.fastGroupBox1.Controls.Add(this.pcbStopAutofocus);
            this.fastGroupBox1.Controls.Add(this.pcbVCurve);
            this.fastGroupBox1.Controls.Add(this.fPMI);
            this.fastGroupBox1.FASTKeyWord = null;
            this.fastGroupBox1.FASTRegion = true;
            this.fastGroupBox1.FASTTitle = "V-Curve options";
            this.fastGroupBox1.Image = null;
            this.fastGroupBox1.Location = new System.Drawing.Point(5, 345);
            this.fastGroupBox1.Name = "fastGroupBox1";
            this.fastGroupBox1.Size = new System.Drawing.Size(193, 147);
            this.fastGroupBox1.TabIndex = 80;
            this.fastGroupBox1.TabStop = false;
            // 
            // fastLabel3
            // 
            this.fastLabel3.AutoSize = true;
            this.fastLabel3.BackColor = System.Drawing.Color.Transparent;
            this.fastLabel3.FASTKeepPlace = false;
            this.fastLabel3.FASTKeyWord = null;
            this.fastLabel3.Location = new System.Drawing.Point(127, 20);
            this.fastLabel3.Name = "fastLabel3";
            this.fastLabel3.Size = new System.Drawing.Size(46, 13);
            this.fastLabel3.TabIndex = 92;
            this.fastLabel3.Text = "MBytes";
            this.fastLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fastLabel5
            // 
            this.fastLabel5.AutoSize = true;
            this.fastLabel5.BackColor = System.Drawing.Color.Transparent;
            this.fastLabel5.FASTKeepPlace = false;
            this.fastLabel5.FASTKeyWord = null;
            this.fastLabel5.Location = new System.Drawing.Point(127, 47);
            this.fastLabel5.Name = "fastLabel5";
            this.fastLabel5.Size = new System.Drawing.Size(16, 13);
            this.fastLabel5.TabIndex = 91;
            this.fastLabel5.Text = "%";
            this.fastLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCPUUsageValue
            // 
            this.lblCPUUsageValue.BackColor = System.Drawing.SystemColors.Window;
            this.lblCPUUsageValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCPUUsageValue.FASTKeepPlace = true;
            this.lblCPUUsageValue.FASTKeyWord = null;
            this.lblCPUUsageValue.Location = new System.Drawing.Point(130, 42);
            this.lblCPUUsageValue.Name = "lblCPUUsageValue";
            this.lblCPUUsageValue.Size = new System.Drawing.Size(42, 21);
            this.lblCPUUsageValue.TabIndex = 89;
            this.lblCPUUsageValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMemoryUsageValue
            // 
            this.lblMemoryUsageValue.BackColor = System.Drawing.SystemColors.Window;
            this.lblMemoryUsageValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblMemoryUsageValue.FASTKeepPlace = true;
            this.lblMemoryUsageValue.FASTKeyWord = null;
            this.lblMemoryUsageValue.Location = new System.Drawing.Point(130, 14);
            this.lblMemoryUsageValue.Name = "lblMemoryUsageValue";
            this.lblMemoryUsageValue.Size = new System.Drawing.Size(46, 21);
            this.lblMemoryUsageValue.TabIndex = 84;
            this.lblMemoryUsageValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // fastLabel10
            // 
            this.fastLabel10.AutoSize = true;
            this.fastLabel10.BackColor = System.Drawing.Color.Transparent;
            this.fastLabel10.FASTKeepPlace = false;
            this.fastLabel10.FASTKeyWord = null;
            this.fastLabel10.Location = new System.Drawing.Point(5, 19);
            this.fastLabel10.Name = "fastLabel10";
            this.fastLabel10.Size = new System.Drawing.Size(78, 13);
            this.fastLabel10.TabIndex = 87;
            this.fastLabel10.Text = "Memory usage";
            this.fastLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fastLabel11
            // 
            this.fastLabel11.AutoSize = true;
            this.fastLabel11.BackColor = System.Drawing.Color.Transparent;
            this.fastLabel11.FASTKeepPlace = false;
            this.fastLabel11.FASTKeyWord = null;
            this.fastLabel11.Location = new System.Drawing.Point(7, 47);
            this.fastLabel11.Name = "fastLabel11";
            this.fastLabel11.Size = new System.Drawing.Size(64, 13);
            this.fastLabel11.TabIndex = 88;
            this.fastLabel11.Text = "CPU usage";
            this.fastLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imgPreview
            // 
            this.imgPreview.BackColor = System.Drawing.Color.Transparent;
            this.imgPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imgPreview.Location = new System.Drawing.Point(201, 35);
            this.imgPreview.Name = "imgPreview";
            this.imgPreview.Size = new System.Drawing.Size(723, 481);
            this.imgPreview.TabIndex = 51;
            this.imgPreview.TabStop = false;
            // 
            // lblImageLevels
            // 
            this.lblImageLevels.BackColor = System.Drawing.Color.Transparent;
            this.lblImageLevels.FASTKeepPlace = false;
            this.lblImageLevels.FASTKeyWord = null;
            this.lblImageLevels.Location = new System.Drawing.Point(305, 519);
            this.lblImageLevels.Name = "lblImageLevels";
            this.lblImageLevels.Size = new System.Drawing.Size(433, 19);
            this.lblImageLevels.TabIndex = 85;
            this.lblImageLevels.Text = "Click with to select a star or right-click for preview";
            this.lblImageLevels.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imgMain
            // 
            this.imgMain.BackColor = System.Drawing.Color.Transparent;
            this.imgMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imgMain.Location = new System.Drawing.Point(201, 35);
            this.imgMain.Name = "imgMain";
            this.imgMain.Size = new System.Drawing.Size(723, 481);
            this.imgMain.TabIndex = 1;
            this.imgMain.TabStop = false;
            // 
            // lblImageDimension
            // 
            this.lblImageDimension.BackColor = System.Drawing.Color.Transparent;
            this.lblImageDimension.FASTKeepPlace = false;
            this.lblImageDimension.FASTKeyWord = null;
            this.lblImageDimension.Location = new System.Drawing.Point(784, 519);
            this.lblImageDimension.Name = "lblImageDimension";
            this.lblImageDimension.Size = new System.Drawing.Size(131, 19);
            this.lblImageDimension.TabIndex = 82;
            this.lblImageDimension.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblCurrentImageRow
            // 
            this.lblCurrentImageRow.BackColor = System.Drawing.SystemColors.Window;
            this.lblCurrentImageRow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurrentImageRow.FASTKeepPlace = true;
            this.lblCurrentImageRow.FASTKeyWord = null;
            this.lblCurrentImageRow.Location = new System.Drawing.Point(237, 2);
            this.lblCurrentImageRow.Name = "lblCurrentImageRow";
            this.lblCurrentImageRow.Size = new System.Drawing.Size(55, 22);
            this.lblCurrentImageRow.TabIndex = 79;
            this.lblCurrentImageRow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCurrentImageColumn
            // 
            this.lblCurrentImageColumn.BackColor = System.Drawing.SystemColors.Window;
            this.lblCurrentImageColumn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurrentImageColumn.FASTKeepPlace = true;
            this.lblCurrentImageColumn.FASTKeyWord = null;
            this.lblCurrentImageColumn.Location = new System.Drawing.Point(354, 2);
            this.lblCurrentImageColumn.Name = "lblCurrentImageColumn";
            this.lblCurrentImageColumn.Size = new System.Drawing.Size(55, 22);
            this.lblCurrentImageColumn.TabIndex = 78;
            this.lblCurrentImageColumn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCurrentImagePoint
            // 
            this.lblCurrentImagePoint.BackColor = System.Drawing.SystemColors.Window;
            this.lblCurrentImagePoint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurrentImagePoint.FASTKeepPlace = true;
            this.lblCurrentImagePoint.FASTKeyWord = null;
            this.lblCurrentImagePoint.Location = new System.Drawing.Point(477, 2);
            this.lblCurrentImagePoint.Name = "lblCurrentImagePoint";
            this.lblCurrentImagePoint.Size = new System.Drawing.Size(51, 22);
            this.lblCurrentImagePoint.TabIndex = 77;
            this.lblCurrentImagePoint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCurrentImageParameter
            // 
            this.lblCurrentImageParameter.BackColor = System.Drawing.SystemColors.Window;
            this.lblCurrentImageParameter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurrentImageParameter.FASTKeepPlace = true;
            this.lblCurrentImageParameter.FASTKeyWord = null;
            this.lblCurrentImageParameter.Location = new System.Drawing.Point(612, 2);
            this.lblCurrentImageParameter.Name = "lblCurrentImageParameter";
            this.lblCurrentImageParameter.Size = new System.Drawing.Size(75, 22);
            this.lblCurrentImageParameter.TabIndex = 80;
            this.lblCurrentImageParameter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tmrpersistance
            // 
            this.tmrpersistance.Interval = 1000;
            // 
            // lblLayer
            // 
            this.lblLayer.BackColor = System.Drawing.Color.Transparent;
            this.lblLayer.FASTKeepPlace = false;
            this.lblLayer.FASTKeyWord = null;
            this.lblLayer.Location = new System.Drawing.Point(202, 519);
            this.lblLayer.Name = "lblLayer";
            this.lblLayer.Size = new System.Drawing.Size(102, 19);
            this.lblLayer.TabIndex = 90;
            this.lblLayer.Text = "Layer: live";
            this.lblLayer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FASTMainCompact
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(566, 595);
            this.Controls.Add(this.lblLayer);
            this.Controls.Add(this.pcbConnectTelescope);
            this.Controls.Add(this.grbRADEC);
            this.Controls.Add(this.pcbGoTo);
            this.Controls.Add(this.pcbStopSlew);
            this.Controls.Add(this.pcbSlewSouth);
            this.Controls.Add(this.pcbSlewNorth);
            this.Controls.Add(this.pcbSlewWest);
            this.Controls.Add(this.pcbSlewEast);
            this.Controls.Add(this.hrzTelescopeSpeed);
            this.Controls.Add(this.fastGroupBox1);
            this.Controls.Add(this.imgBackground);
            this.Controls.Add(this.lblImageLevels);
            this.Controls.Add(this.imgPreview);
            this.Controls.Add(this.imgMain);
            this.Controls.Add(this.lblImageDimension);
            this.Controls.Add(this.lblCurrentImageRow);
            this.Controls.Add(this.lblCurrentImageColumn);
            this.Controls.Add(this.lblCurrentImagePoint);
            this.Controls.Add(this.lblCurrentImageParameter);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FASTMainCompact";
            this.Activated += new System.EventHandler(this.frmMaxim_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FASTMainCompact_FormClosing);
            this.Load += new System.EventHandler(this.FASTMainCompact_Load);
            this.Shown += new System.EventHandler(this.frmMaxim_Shown);
            this.ResizeEnd += new System.EventHandler(this.FASTMainCompact_ResizeEnd);
            ((System.ComponentModel.ISupportInitialize)(this.pcbGoTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStopSlew)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewSouth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewNorth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewWest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSlewEast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBackground)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fastPanel1)).EndInit();
            this.fastPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbGotoCoordinates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbRA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbDec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbGetCoordinates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbStopAutofocus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbVCurve)).EndInit();
            this.grbRADEC.ResumeLayout(false);
            this.grbRADEC.PerformLayout();
            this.fastGroupBox1.ResumeLayout(false);
            this.fastGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FASTCustomControls.FASTPanel fastPanel1;
        internal FASTCustomControls.FASTPSPictureBox pcbGetCoordinates;
        internal FASTCustomControls.FASTPSPictureBox pcbGotoCoordinates;
        internal FASTCustomControls.FASTPSPictureBox pcbDec;
        internal FASTCustomControls.FASTPSPictureBox pcbRA;
        internal FASTCustomControls.FASTLabel fastLabel1;
        internal FASTCustomControls.FASTLabel fastLabel2;
        internal FASTCustomControls.DegreesAndMinutesPositiveAndNegative degreesAndMinutesPositiveAndNegative1;
        private FASTCustomControls.FASTPSPictureBox pcbGoTo;
        private FASTCustomControls.FASTPSPictureBox pcbStopSlew;
        private FASTCustomControls.FASTPSPictureBox pcbSlewSouth;
        private FASTCustomControls.FASTPSPictureBox pcbSlewNorth;
        private FASTCustomControls.FASTPSPictureBox pcbSlewWest;
        private FASTCustomControls.FASTPSPictureBox pcbSlewEast;
        private FASTCustomControls.FASTHorizontalRadioButtons hrzTelescopeSpeed;
        internal System.Windows.Forms.PictureBox imgBackground;
        private FASTCustomControls.FASTFormPlusMinusInput fPMI;
        private FASTCustomControls.FASTPSPictureBox pcbStopAutofocus;
        private FASTCustomControls.FASTPSPictureBox pcbVCurve;
        private FASTCustomControls.FASTGroupBox grbRADEC;
        private FASTCustomControls.FASTPSCheckBox pcbConnectTelescope;
        private FASTCustomControls.FASTGroupBox fastGroupBox1;
        private FASTCustomControls.FASTLabel fastLabel3;
        private FASTCustomControls.FASTLabel fastLabel5;
        private FASTCustomControls.FASTLabel lblCPUUsageValue;
        private FASTCustomControls.FASTLabel lblMemoryUsageValue;
        private FASTCustomControls.FASTLabel fastLabel10;
        private FASTCustomControls.FASTLabel fastLabel11;
        private System.Windows.Forms.Timer tmrpersistance;
        private System.Windows.Forms.Timer tmrcheckmemoryandCPU;
        /// <summary>
        /// Visualizza l’immagine elaborata in modalità preview
        /// </summary>
        internal System.Windows.Forms.PictureBox imgPreview;
        /// <summary>
        /// Grafici dei livelli in basso alla finestra
        /// </summary>
        private FASTCustomControls.FASTLabel lblImageLevels;
        /// <summary>
        /// Visualizza l’immagine elaborata
        /// </summary>
        internal System.Windows.Forms.PictureBox imgMain;
        /// <summary>
        /// Dimensione dell’immagine visualizzata
        /// </summary>
        private FASTCustomControls.FASTLabel lblImageDimension;
        /// <summary>
        /// Mostra la riga del punto dell’immagine selezionato dal mouse
        /// </summary>
        private FASTCustomControls.FASTLabel lblCurrentImageRow;
        /// <summary>
        /// Mostra la colonna del punto dell’immagine selezionato dal mouse
        /// </summary>
        private FASTCustomControls.FASTLabel lblCurrentImageColumn;
        /// <summary>
        /// Mostra il valore del punto dell’immagine selezionato dal mouse
        /// </summary>
        private FASTCustomControls.FASTLabel lblCurrentImagePoint;
        /// <summary>
        /// Mostra il valore del punto all’interno dell’immagine corrente
        /// </summary>
        private FASTCustomControls.FASTLabel lblCurrentImageParameter;
        private FASTCustomControls.FASTLabel lblLayer;
    }
}
