/*
 * Title prompt dialog: OK copies the text box into kmlTitle and closes with DialogResult.OK, and
 * Cancel closes with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace SinsuiComposer
{
    public partial class frmKMLTitle : Form
    {
        /// <summary>
        /// KMLタイトル
        /// </summary>
        public string kmlTitle { get; set; }

        public frmKMLTitle()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The title is stored only on OK, so after Cancel kmlTitle keeps its earlier value,
            // null on a fresh form.
            kmlTitle = this.txtTitle.Text;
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
