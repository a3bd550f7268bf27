namespace fenvovo
{
	/// <summary>
	/// 点の状態 (ShapeDataPoint)
	/// </summary>
	public enum SnapPointType : long
	{
		/// <summary>
		/// The value unknown is 0, so an uninitialized field reads as unknown.
		/// </summary>
		unknown,
		onepoint,
		startpoint,
		endpoint,
		arcpoint,
	}
	/// <summary>
	/// 軌跡形状 (ShapeDataLine, ShapeDataEllipse, ShapeDataArc)
	/// </summary>
	public enum ShapeOffsetType : long
	{
		/// <summary>
		/// These members line up one to one with ShapeType, so a value cast between the two enums
		/// keeps its meaning only while both keep the same order.
		/// </summary>
		unknown,
		point,
		line,
		ellipse,
		arc,
	}
}
