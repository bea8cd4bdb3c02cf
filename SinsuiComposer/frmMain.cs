/*
 * Main window of the inundation tool: it keeps a list of input CSV files and an output folder,
 * merges the inputs into one composed CSV, and converts that CSV to GIS, KML or CAD output. Each
 * action button starts its work method on a new thread; while the work runs, the same button,
 * captioned "キャンセル", clears the shared isRun flag and calls setRunning(false) on the current
 * converter instance. The work methods check input, ask before overwriting, disable the other
 * controls through Invoke, call a converter with ProgressHandler subscribed, and map its result 0,
 * -1 or -2 to a message. A finally block in each one then re-enables the controls and clears
 * isRun. Header reading, split-count checks and status-bar updates are shared helpers used by
 * these paths.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Diagnostics;

using MeshLib;
using MeshLib.Entity;
using LoggerLib;

using SinsuiComposer.BuisinessLogic.Files;
using SinsuiComposer.Common;
using SinsuiComposer.Converter;
using SinsuiComposer.Converter.Mesh;
using SinsuiComposer.Utility;
using static SinsuiComposer.Utility.FileSplitInfo;

namespace SinsuiComposer
{
    /// <summary>
    /// メイン画面
    /// </summary>
    public partial class frmMain : Form
    {
        /// <summary>
        /// Captions for the message boxes of each operation, so that every dialog raised by one
        /// workflow carries the same title.
        /// </summary>
        private const string C_MSG_TITLE_COMPOSE = "浸水想定区域図合成";
        private const string C_MSG_TITLE_CONVERT_GIS = "GISデータ変換";
        private const string C_MSG_TITLE_CONVERT_CAD = "CADデータ変換";
        private const string C_MSG_TITLE_CONVERT_KML = "KMLデータ変換";

        /// <summary>
        /// Shared between the UI thread and the worker threads: each work method sets it after its
        /// confirmation dialogs and clears it in its finally block. The click handlers read it to
        /// choose between starting work and cancelling it, and OutPutSinsuiCompose checks it once
        /// per written cell.
        /// </summary>
        private bool isRun = false;
        protected const string SpeedLegendLayerName = "hanrei_ryusoku";
        protected const string DepthLegendLayerName = "hanrei_sinsui";
        protected const string SpeedLegendCaption = "流速＿凡例";
        protected const string DepthLegendCaption = "浸水深＿凡例";

        /// <summary>
        /// Last folder picked in a folder dialog; btnOutputDir_Click and GetSaveFolderPath both use
        /// it as the dialog's starting path and both update it on OK.
        /// </summary>
        string savedOutPutFolders = string.Empty;
        public string SpeedLayerName = "ryusoku_Map";
        public string DepthLayerName = "sinsui_Map";

        public frmMain()
        {
            InitializeComponent();

            // InitializeComponent sets the caption to "frmMain" and loads an icon from resources;
            // both are replaced here, so they must be assigned after that call.
            this.Text = Common.Constant.ApplicationName;
            this.Icon = Properties.Resources.sinsuitool16;
            // Clears the designer's placeholder text "toolStripStatusLabel" so that the status bar
            // starts empty.
            toolStripStatusLabel.Text = string.Empty;
        }

        /// <summary>
        /// The converter fields are replaced with new instances at the start of each run, so the
        /// cancel branch of a click handler always reaches the instance that is currently working.
        /// </summary>
        private MeshCodeManager meshCodeManager = new MeshCodeManager();
        private Mesh2Dxf mesh2Dxf = new Mesh2Dxf();
        private Mesh2Kml mesh2Kml = new Mesh2Kml();
        private Mesh2Shape mesh2Shape = new Mesh2Shape();
        private Mesh2ComposeMesh mesh2ComposeMesh = new Mesh2ComposeMesh();

        #region イベント処理

        /// <summary>
        /// 画面閉じたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the flag on close makes the loop in OutPutSinsuiCompose stop at its next
            // cell; the converters are not told to stop here.
            isRun = false;
        }

        /// <summary>
        /// 入力ファイルリストボックスのドラッグ＆ドロップイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstInputFile_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect; other data types keep the default effect, so
            // the list does not accept them.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// 入力ファイルリストボックスのドラッグ＆ドロップイベント(Drop)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstInputFile_DragDrop(object sender, DragEventArgs e)
        {   
            // A drop may mix folders and any file types. Each path is filtered on its own, so one
            // bad item does not reject the others.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            if (files.Length != 0)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    // ToUpper makes the extension test ignore case, so "a.Csv" is accepted.
                    // Contains compares the exact path string, so the same path already in the
                    // list is skipped.
                    if (Path.GetExtension(files[i]).ToUpper() == ".CSV" && !lstInputFile.Items.Contains(files[i]))
                    {
                        lstInputFile.Items.Add(files[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 出力フォルダテキストボックスのドラッグ＆ドロップイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtOutputDir_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }          
        }

        /// <summary>
        /// 出力フォルダテキストボックスのドラッグ＆ドロップイベント(Drop)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtOutputDir_DragDrop(object sender, DragEventArgs e)
        {
            //ドロップされたすべてのファイル名を取得する
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            // Only the first dropped item is used, and only if it is an existing directory; a
            // dropped file leaves the text box unchanged.
            if(files.Length != 0 && Directory.Exists(files[0]))
            {
                this.txtOutputDir.Text = files[0];
            }
        }

        /// <summary>
        /// ファイル追加ボタンイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFileAdd_Click(object sender, EventArgs e)
        {
            // A multi-select CSV picker. CheckFileExists and CheckPathExists make the dialog
            // itself reject names that do not exist.
            OpenFileDialog openFileDialog  = new OpenFileDialog();
            openFileDialog.Filter = "CSVファイル(*.csv)|*.csv";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Title = "開くファイルを選択してください";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = true;
            
            //ダイアログを表示する
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                //OKボタンがクリックされたとき
                //選択されたファイル名をすべて取得する
                string[] files = openFileDialog.FileNames;
                //すべてのファイルのフルパスを表示する
                foreach (string file in files)
                {
                    // Skips paths already in the list, so choosing the same files again does not
                    // create duplicate inputs for composition.
                    if (!lstInputFile.Items.Contains(file))
                    {
                        lstInputFile.Items.Add(file);
                    }
                }
            }
        }

        /// <summary>
        /// ファイル削除ボタンイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFileDelete_Click(object sender, EventArgs e)
        {
            // Removing an item renumbers the ones after it, so the loop always removes the first
            // selected index again until nothing is selected. With items 1 and 3 selected: 1 is
            // removed, the old 3 becomes 2, and the next pass removes index 2.
            while (lstInputFile.SelectedItems.Count != 0)
            {
                lstInputFile.Items.RemoveAt(lstInputFile.SelectedIndices[0]);
            }
        }

        /// <summary>
        /// 出力フォルダボタンイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOutputDir_Click(object sender, EventArgs e)
        {
            //FolderBrowserDialog クラスのインスタンスを作成
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = Messages.InformationFolderSelect;
            fbd.RootFolder = Environment.SpecialFolder.Desktop;
            // The dialog opens at the folder picked last time; on the first use the empty string
            // leaves the choice to the dialog.
            fbd.SelectedPath = savedOutPutFolders;
            fbd.ShowNewFolderButton = true;
            //ダイアログを表示
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                //OKボタンがクリックされたとき
                this.txtOutputDir.Text = fbd.SelectedPath;
                // Remembered so that the next folder dialog, here or in GetSaveFolderPath, starts
                // at this folder.
                savedOutPutFolders = this.txtOutputDir.Text;
            }
        }

        /// <summary>
        /// 合成実行ボタンイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCompose_Click(object sender, EventArgs e)
        {
            // While isRun is false the click starts ComposeMain on a new thread so that the form
            // keeps pumping messages. Otherwise the click acts as cancel, because the button
            // caption shows "キャンセル" during a run.
            try
            {
                //合成
                if (!this.isRun)
                {
                    //Threadで別スレッド作成
                    Thread myTask = new Thread(new ThreadStart(ComposeMain));
                    //スレッドスタート
                    myTask.Start();
                }
                else
                {
                    // Cancel runs on the UI thread: it clears the shared flag, tells the converter
                    // to stop and re-enables the controls at once. The worker's finally block
                    // later re-enables them a second time and clears isRun again.
                    this.isRun = false;
                    this.mesh2ComposeMesh.setRunning(false);
                    ComposeEnableSetting(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception while starting the thread or cancelling is logged with the calling
                // method's full name and then shown to the user.
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }

        /// <summary>
        /// GISデータ変換実行ボタンイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConvertGis_Click(object sender, EventArgs e)
        {
            // Same start-or-cancel switch as compose, for the GIS conversion: with isRun false it
            // starts ConvertGis on a new thread.
            try
            {
                //GISデータ変換
                if (!this.isRun)
                {
                    //Threadで別スレッド作成
                    Thread myTask = new Thread(new ThreadStart(ConvertGis));
                    //スレッドスタート
                    myTask.Start();
                }
                else
                {
                    // Cancels the running GIS conversion through mesh2Shape, the instance that
                    // ConvertGis created for this run, and restores the controls.
                    this.isRun = false;
                    this.mesh2Shape.setRunning(false);
                    GisEnableSetting(true);
                }
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }

        /// <summary>
        /// KMLデータ変換実行ボタンイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConvertKml_Click(object sender, EventArgs e)
        {
            // Same start-or-cancel switch for the KML conversion, which runs ConvertKml on a new
            // thread.
            try
            {
                //KMLデータ変換
                if (!this.isRun)
                {
                    //Threadで別スレッド作成
                    Thread myTask = new Thread(new ThreadStart(ConvertKml));
                    //スレッドスタート
                    myTask.Start();
                }
                else
                {
                    // Cancels through mesh2Kml, the instance that ConvertKml assigned before it
                    // started converting.
                    this.isRun = false;
                    this.mesh2Kml.setRunning(false);
                    KmlEnableSetting(true);
                }
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }

        /// <summary>
        /// 出力対象確認
        /// </summary>
        protected FileSplit GetOutputMode()
        {
            // The split choice is offered only when GlobalValue.HasMesh2 reports true. The modal
            // dialog returns its OutputMode whatever way it was closed.
            if (GlobalValue.HasMesh2())
            {
                SelectSplitDialog frm = new SelectSplitDialog();
                frm.ShowDialog();
                return frm.OutputMode;
            }
            // With no second-level mesh reported, output is always split by third-level mesh and
            // no dialog is shown.
            return FileSplit.Mesh3;
        }

        /// <summary>
        /// KMLデータ変換
        /// </summary>
        private void ConvertKml()
        {
            //合成ファイルパス
            string csvComposedFilePath = Path.Combine(this.txtOutputDir.Text, Constant.ComposedFileName);
            //流速ファイルパス
            string speedLegendFilePath = Path.Combine(Constant.LegendFolder, Constant.FlowspeedLegendFileName);
            //水深ファイルパス
            string depthLegendFilePath = Path.Combine(Constant.LegendFolder, Constant.FlooddepthLegendFileName);

            // Runs on a worker thread. The path strings above are built from the text box before
            // the try, so each check and the conversion below use the same composed-file path.
            try
            {
                // Cleared before every conversion so that representative mesh codes from an
                // earlier run do not carry over into this one.
                GlobalValue.ClearRepresentMeshcode();

                //入力チェック
                if (!ConvertCheck(C_MSG_TITLE_CONVERT_KML, csvComposedFilePath))
                {
                    return;
                }
                //上書き確認
                if (MessageBox.Show(Messages.QuestionFileOverwriteCheck,
                                      C_MSG_TITLE_CONVERT_KML, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                //KML名入力ダイアログ表示
                frmKMLTitle frmKMLTitle = new frmKMLTitle();
                // The KML title dialog is the last chance to back out; cancelling it returns
                // before isRun is set, and the finally block still restores the controls.
                if (frmKMLTitle.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The title entered by the user is passed to ConvertKml and used for the KML
                // output.
                string kmlTitle = frmKMLTitle.kmlTitle;

                //対象ファイルが存在しない場合は処理を終了
                if (GetMaxCSVHeader(csvComposedFilePath).meshCount < 1)
                {
                    // The composed file's second line gives the mesh count; a count below 1 ends
                    // the run with an information message. In this method the check comes before
                    // the controls are disabled.
                    MessageBox.Show(Messages.InformationTargetNoMesh, C_MSG_TITLE_CONVERT_KML, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The flag is set only after all dialogs are answered, so until this point a
                // second click on the button still starts a new run instead of cancelling.
                this.isRun = true;
                this.Invoke(new enableSettingDelegate(KmlEnableSetting), new object[] { false });
                //合成ファイルの書式チェック
                CsvMaxAllFile maxAll = new CsvMaxAllFile(csvComposedFilePath);
                // The composed file's format is checked before converting; the argument true is
                // passed to CheckFormat, and any exception it throws goes to the outer catch.
                maxAll.CheckFormat(true);
                // Asks for the split mode after the format check, so no dialog appears for a file
                // that fails that check.
                FileSplit option = GetOutputMode();

                //Kml変換
                mesh2Kml = new Mesh2Kml();
                // The inner try makes sure the progress handler is removed and the status bar
                // cleared even when ConvertKml throws; the outer catch then reports the exception.
                try
                {
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "KMLデータ変換開始" });

                    // ProgressHandler may be called from the worker thread and marshals itself to
                    // the UI thread, so the converter can report progress directly.
                    mesh2Kml.RaiseProgress += new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                    // setRunning(true) is called on the fresh instance; the cancel branch of
                    // btnConvertKml_Click calls setRunning(false) on the same field.
                    mesh2Kml.setRunning(true);
                    int result = mesh2Kml.ConvertKml(this.txtOutputDir.Text
                                                    , csvComposedFilePath
                                                    , speedLegendFilePath
                                                    , depthLegendFilePath
                                                    , kmlTitle
                                                    , option);
                    // Result codes: 0 is success, -1 an error and -2 a stop; any other value only
                    // clears the status bar.
                    switch (result)
                    {
                        case 0:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "KMLデータ変換完了" });

                            MessageBox.Show(Messages.InformationKMLOutputSuccess, C_MSG_TITLE_CONVERT_KML, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // Process.Start on a folder path opens it in the shell, here the KML
                            // subfolder inside the chosen output folder.
                            Process.Start(Path.Combine(this.txtOutputDir.Text, Constant.KMLDirectoryName));
                            break;
                        case -1:
                            MessageBox.Show(Messages.ErrorKMLOutput, C_MSG_TITLE_CONVERT_KML, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        case -2:
                            MessageBox.Show(Messages.StopKMLOutput, C_MSG_TITLE_CONVERT_KML, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        default:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                    }
                }
                finally
                {
                    // Removing a newly built delegate works because delegates compare equal when
                    // they have the same method and target; without this line, handlers would pile
                    // up on this instance.
                    mesh2Kml.RaiseProgress -= new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                }
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
            finally
            {
                // Runs on every exit path, including the early returns before isRun was set, so
                // the button captions and enabled state are always restored.
                isRun = false;
                this.Invoke(new enableSettingDelegate(KmlEnableSetting), new object[] { true });
            }
        }

        /// <summary>
        /// CADデータ変換実行ボタンイベント(Enter)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConvertCad_Click(object sender, EventArgs e)
        {
            try
            {
                //CADデータ変換
                if (!this.isRun)
                {
                    //Threadで別スレッド作成
                    Thread myTask = new Thread(new ThreadStart(ConvertCad));
                    //スレッドスタート
                    myTask.Start();
                }
                else
                {
                    this.isRun = false;
                    this.mesh2Dxf.setRunning(false);
                    CadEnableSetting(true);
                }
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }

        #endregion

        #region ボタン活性化

        /// <summary>
        /// 合成実行用ボタン活性処理
        /// </summary>
        /// <param name="enable"></param>
        private void ComposeEnableSetting(bool enable)
        {
            // Called through Invoke from ComposeMain, and directly from the cancel branch on the
            // UI thread. With false, the compose button becomes the cancel button and every other
            // input is locked.
            try
            {
                if (enable)
                {
                    this.btnCompose.Text = "合成";
                }
                else
                {
                    this.btnCompose.Text = "キャンセル";
                }
                // The whole conversion group is disabled as one control here, while the convert
                // methods disable the compose button and the other two convert buttons one by one.
                this.grpConvert.Enabled = enable;
                this.btnFileDelete.Enabled = enable;
                this.btnFileAdd.Enabled = enable;
                this.lstInputFile.Enabled = enable;
                this.txtOutputDir.Enabled = enable;
                this.btnOutputDir.Enabled = enable;
                // Hiding the control box removes the title-bar close button, so the window cannot
                // be closed from there during a run.
                this.ControlBox = enable;
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }

        /// <summary>
        /// GIS変換実行用ボタン活性処理
        /// </summary>
        /// <param name="enable"></param>
        private void GisEnableSetting(bool enable)
        {
            // With false, the GIS button switches to "キャンセル" and stays enabled so it can cancel;
            // all other action buttons and the input controls are disabled.
            try
            {
                if (enable)
                {
                    this.btnConvertGis.Text = "GISデータ";
                }
                else
                {
                    this.btnConvertGis.Text = "キャンセル";
                }
                // The group box itself stays enabled, so the other two convert buttons have to be
                // disabled one by one.
                this.btnCompose.Enabled = enable;
                this.btnConvertKml.Enabled = enable;
                this.btnConvertCad.Enabled = enable;
                this.btnFileDelete.Enabled = enable;
                this.btnFileAdd.Enabled = enable;
                this.lstInputFile.Enabled = enable;
                this.txtOutputDir.Enabled = enable;
                this.btnOutputDir.Enabled = enable;
                this.ControlBox = enable;
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }

        /// <summary>
        /// KML変換実行用ボタン活性処理
        /// </summary>
        /// <param name="enable"></param>
        private void KmlEnableSetting(bool enable)
        {
            // Same pattern for KML: its own button stays clickable as the cancel button while the
            // other buttons and inputs are locked.
            try
            {
                if (enable)
                {
                    this.btnConvertKml.Text = "KMLデータ";
                }
                else
                {
                    this.btnConvertKml.Text = "キャンセル";
                }
                this.btnCompose.Enabled = enable;
                this.btnConvertGis.Enabled = enable;
                this.btnConvertCad.Enabled = enable;
                this.btnFileDelete.Enabled = enable;
                this.btnFileAdd.Enabled = enable;
                this.lstInputFile.Enabled = enable;
                this.txtOutputDir.Enabled = enable;
                this.btnOutputDir.Enabled = enable;
                this.ControlBox = enable;
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }

        /// <summary>
        /// CAD変換実行用ボタン活性処理
        /// </summary>
        /// <param name="enable"></param>
        private void CadEnableSetting(bool enable)
        {
            // Same pattern for CAD: the captions are restored when enable is true, and every other
            // action is locked while it is false.
            try
            {
                if (enable)
                {
                    this.btnConvertCad.Text = "CADデータ";
                }
                else
                {
                    this.btnConvertCad.Text = "キャンセル";
                }
                this.btnCompose.Enabled = enable;               
                this.btnConvertGis.Enabled = enable;
                this.btnConvertKml.Enabled = enable;
                this.btnFileDelete.Enabled = enable;
                this.btnFileAdd.Enabled = enable;
                this.lstInputFile.Enabled = enable;
                this.txtOutputDir.Enabled = enable;
                this.btnOutputDir.Enabled = enable;
                this.ControlBox = enable;
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
        }
        #endregion

        #region 各処理

        /// <summary>
        /// 浸水想定区域合成
        /// </summary>
        private void ComposeMain()
        {
            //出力ファイルパス
            string outPutFilePath = Path.Combine(this.txtOutputDir.Text, Constant.ComposedFileName);
            // Runs on a worker thread; the output path is built once from the text box and also
            // passed to ComposeMaxAllCSV below.
            try
            {
                // Checks the file list, the output folder and each input's mesh count; every
                // failure shows its own message and returns before anything is written.
                if (!InputValueCheck(C_MSG_TITLE_COMPOSE))
                {
                    return;
                }

                // Declining the overwrite question ends the run before isRun is set; the finally
                // block still restores the controls.
                if (MessageBox.Show(Messages.QuestionFileOverwriteCheck, 
                                     C_MSG_TITLE_COMPOSE, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                // Set before the controls are disabled, so a click on the compose button during
                // composition goes to the cancel branch.
                this.isRun = true;
                //ボタン活性
                this.Invoke(new enableSettingDelegate(ComposeEnableSetting), new object[] { false });

                //一時ファイルが残っていた場合は一時ファイルを削除する
                if (Directory.Exists(Constant.TempFolder))
                {
                    // Any temp folder left by an earlier run is deleted recursively before
                    // composing, so its files do not mix into this run.
                    Directory.Delete(Constant.TempFolder, true);
                }

                //Max.allのヘッダー情報取得
                List<MaxCSVHeader> headerList = GetMaxCSVHeaderList();
                // A least common multiple above 1000 means the finest combined cell cannot be
                // expressed as a mesh code, so composition stops after the message.
                if (GetTargetSplitCnt(headerList) > 1000)
                {
                    MessageBox.Show(Messages.InformationTargetMeshSizeExcluded, C_MSG_TITLE_COMPOSE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The list items are copied to a string array while the run is locked, so the
                // converter gets a fixed snapshot of the inputs.
                string[] inputFiles = new string[this.lstInputFile.Items.Count];
                for (int i = 0; i < this.lstInputFile.Items.Count; i++)
                {
                    inputFiles[i] = this.lstInputFile.Items[i].ToString();
                }
                // A new instance each run; the cancel branch stops this one through the field.
                mesh2ComposeMesh = new Mesh2ComposeMesh();
                try
                {
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "浸水想定区域図合成開始" });

                    mesh2ComposeMesh.RaiseProgress += new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                    mesh2ComposeMesh.setRunning(true);
                    // The output folder and the composed-file path are passed with the inputs; the
                    // return code is read by the switch below.
                    int result = mesh2ComposeMesh.ComposeMaxAllCSV(this.txtOutputDir.Text, outPutFilePath, inputFiles);
                    // Result codes: 0 is success, -1 an error and -2 a stop. On success the
                    // completion text is shown only while the message box is open, because the
                    // inner finally clears the status bar afterwards.
                    switch (result)
                    {
                        case 0:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "浸水想定区域図合成完了" });

                            MessageBox.Show(Messages.InformationCSVCompose, C_MSG_TITLE_COMPOSE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            //エクスプローラで出力先フォルダを開く
                            System.Diagnostics.Process.Start(this.txtOutputDir.Text);
                            break;
                        case -1:
                            MessageBox.Show(Messages.ErrorCSVCompose, C_MSG_TITLE_COMPOSE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        case -2:
                            MessageBox.Show(Messages.StopCSVCompose, C_MSG_TITLE_COMPOSE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        default:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                    }
                }             
                finally
                {
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                    // Removes the handler added before the call, so progress from this instance no
                    // longer reaches the form.
                    mesh2ComposeMesh.RaiseProgress -= new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                }
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
            finally
            {
                //ボタン活性
                this.Invoke(new enableSettingDelegate(ComposeEnableSetting), new object[] { true });
                // Cleared after the controls are re-enabled; every exit path, including the
                // returns after the checks, passes through here.
                this.isRun = false;
            }
        }

        /// <summary>
        /// GIS変換
        /// </summary>
        private void ConvertGis()
        {
            //合成ファイルパス
            string csvComposedFilePath = Path.Combine(this.txtOutputDir.Text, Constant.ComposedFileName);
            //流速ファイルパス
            string speedLegendFilePath = Path.Combine(Constant.LegendFolder, Constant.FlowspeedLegendFileName);
            //水深ファイルパス
            string depthLegendFilePath = Path.Combine(Constant.LegendFolder, Constant.FlooddepthLegendFileName);

            // Same flow as ConvertKml without the title dialog, but here the mesh-count check runs
            // after the controls are disabled.
            try
            {
                GlobalValue.ClearRepresentMeshcode();

                //入力チェック
                if (!ConvertCheck(C_MSG_TITLE_CONVERT_GIS, csvComposedFilePath))
                {
                    return;
                }
                //上書き確認
                if (MessageBox.Show(Messages.QuestionFileOverwriteCheck, 
                                     C_MSG_TITLE_CONVERT_GIS, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                this.isRun = true;
                //ボタン活性
                this.Invoke(new enableSettingDelegate(GisEnableSetting), new object[] { false });                

                //対象ファイルが存在しない場合は処理を終了
                MaxCSVHeader header = GetMaxCSVHeader(csvComposedFilePath);
                // A composed file whose declared mesh count is below 1 ends the run; the finally
                // block undoes the disabled state.
                if (header.meshCount < 1)
                {
                    MessageBox.Show(Messages.InformationTargetNoMesh, C_MSG_TITLE_CONVERT_GIS, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The declared count from the header is passed to ConvertMaxAllShape as the total
                // number of meshes.
                int totalCount = header.meshCount;

                //合成ファイルの書式チェック
                CsvMaxAllFile maxAll = new CsvMaxAllFile(csvComposedFilePath);
                // Format check on the composed CSV, then the split-mode choice; both come before
                // the converter is created.
                maxAll.CheckFormat(true);
                FileSplit option = GetOutputMode();

                //GIS変換
                mesh2Shape = new Mesh2Shape();
                try
                {
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "GISデータ変換開始" });

                    mesh2Shape.RaiseProgress += new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                    mesh2Shape.setRunning(true);
                    // Writes the shape output under the chosen folder; on success the GIS
                    // subfolder is opened.
                    int result = mesh2Shape.ConvertMaxAllShape(this.txtOutputDir.Text
                                                              , csvComposedFilePath
                                                              , speedLegendFilePath
                                                              , depthLegendFilePath
                                                              , totalCount
                                                              , option);
                    switch (result)
                    {
                        case 0:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "GISデータ変換完了" });

                            MessageBox.Show(Messages.InformationGISDataOutputSuccess, C_MSG_TITLE_CONVERT_GIS, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Process.Start(Path.Combine(this.txtOutputDir.Text, Constant.GISDirectoryName));
                            break;
                        case -1:
                            MessageBox.Show(Messages.ErrorGISDataOutput, C_MSG_TITLE_CONVERT_GIS, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        case -2:
                            MessageBox.Show(Messages.StopGISDataOutput, C_MSG_TITLE_CONVERT_GIS, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        default:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                    }
                }
                finally
                {
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                    mesh2Shape.RaiseProgress -= new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                }
               
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
            finally
            {
                //ボタン活性
                this.Invoke(new enableSettingDelegate(GisEnableSetting), new object[] { true });
                this.isRun = false;
            }
        }

        /// <summary>
        /// プログレスハンドラ
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="val"></param>
        protected void ProgressHandler(string msg, double val)
        {
            // Converters may call this from the worker thread. It then re-enters itself through
            // Invoke on the UI thread and returns, so the label is only set on the thread that
            // owns it.
            if (this.InvokeRequired)
            {
                ProgressHandlerCallback cb = new ProgressHandlerCallback(ProgressHandler);
                Invoke(cb, new object[] { msg, val });
                return;
            }
            else
            {
                // A negative value means there is no percentage: ("集計", 42.5) shows "集計 42.5%",
                // while ("集計", -1) shows only "集計".
                if (val >= 0)
                {
                    this.toolStripStatusLabel.Text = msg + " " + val.ToString() + "%";
                }
                else
                {
                    this.toolStripStatusLabel.Text = msg;
                }
            }
        }

        /// <summary>
        /// CAD変換
        /// </summary>
        private void ConvertCad()
        {
            //合成ファイルパス
            string csvComposedFilePath = Path.Combine(this.txtOutputDir.Text, Constant.ComposedFileName);
            //流速ファイルパス
            string speedLegendFilePath = Path.Combine(Constant.LegendFolder, Constant.FlowspeedLegendFileName);
            //水深ファイルパス
            string depthLegendFilePath = Path.Combine(Constant.LegendFolder, Constant.FlooddepthLegendFileName);

            // Same flow as the GIS path, but ConvertDXF gets neither a format check, a split
            // option nor a mesh total, only the folder, the composed CSV and the two legend files.
            try
            {
                GlobalValue.ClearRepresentMeshcode();

                //入力チェック
                if (!ConvertCheck(C_MSG_TITLE_CONVERT_CAD, csvComposedFilePath))
                {
                    return;
                }
                //上書き確認
                if (MessageBox.Show(Messages.QuestionFileOverwriteCheck, 
                                     C_MSG_TITLE_CONVERT_CAD, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                // Set after both dialogs, so until this point the CAD button still acts as a start
                // button.
                this.isRun = true;
                //ボタン活性
                this.Invoke(new enableSettingDelegate(CadEnableSetting), new object[] { false });

                //対象ファイルが存在しない場合は処理を終了
                if (GetMaxCSVHeader(csvComposedFilePath).meshCount < 1)
                {
                    MessageBox.Show(Messages.InformationTargetNoMesh, C_MSG_TITLE_CONVERT_CAD, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                //CAD変換
                mesh2Dxf = new Mesh2Dxf();
                try
                {
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "CADデータ変換開始" });

                    mesh2Dxf.RaiseProgress += new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                    mesh2Dxf.setRunning(true);
                    // The result follows the same 0, -1, -2 codes as the other converters; on
                    // success the CAD subfolder is opened.
                    int result = mesh2Dxf.ConvertDXF(this.txtOutputDir.Text
                                                    , csvComposedFilePath
                                                    , speedLegendFilePath
                                                    , depthLegendFilePath);
                    switch (result)
                    {
                        case 0:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "CADデータ変換完了" });

                            MessageBox.Show(Messages.InformationCADOutputSuccess, C_MSG_TITLE_CONVERT_CAD, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            //エクスプローラで出力先フォルダを開く
                                                        
                            Process.Start(Path.Combine(this.txtOutputDir.Text, Constant.CADDirectoryName));
                            break;
                        case -1:
                            MessageBox.Show(Messages.ErrorCADDataOutput, C_MSG_TITLE_CONVERT_CAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        case -2:
                            MessageBox.Show(Messages.StopCADDataOutput, C_MSG_TITLE_CONVERT_CAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                        default:
                            //StatusBar
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                            break;
                    }
                }
                finally
                {
                    //StatusBar
                    this.Invoke(new statusBarDelegate(StatusBar), new object[] { "" });
                    mesh2Dxf.RaiseProgress -= new Converter.Converter.RaiseProgressCallback(ProgressHandler);
                }
            }
            catch (Exception ex)
            {
                Utility.LogWriter.Log.Write(LogLevel.Error, Util.GetCurrentMethodFullName(), ex);
                this.ShowErrorMessage(Messages.ErrorOccurred, ex);
            }
            finally
            {
                isRun = false;
                this.Invoke(new enableSettingDelegate(CadEnableSetting), new object[] { true });
            }
        }
        #endregion

        #region StatusBarの表示

        /// <summary>
        /// StatusBarの表示(デリゲート)
        /// </summary>
        /// <param name="disp"></param>
        private void StatusBar(string disp)
        {
            // Only ever called through Invoke with statusBarDelegate from a worker thread, so the
            // label is written on the UI thread.
            this.toolStripStatusLabel.Text = disp;
        }

        /// <summary>
        /// Folds the split counts of all inputs pairwise through MathCalc.getLcm: for counts a, b,
        /// c the result is getLcm(getLcm(getLcm(a, a), b), c). With one input it is that input's
        /// split count, and an empty list returns 0 because the loop body never runs.
        /// </summary>
        private int GetTargetSplitCnt(List<MaxCSVHeader> maxCSVHeaderList)
        {
            int targetSplitCount = 0;
            for (int i = 0; i < maxCSVHeaderList.Count; i++)
            {
                // The first header seeds the running value, so the first pass of the default case
                // combines the first count with itself.
                if (i == 0)
                {
                    targetSplitCount = maxCSVHeaderList[i].splitCount;
                }
                // The switch is on the list size, not on i, so the same branch is taken on every
                // pass; case 0 cannot match inside the loop.
                switch (maxCSVHeaderList.Count)
                {
                    case 0:
                        break;
                    case 1:
                        targetSplitCount = maxCSVHeaderList[0].splitCount;
                        break;
                    default:
                        targetSplitCount = MathCalc.getLcm(targetSplitCount, maxCSVHeaderList[i].splitCount);
                        break;
                }
            }
            return targetSplitCount;
        }

        /// <summary>
        /// Only the split count from Mesh2Lonlat is kept; the base longitude and latitude are
        /// discarded.
        /// </summary>
        private int GetSplitCnt(string meshCode)
        {
            double BaseX, BaseY;
            int splitCnt;
            MeshUtility.Mesh2Lonlat(meshCode, out BaseX, out BaseY, out splitCnt);
            return splitCnt;
        }

        /// <summary>
        /// Max.allのヘッダー情報を取得
        /// </summary>
        /// <returns></returns>
        private List<MaxCSVHeader> GetMaxCSVHeaderList()
        {
            List<MaxCSVHeader> maxCSVHeaderList = new List<MaxCSVHeader>();
            for (int i = 0; i < this.lstInputFile.Items.Count; i++)
            {
                //入力ファイルパス取得
                string csvFilePath = this.lstInputFile.Items[i].ToString();
                //Max.allのヘッダー情報
                MaxCSVHeader maxHeader = GetMaxCSVHeader(csvFilePath);
                maxCSVHeaderList.Add(maxHeader);
            }
            return maxCSVHeaderList;
        }

        /// <summary>
        /// Max.allのヘッダー情報を取得
        /// </summary>
        /// <returns></returns>
        private MaxCSVHeader GetMaxCSVHeader(string csvFilePath)
        {
            string meshCode = string.Empty;
            string csvHeader = string.Empty;
            string csvTitle = string.Empty;
            int meshCount = 0;
            int lineIndex = 0;

            // Reads the file as Shift_JIS and stops after the fourth line, so even large files
            // cost only a few lines here.
            using (StreamReader reader = new StreamReader(csvFilePath, Encoding.GetEncoding("Shift_JIS")))
            {
                while (reader.Peek() >= 0)
                {
                    string line = reader.ReadLine();
                    // Fields are trimmed for the title, the count and the mesh code, while the raw
                    // header line is kept untrimmed below.
                    string[] stArray = line.Split(new char[] { ',' }).Select(x => x.Trim()).ToArray();
                    switch (lineIndex)
                    {
                        case 0:
                            csvTitle = stArray[0];
                            break;
                        case 1:
                            // int.Parse throws FormatException when the count is not an integer;
                            // the exception goes to the caller's catch, which logs it and shows
                            // it.
                            meshCount = int.Parse(stArray[0]);
                            break;
                        case 2:
                            // Stored as the whole line so that OutPutSinsuiCompose can write the
                            // header back out unchanged.
                            csvHeader = line;
                            break;
                        case 3:
                            meshCode = stArray[0];
                            break;
                    }
                    // lineIndex is above 2 only after the first data row has been handled, so the
                    // break comes after the mesh code is stored and before the counter moves on.
                    if (lineIndex > 2)
                    {
                        break;
                    }
                    lineIndex++;
                }
                // The split count comes from the first data row's mesh code only, so each file is
                // treated as having one split count.
                MaxCSVHeader maxHeader = new MaxCSVHeader()
                {
                    csvFilePath = csvFilePath,
                    csvHeader = csvHeader,
                    csvTitle = csvTitle,
                    meshCount = meshCount,
                    splitCount = GetSplitCnt(meshCode)
                };
                return maxHeader;
            }
        }


        #endregion

        #region チェック処理

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns>入力チェック結果</returns>
        private bool InputValueCheck(string title)
        {
            //入力ファイルのチェック
            if (this.lstInputFile.Items.Count == 0)
            {
                // The checks run in a fixed order: list not empty, every file exists, output
                // folder given, folder exists, then every mesh count at least 1. The first failure
                // shows its message and returns false.
                MessageBox.Show("CSVファイルが選択されていません。", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Each listed path is checked again here, because a file added earlier may have been
            // moved or deleted since.
            for (int i = 0; i < this.lstInputFile.Items.Count; i++)
            {
                //入力ファイルの存在チェック
                if (!File.Exists(this.lstInputFile.Items[i].ToString()))
                {
                    MessageBox.Show("指定したCSVファイルが存在しません。", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            //出力フォルダのチェック
            if (this.txtOutputDir.Text == "")
            {
                MessageBox.Show("出力フォルダが指定されていません。", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //出力フォルダの存在チェック
            if (!Directory.Exists(this.txtOutputDir.Text))
            {
                MessageBox.Show("指定した出力フォルダが存在しません。", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //Max.allのヘッダー情報
            List<MaxCSVHeader> headerList = GetMaxCSVHeaderList();
            // Reads the headers of all inputs; a single input with a mesh count below 1 blocks the
            // whole composition.
            for (int i = 0; i < headerList.Count; i++)
            {
                if (headerList[i].meshCount < 1)
                {
                    MessageBox.Show(Messages.InformationTargetNoMesh, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns>入力チェック結果</returns>
        private bool ConvertCheck(string title, string composedFilePath)
        {
            //出力フォルダのチェック
            if (this.txtOutputDir.Text == "")
            {
                // The conversion check needs only the output folder and the composed file in it;
                // the input list is not looked at.
                MessageBox.Show("出力フォルダが指定されていません。", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //出力フォルダの存在チェック
            if (!Directory.Exists(this.txtOutputDir.Text))
            {
                MessageBox.Show("指定した出力フォルダが存在しません。", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //合成ファイルの存在チェック
            if (!File.Exists(composedFilePath))
            {
                // The composed file is the output of the compose step, so a conversion cannot
                // start before a composition has been written to this folder.
                MessageBox.Show("合成されたCSVファイルが存在しません。", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        
        #endregion

        #region 工程イメージ図出力
        /// <summary>
        /// Turns a mesh code into its cell outline: Mesh2Lonlat gives the base corner and the split
        /// count, and the cell size is the third-level mesh size divided by that count.
        /// </summary>
        private MeshEntity GetCoordinate(string meshCode)
        {
            //メッシュコードから起点の座標と分割数を取得
            double BaseX, BaseY;
            int splitCnt;
            // With a split count of 10, each cell is one tenth of MeshUtility._3meshWidth wide and
            // one tenth of _3meshHeight high.
            MeshUtility.Mesh2Lonlat(meshCode, out BaseX, out BaseY, out splitCnt);

            //メッシュの座標を求める
            double splitXUnitWidth = MeshUtility._3meshWidth / (splitCnt);
            double splitYUnitHeight = MeshUtility._3meshHeight / (splitCnt);

            // The corners go around the cell from the base: P1 base, P2 shifted in longitude, P3
            // shifted in both, P4 shifted in latitude only.
            return new MeshEntity()
            {
                P1Coordinate = new CoordinateEntity(BaseX, BaseY),
                P2Coordinate = new CoordinateEntity((BaseX + splitXUnitWidth), BaseY),
                P3Coordinate = new CoordinateEntity((BaseX + splitXUnitWidth), (BaseY + splitYUnitHeight)),
                P4Coordinate = new CoordinateEntity(BaseX, (BaseY + splitYUnitHeight))
            };
        }

        /// <summary>
        /// 工程イメージ図を出力する
        /// </summary>
        /// <param name="outPutDir">出力パス名</param>
        /// <param name="srcDir">処理中ファイルが格納されているフォルダパス</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="header">ヘッダ情報</param>
        /// <returns>処理中だった場合はtrue、中断した場合はfalse</returns>
        public bool OutPutSinsuiCompose(string outPutDir, string srcDir, string fileName, MaxCSVHeader header)
        {
            //Meshの件数
            int lineCount = 0;

            //処理中の場合はtrue
            bool bolNormal = true;
            //出力ファイルパス
            string outPath = Path.Combine(outPutDir, fileName);

            //ファイルを作成する
            using (StreamWriter writer = new StreamWriter(outPath, false, Encoding.GetEncoding("Shift-JIS")))
            {
                //タイトル行
                writer.WriteLine(header.csvTitle);
                //Mesh数
                writer.WriteLine(header.meshCount);
                //ヘッダ行
                writer.WriteLine(header.csvHeader);

                // The outer key of meshCodeManager.depth is a third-level mesh code and the inner
                // key a subdivision code; the two strings are joined to form the written mesh
                // code.
                foreach (KeyValuePair<string, Dictionary<string, MaxCSVValue>> depthPair in meshCodeManager.depth)
                {
                    //3次メッシュ
                    string meshCode = depthPair.Key;

                    foreach (KeyValuePair<string, MaxCSVValue> speedPair in depthPair.Value)
                    {
                        //Mesh3次細分メッシュ
                        string meshCode3d = speedPair.Key;
                        //メッシュコード = 三次メッシュ + Mesh3次細分メッシュ
                        string mesh = meshCode + meshCode3d;
                        // The shared flag is checked before each cell is written; on a stop it
                        // returns false at once, and the using block closes the partly written
                        // file.
                        if (!isRun)
                        {
                            //処理中止
                            bolNormal = false;

                            MessageBox.Show(Messages.StopCSVCompose, C_MSG_TITLE_COMPOSE,
                                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            //falseを返す
                            return bolNormal;
                        }
                        string flowRate;
                        // A missing flow rate is written as an empty field, so each row still has
                        // twelve columns.
                        if (!speedPair.Value.flowRate.HasValue)
                        {
                            flowRate = string.Empty;
                        }
                        else
                        {
                            flowRate = speedPair.Value.flowRate.ToString();
                        }

                        MeshEntity data = GetCoordinate(mesh);

                        // The twelve columns are: mesh code, elevation, depth, flow rate, then the
                        // four corners as longitude and latitude rounded to 8 decimal places.
                        string line = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
                                                    mesh,
                                                    speedPair.Value.elevation,
                                                    speedPair.Value.depthofImmersion,
                                                    flowRate,
                                                    Math.Round(data.P1Coordinate.Lon,  8),
                                                    Math.Round(data.P1Coordinate.Lat,  8),
                                                    Math.Round(data.P2Coordinate.Lon,  8),
                                                    Math.Round(data.P2Coordinate.Lat,  8),
                                                    Math.Round(data.P3Coordinate.Lon,  8),
                                                    Math.Round(data.P3Coordinate.Lat,  8),
                                                    Math.Round(data.P4Coordinate.Lon,  8),
                                                    Math.Round(data.P4Coordinate.Lat,  8)
                                                    );

                        writer.WriteLine(line);

                        lineCount++;


                        //100行ごとにステータスバーを更新
                        if (lineCount % 100 == 0)
                        {
                            // The percentage is taken over the mesh count plus 3: with 200 lines
                            // written and a mesh count of 997 it is 200 / 1000 × 100 = 20. The
                            // status bar is updated every 100 rows.
                            double per = Math.Round((double)lineCount / (header.meshCount + 3) * 100, 0);
                            this.Invoke(new statusBarDelegate(StatusBar), new object[] { outPath + "の書き込み " + per.ToString() + "%" });
                        }
                    }
                }
            }

            return bolNormal;
        }


        #endregion

        #region InputBox

        /// <summary>
        /// 保存先のフォルダを指定する
        /// </summary>
        /// <returns></returns>
        private string GetSaveFolderPath()
        {
            //FolderBrowserDialog クラスのインスタンスを作成
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            // Same dialog setup as btnOutputDir_Click, but it returns the path instead of writing
            // it into the text box.
            fbd.Description = Messages.InformationFolderSelect;
            fbd.RootFolder = Environment.SpecialFolder.Desktop;
            fbd.SelectedPath = savedOutPutFolders;
            fbd.ShowNewFolderButton = true;
            //ダイアログを表示
            string filePath = string.Empty;
            // The remembered folder is updated only on OK.
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                //OKボタンがクリックされたとき
                filePath = fbd.SelectedPath;
                savedOutPutFolders = filePath;
            }

            // An empty string means the dialog was cancelled.
            return filePath;
        }
        #endregion
        #region エラーハンドリング

        /// <summary>
        /// エラーメッセージ表示
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="ex"></param>
        protected void ShowErrorMessage(string msg, Exception ex)
        {
            // Called from worker threads by the catch blocks; it marshals itself to the UI thread
            // so the message box gets this form as its owner.
            if (this.InvokeRequired)
            {
                ShowErrorMessageCallback cb = new ShowErrorMessageCallback(ShowErrorMessage);
                Invoke(cb, new object[] { msg, ex });
            }
            else
            {
                // Shows the fixed message and the exception message on separate lines, under the
                // application name as the caption.
                MessageBox.Show(this, string.Format("{0}\r\n{1}", msg, ex.Message), Common.Constant.ApplicationName);
            }
        }

        #region デリゲート
        /// <summary>
        /// Used with Invoke to run the four EnableSetting methods on the UI thread from the
        /// workers.
        /// </summary>
        private delegate void enableSettingDelegate(bool enable);
        private delegate void ProgressHandlerComposeCallback(string msg, double val);
        private delegate void ProgressHandlerGISCallback(string msg, double val);
        private delegate void ProgressHandlerCADCallback(string msg, double val);
        /// <summary>
        /// Matches ProgressHandler so that it can re-invoke itself on the UI thread.
        /// </summary>
        private delegate void ProgressHandlerCallback(string msg, double val);
        private delegate void ShowErrorMessageCallback(string msg, Exception ex);
        /// <summary>
        /// Matches StatusBar; every status text set from a worker goes through Invoke with this
        /// delegate.
        /// </summary>
        private delegate void statusBarDelegate(string disp);

        #endregion

        #endregion
    }
}
