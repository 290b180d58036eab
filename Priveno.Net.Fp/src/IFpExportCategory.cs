/*
 * A form category; the read-only MaxLength members give the length limits for its name and
 * description.
 */
namespace Priveno.Net.Fp
{
    public interface IFpExportCategory
    {
        int CategoryId { get; set; }
        string CategoryName { get; set; }
        int CategoryNameMaxLength { get; }
        string CategoryDescription { get; set; }
        int CategoryDescriptionMaxLength { get; }
        string IconBase64 { get; set; }
        int CategoryOrderId { get; set; }
    }
}
