using System;
using System.Windows.Forms;

namespace SinsuiComposer
{
    public partial class frmKMLTitle : Form
    {
        /// <summary>
        /// KMLタイトル
        /// </summary>
        public string kmlTytle { get; set; }

        public frmKMLTitle()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            kmlTytle = this.txtTitle.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
