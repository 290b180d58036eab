/*
 * Describes one mapping a connector requires: order, description, a mandatory flag, and a remote
 * name and type, each a get/set property over a private field.
 */
namespace Priveno.Net.Fp
{
  public class DtoMappingTemplate
  {
    #region Members

    private bool _isMandatory = false;
    private int _parameterOrder = 0;
    private string _description = null;
    private string _sourceName = null;
    private string _sourceType = null;
    #endregion
    #region Construction

    #endregion

    #region Properties

    public int ParameterOrder
    {
      get { return _parameterOrder; }
      set { _parameterOrder = value; }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    public bool IsMandatory
    {
      get { return _isMandatory; }
      set { _isMandatory = value; }
    }

    /// <summary>
    /// RemoteName and RemoteType read and write _sourceName and _sourceType, so the public names
    /// differ from the field names behind them.
    /// </summary>
    public string RemoteName
    {
      get { return _sourceName; }
      set { _sourceName = value; }
    }

    public string RemoteType
    {
      get { return _sourceType; }
      set { _sourceType = value; }
    }
    #endregion
  }
}
