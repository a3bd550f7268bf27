namespace fenvovo
{
	/// <summary>
	/// 描画パスの種別
	/// </summary>
	public enum RenderPathType
	{
		/// <summary>
		/// The online, offline, support and import members mirror the shape and layer kinds of the
		/// same names.
		/// </summary>
		online,
		offline,
		support,
		import,
		forMove,
		forMake,
	}
}
