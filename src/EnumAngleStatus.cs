namespace fenvovo
{
	/// <summary>
	/// 角度の状態
	/// </summary>
	public enum EnumAngleStatus
	{
		/// <summary>
		/// 正常
		/// </summary>
		Normal = 0,
		/// <summary>
		/// 0度
		/// </summary>
		ZeroAngle,
		/// <summary>
		/// 直線(180度)
		/// </summary>
		StraightAngle,
		/// <summary>
		/// 重なり=点Aが存在しない
		/// </summary>
		OverlapPointA,
		/// <summary>
		/// 重なり=点Bが存在しない
		/// </summary>
		OverlapPointB,
		/// <summary>
		/// 直線がない=ABの交点が存在しない
		/// </summary>
		ContactPoinNotExitOnABLine,
		/// <summary>
		/// 直線がない=CBの交点が存在しない
		/// </summary>
		ContactPoinNotExitOnCBLine,
	}
}
