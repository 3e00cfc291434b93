using System;
using System.Drawing;

namespace DrawTools
{
	/// <summary>
	/// Common properties of the selection; null where the selected objects differ
	/// </summary>
	public class GraphicsProperties
	{
		public Color? Color { get; set; }
		public int? PenWidth { get; set; }
	}

	/// <summary>
	/// 日付スタンプの設定
	/// </summary>
	public class DateStampProperties
	{
		public string Date { get; set; }
		public Font Font { get; set; }
		public string DateStampFormat { get; set; }
		public Color ForeColor { get; set; }
		public string Summary { get; set; }
	}

	/// <summary>
	/// 時刻スタンプの設定
	/// </summary>
	public class TimeStampProperties
	{
		public string Time { get; set; }
		public Font Font { get; set; }
		public string TimeStampFormat { get; set; }
		public Color ForeColor { get; set; }
	}
}
