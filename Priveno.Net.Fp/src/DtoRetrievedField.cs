using System;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// A field retrieved from a search
  /// </summary>
  public class DtoRetrievedField 
  {

    /// <summary>
    /// Questiuon Name for a Shortlist - exists at RMS DD for Questionn at current site
    /// </summary>
    public string ShortlistName { get; set; }

    /// <summary>
    /// Remote (Destination) DB Field Name for a Shortlist
    /// </summary>
    public string RemoteFieldName { get; set; }

    /// <summary>
    /// Local DD/ FFI Field Name for a Shortlist
    /// </summary>
    public string LocalFieldName { get; set; }

    /// <summary>
    /// Risk Manager Field Type for a Shortlist - Raw value converted to double
    /// </summary>
    public string DataType { get; set; }

    /// <summary>
    /// Search/Lookup value of this Field
    /// </summary>
    public string RawValue { get; set; }

    /// <summary>
    /// If Shortlist mapped to a code pair -RMS DD Code value for a Shortlist
    /// </summary>
    public string CodeValue { get; set; }

    /// <summary>
    /// If Shortlist DataType Numeric the RMS supplied Value for a Shortlist
    /// </summary>
    public double NumericValue { get; set; }

    /// <summary>
    /// Remote Id of any media (image) 
    /// </summary>
    public string MediaId { get; set; }

    /// <summary>
    /// Mime Type of any media (image) 
    /// </summary>
    public string MediaType { get; set; }

    /// <summary>
    /// Checksum of any media (image) to ensure accurate upload
    /// </summary>
    public string MediaChecksum { get; set; }

    /// <summary>
    /// Is a field fit only for display
    /// </summary>
    public bool IsReadOnly { get; set; }
  }

}
