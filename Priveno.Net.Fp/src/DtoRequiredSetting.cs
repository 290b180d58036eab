/*
 * Describes one setting a named connector requires, as get/set properties over private fields:
 * name, type, description, a text default value and a mandatory flag.
 */
namespace Priveno.Net.Fp
{
  public class DtoRequiredSetting 
  {
    #region Members

    private string _connectorName = null;
    private string _settingName = null;
    private string _settingType = null;
    private string _settingDescription = null;
    private string _settingValueDefault = null;
    /// <summary>
    /// Strings start null and IsMandatory starts false, so an unpopulated instance reads as an
    /// optional setting with no default.
    /// </summary>
    private bool _isMandatory = false;
        #endregion
        #region Construction
    /// <summary>
    /// ConnectorName is what sets this type apart from DtoSettingTemplate, which has the same
    /// setting properties but no connector.
    /// </summary>
    public string ConnectorName
    {
      get { return _connectorName; }
      set { _connectorName = value; }
    }

    public string SettingName
    {
      get { return _settingName; }
      set { _settingName = value; }
    }

    public string SettingType
    {
      get { return _settingType; }
      set { _settingType = value; }
    }

    public string SettingDescription
    {
      get { return _settingDescription; }
      set { _settingDescription = value; }
    }

    public bool IsMandatory
    {
      get { return _isMandatory; }
      set { _isMandatory = value; }
    }

    public string SettingValueDefault
    {
      get { return _settingValueDefault ; }
      set { _settingValueDefault  = value; }
    }
    #endregion
  }
}
