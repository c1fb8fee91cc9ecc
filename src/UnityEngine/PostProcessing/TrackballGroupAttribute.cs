/*
 * Property attribute with no members; it marks a field only by being present.
 */
namespace UnityEngine.PostProcessing {
public sealed class TrackballGroupAttribute : PropertyAttribute
{
} 
}
