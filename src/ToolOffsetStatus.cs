namespace fenvovo
{
	/// <summary>
	/// ツールオフセットの状態
	/// </summary>
	public enum ToolOffsetStatus : long
	{
		/// <summary>
		/// The value none is 0, so the default state means no tool offset operation is in progress.
		/// </summary>
		none,
		move,
		create,
		delete
    }
}
