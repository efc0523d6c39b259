/*
 * Enumerates snap angles: straight at 0 and diagonal at 45 degrees.
 */
namespace SyvoTra
{
	public enum SnapAngle
	{
		Straight_0_Degrees = 0,
		Diagonal_45_Degrees = 1
	}
}
