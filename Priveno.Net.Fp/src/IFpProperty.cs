/*
 * A named form property value, with maximum lengths for name and value.
 */
namespace Priveno.Net.Fp
{
    public interface IFpProperty
    {
        string PropertyName { get; set; }
        int PropertyNameMaxLength { get; }
        string PropertyValue { get; set; }
        int PropertyValueMaxLength { get; }
    }
}
