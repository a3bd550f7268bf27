using System;

namespace fenvovo
{
	/// <summary>
	/// 点の表示位置 (Flags付きで使用可)
	/// </summary>
	[Flags]
	public enum PointPosition : int
	{
		/// <summary>
		/// Center is 0, so it can't be tested with HasFlag; a combination such as Top | Left equals
		/// 3.
		/// </summary>
		Center = 0,
		Top    = 0x0001,	//上
		Left   = 0x0002,	//左
		Right  = 0x0004,	//右
		Bottom = 0x0008,	//下
	}
}
