/*
 * Enumerates collection scopes All, Volume and Children, with All as zero.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All = 0,
        Volume,
        Children,
    }
}
