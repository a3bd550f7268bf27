namespace fenvovo
{
	/// <summary>
	/// 作成する点の種別
	/// </summary>
	public enum MakePointTypes
	{
		/// <summary>
		/// PassingPoint is explicitly 0, so it is the default whenever no other value has been set.
		/// </summary>
		PassingPoint = 0,
		StopPoint,
	}
}
