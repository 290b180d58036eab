/*
 * A pluggable search connector: Initialize gives it settings, mappings, its assignment name and
 * host resources. Search, PageRequest, Retrieve, RetrieveMedia and AuditSubmission each return a
 * task of IFpSearchResponse, while SearchRemote and RetrieveRemote return FpRemoteTask.
 */
namespace Priveno.Net.Fp
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
	using System.Threading.Tasks;

   #endregion
   public interface IFpSearchConnector
   {
      bool Initialize(IEnumerable<IFpSetting> applicationSettings,
         IEnumerable<IFpSetting> assignmentSettings, IEnumerable<IFpMapping> assignmentMappings,
         string assignmentConnectorName, IFpSearchResources searchResource);
      Guid ConnectorId { get; }
      string ConnectorAssignmentName { get; }
      string ConnectorName { get; }
      string ConnectorFileName { get; }
      string ConnectorDescription { get; }
      bool CanAddMappingsAtDesignTime { get; }
      List<IFpSettingTemplate> RequiredSettings { get; }
      List<IFpMappingTemplate> RequiredMappings { get; }
      List<IFpSearchParameterTemplate> RequiredParameters { get; }
      IEnumerable<IFpSetting> AssignmentSettings { get; }
      IEnumerable<string> GetShortlistNames();
		/// <summary>
		/// Every operation returns the same IFpSearchResponse type, so callers read its
		/// ResponseType to tell a shortlist set from a retrieve result.
		/// </summary>
		Task<IFpSearchResponse> Search(IFpSearchRequest searchRequest);
		Task<IFpSearchResponse> PageRequest(IFpSearchPageRequest searchPageRequest);
		Task<IFpSearchResponse> Retrieve(IFpRetrieveRequest retrieveRequest);
		Task<IFpSearchResponse> RetrieveMedia(IFpRetrieveMediaRequest retrieveMediaRequest);
		Task<IFpSearchResponse> AuditSubmission(IFpSearchAuditSubmission auditSubmission);
		FpRemoteTask<IFpSearchResponse> SearchRemote(IFpSearchRequest searchRequest);
		FpRemoteTask<IFpSearchResponse> RetrieveRemote(IFpRetrieveRequest retrieveRequest);




	}
}
