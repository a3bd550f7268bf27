namespace fenvovo
{
	/// <summary>
	/// ELFへ出力する情報のタイプ
	/// </summary>
	public enum TypeNo
	{
		/// <summary>点情報なし</summary>
		None = 0,
		/// <summary>
		/// These explicit numbers are written out as type codes, so they must not be renumbered.
		/// </summary>
		CP_P = 36,
		CP_SP = 38,
	}
}
