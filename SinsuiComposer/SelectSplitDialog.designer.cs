namespace SinsuiComposer
{
    partial class SelectSplitDialog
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
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.rdoBoth = new System.Windows.Forms.RadioButton();
            this.rdoMesh = new System.Windows.Forms.RadioButton();
            this.rdoWhole = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdoBoth
            // 
            this.rdoBoth.AutoSize = true;
            this.rdoBoth.Location = new System.Drawing.Point(93, 55);
            this.rdoBoth.Name = "rdoBoth";
            this.rdoBoth.Size = new System.Drawing.Size(85, 16);
            this.rdoBoth.TabIndex = 3;
            this.rdoBoth.TabStop = true;
            this.rdoBoth.Text = "全体 + 分割";
            this.rdoBoth.UseVisualStyleBackColor = true;
            // 
            // rdoMesh
            // 
            this.rdoMesh.AutoSize = true;
            this.rdoMesh.Location = new System.Drawing.Point(93, 33);
            this.rdoMesh.Name = "rdoMesh";
            this.rdoMesh.Size = new System.Drawing.Size(198, 16);
            this.rdoMesh.TabIndex = 2;
            this.rdoMesh.TabStop = true;
            this.rdoMesh.Text = "分割 ： ２次メッシュごとにファイル分割";
            this.rdoMesh.UseVisualStyleBackColor = true;
            // 
            // rdoWhole
            // 
            this.rdoWhole.AutoSize = true;
            this.rdoWhole.Location = new System.Drawing.Point(93, 11);
            this.rdoWhole.Name = "rdoWhole";
            this.rdoWhole.Size = new System.Drawing.Size(47, 16);
            this.rdoWhole.TabIndex = 1;
            this.rdoWhole.TabStop = true;
            this.rdoWhole.Text = "全体";
            this.rdoWhole.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(140, 85);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.rdoBoth);
            this.panel1.Controls.Add(this.rdoMesh);
            this.panel1.Controls.Add(this.rdoWhole);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(352, 139);
            this.panel1.TabIndex = 5;
            // 
            // SelectSplitDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(352, 139);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Name = "SelectSplitDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "分割種別選択";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton rdoBoth;
        private System.Windows.Forms.RadioButton rdoMesh;
        private System.Windows.Forms.RadioButton rdoWhole;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel1;
    }
}
