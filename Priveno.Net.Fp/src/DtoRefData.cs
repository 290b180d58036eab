/*
 * Bundles reference data: role lists, required app settings, export connectors with their required
 * settings and mappings, search connectors with their required settings, and server info.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  public class DtoRefData
  {
    public List<string> AppRoles { get; set; }

    public List<string> RoleNames { get; set; }
    /// <summary>
    /// Every list and ServerInfo start null, because nothing here creates them.
    /// </summary>
    public List<DtoRequiredSetting> AppRequredSettings { get; set; }

    public List<DtoConnectorDetails> ExpConnectors { get; set; }
    public List<DtoRequiredSetting> ExpConnectorsRequiredSettings { get; set; }
    public List<DtoRequiredMapping> ExpConnectorsRequiredMappings { get; set; }

    public List<DtoConnectorDetails> SearchConnectors { get; set; }
    public List<DtoRequiredSetting> SearchConnectorsRequiredSettings { get; set; }

    public DtoServerInfo ServerInfo { get; set; }
  }
}
