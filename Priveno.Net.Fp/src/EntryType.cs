/*
 * Kind of a log entry, passed to the WriteLog methods.
 */
namespace Priveno.Net.Fp
{
    public enum EntryType
    {
        None = 0,
        Debug = 1,
        Event = 2,
        Error = 3,
        Exception = 4,
        Audit = 5,
        Security = 6,
        Warning = 7
    }
}
