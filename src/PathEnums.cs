/*
 * Three enums with explicit integer values for path-adding modes, connection sides and drawing
 * point kinds; each member keeps its number even if the members are reordered.
 */
namespace fenvovo
{
	// パス追加の種類
	public enum AddPathType
	{
		online = 0,
		offline = 1,
		support = 2,
		import = 3,
		forMove = 4,
		forMake = 5,
		forChangePoints = 6,
	}

	// 接続する側
	public enum ConnectSide
	{
		noSnapSide = 0,
		startSide = 1,
		endSide = 2,
		bothSide = 3,
		startAndEnd = 4,
		other = 5,
	}

	// 描写点の種類
	public enum DrawPointType
	{
		unknown = 0,
		jcsCpS = 1,
		jcsCpP = 2,
		jcsCpSP = 3,
		jcsCpE = 4,
		jcsArc = 5,
		jcsPtp = 6,
		ellipseEnd = 7,
		special = 8,
		center = 9,
	}
}
