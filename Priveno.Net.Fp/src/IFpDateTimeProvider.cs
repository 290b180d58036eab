/*
 * Supplies the current date-time, date and time, each in local and UTC form, as IFpDateTime
 * values.
 */
namespace Priveno.Net.Fp
{
    public interface IFpDateTimeProvider
    {
        IFpDateTime GetNow();

        IFpDateTime GetUtcNow();

        IFpDateTime GetToday();

        IFpDateTime GetUtcToday();

        IFpDateTime GetTime();

        IFpDateTime GetUtcTime();
    }
}
