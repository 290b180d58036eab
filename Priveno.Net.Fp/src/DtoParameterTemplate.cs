/*
 * Describes one parameter a connector requires: name, type, description, a text default value and
 * whether it is mandatory, each a get/set property over a private field.
 */
namespace Priveno.Net.Fp
{
  public class DtoParameterTemplate
  {
    #region Members

    private string _parameterName = null;
    private string _parameterType = null;
    private string _parameterDescription = null;
    private string _parameterDefaultValue = null;
    /// <summary>
    /// Fields start as null or false, so a new template has no default value and stays optional
    /// until IsMandatory is set.
    /// </summary>
    private bool _isMandatory = false;
    #endregion
    #region Construction

    #endregion

    #region Properties

    public string ParameterName
    {
      get { return _parameterName; }
      set { _parameterName = value; }
    }

    public string ParameterType
    {
      get { return _parameterType; }
      set { _parameterType = value; }
    }

    public string ParameterDescription
    {
      get { return _parameterDescription; }
      set { _parameterDescription = value; }
    }

    public string ParameterDefaultValue
    {
      get { return _parameterDefaultValue; }
      set { _parameterDefaultValue = value; }
    }

    public bool IsMandatory
    {
      get { return _isMandatory; }
      set { _isMandatory = value; }
    }
    #endregion
  }
}
