/*
 * Enumerates three auto-scroll damping modes, with DEFAULT fixed at zero.
 */
namespace SyvoTra
{
	public enum AutoScrollDampMode
	{
		DEFAULT = 0,
		SLOW_FADE_OUT,
		CUSTOM
	}
}
