/*
 * Enumerates two camera plane choices: XY side-scroll or XZ top-down.
 */
namespace SyvoTra
{
	public enum CameraPlaneAxes
	{
		XY_2D_SIDESCROLL,
		XZ_TOP_DOWN
	}
}
