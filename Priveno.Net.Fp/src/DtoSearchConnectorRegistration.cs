using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Describes a search connector and what it needs. Settings, mappings and parameters are kept in
  /// separate lists.
  /// </summary>
  public class DtoSearchConnectorRegistration 
  {
    #region Members
    #endregion
    #region Construction
    /// <summary>
    /// Unique Id for the connector within the AssemblyQualifiedName
    /// </summary>
    public string ConnectorId { get; set; }

    /// <summary>
    /// Unique Name for the connector
    /// </summary>
    public string ConnectorName { get; set; }

    /// <summary>
    /// The file name of the connector
    /// </summary>
    public string ConnectorFileName { get; set; }


    /// <summary>
    /// Helpful description for the acceptance of the required settings
    /// </summary>
    public string ConnectorDescription { get; set; }

    /// <summary>
    /// A flag to indicate if the adapter will support mapping parameters at design time. 
    /// Useful if instance uses a fixed add on schema that is not mapped directly onto the source systems schema - typically a lot less quesstion to set up a generic form
    /// </summary>
    public bool CanAddMappingsAtDesignTime { get; set; }

    /// <summary>
    /// Null if the connector declares no settings.
    /// </summary>
    public List<DtoSettingTemplate> RequiredSettings { get; set; }

    /// <summary>
    /// Mappings are ordered by DtoMappingTemplate.ParameterOrder, not by their place in the list.
    /// </summary>
    public List<DtoMappingTemplate> RequiredMappings { get; set; }

    /// <summary>
    /// Each parameter may carry a text default.
    /// </summary>
    public List<DtoParameterTemplate> RequiredParameters { get; set; }
        #endregion
  }
}
