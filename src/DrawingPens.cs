namespace DrawTools
{
	/// <summary>
	/// Pen and brush kinds of DrawArea's PenType and BrushType
	/// </summary>
	public class DrawingPens
	{
		public enum PenType { Generic }
	}

	public class FillBrushes
	{
		public enum BrushType { NoBrush }
	}
}
