namespace fenvovo
{
	/// <summary>
	/// ツール干渉警告レベル (ProjectMng.ToolWarLvl, the index of ToolSettingDlg.cbToolWarning)
	/// </summary>
	public enum ToolWarningLevel
	{
		/// <summary>警告なし</summary>
		OFF = 0,
		/// <summary>警告あり</summary>
		ON = 1,
		/// <summary>完全に重なる場合のみ警告</summary>
		ONLY_COMPLETE_OVERLAP = 2,
	}
}
