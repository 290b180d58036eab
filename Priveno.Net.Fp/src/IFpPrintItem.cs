namespace Priveno.Net.Fp
{
    /// <summary>
    /// One step of printing a form: the print rule of the field printed next.
    /// </summary>
    public interface IFpPrintItem : IFpPrintDef
    {
    }
}
