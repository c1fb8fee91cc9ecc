/*
 * Property attribute carrying a name string and a public dirty flag.
 */
namespace UnityEngine.PostProcessing {
public sealed class GetSetAttribute : PropertyAttribute
{
    public readonly string name;

    public bool dirty;

    public GetSetAttribute(string name)
    {
        this.name = name;
    }
} 
}
