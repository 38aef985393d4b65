namespace evrilix.ListLabel12
{
	/// <summary>
	/// Anchors the ToolboxBitmap attributes: the bitmap is embedded under this class's namespace.
	/// </summary>
	internal class resfinder
	{
	}
}
