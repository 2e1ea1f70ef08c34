namespace Products_Updater
{
    partial class MainForm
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.rtbDescription = new System.Windows.Forms.RichTextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.linkLable = new System.Windows.Forms.LinkLabel();
            this.btnInstall = new System.Windows.Forms.Button();
            this.btnQuit = new System.Windows.Forms.Button();
            this.dgvUpdateList = new System.Windows.Forms.DataGridView();
            this.dgUpdate = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgXMLNode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUpdateList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // rtbDescription
            // 
            this.rtbDescription.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.rtbDescription.Location = new System.Drawing.Point(12, 254);
            this.rtbDescription.Name = "rtbDescription";
            this.rtbDescription.ReadOnly = true;
            this.rtbDescription.Size = new System.Drawing.Size(429, 233);
            this.rtbDescription.TabIndex = 1;
            this.rtbDescription.Text = "";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(118, 19);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(273, 16);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "New software is available from Northwind Ltd.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(119, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(213, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Select the items you want, then click Install.";
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(9, 490);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(432, 46);
            this.lblDescription.TabIndex = 4;
            this.lblDescription.Text = "Note: Use of this software is subject to the original Software License Agreement(s) that accompanied the software being updated. A list of SLAs may be found \r\nhere: ";
            // 
            // linkLable
            // 
            this.linkLable.AutoSize = true;
            this.linkLable.Location = new System.Drawing.Point(36, 516);
            this.linkLable.Name = "linkLable";
            this.linkLable.Size = new System.Drawing.Size(157, 13);
            this.linkLable.TabIndex = 2;
            this.linkLable.TabStop = true;
            this.linkLable.Text = "https://www.northwind.example";
            this.linkLable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // btnInstall
            // 
            this.btnInstall.Location = new System.Drawing.Point(349, 540);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(75, 23);
            this.btnInstall.TabIndex = 0;
            this.btnInstall.Text = "Install";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // btnQuit
            // 
            this.btnQuit.Location = new System.Drawing.Point(268, 540);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new System.Drawing.Size(75, 23);
            this.btnQuit.TabIndex = 1;
            this.btnQuit.Text = "Quit";
            this.btnQuit.UseVisualStyleBackColor = true;
            this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
            // 
            // dgvUpdateList
            // 
            this.dgvUpdateList.AllowUserToAddRows = false;
            this.dgvUpdateList.AllowUserToDeleteRows = false;
            this.dgvUpdateList.AllowUserToResizeColumns = false;
            this.dgvUpdateList.AllowUserToResizeRows = false;
            this.dgvUpdateList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvUpdateList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgUpdate,
            this.dgDescription,
            this.dgName,
            this.dgVersion,
            this.dgSize,
            this.dgXMLNode});
            this.dgvUpdateList.Location = new System.Drawing.Point(12, 83);
            this.dgvUpdateList.MultiSelect = false;
            this.dgvUpdateList.Name = "dgvUpdateList";
            this.dgvUpdateList.RowHeadersVisible = false;
            this.dgvUpdateList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvUpdateList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgvUpdateList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvUpdateList.Size = new System.Drawing.Size(429, 165);
            this.dgvUpdateList.TabIndex = 0;
            this.dgvUpdateList.SelectionChanged += new System.EventHandler(this.dgvUpdateList_SelectionChanged);
            // 
            // dgUpdate
            // 
            this.dgUpdate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dgUpdate.HeaderText = "Update";
            this.dgUpdate.Name = "dgUpdate";
            this.dgUpdate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgUpdate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dgUpdate.Width = 60;
            // 
            // dgDescription
            // 
            this.dgDescription.HeaderText = "Description";
            this.dgDescription.Name = "dgDescription";
            this.dgDescription.Visible = false;
            // 
            // dgName
            // 
            this.dgName.HeaderText = "Name";
            this.dgName.Name = "dgName";
            this.dgName.ReadOnly = true;
            this.dgName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgName.Width = 200;
            // 
            // dgVersion
            // 
            this.dgVersion.HeaderText = "Version";
            this.dgVersion.Name = "dgVersion";
            this.dgVersion.ReadOnly = true;
            this.dgVersion.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgVersion.Width = 70;
            // 
            // dgSize
            // 
            this.dgSize.HeaderText = "Size";
            this.dgSize.Name = "dgSize";
            this.dgSize.ReadOnly = true;
            this.dgSize.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgSize.Width = 70;
            // 
            // dgXMLNode
            // 
            this.dgXMLNode.HeaderText = "xmlNode";
            this.dgXMLNode.Name = "dgXMLNode";
            this.dgXMLNode.Visible = false;
            // 
            // pbLogo
            // 
            this.pbLogo.Image = global::Products_Updater.Properties.Resources.PKILogo_e;
            this.pbLogo.Location = new System.Drawing.Point(12, 2);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(101, 75);
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLogo.TabIndex = 8;
            this.pbLogo.TabStop = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 575);
            this.Controls.Add(this.pbLogo);
            this.Controls.Add(this.btnQuit);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.linkLable);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.rtbDescription);
            this.Controls.Add(this.dgvUpdateList);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Products Updater";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.Form_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvUpdateList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RichTextBox rtbDescription;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.LinkLabel linkLable;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Button btnQuit;
        private System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.DataGridView dgvUpdateList;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgUpdate;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgVersion;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgXMLNode;
    }
}
