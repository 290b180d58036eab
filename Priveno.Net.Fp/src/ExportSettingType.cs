/*
 * Kind of value an export setting holds; numbered like SearchSettingType.
 */
namespace Priveno.Net.Fp
{
    public enum ExportSettingType
    {
        Text = 0,
        Numeric = 1,
        List = 2,
        Date = 3,
        File = 4
    }
}
