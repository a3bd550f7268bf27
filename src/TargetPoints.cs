namespace fenvovo
{
	/// <summary>
	/// 対象の点
	/// </summary>
	public enum TargetPoints
	{
		/// <summary>
		/// Unknown comes last, so it isn't the default value; a zeroed field reads as RobotStart.
		/// </summary>
		RobotStart,
		RobotEnd,
		EditViewStart,
		EditViewEnd,
		Unknown,
	}
}
