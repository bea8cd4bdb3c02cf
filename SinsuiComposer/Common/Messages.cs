/*
 * Holds the fixed user-facing texts for the compose step and the GIS, KML and CAD conversions.
 * These are success notices, overwrite questions, failure and interruption messages, and notices
 * for missing targets or meshes. As const fields, their values are built into each use at compile
 * time.
 */
namespace SinsuiComposer.Common {
    /// <summary>
    /// メッセージ定義
    /// </summary>
    class Messages {
        #region 情報メッセージ
        public const string ErrorOccurred = "エラーが発生しました。";
        public const string InformationCSVCompose = "浸水想定区域図の合成が成功しました。";
        public const string InformationGISDataOutputSuccess = "GISデータの変換が成功しました。";
        public const string InformationKMLOutputSuccess = "KMLデータの変換が成功しました。";
        public const string InformationCADOutputSuccess = "CADデータの変換が成功しました。";
        public const string InformationFolderSelect = "フォルダを指定してください。";
        /// <summary>
        /// The \n breaks each question into two lines of text.
        /// </summary>
        public const string QuestionShapeFileCheck = "既に出力されたファイルが存在します。\n上書きしてよろしいですか？";
        public const string QuestionFileOverwriteCheck = "ファイルが存在する場合は上書きされます。\n続行しますか？";

        #endregion

        #region エラーメッセージ
        public const string ErrorGISDataOutput = "GISデータの変換が失敗しました。";
        public const string ErrorKMLOutput = "KMLデータの変換が失敗しました。";
        public const string ErrorCADDataOutput = "CADデータの変換が失敗しました。";
        public const string ErrorCSVCompose = "浸水想定区域図の合成が失敗しました。";
        public const string StopGISDataOutput = "GISデータの変換を中断しました。";
        public const string StopKMLOutput = "KMLデータの変換を中断しました。";
        public const string StopCADDataOutput = "CADデータの変換を中断しました。";
        public const string StopCSVCompose = "浸水想定区域図の合成を中断しました。";
        /// <summary>
        /// These three report that nothing suitable could be output, and are grouped with the
        /// failure texts.
        /// </summary>
        public const string InformationTargetNothing = "出力する対象がありません。";
        public const string InformationTargetNoMesh = "出力するファイルにメッシュデータがありません。";
        public const string InformationTargetMeshSizeExcluded = "合成対象のMAXALL.CSVのメッシュサイズの最小単位がメッシュコードに対応していません。";
        #endregion
    }
}
