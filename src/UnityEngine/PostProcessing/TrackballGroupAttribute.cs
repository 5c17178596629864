/*
 * An empty PropertyAttribute with no members, used purely as a marker.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
    }
}
