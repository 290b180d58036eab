/*
 * Data type of an export mapping target, used by export mappings and their templates.
 */
namespace Priveno.Net.Fp
{
    public enum ExportDataType
    {
        String = 1,
        Integer = 2,
        Decimal = 3,
        Double = 4,
        DateTime = 5,
        Boolean = 6,
        Binary = 7,
        ImageEmbedded = 8
    }
}
