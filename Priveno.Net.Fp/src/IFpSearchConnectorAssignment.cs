/*
 * Binds a search connector, by name, to a form definition under a search name and title, with its
 * own settings, mappings and the connector's registration.
 */
#region Namespaces
using System.Collections.Generic;
#endregion

namespace Priveno.Net.Fp
{
    public interface IFpSearchConnectorAssignment
    {
        decimal AssignmentId { get; set; }
        decimal FormDefId { get; set; }
        string ConnectorName { get; set; }
        string SearchName { get; set; }
        string Title { get; set; }
        bool Active { get; set; }
        List<IFpSetting> Settings { get; set; }
        List<IFpMapping> Mappings { get; set; }
        IFpSearchConnectorRegistration SearchConnectorRegistration { get; set; }
    }
}
