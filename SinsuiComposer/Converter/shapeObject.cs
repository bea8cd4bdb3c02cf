using System;
using System.Collections.Generic;
using FeatureLib;
using SinsuiComposer.Common;

namespace SinsuiComposer.Converter
{
	/// <summary>
	/// シェープファイルのオブジェクトを格納する基本クラス
	/// </summary>
	public class ShapeObject
	{
		/// <summary>
		/// 書式配列
		/// </summary>
		public List<String> Attr;
	}

	/// <summary>
	/// シェープファイルの点・マルチポイントオブジェクトを格納
	/// </summary>
	public class ShapePoint:ShapeObject
	{
		/// <summary>
		/// 座標配列
		/// </summary>
		public dPoint Point;
	}
	
	/// <summary>
	/// シェープファイルのポリラインオブジェクトを格納
	/// </summary>
	
	public class ShapePolyLine:ShapeObject
	{
		/// <summary>
		/// 座標配列
		/// </summary>
		public List<dPoint> Points;

	}

	/// <summary>
	/// シェープファイルのポリゴンオブジェクトを格納
	/// </summary>
	
	public class ShapePolyGon : ShapeObject
	{
		/// <summary>
		/// 座標配列
		/// </summary>
		public List<dPoint> Points;
		
	}

	/// <summary>
	/// 保存するdbfのヘッダ情報
	/// </summary>
	public class dbfSetting
	{
		//ヘッダ情報
		public DateTime LastUpdate;

		/// <summary>
		/// The four field lists are parallel: entry i of each describes the same dbf column, so
		/// columns should only be appended through AddField to keep them aligned.
		/// </summary>
		public List<String> FieldName;
		public List<byte> FieldType;
		public List<byte> FieldLength;
		public List<byte> DecimalLength;

		public dbfSetting()
		{
			FieldName = new List<string>();
			
			FieldType = new List<byte>();
			FieldLength = new List<byte>();
			DecimalLength = new List<byte>();
			// LastUpdate is taken from the local clock when the setting object is created, not
			// when the dbf is written.
			LastUpdate = DateTime.Now;
		}
		
		/// <summary>
		/// 値の追加
		/// </summary>
		/// <param name="name"></param>
		/// <param name="len"></param>
		/// <param name="decimalLen"></param>
		/// <param name="type"></param>
		public void AddField(string name, byte len, byte decimalLen, char type)
		{
			FieldName.Add(name);
			FieldLength.Add(len);
			DecimalLength.Add(decimalLen);
			// The type letter is stored as its character code, e.g. 'N' is stored as 78.
			FieldType.Add(Convert.ToByte(type));

		}



	}
}
