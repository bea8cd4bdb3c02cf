/*
 * Turns a MAXALL mesh CSV into a DXF drawing in a DXF subfolder of the output folder. The two
 * color files are loaded first. The mesh file is then read twice, first writing every mesh as a
 * polygon on the flow-speed layer, then on the flood-depth layer. The outline, both legends and
 * the footer follow. The public isRun flag, set through setRunning, is checked between steps and
 * on every mesh; when it is false the work stops with -2, a failed color load gives -1, and
 * success gives 0.
 */
using System;
using System.Collections.Generic;
using DxfLib;
using FeatureLib;
using SinsuiComposer.BuisinessLogic.Entities;
using SinsuiComposer.BuisinessLogic.Files;
using MeshLib.Entity;
using SinsuiComposer.Common;
using System.IO;
using SinsuiComposer.BuisinessLogic.Result;

namespace SinsuiComposer.Converter.Mesh
{
    public class Mesh2Dxf : Converter
    {

		/// <summary>
		/// 処理が終わったら、Trueを渡して終了させる
		/// Falseなら処理を中断する
		/// </summary>
		public bool isRun = false;


		/// <summary>
		/// それぞれのレイヤークラス名
		/// </summary>
		protected const string SpeedLegendLayerName = "hanrei_ryusoku";
		protected const string DepthLegendLayerName = "hanrei_sinsui";

		/// <summary>
		/// それぞれの凡例ファイル名
		/// </summary>
		protected const string SpeedLegendCaption = "流速＿凡例";
		protected const string DepthLegendCaption = "浸水深＿凡例";

		/// <summary>
		/// 出力するレイヤ名
		/// </summary>
		public string SpeedLayerName = "ryusoku_Map";
		public string DepthLayerName = "sinsui_Map";

		/// <summary>
		/// Must be called with true before ConvertDXF, since isRun starts false and ConvertDXF then
		/// returns -2 at once; setting it false makes the next check return -2.
		/// </summary>
		public void setRunning(bool isRun)
		{

			this.isRun = isRun;

		}

