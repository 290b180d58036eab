/*
 * Values run 0 to 5 with no gaps, Text being default.
 */
namespace Priveno.Net.Fp6 {
    public enum SearchSettingType {
        Text = 0,
        Numeric = 1,
        List = 2,
        Date = 3,
        Password = 4,
        ShortlistName = 5,
    }
}
