/*
 * Property attribute storing the float min value given at construction.
 */
namespace UnityEngine.PostProcessing {
public sealed class MinAttribute : PropertyAttribute
{
    public readonly float min;

    public MinAttribute(float min)
    {
        this.min = min;
    }
}

 
}