		/// <summary>
		/// DXF出力
		/// </summary>
		/// <param name="outputDirPath">出力フォルダパス</param>
		public int ConvertDXF(String outputDirPath,String maxcsvfile ,String speedcolorfile , String depthcolorfile )
		{

         
			// Both color files must load before any output is made; a null reader from either
			// returns -1.
			ColorReader speedColorReader = ColorReader.ReadColor(speedcolorfile);
			if (speedColorReader == null)
			{
				return -1;

			}
			ColorReader depthColorReader = ColorReader.ReadColor(depthcolorfile);
			if (depthColorReader == null)
			{
				return -1;

			}
			if (this.isRun == false)
			{

				return -2;
			}

			// CsvMaxAllFile is passed where a CsvCaseDepthFile is expected, so it derives from
			// that class.
			CsvMaxAllFile m_maxAllFile = new CsvMaxAllFile(maxcsvfile)  { IsStockData = false};
			string fileName = Path.GetFileName(maxcsvfile);
			int ret = writeDepthSpeedDXF(m_maxAllFile, fileName, outputDirPath, speedColorReader, depthColorReader);
			if (ret < 0)
			{
				return ret;
			}
			return 0;

		}
		/// <summary>
		/// DXF出力
		/// </summary>
		/// <param name="outputDirPath">出力フォルダパス</param>
		private int writeDepthSpeedDXF(CsvCaseDepthFile depthFile,string fileName,string outputDirPath, ColorReader speedColorReader, ColorReader depthColorReader)
		{

			//DXFの出力

			string workFolder = Path.Combine(outputDirPath, Constant.CADDirectoryName);

			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

			// The output path is the DXF folder plus the input name without its extension, e.g.
			// out\DXF\MAXALL for an input named MAXALL.CSV.
			string filePathWithoutExtension = Path.Combine(workFolder, fileNameWithoutExtension);


			//作業フォルダの作成
			if (!Directory.Exists(workFolder))
			{
				Directory.CreateDirectory(workFolder);
			}




			// Returning -2 inside this using block still disposes the writer, and returning inside
			// the try blocks still runs the finally that closes the mesh file.
			using (DxfWriter writer = new DxfWriter(filePathWithoutExtension))
			{
				//チェック用
				if (this.isRun == false)
				{
					
					return -2;
				}



				//起動
				writer.CreateHeader();


				if (this.isRun == false)
				{
					return -2;
				}

				//最大値のファイルから海外相当メッシュの取得
				String maxCSVFilePath = depthFile.FilePath;
				// The header's meshCount is used only to scale progress over both passes.
				MaxCSVHeader maxHeader = Common.GetMaxCSVHeader(maxCSVFilePath);


				//用意
				int nowCount = 0;

				//浸水域の流速メッシュ
				try
				{
					depthFile.Open();

					while (true)
					{

						//チェック用
						if (this.isRun == false)
						{

							return -2;
						}
						var depthMesh = depthFile.ReadLine<DepthMeshEntity>();
						// A null row ends this pass.
						if (depthMesh == null) break;

						//入力
						PolyGon shape = new PolyGon()
						{
							Points = Mesh2Points(depthMesh),
							Attr = depthMesh.FlowSpeed.ToString("f3")
						};
						writer.WritePolygon(shape, SpeedLayerName, speedColorReader);
						nowCount += 1;

						//進捗数カウント

						if (nowCount % 100 == 0)
						{

							// nowCount runs on across both passes, so the total is twice the
							// declared mesh count, and progress is sent every 100 meshes. With 500
							// meshes, reaching 300 reports 30 and the end of the second pass
							// reports 100.
							double progressVal = Math.Round((double)nowCount / (maxHeader.meshCount * 2) * 100, 0);

							base.NotifyProgress(Constant.CADDataOutputTitleName, progressVal);

						}
					}
				}
				finally
				{
					depthFile.Close();
				}

				//浸水域の浸水深メッシュ

				if (this.isRun == false)
				{
					return -2;
				}

				try
				{
					// The same file is opened again for a second full read, this time writing
					// flood depth to the depth layer.
					depthFile.Open();

					while (true)
					{

						//チェック用
						if (this.isRun == false)
						{
							return -2;
						}

						var depthMesh = depthFile.ReadLine<DepthMeshEntity>();
						if (depthMesh == null) break;

						//浸水深の入力
						PolyGon shape = new PolyGon()
						{
							Points = Mesh2Points(depthMesh),
							Attr = depthMesh.FloodDepth.ToString("f3")
						};
						writer.WritePolygon(shape, DepthLayerName, depthColorReader);
						nowCount += 1;
						//進捗数カウント

						if (nowCount % 100 == 0)
						{

							double progressVal = Math.Round((double)nowCount / (maxHeader.meshCount * 2) * 100, 0);

							base.NotifyProgress(Constant.CADDataOutputTitleName, progressVal);

						}

					}
				}
				finally
				{
					depthFile.Close();
				}


				if (this.isRun == false)
				{

					return -2;
				}

				//最大想定範囲
				writer.WriteOutline();

				if (this.isRun == false)
				{
					return -2;
				}

				//浸水深出力
				writer.WriteLegend(DepthLegendLayerName, DepthLegendCaption, "ｍ", depthColorReader);


				if (this.isRun == false)
				{

					return -2;
				}

				//流速の出力
				writer.WriteLegend(SpeedLegendLayerName, SpeedLegendCaption, "（ｍ／ｓ）", speedColorReader);


				if (this.isRun == false)
				{

					return -2;
				}

				//フッターを書き出します。
				writer.WriteFooter();
			}

			return 0;

		}
		/// <summary>
		/// メッシュを点群に変換
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="mesh"></param>
		/// <returns></returns>
		private List<dPoint> Mesh2Points<T>(T mesh) where T : MeshEntity
		{
			// The four corners are taken in the order P1 to P4 as the polygon's vertices.
			return new List<dPoint> { 
				Coordinate2Point( mesh.P1Coordinate),
                Coordinate2Point( mesh.P2Coordinate),
                Coordinate2Point( mesh.P3Coordinate),
                Coordinate2Point( mesh.P4Coordinate)
			};
		}


		/// <summary>
		/// 座標を点に変換
		/// </summary>
		/// <param name="coord"></param>
		/// <returns></returns>
		private dPoint Coordinate2Point(CoordinateEntity coord){
			// Longitude becomes X and latitude becomes Y.
			return new dPoint() { 
				X = coord.Lon,
				Y = coord.Lat
			}; 
		}



    }
}
