/*
 * Describes one setting template: type, name, description, a mandatory flag and a text default.
 * Each is a get/set property over a private field, with no validation.
 */
namespace Priveno.Net.Fp
{
  public class DtoSettingTemplate
  {
    #region Members

    private string _settingType = null;
    private string _settingName = null;
    private string _settingDescription = null;
    private bool _isMandatory = false;
    private string _settingValueDefault = null;
    #endregion
    #region Construction

    #endregion

    #region Properties

    public string SettingType
    {
      get { return _settingType; }
      set { _settingType = value; }
    }

    public string SettingName
    {
      get { return _settingName; }
      set { _settingName = value; }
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

    /// <summary>
    /// SettingValueDefault is kept as a string whatever SettingType says. Nothing here converts it
    /// to the declared type.
    /// </summary>
    public string SettingValueDefault
    {
      get { return _settingValueDefault; }
      set { _settingValueDefault = value; }
    }

    #endregion
  }
}
