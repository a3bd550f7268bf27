using System;

namespace fenvovo
{
	/// <summary>
	/// デザイン点への移動を要求するイベントの型
	/// </summary>
	public delegate void OpenDesignatePointEventHandler(object sender, EventArgs e);
	/// <summary>
	/// 書き込み処理のデリゲート
	/// </summary>
	public delegate void SyncWriteProcess();
}
