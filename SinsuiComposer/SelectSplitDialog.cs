/*
 * Asks which output split to use. The constructor preselects Whole, and OK copies the checked
 * radio button into OutputMode and closes the form.
 */
using System;
using System.Windows.Forms;
using SinsuiComposer.Utility;

namespace SinsuiComposer
{
    public partial class SelectSplitDialog : Form
    {
        /// <summary>
        /// ファイル出力選択
        /// </summary>
        public FileSplitInfo.FileSplit OutputMode { get; set; }

        public SelectSplitDialog()
        {
            InitializeComponent();

            this.rdoWhole.Checked = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (rdoWhole.Checked)
                {
                    OutputMode = FileSplitInfo.FileSplit.Whole;
                }
                else if (rdoMesh.Checked)
                {
                    OutputMode = FileSplitInfo.FileSplit.Mesh2;
                }
                else
                {
                    // Neither Whole nor Mesh is checked, so the remaining option, Both, applies.
                    OutputMode = FileSplitInfo.FileSplit.Both;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Log.Write(LoggerLib.LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
            }

            // The form closes even if the mapping threw, and OutputMode then keeps its previous
            // value.
            this.Close();
        }


    }
}
