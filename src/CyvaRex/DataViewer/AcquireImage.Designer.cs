namespace CyvaRex.DataViewer
{
	partial class AcquireImage
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.scanImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.attachImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelMarkImage = new System.Windows.Forms.Panel();
			this.pictureBoxMarkImage = new System.Windows.Forms.PictureBox();
			this.textBoxMarkWidth = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.menuStrip1.SuspendLayout();
			this.panelMarkImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMarkImage)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.scanImageToolStripMenuItem,
			this.openImageToolStripMenuItem,
			this.attachImageToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(927, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// scanImageToolStripMenuItem
			// 
			this.scanImageToolStripMenuItem.Name = "scanImageToolStripMenuItem";
			this.scanImageToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
			this.scanImageToolStripMenuItem.Text = "Scan Image";
			this.scanImageToolStripMenuItem.Click += new System.EventHandler(this.scanImageToolStripMenuItem_Click);
			// 
			// openImageToolStripMenuItem
			// 
			this.openImageToolStripMenuItem.Name = "openImageToolStripMenuItem";
			this.openImageToolStripMenuItem.Size = new System.Drawing.Size(84, 20);
			this.openImageToolStripMenuItem.Text = "Open Image";
			this.openImageToolStripMenuItem.Click += new System.EventHandler(this.openImageToolStripMenuItem_Click);
			// 
			// attachImageToolStripMenuItem
			// 
			this.attachImageToolStripMenuItem.Name = "attachImageToolStripMenuItem";
			this.attachImageToolStripMenuItem.Size = new System.Drawing.Size(90, 20);
			this.attachImageToolStripMenuItem.Text = "Attach Image";
			this.attachImageToolStripMenuItem.Click += new System.EventHandler(this.attachImageToolStripMenuItem_Click);
			// 
			// panelMarkImage
			// 
			this.panelMarkImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelMarkImage.AutoScroll = true;
			this.panelMarkImage.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.panelMarkImage.Controls.Add(this.pictureBoxMarkImage);
			this.panelMarkImage.Location = new System.Drawing.Point(12, 27);
			this.panelMarkImage.Name = "panelMarkImage";
			this.panelMarkImage.Size = new System.Drawing.Size(903, 534);
			this.panelMarkImage.TabIndex = 1;
			// 
			// pictureBoxMarkImage
			// 
			this.pictureBoxMarkImage.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.pictureBoxMarkImage.Location = new System.Drawing.Point(3, 3);
			this.pictureBoxMarkImage.Name = "pictureBoxMarkImage";
			this.pictureBoxMarkImage.Size = new System.Drawing.Size(897, 528);
			this.pictureBoxMarkImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxMarkImage.TabIndex = 0;
			this.pictureBoxMarkImage.TabStop = false;
			this.pictureBoxMarkImage.Click += new System.EventHandler(this.pictureBoxMarkImage_Click);
			// 
			// textBoxMarkWidth
			// 
			this.textBoxMarkWidth.Location = new System.Drawing.Point(263, 4);
			this.textBoxMarkWidth.Name = "textBoxMarkWidth";
			this.textBoxMarkWidth.Size = new System.Drawing.Size(76, 20);
			this.textBoxMarkWidth.TabIndex = 2;
			this.textBoxMarkWidth.Text = "Mark Width";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(345, 2);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "Apply";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// AcquireImage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(927, 573);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBoxMarkWidth);
			this.Controls.Add(this.panelMarkImage);
			this.Controls.Add(this.menuStrip1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "AcquireImage";
			this.Text = "Acquire Image";
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.panelMarkImage.ResumeLayout(false);
			this.panelMarkImage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMarkImage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem scanImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openImageToolStripMenuItem;
		private System.Windows.Forms.Panel panelMarkImage;
		private System.Windows.Forms.PictureBox pictureBoxMarkImage;
		private System.Windows.Forms.ToolStripMenuItem attachImageToolStripMenuItem;
		private System.Windows.Forms.TextBox textBoxMarkWidth;
		private System.Windows.Forms.Button button1;
	}
}
