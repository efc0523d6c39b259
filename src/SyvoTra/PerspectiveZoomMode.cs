/*
 * Enumerates perspective zoom modes: field of view (0) or translation (1).
 */
namespace SyvoTra
{
	public enum PerspectiveZoomMode
	{
		FIELD_OF_VIEW = 0,
		TRANSLATION = 1,
	}
}
