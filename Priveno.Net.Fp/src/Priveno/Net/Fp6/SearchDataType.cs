/*
 * No member is 0, so default(SearchDataType) has no name.
 */
namespace Priveno.Net.Fp6 {
    public enum SearchDataType {
        String = 1,
        Date = 5,
        Time = 6,
        Boolean = 8,
        ImageEmbedded = 10,
        Flag = 11,
    }
}
