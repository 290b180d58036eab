/*
 * Carries a summary of one form as plain get/set properties, each backed by a private field and
 * marked with DataMember. No property checks or changes its value. Fields keep their type defaults
 * until set: strings start null, the decimals, doubles and the int start at zero, and
 * CreateDateTime starts at DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
  public class DtoFormSummary
  {
    #region Members

    private DateTime _createDateTime;
    /// <summary>
    /// FormId and ClonedFromId are decimal, like the FormId and ContainerId values on the other
    /// types in this namespace.
    /// </summary>
    private decimal _formId;
    private decimal _clonedFromId;
    private string _shareId;
    private string _formName;
    private string _altFormName;
    private string _formTitle;
    private string _formState;
    /// <summary>
    /// Create and complete positions are stored as separate non-nullable latitude/longitude
    /// doubles, so a real zero reads the same as an unset value.
    /// </summary>
    private double _createLat;
    private double _createLon;
    private double _completeLat;
    private double _completeLon;
    /// <summary>
    /// DEK is held as a string, so any key material must already be encoded as text before it is
    /// assigned.
    /// </summary>
    private string _DEK;
    private int _serverSymmetricKeyVersion;

    #endregion

    #region Interface

    [DataMember]
    public DateTime CreateDateTime
    {
      get { return _createDateTime; }
      set { _createDateTime = value; }
    }

    [DataMember]
    public decimal FormId
    {
      get { return _formId; }
      set { _formId = value; }
    }

    [DataMember]
    public decimal ClonedFromId
    {
      get { return _clonedFromId; }
      set { _clonedFromId = value; }
    }

    [DataMember]
    public string ShareId
    {
      get { return _shareId; }
      set { _shareId = value; }
    }

    [DataMember]
    public string FormName
    {
      get { return _formName; }
      set { _formName = value; }
    }

    [DataMember]
    public string AltFormName
    {
      get { return _altFormName; }
      set { _altFormName = value; }
    }

    [DataMember]
    public string FormTitle
    {
      get { return _formTitle; }
      set { _formTitle = value; }
    }

    [DataMember]
    public string FormState
    {
      get { return _formState; }
      set { _formState = value; }
    }

    [DataMember]
    public double CreateLat
    {
      get { return _createLat; }
      set { _createLat = value; }
    }

    [DataMember]
    public double CreateLon
    {
      get { return _createLon; }
      set { _createLon = value; }
    }

    [DataMember]
    public double CompleteLat
    {
      get { return _completeLat; }
      set { _completeLat = value; }
    }

    [DataMember]
    public double CompleteLon
    {
      get { return _completeLon; }
      set { _completeLon = value; }
    }

    [DataMember]
    public string DEK
    {
      get { return _DEK; }
      set { _DEK = value; }
    }

    [DataMember]
    public int ServerSymmetricKeyVersion
    {
      get { return _serverSymmetricKeyVersion; }
      set { _serverSymmetricKeyVersion = value; }
    }

    #endregion
  }
}
