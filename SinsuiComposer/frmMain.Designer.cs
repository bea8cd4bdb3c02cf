namespace SinsuiComposer
{
    partial class frmMain
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.lstInputFile = new System.Windows.Forms.ListBox();
            this.btnFileDelete = new System.Windows.Forms.Button();
            this.btnFileAdd = new System.Windows.Forms.Button();
            this.lblInputFile = new System.Windows.Forms.Label();
            this.lblOutputDir = new System.Windows.Forms.Label();
            this.txtOutputDir = new System.Windows.Forms.TextBox();
            this.btnOutputDir = new System.Windows.Forms.Button();
            this.btnConvertGis = new System.Windows.Forms.Button();
            this.btnCompose = new System.Windows.Forms.Button();
            this.btnConvertKml = new System.Windows.Forms.Button();
            this.btnConvertCad = new System.Windows.Forms.Button();
            this.grpConvert = new System.Windows.Forms.GroupBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.grpConvert.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstInputFile
            // 
            this.lstInputFile.AllowDrop = true;
            this.lstInputFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstInputFile.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.lstInputFile.FormattingEnabled = true;
            this.lstInputFile.HorizontalScrollbar = true;
            this.lstInputFile.ItemHeight = 12;
            this.lstInputFile.Location = new System.Drawing.Point(250, 12);
            this.lstInputFile.Name = "lstInputFile";
            this.lstInputFile.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstInputFile.Size = new System.Drawing.Size(453, 172);
            this.lstInputFile.TabIndex = 4;
            this.lstInputFile.DragDrop += new System.Windows.Forms.DragEventHandler(this.lstInputFile_DragDrop);
            this.lstInputFile.DragEnter += new System.Windows.Forms.DragEventHandler(this.lstInputFile_DragEnter);
            // 
            // btnFileDelete
            // 
            this.btnFileDelete.Location = new System.Drawing.Point(169, 58);
            this.btnFileDelete.Name = "btnFileDelete";
            this.btnFileDelete.Size = new System.Drawing.Size(75, 23);
            this.btnFileDelete.TabIndex = 2;
            this.btnFileDelete.Text = "削除";
            this.btnFileDelete.UseVisualStyleBackColor = true;
            this.btnFileDelete.Click += new System.EventHandler(this.btnFileDelete_Click);
            // 
            // btnFileAdd
            // 
            this.btnFileAdd.Location = new System.Drawing.Point(169, 29);
            this.btnFileAdd.Name = "btnFileAdd";
            this.btnFileAdd.Size = new System.Drawing.Size(75, 23);
            this.btnFileAdd.TabIndex = 3;
            this.btnFileAdd.Text = "追加";
            this.btnFileAdd.UseVisualStyleBackColor = true;
            this.btnFileAdd.Click += new System.EventHandler(this.btnFileAdd_Click);
            // 
            // lblInputFile
            // 
            this.lblInputFile.AutoSize = true;
            this.lblInputFile.Location = new System.Drawing.Point(175, 14);
            this.lblInputFile.Name = "lblInputFile";
            this.lblInputFile.Size = new System.Drawing.Size(69, 12);
            this.lblInputFile.TabIndex = 10;
            this.lblInputFile.Text = "入力ファイル：";
            // 
            // lblOutputDir
            // 
            this.lblOutputDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOutputDir.AutoSize = true;
            this.lblOutputDir.Location = new System.Drawing.Point(174, 198);
            this.lblOutputDir.Name = "lblOutputDir";
            this.lblOutputDir.Size = new System.Drawing.Size(70, 12);
            this.lblOutputDir.TabIndex = 10;
            this.lblOutputDir.Text = "出力フォルダ：";
            // 
            // txtOutputDir
            // 
            this.txtOutputDir.AllowDrop = true;
            this.txtOutputDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutputDir.BackColor = System.Drawing.SystemColors.Info;
            this.txtOutputDir.Location = new System.Drawing.Point(250, 195);
            this.txtOutputDir.Name = "txtOutputDir";
            this.txtOutputDir.Size = new System.Drawing.Size(422, 19);
            this.txtOutputDir.TabIndex = 5;
            this.txtOutputDir.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtOutputDir_DragDrop);
            this.txtOutputDir.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtOutputDir_DragEnter);
            // 
            // btnOutputDir
            // 
            this.btnOutputDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutputDir.Image = global::SinsuiComposer.Properties.Resources.icon_folder;
            this.btnOutputDir.Location = new System.Drawing.Point(678, 193);
            this.btnOutputDir.Name = "btnOutputDir";
            this.btnOutputDir.Size = new System.Drawing.Size(25, 23);
            this.btnOutputDir.TabIndex = 6;
            this.btnOutputDir.UseVisualStyleBackColor = true;
            this.btnOutputDir.Click += new System.EventHandler(this.btnOutputDir_Click);
            // 
            // btnConvertGis
            // 
            this.btnConvertGis.Image = global::SinsuiComposer.Properties.Resources.icon_gis;
            this.btnConvertGis.Location = new System.Drawing.Point(11, 18);
            this.btnConvertGis.Name = "btnConvertGis";
            this.btnConvertGis.Size = new System.Drawing.Size(120, 40);
            this.btnConvertGis.TabIndex = 0;
            this.btnConvertGis.Text = "GISデータ";
            this.btnConvertGis.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnConvertGis.UseVisualStyleBackColor = true;
            this.btnConvertGis.Click += new System.EventHandler(this.btnConvertGis_Click);
            // 
            // btnCompose
            // 
            this.btnCompose.Image = global::SinsuiComposer.Properties.Resources.icon_csv;
            this.btnCompose.Location = new System.Drawing.Point(23, 12);
            this.btnCompose.Name = "btnCompose";
            this.btnCompose.Size = new System.Drawing.Size(120, 40);
            this.btnCompose.TabIndex = 0;
            this.btnCompose.Text = "合成";
            this.btnCompose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCompose.UseVisualStyleBackColor = true;
            this.btnCompose.Click += new System.EventHandler(this.btnCompose_Click);
            // 
            // btnConvertKml
            // 
            this.btnConvertKml.Image = global::SinsuiComposer.Properties.Resources.icon_kml;
            this.btnConvertKml.Location = new System.Drawing.Point(11, 64);
            this.btnConvertKml.Name = "btnConvertKml";
            this.btnConvertKml.Size = new System.Drawing.Size(120, 40);
            this.btnConvertKml.TabIndex = 1;
            this.btnConvertKml.Text = "KMLデータ";
            this.btnConvertKml.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnConvertKml.UseVisualStyleBackColor = true;
            this.btnConvertKml.Click += new System.EventHandler(this.btnConvertKml_Click);
            // 
            // btnConvertCad
            // 
            this.btnConvertCad.Image = global::SinsuiComposer.Properties.Resources.icon_cad;
            this.btnConvertCad.Location = new System.Drawing.Point(11, 110);
            this.btnConvertCad.Name = "btnConvertCad";
            this.btnConvertCad.Size = new System.Drawing.Size(120, 40);
            this.btnConvertCad.TabIndex = 2;
            this.btnConvertCad.Text = "CADデータ";
            this.btnConvertCad.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnConvertCad.UseVisualStyleBackColor = true;
            this.btnConvertCad.Click += new System.EventHandler(this.btnConvertCad_Click);
            // 
            // grpConvert
            // 
            this.grpConvert.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.grpConvert.Controls.Add(this.btnConvertGis);
            this.grpConvert.Controls.Add(this.btnConvertKml);
            this.grpConvert.Controls.Add(this.btnConvertCad);
            this.grpConvert.Location = new System.Drawing.Point(12, 58);
            this.grpConvert.Name = "grpConvert";
            this.grpConvert.Size = new System.Drawing.Size(141, 162);
            this.grpConvert.TabIndex = 1;
            this.grpConvert.TabStop = false;
            this.grpConvert.Text = "データ変換";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 225);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(715, 23);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(669, 18);
            this.toolStripStatusLabel.Spring = true;
            this.toolStripStatusLabel.Text = "toolStripStatusLabel";
            this.toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(715, 248);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.grpConvert);
            this.Controls.Add(this.txtOutputDir);
            this.Controls.Add(this.lblOutputDir);
            this.Controls.Add(this.lblInputFile);
            this.Controls.Add(this.btnOutputDir);
            this.Controls.Add(this.btnFileAdd);
            this.Controls.Add(this.btnFileDelete);
            this.Controls.Add(this.lstInputFile);
            this.Controls.Add(this.btnCompose);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmMain";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.grpConvert.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox lstInputFile;
        private System.Windows.Forms.Button btnFileDelete;
        private System.Windows.Forms.Button btnFileAdd;
        private System.Windows.Forms.Label lblInputFile;
        private System.Windows.Forms.Label lblOutputDir;
        private System.Windows.Forms.TextBox txtOutputDir;
        private System.Windows.Forms.Button btnCompose;
        private System.Windows.Forms.Button btnConvertGis;
        private System.Windows.Forms.Button btnOutputDir;
        private System.Windows.Forms.Button btnConvertKml;
        private System.Windows.Forms.Button btnConvertCad;
        private System.Windows.Forms.GroupBox grpConvert;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
    }
}
