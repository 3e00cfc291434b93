namespace DrawTools
{
	// The pen and marker tools: the ink overlay collects the strokes, so the mouse events need
	// nothing here.
	internal class ToolInk : Tool
	{
	}
}
