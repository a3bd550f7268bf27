namespace fenvovo
{
	/// <summary>
	/// ツール形状
	/// </summary>
	public enum ToolShapeType
	{
		/// <summary>円</summary>
		CIRCLE,
		/// <summary>矩形</summary>
		RECTANGLE,
		/// <summary>楕円</summary>
		OVAL,
	}
}
