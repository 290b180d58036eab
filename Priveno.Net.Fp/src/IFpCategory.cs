using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Dto for a Sigle Container Row
  /// Used for individual processing of containers
  /// </summary>
  public interface IFpCategory
  {
    [DataMember]
    int CategoryId { get; set; }

    [DataMember]
    string CategoryName { get; set; }

    /// <summary>
    /// Not serialized. Each implementation supplies the limit itself.
    /// </summary>
    [IgnoreDataMember]
    int CategoryNameMaxLength { get; }

    [DataMember]
    string CategoryDescription { get; set; }

    [IgnoreDataMember]
    int CategoryDescriptionMaxLength { get; }

    [DataMember]
    string IconBase64 { get; set; }

    [DataMember]
    int CategoryOrderId { get; set; }

    [DataMember]
    bool IsFavourite { get; set; }


  }
}
