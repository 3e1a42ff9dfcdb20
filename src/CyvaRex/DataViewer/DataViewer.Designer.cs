namespace CyvaRex.DataViewer
{
    partial class DataViewer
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
            if(disposing && (components != null))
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataViewer));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelCurrentMark = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scratchDataFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scratchProjectFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visualAnalysisProfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smoothingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataValuesPanel = new System.Windows.Forms.Panel();
            this.groupBoxMarks = new System.Windows.Forms.GroupBox();
            this.listViewMarks = new System.Windows.Forms.ListView();
            this.groupBoxDataValues = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.dataPoint = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.distanceMm = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.scofStdDev = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.scofMean = new System.Windows.Forms.Label();
            this.contrastRead = new System.Windows.Forms.Label();
            this.checkBoxContrast = new System.Windows.Forms.CheckBox();
            this.scofRead = new System.Windows.Forms.Label();
            this.lateralPositionRead = new System.Windows.Forms.Label();
            this.depthRead = new System.Windows.Forms.Label();
            this.tangentialLoadRead = new System.Windows.Forms.Label();
            this.normalLoadRead = new System.Windows.Forms.Label();
            this.checkBoxSCoF = new System.Windows.Forms.CheckBox();
            this.checkBoxLateralPosition = new System.Windows.Forms.CheckBox();
            this.checkBoxDepth = new System.Windows.Forms.CheckBox();
            this.checkBoxTangentialLoad = new System.Windows.Forms.CheckBox();
            this.checkBoxNormalLoad = new System.Windows.Forms.CheckBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.zedGraphDataChart = new ZedGraph.ZedGraphControl();
            this.pictureBoxMarkImage = new System.Windows.Forms.PictureBox();
            this.closeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.dataValuesPanel.SuspendLayout();
            this.groupBoxMarks.SuspendLayout();
            this.groupBoxDataValues.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMarkImage)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelCurrentMark});
            this.statusStrip.Location = new System.Drawing.Point(0, 598);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1073, 22);
            this.statusStrip.TabIndex = 0;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabelCurrentMark
            // 
            this.toolStripStatusLabelCurrentMark.Name = "toolStripStatusLabelCurrentMark";
            this.toolStripStatusLabelCurrentMark.Size = new System.Drawing.Size(0, 17);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1073, 24);
            this.menuStrip.TabIndex = 1;
            this.menuStrip.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.toolStripSeparator1,
            this.closeToolStripMenuItem,
            this.closeAllToolStripMenuItem1,
            this.exportAsToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator2,
            this.closeAllToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scratchDataFileToolStripMenuItem,
            this.scratchProjectFileToolStripMenuItem,
            this.visualAnalysisProfileToolStripMenuItem,
            this.imageToolStripMenuItem});
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // scratchDataFileToolStripMenuItem
            // 
            this.scratchDataFileToolStripMenuItem.Name = "scratchDataFileToolStripMenuItem";
            this.scratchDataFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.scratchDataFileToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.scratchDataFileToolStripMenuItem.Text = "Scratch Data File...";
            this.scratchDataFileToolStripMenuItem.Click += new System.EventHandler(this.scratchDataFileToolStripMenuItem_Click);
            // 
            // scratchProjectFileToolStripMenuItem
            // 
            this.scratchProjectFileToolStripMenuItem.Name = "scratchProjectFileToolStripMenuItem";
            this.scratchProjectFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.O)));
            this.scratchProjectFileToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.scratchProjectFileToolStripMenuItem.Text = "Scratch Project...";
            this.scratchProjectFileToolStripMenuItem.Click += new System.EventHandler(this.scratchProjectFileToolStripMenuItem_Click);
            // 
            // visualAnalysisProfileToolStripMenuItem
            // 
            this.visualAnalysisProfileToolStripMenuItem.Enabled = false;
            this.visualAnalysisProfileToolStripMenuItem.Name = "visualAnalysisProfileToolStripMenuItem";
            this.visualAnalysisProfileToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.visualAnalysisProfileToolStripMenuItem.Text = "Visual Analysis Project...";
            this.visualAnalysisProfileToolStripMenuItem.Click += new System.EventHandler(this.visualAnalysisProfileToolStripMenuItem_Click);
            // 
            // imageToolStripMenuItem
            // 
            this.imageToolStripMenuItem.Name = "imageToolStripMenuItem";
            this.imageToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.imageToolStripMenuItem.Text = "Image";
            this.imageToolStripMenuItem.Click += new System.EventHandler(this.imageToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // exportAsToolStripMenuItem
            // 
            this.exportAsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cSVToolStripMenuItem});
            this.exportAsToolStripMenuItem.Name = "exportAsToolStripMenuItem";
            this.exportAsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exportAsToolStripMenuItem.Text = "Export As ...";
            // 
            // cSVToolStripMenuItem
            // 
            this.cSVToolStripMenuItem.Name = "cSVToolStripMenuItem";
            this.cSVToolStripMenuItem.Size = new System.Drawing.Size(95, 22);
            this.cSVToolStripMenuItem.Text = "CSV";
            this.cSVToolStripMenuItem.Click += new System.EventHandler(this.cSVToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.saveAsToolStripMenuItem.Text = "Save As ...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smoothingToolStripMenuItem,
            this.lookupToolStripMenuItem,
            this.testInformationToolStripMenuItem,
            this.addImageToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // smoothingToolStripMenuItem
            // 
            this.smoothingToolStripMenuItem.Enabled = false;
            this.smoothingToolStripMenuItem.Name = "smoothingToolStripMenuItem";
            this.smoothingToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.smoothingToolStripMenuItem.Text = "Smoothing";
            this.smoothingToolStripMenuItem.Click += new System.EventHandler(this.smoothingToolStripMenuItem_Click);
            // 
            // lookupToolStripMenuItem
            // 
            this.lookupToolStripMenuItem.Enabled = false;
            this.lookupToolStripMenuItem.Name = "lookupToolStripMenuItem";
            this.lookupToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.lookupToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.lookupToolStripMenuItem.Text = "Lookup Data Point";
            this.lookupToolStripMenuItem.Click += new System.EventHandler(this.lookupToolStripMenuItem_Click);
            // 
            // testInformationToolStripMenuItem
            // 
            this.testInformationToolStripMenuItem.Enabled = false;
            this.testInformationToolStripMenuItem.Name = "testInformationToolStripMenuItem";
            this.testInformationToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
            this.testInformationToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.testInformationToolStripMenuItem.Text = "Test Information";
            this.testInformationToolStripMenuItem.Click += new System.EventHandler(this.testInformationToolStripMenuItem_Click);
            // 
            // addImageToolStripMenuItem
            // 
            this.addImageToolStripMenuItem.Enabled = false;
            this.addImageToolStripMenuItem.Name = "addImageToolStripMenuItem";
            this.addImageToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.addImageToolStripMenuItem.Text = "Select Mark Image";
            this.addImageToolStripMenuItem.Click += new System.EventHandler(this.addImageToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Visible = false;
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // dataValuesPanel
            // 
            this.dataValuesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dataValuesPanel.Controls.Add(this.groupBoxMarks);
            this.dataValuesPanel.Controls.Add(this.groupBoxDataValues);
            this.dataValuesPanel.Location = new System.Drawing.Point(0, 27);
            this.dataValuesPanel.Name = "dataValuesPanel";
            this.dataValuesPanel.Size = new System.Drawing.Size(200, 568);
            this.dataValuesPanel.TabIndex = 2;
            // 
            // groupBoxMarks
            // 
            this.groupBoxMarks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMarks.Controls.Add(this.listViewMarks);
            this.groupBoxMarks.Location = new System.Drawing.Point(4, 266);
            this.groupBoxMarks.Name = "groupBoxMarks";
            this.groupBoxMarks.Size = new System.Drawing.Size(193, 299);
            this.groupBoxMarks.TabIndex = 1;
            this.groupBoxMarks.TabStop = false;
            this.groupBoxMarks.Text = "Marks";
            // 
            // listViewMarks
            // 
            this.listViewMarks.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listViewMarks.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.listViewMarks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewMarks.AutoArrange = false;
            this.listViewMarks.FullRowSelect = true;
            this.listViewMarks.GridLines = true;
            this.listViewMarks.HideSelection = false;
            this.listViewMarks.Location = new System.Drawing.Point(7, 20);
            this.listViewMarks.MultiSelect = false;
            this.listViewMarks.Name = "listViewMarks";
            this.listViewMarks.Size = new System.Drawing.Size(180, 273);
            this.listViewMarks.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewMarks.TabIndex = 0;
            this.listViewMarks.UseCompatibleStateImageBehavior = false;
            this.listViewMarks.View = System.Windows.Forms.View.List;
            this.listViewMarks.SelectedIndexChanged += new System.EventHandler(this.listViewMarks_SelectedIndexChanged);
            // 
            // groupBoxDataValues
            // 
            this.groupBoxDataValues.Controls.Add(this.label5);
            this.groupBoxDataValues.Controls.Add(this.dataPoint);
            this.groupBoxDataValues.Controls.Add(this.label7);
            this.groupBoxDataValues.Controls.Add(this.distanceMm);
            this.groupBoxDataValues.Controls.Add(this.label3);
            this.groupBoxDataValues.Controls.Add(this.scofStdDev);
            this.groupBoxDataValues.Controls.Add(this.label2);
            this.groupBoxDataValues.Controls.Add(this.scofMean);
            this.groupBoxDataValues.Controls.Add(this.contrastRead);
            this.groupBoxDataValues.Controls.Add(this.checkBoxContrast);
            this.groupBoxDataValues.Controls.Add(this.scofRead);
            this.groupBoxDataValues.Controls.Add(this.lateralPositionRead);
            this.groupBoxDataValues.Controls.Add(this.depthRead);
            this.groupBoxDataValues.Controls.Add(this.tangentialLoadRead);
            this.groupBoxDataValues.Controls.Add(this.normalLoadRead);
            this.groupBoxDataValues.Controls.Add(this.checkBoxSCoF);
            this.groupBoxDataValues.Controls.Add(this.checkBoxLateralPosition);
            this.groupBoxDataValues.Controls.Add(this.checkBoxDepth);
            this.groupBoxDataValues.Controls.Add(this.checkBoxTangentialLoad);
            this.groupBoxDataValues.Controls.Add(this.checkBoxNormalLoad);
            this.groupBoxDataValues.Location = new System.Drawing.Point(3, 4);
            this.groupBoxDataValues.Name = "groupBoxDataValues";
            this.groupBoxDataValues.Size = new System.Drawing.Size(194, 256);
            this.groupBoxDataValues.TabIndex = 0;
            this.groupBoxDataValues.TabStop = false;
            this.groupBoxDataValues.Text = "Scratch Values";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(65, 179);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 13);
            this.label5.TabIndex = 19;
            this.label5.Text = "Data Point";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dataPoint
            // 
            this.dataPoint.AutoSize = true;
            this.dataPoint.Location = new System.Drawing.Point(9, 179);
            this.dataPoint.Name = "dataPoint";
            this.dataPoint.Size = new System.Drawing.Size(28, 13);
            this.dataPoint.TabIndex = 18;
            this.dataPoint.Text = "0.00";
            this.dataPoint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(65, 157);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Distance (mm)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // distanceMm
            // 
            this.distanceMm.AutoSize = true;
            this.distanceMm.Location = new System.Drawing.Point(9, 157);
            this.distanceMm.Name = "distanceMm";
            this.distanceMm.Size = new System.Drawing.Size(28, 13);
            this.distanceMm.TabIndex = 16;
            this.distanceMm.Text = "0.00";
            this.distanceMm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(65, 224);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "SCoF Std. Dev.";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // scofStdDev
            // 
            this.scofStdDev.AutoSize = true;
            this.scofStdDev.Location = new System.Drawing.Point(9, 224);
            this.scofStdDev.Name = "scofStdDev";
            this.scofStdDev.Size = new System.Drawing.Size(28, 13);
            this.scofStdDev.TabIndex = 14;
            this.scofStdDev.Text = "0.00";
            this.scofStdDev.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(65, 202);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "SCoF Mean";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // scofMean
            // 
            this.scofMean.AutoSize = true;
            this.scofMean.Location = new System.Drawing.Point(9, 202);
            this.scofMean.Name = "scofMean";
            this.scofMean.Size = new System.Drawing.Size(28, 13);
            this.scofMean.TabIndex = 12;
            this.scofMean.Text = "0.00";
            this.scofMean.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // contrastRead
            // 
            this.contrastRead.AutoSize = true;
            this.contrastRead.Location = new System.Drawing.Point(9, 135);
            this.contrastRead.Name = "contrastRead";
            this.contrastRead.Size = new System.Drawing.Size(28, 13);
            this.contrastRead.TabIndex = 11;
            this.contrastRead.Text = "0.00";
            this.contrastRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkBoxContrast
            // 
            this.checkBoxContrast.AutoSize = true;
            this.checkBoxContrast.Location = new System.Drawing.Point(68, 134);
            this.checkBoxContrast.Name = "checkBoxContrast";
            this.checkBoxContrast.Size = new System.Drawing.Size(65, 17);
            this.checkBoxContrast.TabIndex = 10;
            this.checkBoxContrast.Text = "Contrast";
            this.checkBoxContrast.UseVisualStyleBackColor = true;
            this.checkBoxContrast.CheckedChanged += new System.EventHandler(this.checkBoxContrast_CheckedChanged);
            // 
            // scofRead
            // 
            this.scofRead.AutoSize = true;
            this.scofRead.Location = new System.Drawing.Point(9, 112);
            this.scofRead.Name = "scofRead";
            this.scofRead.Size = new System.Drawing.Size(28, 13);
            this.scofRead.TabIndex = 9;
            this.scofRead.Text = "0.00";
            this.scofRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lateralPositionRead
            // 
            this.lateralPositionRead.AutoSize = true;
            this.lateralPositionRead.Location = new System.Drawing.Point(9, 89);
            this.lateralPositionRead.Name = "lateralPositionRead";
            this.lateralPositionRead.Size = new System.Drawing.Size(28, 13);
            this.lateralPositionRead.TabIndex = 8;
            this.lateralPositionRead.Text = "0.00";
            this.lateralPositionRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // depthRead
            // 
            this.depthRead.AutoSize = true;
            this.depthRead.Location = new System.Drawing.Point(9, 66);
            this.depthRead.Name = "depthRead";
            this.depthRead.Size = new System.Drawing.Size(28, 13);
            this.depthRead.TabIndex = 7;
            this.depthRead.Text = "0.00";
            this.depthRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tangentialLoadRead
            // 
            this.tangentialLoadRead.AutoSize = true;
            this.tangentialLoadRead.Location = new System.Drawing.Point(9, 43);
            this.tangentialLoadRead.Name = "tangentialLoadRead";
            this.tangentialLoadRead.Size = new System.Drawing.Size(28, 13);
            this.tangentialLoadRead.TabIndex = 6;
            this.tangentialLoadRead.Text = "0.00";
            this.tangentialLoadRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // normalLoadRead
            // 
            this.normalLoadRead.AutoSize = true;
            this.normalLoadRead.Location = new System.Drawing.Point(9, 20);
            this.normalLoadRead.Name = "normalLoadRead";
            this.normalLoadRead.Size = new System.Drawing.Size(28, 13);
            this.normalLoadRead.TabIndex = 5;
            this.normalLoadRead.Text = "0.00";
            this.normalLoadRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkBoxSCoF
            // 
            this.checkBoxSCoF.AutoSize = true;
            this.checkBoxSCoF.Location = new System.Drawing.Point(68, 111);
            this.checkBoxSCoF.Name = "checkBoxSCoF";
            this.checkBoxSCoF.Size = new System.Drawing.Size(52, 17);
            this.checkBoxSCoF.TabIndex = 4;
            this.checkBoxSCoF.Text = "SCoF";
            this.checkBoxSCoF.UseVisualStyleBackColor = true;
            this.checkBoxSCoF.CheckedChanged += new System.EventHandler(this.checkBoxSCoF_CheckedChanged);
            // 
            // checkBoxLateralPosition
            // 
            this.checkBoxLateralPosition.AutoSize = true;
            this.checkBoxLateralPosition.Location = new System.Drawing.Point(68, 88);
            this.checkBoxLateralPosition.Name = "checkBoxLateralPosition";
            this.checkBoxLateralPosition.Size = new System.Drawing.Size(98, 17);
            this.checkBoxLateralPosition.TabIndex = 3;
            this.checkBoxLateralPosition.Text = "Lateral Position";
            this.checkBoxLateralPosition.UseVisualStyleBackColor = true;
            this.checkBoxLateralPosition.CheckedChanged += new System.EventHandler(this.checkBoxLateralPosition_CheckedChanged);
            // 
            // checkBoxDepth
            // 
            this.checkBoxDepth.AutoSize = true;
            this.checkBoxDepth.Location = new System.Drawing.Point(68, 65);
            this.checkBoxDepth.Name = "checkBoxDepth";
            this.checkBoxDepth.Size = new System.Drawing.Size(55, 17);
            this.checkBoxDepth.TabIndex = 2;
            this.checkBoxDepth.Text = "Depth";
            this.checkBoxDepth.UseVisualStyleBackColor = true;
            this.checkBoxDepth.CheckedChanged += new System.EventHandler(this.checkBoxDepth_CheckedChanged);
            // 
            // checkBoxTangentialLoad
            // 
            this.checkBoxTangentialLoad.AutoSize = true;
            this.checkBoxTangentialLoad.Location = new System.Drawing.Point(68, 42);
            this.checkBoxTangentialLoad.Name = "checkBoxTangentialLoad";
            this.checkBoxTangentialLoad.Size = new System.Drawing.Size(103, 17);
            this.checkBoxTangentialLoad.TabIndex = 1;
            this.checkBoxTangentialLoad.Text = "Tangential Load";
            this.checkBoxTangentialLoad.UseVisualStyleBackColor = true;
            this.checkBoxTangentialLoad.CheckedChanged += new System.EventHandler(this.checkBoxTangentialLoad_CheckedChanged);
            // 
            // checkBoxNormalLoad
            // 
            this.checkBoxNormalLoad.AutoSize = true;
            this.checkBoxNormalLoad.Location = new System.Drawing.Point(68, 19);
            this.checkBoxNormalLoad.Name = "checkBoxNormalLoad";
            this.checkBoxNormalLoad.Size = new System.Drawing.Size(86, 17);
            this.checkBoxNormalLoad.TabIndex = 0;
            this.checkBoxNormalLoad.Text = "Normal Load";
            this.checkBoxNormalLoad.UseVisualStyleBackColor = true;
            this.checkBoxNormalLoad.CheckedChanged += new System.EventHandler(this.checkBoxNormalLoad_CheckedChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(206, 27);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.zedGraphDataChart);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.splitContainer1.Panel2.Controls.Add(this.pictureBoxMarkImage);
            this.splitContainer1.Size = new System.Drawing.Size(855, 568);
            this.splitContainer1.SplitterDistance = 439;
            this.splitContainer1.TabIndex = 3;
            // 
            // zedGraphDataChart
            // 
            this.zedGraphDataChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zedGraphDataChart.Location = new System.Drawing.Point(4, 4);
            this.zedGraphDataChart.Name = "zedGraphDataChart";
            this.zedGraphDataChart.ScrollGrace = 0D;
            this.zedGraphDataChart.ScrollMaxX = 0D;
            this.zedGraphDataChart.ScrollMaxY = 0D;
            this.zedGraphDataChart.ScrollMaxY2 = 0D;
            this.zedGraphDataChart.ScrollMinX = 0D;
            this.zedGraphDataChart.ScrollMinY = 0D;
            this.zedGraphDataChart.ScrollMinY2 = 0D;
            this.zedGraphDataChart.Size = new System.Drawing.Size(848, 432);
            this.zedGraphDataChart.TabIndex = 0;
            // 
            // pictureBoxMarkImage
            // 
            this.pictureBoxMarkImage.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pictureBoxMarkImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxMarkImage.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxMarkImage.Name = "pictureBoxMarkImage";
            this.pictureBoxMarkImage.Size = new System.Drawing.Size(855, 125);
            this.pictureBoxMarkImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxMarkImage.TabIndex = 0;
            this.pictureBoxMarkImage.TabStop = false;
            // 
            // closeAllToolStripMenuItem
            // 
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            this.closeAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.closeAllToolStripMenuItem.Text = "Close All";
            this.closeAllToolStripMenuItem.Click += new System.EventHandler(this.closeAllToolStripMenuItem1_Click);
            // 
            // closeAllToolStripMenuItem1
            // 
            this.closeAllToolStripMenuItem1.Name = "closeAllToolStripMenuItem1";
            this.closeAllToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.closeAllToolStripMenuItem1.Text = "Close All";
            this.closeAllToolStripMenuItem1.Click += new System.EventHandler(this.closeAllToolStripMenuItem1_Click);
            // 
            // DataViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1073, 620);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.dataValuesPanel);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "DataViewer";
            this.Text = "Data Viewer";
            this.Load += new System.EventHandler(this.Viewer_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.dataValuesPanel.ResumeLayout(false);
            this.groupBoxMarks.ResumeLayout(false);
            this.groupBoxDataValues.ResumeLayout(false);
            this.groupBoxDataValues.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMarkImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
